/*
 * Renders one configured header as two children: it clones its own component model twice and sets
 * each copy's Type to HeaderComponent and AppMenuComponent respectively, and the markup hands both
 * to ComponentRenderer.
 */
namespace TelvoFen.Components.PartialViews.Header.MenuRight
{
    using ViewModels;

    public partial class AppHeaderComponent : HeaderComponentBase
    {
        /// <summary>
        /// Gets or sets the header component.
        /// </summary>
        private IComponentViewModel HeaderComponent { get;set; } = default!;

        /// <summary>
        /// Gets or sets the menu component.
        /// </summary>
        private IComponentViewModel MenuComponent { get; set; } = default!;

        /// <summary>
        /// Called when [initialized].
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            HeaderComponent = (IComponentViewModel)Component.Clone();
            // FullName can be null for some types, so the fallback keeps Type a non-null string.
            HeaderComponent.Type = typeof(HeaderComponent).FullName ?? string.Empty;

            MenuComponent = (IComponentViewModel)Component.Clone();
            MenuComponent.Type = typeof(AppMenuComponent).FullName ?? string.Empty;
            Refresh();
        }
    }
}
