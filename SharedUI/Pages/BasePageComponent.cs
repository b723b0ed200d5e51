/*
 * Two base classes make components wait for app startup. On initialization each one subscribes to
 * the startup service's two readiness events, runs the InitializedAsync hook, and calls
 * OnReadyPage at once if startup has already loaded. The event handlers use the CalledReadyPage
 * and CalledSecondaryResourcePage flags so that each hook runs at most once from its event, and
 * disposal detaches both handlers. The two classes have the same members and differ only in their
 * base type.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;
using TelvoFen.Components.Base;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Services;

namespace SharedUI.Pages
{

    /// <summary>
    /// Explicit IDisposable implementation: it calls the base Dispose first, then detaches both
    /// startup handlers so the startup service no longer references this component.
    /// </summary>
    public class BaseCustomComponentRenderer : BaseComponent, IDisposable
    {
        void IDisposable.Dispose()
        {
            Dispose();
            _startup.OnReadyRequiredService -= OnReadyRequiredService;
            _startup.OnReadySecondaryResourcesRequired -= OnReadySecondaryResourcesRequired;
        }
        /// <summary>
        /// The framework injects this before OnInitializedAsync runs, and every member below relies
        /// on it being set.
        /// </summary>
        [Inject]
        public IStartup _startup { get; set; }

        public bool ReadyToLoad => _startup.IsLoaded;
        /// <summary>
        /// Guard flags checked by the event handlers; once a flag is set, later raises of the
        /// matching event are ignored.
        /// </summary>
        public bool CalledReadyPage { get; set; }
        public bool CalledSecondaryResourcePage { get; set; }


        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Subscribing before the IsLoaded check means that if startup finishes while
            // InitializedAsync is running, the handler still reaches the component.
            _startup.OnReadyRequiredService += OnReadyRequiredService;
            _startup.OnReadySecondaryResourcesRequired += OnReadySecondaryResourcesRequired;
            await InitializedAsync().ConfigureAwait(true);
            // If startup finished before this component was created, the event has already fired,
            // so the hook is called directly here.
            if (_startup.IsLoaded)
                await OnReadyPage().ConfigureAwait(true);
        }
        protected override async Task OnParametersSetAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Until startup reports that it is loaded, parameter updates do not reach the
            // ParametersSetAsync hook.
            if (_startup.IsLoaded)
                await ParametersSetAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Handles the required-services event; the flag limits OnReadyPage to one call from this
        /// handler however often the event is raised.
        /// </summary>
        void OnReadyRequiredService(object sender, EventArgs e)
        {
            if (!CalledReadyPage)
            {
                CalledReadyPage = true;
                OnReadyPage();

            }
        }
        /// <summary>
        /// Same once-only guard as above, applied to the secondary-resources event and its hook.
        /// </summary>
        void OnReadySecondaryResourcesRequired(object sender, EventArgs e)
        {
            if (!CalledSecondaryResourcePage)
            {
                CalledSecondaryResourcePage = true;
                OnSecondaryResourceReady();
            }
        }

        /// <summary>
        /// Overridable hooks that do nothing by default; subclasses put their work here instead of
        /// overriding the lifecycle methods above.
        /// </summary>
        protected virtual Task InitializedAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnReadyPage()
        {
            return Task.CompletedTask;
        }
        protected virtual Task OnSecondaryResourceReady()
        {
            return Task.CompletedTask;
        }
        protected virtual Task ParametersSetAsync()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Gives the same startup-aware lifecycle to components that derive directly from
    /// ComponentBase; its Dispose only detaches the two startup handlers.
    /// </summary>
    public class BaseComponentRenderer : ComponentBase, IDisposable
    {
        public void Dispose()
        {
            _startup.OnReadyRequiredService -= OnReadyRequiredService;
            _startup.OnReadySecondaryResourcesRequired -= OnReadySecondaryResourcesRequired;
        }
        [Inject]
        public IStartup _startup { get; set; }

        public bool ReadyToLoad => _startup.IsLoaded;
        public bool CalledReadyPage { get; set; }
        public bool CalledSecondaryResourcePage { get; set; }


        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            _startup.OnReadyRequiredService += OnReadyRequiredService;
            _startup.OnReadySecondaryResourcesRequired += OnReadySecondaryResourcesRequired;
            await InitializedAsync().ConfigureAwait(true);
            if (_startup.IsLoaded)
                await OnReadyPage().ConfigureAwait(true);
        }
        protected override async Task OnParametersSetAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            if (_startup.IsLoaded)
                await ParametersSetAsync().ConfigureAwait(true);
        }

        void OnReadyRequiredService(object sender, EventArgs e)
        {
            if (!CalledReadyPage)
            {
                CalledReadyPage = true;
                OnReadyPage();

            }
        }
        void OnReadySecondaryResourcesRequired(object sender, EventArgs e)
        {
            if (!CalledSecondaryResourcePage)
            {
                CalledSecondaryResourcePage = true;
                OnSecondaryResourceReady();
            }
        }

        protected virtual Task InitializedAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnReadyPage()
        {
            return Task.CompletedTask;
        }
        protected virtual Task OnSecondaryResourceReady()
        {
            return Task.CompletedTask;
        }
        protected virtual Task ParametersSetAsync()
        {
            return Task.CompletedTask;
        }
    }
}
