/*
 * Supplies a default menu list; GetDefault returns a new, empty list on every call.
 */
using System.Collections.Generic;
using TelvoFen.Components.Models.Footer;
using TelvoFen.Components.Models.Menu;

namespace SharedUI.Models
{
    public class Menus
    {
        public static List<MenuItems> GetDefault(string whatsapp)
            => new List<MenuItems>();
    }
}
