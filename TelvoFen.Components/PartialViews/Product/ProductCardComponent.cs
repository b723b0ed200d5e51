/*
 * Renders the product card through a generic component renderer, passing a copy of this
 * component's view model with its type set to the chosen card style.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Shared;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews.Product
{
    public class ProductCardComponent : ProductCardComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ComponentRenderer>(0);
            __builder.AddComponentParameter(1, "Component", GetProductCard());
            __builder.AddComponentParameter(2, "AssemblyName", AssemblyName);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Works on a clone, so setting Type to CardStyle (for example "Compact") leaves the shared
        /// Component view model unchanged for other users.
        /// </summary>
        private IComponentViewModel GetProductCard()
        {
            var x = (IComponentViewModel)Component.Clone();
            x.Type = CardStyle;

            return x;
        }
    }
}
