/*
 * Toast options default to hiding on click with a Delay of 2, and McToastIcons keeps three icon
 * keys as constants.
 */
namespace TelvoFen.Shared.Models
{
    public class McToastOptions
    {
        public McToastOptions() 
        {
            HideOnClick = true;
            Delay = 2f;
        }

        public bool HideOnClick { get; set; }
        public float Delay { get; set; }
    }

    public class McToastIcons
    {
        public const string Success = "success";
        public const string Error = "error";
        public const string Heart = "heart";
    }
}
