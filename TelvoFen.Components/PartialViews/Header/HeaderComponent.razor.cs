/*
 * Picks app-style or web-style menu rendering for a header model and picks again when its inputs
 * change. Header is a clone of Component whose Type is AppMenuComponentType when the cascaded user
 * is mobile or the business platform is APP, and WebMenuComponentType otherwise. Header is
 * rendered first, followed by each of Component's children, all through ComponentRenderer. The
 * choice is re-evaluated on every parameter set and on each "SizeWindowChanged" message, and
 * Header is rebuilt when it changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using ViewModelsApp = TelvoFen.Components.ViewModels;
using Models = TelvoFen.Components.Models;

namespace TelvoFen.Components.PartialViews.Header
{
    public class HeaderComponent : HeaderComponentBase, IDisposable
    {
        [CascadingParameter]
        public Models.User.IUser? User { get; set; }

        [CascadingParameter]
        public ViewModelsApp.IBusinessConfiguration BusinessConfiguration { get; set; } = default!;

        private ViewModelsApp.IComponentViewModel Header { get; set; } = default!;

        /// <summary>
        /// Captured from the Header renderer so SetMenu can refresh it directly after Header is
        /// rebuilt.
        /// </summary>
        private Shared.ComponentRenderer? ComponentRenderer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders until Header exists, which is the case while Component was null at
            // initialization.
            if (Header != null)
            {
                builder.OpenComponent<Shared.ComponentRenderer>(0);
                builder.AddComponentParameter(1, "Component", Header);
                builder.AddComponentParameter(2, "AssemblyName", AssemblyName);
                // Keying by Component.Id ties the renderer instance to this model across
                // re-renders.
                builder.SetKey(Component.Id);
                builder.AddComponentReferenceCapture(3, value => ComponentRenderer = (Shared.ComponentRenderer)value);
                builder.CloseComponent();

                foreach (ViewModelsApp.IComponentViewModel child in Component.Children)
                {
                    builder.OpenComponent<Shared.ComponentRenderer>(4);
                    builder.AddComponentParameter(5, "Component", child);
                    builder.AddComponentParameter(6, "AssemblyName", AssemblyName);
                    builder.SetKey(child.Id);
                    builder.CloseComponent();
                }
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The width payload is not used; any size change simply re-runs SetMenu.
            MessagingCenter.Subscribe<int>(this, "SizeWindowChanged", SizeWindowChanged, true);

            InitComponents();
        }

        private void InitComponents()
        {
            if (Component == null)
            {
                return;
            }

            SetMenu();
        }

        private void SetMenu()
        {
            Header = (ViewModelsApp.IComponentViewModel)Component.Clone();
            // For example, User null with a web platform gives WebMenuComponentType, while either
            // a mobile user or the APP platform gives AppMenuComponentType; a null
            // BusinessConfiguration counts as not APP.
            Header.Type = User?.IsMobile == true || BusinessConfiguration?.Platform == TelvoFen.Components.Enum.Platforms.APP ? AppMenuComponentType : WebMenuComponentType;

            Refresh();
            ComponentRenderer?.Refresh();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // When the type changed, InitComponents has already handled the rebuild, so the extra
            // Refresh is skipped.
            if (ListenPropertyChange())
            {
                return;
            }
            Refresh();
        }

        private bool ListenPropertyChange()
        {
            // This must use the same rule as SetMenu; otherwise the types would never match and
            // Header would be rebuilt on every parameter set.
            var type = User?.IsMobile == true || BusinessConfiguration?.Platform == TelvoFen.Components.Enum.Platforms.APP ? AppMenuComponentType : WebMenuComponentType;
            // If Header is null, the comparison is unequal, so InitComponents runs, returns early
            // when Component is still null, and this method still reports true.
            if (Header?.Type != type)
            {
                InitComponents();
                return true;
            }

            return false;
        }

        private void SizeWindowChanged(object sender, int width)
        {
            SetMenu();
        }

        public void RefreshComponent()
        {
            Refresh();
        }

        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<HeaderComponent>(this);
        }
    }
}
