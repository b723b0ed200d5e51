/*
 * Gives each new instance a fresh GUID session id and stamps the local creation time when it is
 * constructed.
 */
using System;

namespace TelvoFen.Shared.Models.Session
{
    public class SessionStorageModel
    {
        public SessionStorageModel() {
            CreationDate = DateTime.Now;
            SessionId = Guid.NewGuid().ToString();
        }
        public DateTime CreationDate { get; set; }
        public string SessionId { get; set; }
    }
}
