/*
 * Renders its child component list only while three gates pass: the tracked screen width is within
 * MinWidth..MaxWidth, the IsAuthenticated filter matches, and the Roles filter matches. The width
 * is seeded from the cascaded User and updated by "SizeWindowChanged" messages, each of which
 * re-renders so the gates are checked again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Shared;
using System;

namespace TelvoFen.Components.PartialViews.Layouts
{
    public class AdaptiveLayout : AdaptiveLayoutComponentBase, IDisposable
    {
        [CascadingParameter]
        public IUser User { get; set; }

        private int ScreenWidth { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Isvalid())
            {
                // Each child is keyed by its Id so the renderer keeps child state matched when the
                // list changes.
                foreach (var component in Component.Children)
                {
                    __builder.OpenComponent<ComponentRenderer>(0);
                    __builder.AddComponentParameter(1, "Component", component);
                    __builder.AddComponentParameter(2, "AssemblyName", AssemblyName);
                    __builder.SetKey(component.Id);
                    __builder.CloseComponent();
                }
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            ScreenWidth = User?.ScreenWidth ?? 0;
            MessagingCenter.Subscribe<int>(this, "SizeWindowChanged", SizeWindowChanged, true);
        }

        private void SizeWindowChanged(object sender, int width) {
            // The message's width is used only when User?.ScreenWidth yields null, for example
            // when no User cascades.
            ScreenWidth = User?.ScreenWidth ?? width;
            Refresh();
        }

        private bool Isvalid() {
            // Both bounds are inclusive: with MinWidth 0 and MaxWidth 768, a width of 768 renders
            // and 769 does not.
            return ScreenWidth >= MinWidth && ScreenWidth <= MaxWidth && CheckAuthenticate() && InRole();
        }

        private bool CheckAuthenticate() {
            // Any value other than the two known labels disables the check; a null User counts as
            // not authenticated.
            return IsAuthenticated switch
            {
                "Autenticados" => User?.IsAuthenticated == true,
                "Sin autenticar" => User?.IsAuthenticated != true,
                _ => true
            };
        }

        private bool InRole()
        {
            // Empty or blank Roles admits everyone.
            if (string.IsNullOrEmpty(Roles?.Trim()))
            {
                return true;
            };
            if (Roles == "OnlyCustomer" && User?.Roles?.Contains("Customer") == true)
            {
                return true;
            }
            // The whole Roles value goes to Contains; a null User or role list is rejected.
            return User?.Roles?.Contains(Roles) == true;
        }

        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<AdaptiveLayout>(this);
        }
    }
}
