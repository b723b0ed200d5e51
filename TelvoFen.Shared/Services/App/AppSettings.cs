/*
 * Holds the business identifier and host environment name for the app.
 */
namespace TelvoFen.Shared.Services.App
{
    public class AppSettings
    {
        public string BusinessId { get; set; }
        public string HostEnvironment { get; set; }
    }
}
