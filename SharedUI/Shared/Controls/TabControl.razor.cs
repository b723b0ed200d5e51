/*
 * Renders a row of tabs, each in one of three forms. A tab whose Href resolves to the current
 * page's path becomes a highlighted button. A tab without a callback becomes a NavLink to its
 * Href. Any other tab becomes a button that runs its CallbackAction. The component subscribes to
 * NavigationManager.LocationChanged so the highlight follows navigation, and it unsubscribes on
 * disposal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace SharedUI.Shared.Controls
{
    public class TabControl : ComponentBase, IDisposable
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Parameter]
        public ItemTab[] Tabs { get; set; }
        [Parameter]
        public int Default { get; set; }

        private int selected = 0;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This is true for any non-null array, including an empty one, which yields an empty
            // container. A null Tabs renders nothing.
            if (Tabs?.Length >= 0)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "id", "mc-tab-control");
                builder.AddAttribute(2, "class", "btn-group no-print");

                foreach (var tab in Tabs)
                {
                    if (!string.IsNullOrEmpty(tab.Href?.Trim()) && new Uri(NavigationManager.Uri).AbsolutePath.Equals(NavigationManager.ToAbsoluteUri(tab.Href).AbsolutePath))
                    {
                        builder.OpenElement(3, "button");
                        builder.AddAttribute(4, "class", "mc-tab-item mc-tab-item-selected");
                        builder.AddAttribute(5, "aria-label", tab.Title);
                        builder.OpenElement(6, "i");
                        builder.AddAttribute(7, "class", tab.Icon);
                        builder.CloseElement();
                        builder.AddMarkupContent(8, "\r\n                    ");
                        builder.OpenElement(9, "span");
                        builder.AddAttribute(10, "class", "title-tab");
                        builder.AddContent(11, tab.Title);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (tab.CallbackAction == null)
                    {
                        // NavLink keeps "class" and "aria-label" in its captured extra attributes.
                        // It also applies its own active-link class by its own matching rules.
                        builder.OpenComponent<NavLink>(12);
                        builder.AddComponentParameter(13, "href", tab.Href);
                        builder.AddComponentParameter(14, "class", "mc-tab-item");
                        builder.AddComponentParameter(15, "aria-label", tab.Title);
                        // The child fragment renders into its own builder, so its sequence numbers
                        // form a separate range. It captures the current tab, which C# creates
                        // anew on each foreach iteration.
                        builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenElement(17, "i");
                            content.AddAttribute(18, "class", tab.Icon);
                            content.CloseElement();
                            content.AddMarkupContent(19, "\r\n                        ");
                            content.OpenElement(20, "span");
                            content.AddAttribute(21, "class", "title-tab");
                            content.AddContent(22, tab.Title);
                            content.CloseElement();
                        }));
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenElement(23, "button");
                        // The lambda calls tab.CallbackAction directly, so a click always runs the
                        // delegate assigned to that tab.
                        builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => tab.CallbackAction()));
                        builder.AddAttribute(25, "class", "mc-tab-item");
                        builder.AddAttribute(26, "aria-label", tab.Title);
                        builder.OpenElement(27, "i");
                        builder.AddAttribute(28, "class", tab.Icon);
                        builder.CloseElement();
                        builder.AddMarkupContent(29, "\r\n                        ");
                        builder.OpenElement(30, "span");
                        builder.AddAttribute(31, "class", "title-tab");
                        builder.AddContent(32, tab.Title);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            NavigationManager.LocationChanged += NavigationManager_LocationChanged;

            selected = Default;
        }

        /// <summary>
        /// Returns a fragment that renders the given component type with no parameters.
        /// </summary>
        public RenderFragment GetRenderFragment(Type type)
        {
            return renderTreeBuilder =>
            {
                renderTreeBuilder.OpenComponent(0, type);
                renderTreeBuilder.CloseComponent();
            };
        }

        /// <summary>
        /// Navigation events can arrive outside the render context. Re-rendering re-runs the path
        /// comparison so the selected tab updates.
        /// </summary>
        private void NavigationManager_LocationChanged(object sender, EventArgs e)
        {
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// NavigationManager outlives this component, so the handler is removed here. This stops it
        /// from holding the instance and re-rendering it after disposal.
        /// </summary>
        void IDisposable.Dispose()
        {
            NavigationManager.LocationChanged -= NavigationManager_LocationChanged;
        }

        /// <summary>
        /// A tab descriptor. CallbackAction, when set, takes over from Href for tabs that are not
        /// the current page.
        /// </summary>
        public class ItemTab
        {
            public delegate void DelegateCallbackAction();
            public DelegateCallbackAction CallbackAction { get; set; }
            public string Icon { get; set; }
            public string Title { get; set; }
            public bool IsCart { get; set; }
            public string Href { get; set; }
        }
    }
}
