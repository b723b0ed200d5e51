/*
 * Layout that renders nothing until the startup service reports that its required services are
 * ready, then shows a HeadBuilder followed by the page Body. It copies the startup service's
 * IsLoaded once at initialization and otherwise waits for OnReadyRequiredService. That handler
 * marks the layout loaded, requests a render and asks startup to initialize the remaining
 * services. Dispose removes the subscription.
 */
using System;
using TelvoFen.Components.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared.Builders;
using TelvoFen.Shared.Services;

namespace SharedUI.Shared
{
    public class _EmptyLayout : LayoutComponentBase, IDisposable
    {
        private bool IsLoaded { get; set; }

        [Inject] IBusinessSettings _businessSettings { get; set; }
        [Inject] IStartup _startup { get; set; }

        [CascadingParameter] private IComponentConfiguration ComponentConfiguration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any frame is added leaves the layout empty, so neither HeadBuilder
            // nor Body is created until IsLoaded is true.
            if (!IsLoaded)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main mc-container");
            builder.OpenComponent<HeadBuilder>(2);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n        ");
            builder.AddContent(4, Body);
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            IsLoaded = _startup.IsLoaded;
            _startup.OnReadyRequiredService += OnReadyRequiredService;
        }

        private void OnReadyRequiredService(object sender, EventArgs e)
        {
            InitLogin();
            // The remaining services are started only after the layout has been flagged loaded and
            // a render has been requested.
            _startup.InitOtherServices();
        }

        private void InitLogin()
        {
            IsLoaded = true;
            // InvokeAsync lets the ready event be raised from any context, and the returned task
            // is not awaited.
            InvokeAsync(() =>
            {

                StateHasChanged();
            });
        }
        public void Dispose()
        {
            _startup.OnReadyRequiredService -= OnReadyRequiredService;
        }
    }
}
