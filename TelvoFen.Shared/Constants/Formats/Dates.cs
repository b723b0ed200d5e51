/*
 * Date patterns: a 24-hour form for the API, and a 12-hour form with an AM/PM marker for display
 * and for URIs.
 */
namespace TelvoFen.Shared.Constants.Formats
{
    public class Dates
    {
        public const string ApiFormatDate = "yyyy-MM-dd HH:mm";
        public const string DefaultFormatDate = "yyyy/MM/dd hh:mm tt";
        public const string UriFormatDate = "yyyy-MM-dd hh:mm tt";
    }
}
