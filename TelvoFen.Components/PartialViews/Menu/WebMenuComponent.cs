/*
 * Renders WebMenuItems as a list of links, ordered by Order with hidden items dropped, and keeps
 * its subscriptions alive through messages. A "ReSubscribe" message reruns Subscribe, and a
 * per-component "<Id>-UnSubscribe" message runs UnSubscribe. Component.PropertyChanged is watched
 * until disposal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.PartialViews.Header;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelvoFen.Components.PartialViews.Menu
{
    public class WebMenuComponent : HeaderComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "ul");
            __builder.AddAttribute(1, "class", "menu-items " + HorizontalAlignCssClass + " " + AllCssClasses);
            __builder.AddMultipleAttributes(2, Attributes);
            // A null WebMenuItems renders an empty list element.
            foreach (var item in (WebMenuItems ?? new List<MenuItems>()).OrderBy(_item => _item.Order).Where(_item => _item.IsVisible))
            {
                __builder.OpenElement(3, "li");
                __builder.AddAttribute(4, "class", "nav-item");
                __builder.OpenElement(5, "a");
                __builder.AddAttribute(6, "class", "nav-link " + item.ItemClassName);
                __builder.AddAttribute(7, "href", item.Href);
                __builder.AddAttribute(8, "target", item.Target);
                __builder.AddContent(9, item.ItemName);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            MessagingCenter.Subscribe<string>(this, "ReSubscribe", ReSubscribe, false);
            // The Id-based subscription and the PropertyChanged handler need a Component; without
            // one, only the "ReSubscribe" subscription and Subscribe run.
            Subscribe();
            if (Component != null)
            {
                MessagingCenter.Subscribe<string>(this, Component.Id + "-UnSubscribe", UnSubscribe, false);
                Component.PropertyChanged += Component_PropertyChanged;
            }
        }

        private void ReSubscribe(object sende, string message)
        {
            Subscribe();
        }

        private void SetWebMenu(object sender, List<MenuItems> menuItems)
        {
            // Replaces the whole item list and redraws.
            WebMenuItems = menuItems;
            Refresh();
        }

        private void RefreshAll(object sender, object e)
        {
            // Asks for the menu named WebMenuName to be sent again, with this component as the
            // sender.
            MessagingCenter.Send<HeaderComponentBase, string>(this, "RequestWebMenu", WebMenuName);
        }

        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<WebMenuComponent>(this);
            if (Component != null)
            {
                // Detaching the handler stops Component from keeping a reference to this disposed
                // menu.
                Component.PropertyChanged -= Component_PropertyChanged;
            }
        }
    }
}
