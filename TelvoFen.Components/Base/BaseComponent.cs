using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Base
{
    public abstract class BaseComponent : ComponentBase, IDisposable
    {
        private bool _shouldRender;

        /// <summary>
        /// This componont can't get injections from a parent component that is an external assembly.
        /// (maybe a Microsoft bug), so we haveto explicity inject it when needed.
        /// </summary>
        [Inject]
        protected IMessagingCenter MessagingCenter { get; set; }

        [Inject]
        public AdaptivePropertiesListener AdaptivePropertiesListener { get; set; }

        /// <summary>
        ///  Because almost all( except External components like once with alui abrev.)
        ///  the assembly name = namespace upto first dot, it's a challange  to get the assembly name it in situ,
        ///  (since its taxing in to use reflection to solve it)
        ///  so during componnet registration this parameter, assembly name is provided , 
        ///  if its not provided  graceful degradation is attempted then.
        /// </summary>
        [Parameter]
        public string AssemblyName { get; set; }

        private IComponentViewModel component;
        [Parameter]
        public IComponentViewModel Component
        {
            get => component;
            set
            {
                component = value;

                if (!(IComponentConfiguration.Instance?.IsPrerender ?? false))
                {    // for instance , flow of control: "FooterConnected" -> "CategoriesConnected" (WatchAdaptiveComponents) ->"Categories" (WatchAdaptiveProperties)  -> WatchAdaptiveProperties (recursively goes delves into children )
                    AdaptivePropertiesListener.WatchAdaptiveComponents(component, IComponentConfiguration.Instance, Refresh);
                }

                // in case not cascaded from BKO,
                // handled here local animation setting before 'ShouldRender' handling, alternative is to override 'ShouldRender'
                SetAnimation();
            }
        }

        [CascadingParameter]
        public IUser _User { get; set; }
        [CascadingParameter]
        public IBusinessConfiguration _businessConfiguration { get; set; }




        public string AnimationName
        {
            get
            {
                return SafeSplitAtIndex(Component?.Animation, ',', 0, string.Empty);
            }
        }
        public string AnimationDelay
        {
            get
            {
                return SafeSplitAtIndex(Component?.Animation, ',', 1, "0");
            }
        }
        public string AnimationDuration
        {
            get
            {
                return SafeSplitAtIndex(Component?.Animation, ',', 2, "1s");
            }
        }
        public Dictionary<string, object> Attributes = new();
        public BaseComponent()
        {
            // in case not cascaded from IC captured here
            SetAnimation();
        }

        private void SetAnimation()
        {
            Attributes?.Clear();
            if (!string.IsNullOrEmpty(AnimationName))
            {
                Attributes["data-animation-name"] = AnimationName;
                Attributes["data-animation-delay"] = AnimationDelay;
                Attributes["data-animation-duration"] = AnimationDuration;
            }
        }


        private IComponentConfiguration configuration;

        [CascadingParameter]
        public IComponentConfiguration Configuration
        {
            get => configuration;
            set
            {
                configuration = value;
                AdaptivePropertiesListener?.SetConfiguration(configuration);
            }
        }


        /// <summary>
        /// Convenience method for case Online vs Offline:
        /// </summary>
        protected bool IsOnline => Configuration.IsOnline;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            Component?.Initialize();

            if (Configuration != null)
            {
                Configuration.PropertyChanged += ViewModelOnPropertyChanged;
            }
            if (Component != null)
            {
                Component.PropertyChanged += ViewModelOnPropertyChanged;
                DraggableViewModel = Component as IInteractiveComponentViewModel;
            }
        }

        private void ViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Refresh();
            MessagingCenter.Send<ComponentBase, string>(this, "PropertyHasChanged", e.PropertyName?.ToLower() ?? string.Empty);
        }

        public void Dispose()
        {
            if (Configuration != null)
            {
                Configuration.PropertyChanged -= ViewModelOnPropertyChanged;
            }
            Component?.Dispose();
        }

        protected void Refresh(Action callback = null)
        {
            InvokeAsync(() =>
            {
                _shouldRender = true;

                callback?.Invoke();
                StateHasChanged();

                _shouldRender = false;
            });
        }

        /// <summary>
        /// Reevalues the need to re-renders the component.
        /// </summary>
        protected override bool ShouldRender()
        {
            return _shouldRender;
        }

        public void SetProperty<T>(string propertyName, T value)
        {
            Component?.SetValueAs(propertyName, value);
        }

        protected T GetProperty<T>(T defaultValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (Component != null)
            {
                return Component.GetValueAs(propertyName ?? string.Empty, defaultValue);
            }
            return defaultValue;
        }

        protected T GetOptionalProperty<T>([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (Component != null)
            {
                return Component.GetValueAs<T>(propertyName ?? string.Empty);
            }
            return default;
        }

        #region Draggable
        /// <summary>
        /// If the Component View Model implements IDraggableComponentViewModel then this property
        /// contains the pointer to set start positions
        /// </summary>
        /// <value></value>
        protected IInteractiveComponentViewModel DraggableViewModel { get; private set; }

        /// <summary>
        /// Tests if this component is draggable (usually used when the component is in and edition context (Admin App))
        /// Check if the componet can be dragged (used in an Admin App)
        /// </summary>
        /// <returns></returns>
        private bool IsDraggable => DraggableViewModel?.IsDraggable ?? false;

        public void OnDragStart(DragEventArgs eventArguments)
        {
            DraggableViewModel?.OnDragStart(eventArguments);
        }

        public void OnDragEnd(DragEventArgs eventArguments)
        {
            DraggableViewModel?.OnDragEnd(eventArguments);
        }

        public void OnClick(MouseEventArgs eventArguments)
        {
            DraggableViewModel?.OnClick(eventArguments);
        }

        protected string DraggableComponentTitle => DraggableViewModel?.DraggableComponentTitle ?? string.Empty;

        /// <summary>
        /// The css classeas for a draggable item.
        /// </summary>
        protected string DraggableClasses => string.Join(' ',
            IsDraggable ? "draggable-item" : string.Empty,
            !string.IsNullOrEmpty(DraggableComponentTitle) ? "with-title" : ""
            );

        protected string IsDraggableStr => IsDraggable.ToString().ToLower();


        protected string AllCssClasses
        {
            get
            {
                return $"{DraggableClasses} {Component.CssClass} {(string.IsNullOrEmpty(AnimationName?.Trim()) ? string.Empty : "animate")} mc-component";
            }
        }

        #endregion
        #region UTILS
        private string SafeSplitAtIndex(string str, char separator, int index, string defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(str))
                {
                    return defaultValue;
                }
                var parts = str.Split(separator);
                return (index >= 0 && index < parts.Length) ? parts[index] : defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        #endregion

        public bool HasFeature(string featureName)
        {
            return _businessConfiguration?.Services?.Contains(featureName) ?? false;
        }

    }
}
