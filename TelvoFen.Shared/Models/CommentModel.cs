/*
 * Carries one comment entry: nickname, date, decimal points score, comment text and a Resume
 * string.
 */
using System;

namespace TelvoFen.Shared.Models
{
    public class CommentModel
    {
        public string NickName { get; set; }
        public string Resume { get; set; }
        public DateTime Date { get; set; }
        public decimal Points { get; set; }
        public string Comment { get; set; }
    }
}
