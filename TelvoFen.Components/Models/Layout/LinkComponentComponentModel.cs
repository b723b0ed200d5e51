/*
 * Link settings read from GetProperty; Href falls back to # and Target to _blank.
 */
using TelvoFen.Components.Models.Base;

namespace TelvoFen.Components.Models.Layout
{
    public class LinkComponentComponentModel : BaseComponentModel
    {
         public string Href => GetProperty<string>("#");

        public string Target => GetProperty<string>("_blank");
    }
}
