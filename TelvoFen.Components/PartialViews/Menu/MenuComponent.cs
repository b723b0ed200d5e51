/*
 * Renders each visible menu item, ordered by Order, as a link whose URL comes from BuildUrl, and
 * marks the link that matches the current page.
 */
using TelvoFen.Components.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelvoFen.Components.PartialViews.Menu
{
    public class MenuComponent : BaseMenuComponent
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            foreach (var item in (MenuItems ?? new List<Models.Menu.MenuItems>()).OrderBy(_item => _item.Order).Where(_item => _item.IsVisible))
            {
                string url = BuildUrl(item);
                __builder.OpenElement(0, "a");
                // Only the paths are compared, so query and fragment are ignored: at /shop?page=2,
                // a link to /shop gets "selected-menu".
                __builder.AddAttribute(1, "class", "menu-item-component nav-link " + item.ItemClassName + "  " + (new Uri(_navigationManager.Uri).AbsolutePath.Equals(_navigationManager.ToAbsoluteUri(url).AbsolutePath) ? "selected-menu" : string.Empty));
                __builder.AddAttribute(2, "href", url);
                __builder.AddAttribute(3, "target", item.Target);
                __builder.AddContent(4, item.ItemName);
                __builder.CloseElement();
            }
        }
    }
}
