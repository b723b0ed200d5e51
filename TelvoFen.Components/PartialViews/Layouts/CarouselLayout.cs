/*
 * Shows the component's children inside a Carousel, rendering each through ComponentRenderer keyed
 * by child Id, along with carousel settings, CSS classes and animation data attributes. For every
 * product card child it listens for a "RefreshCarousel_" message named after that card's
 * ProductCode, and answers each message with a delayed re-render.
 */
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Base;
using TelvoFen.Components.Models.Carousel;
using TelvoFen.Components.Shared;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelvoFen.Components.PartialViews.Layouts
{
    public class CarouselLayout : BaseComponent, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __Blazor.TelvoFen.Components.PartialViews.Layouts.CarouselLayout.TypeInference.CreateCarousel_0<IComponentViewModel>(__builder, 0, 1, Component.Children, 2, CarouselSettings, 3, AllCssClasses, 4, ClassName, 5, Attributes, 6, Component.Id, 7, (Microsoft.AspNetCore.Components.RenderFragment<IComponentViewModel>)((component) => (__builder2) => {
                __builder2.OpenComponent<ComponentRenderer>(8);
                __builder2.AddComponentParameter(9, "Component", component);
                __builder2.AddComponentParameter(10, "AssemblyName", AssemblyName);
                __builder2.SetKey(component.Id);
                __builder2.CloseComponent();
            }));
        }

        /// <summary>
        /// Read through GetProperty with CarouselDefaultSettings.Default as its argument, and
        /// evaluated again on each access.
        /// </summary>
        private CarouselSettings CarouselSettings => GetProperty(CarouselDefaultSettings.Default);

        /// <summary>
        /// A new dictionary is built on every access, so the carousel receives the current
        /// animation values on each render.
        /// </summary>
        private Dictionary<string, object> Attributes => new() {
            { "data-animation-name", AnimationName },
            { "data-animation-delay", AnimationDelay },
            { "data-animation-duration", AnimationDuration },
        };

        private string ClassName => GetProperty(string.Empty);

        protected override void OnInitialized()
        {
            base.OnInitialized();
            if (HasProductChild()) {
                foreach (var child in GetProductChild())
                {
                    // A child whose ProductCode is ABC subscribes this carousel to
                    // "RefreshCarousel_ABC".
                    MessagingCenter.Subscribe<object, string>(this, "RefreshCarousel_" + child.GetValueAs("ProductCode", string.Empty), ReadyProducts, false);
                }
            }
        }

        protected void ReadyProducts(object sender, string value) {
            // The refresh runs after one second under a timer key built from this carousel's Id.
            // Messages for different products therefore share one key, and CancelFirsInQueue
            // governs how they overlap.
            TimerUtils.InvokeSimple(TimeSpan.FromSeconds(1), () => {
                Refresh();
            }, "RefreshCarousel_" + Component.Id, TimerUtils.ExecuteMode.CancelFirsInQueue);
        }

        public bool HasProductChild() {
            // Matches the exact full type name string, so a subclass or a differently named card
            // type is not counted.
            return Component.Children.Any(c => c.Type == "TelvoFen.Components.PartialViews.Product.ProductCardComponent");
        }

        public List<IComponentViewModel> GetProductChild()
        {
            return Component.Children.Where(c => c.Type == "TelvoFen.Components.PartialViews.Product.ProductCardComponent").ToList();
        }

        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<CarouselLayout>(this);
        }
    }
}
