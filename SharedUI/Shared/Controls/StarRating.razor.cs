/*
 * Draws StarCount star icons and fills the first CurrentRate of them. A click on a star sets
 * CurrentRate to that star's position unless ReadOnly is set. Parents can also set the rating
 * directly through SetCurrentRate on a component reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace SharedUI.Shared.Controls
{
    public class StarRating : ComponentBase
    {
        [Parameter]
        public int StarCount { get; set; }
        [Parameter]
        public int CurrentRate { get; set; }
        [Parameter]
        public bool ReadOnly { get; set; }
        [Parameter]
        public string ItemClass { get; set; }
        [Parameter]
        public string ContainerClass { get; set; }
        /// <summary>
        /// FillStartColor, EmptyStartColor and SelectedRate lack [Parameter], so markup cannot set
        /// them. The colors come from OnInitialized instead.
        /// </summary>
        public string FillStartColor { get; set; }
        public string EmptyStartColor { get; set; }
        public EventCallback<int> SelectedRate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "rating-star-wrap " + ContainerClass);

            // Stars are numbered from 1. A StarCount of zero or less leaves an empty container.
            // For example, StarCount 5 with CurrentRate 3 fills stars 1–3 and outlines stars 4–5.
            for (int star = 1; star <= StarCount; star++)
            {
                // The loop variable is copied because the click lambda would otherwise capture the
                // single shared star variable. Every star would then report StarCount + 1.
                var position = star;
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "start-item " + ItemClass);
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelectedRate(position)));
                builder.OpenElement(5, "i");
                builder.AddAttribute(6, "class", star <= CurrentRate ? "fa fa-star" : "far fa-star");
                builder.AddAttribute(7, "style", "color:" + (star <= CurrentRate ? FillStartColor : EmptyStartColor));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The colors are assigned after the parameters are first set, so they are in place for the
        /// first render.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            FillStartColor = "#3273dc";
            EmptyStartColor = "#3273dc";
        }
        public void SetCurrentRate(int rate)
        {
            CurrentRate = rate;
            StateHasChanged();
        }
        /// <summary>
        /// A handler created through EventCallback with this as the receiver re-renders the
        /// component afterwards. CurrentRate is a parameter, though, so the parent's next render
        /// can overwrite the clicked value.
        /// </summary>
        public void OnSelectedRate(int rate)
        {
            if (!ReadOnly)
                CurrentRate = rate;
        }
    }
}
