/*
 * Switches a component's property values by screen width, sign-in state and roles.
 * WatchAdaptiveComponents collects rules from the component's adaptive-properties children, saves
 * the original properties, applies the rule for the current width and subscribes to width
 * messages. Each later width change picks the first matching rule and applies its values. If no
 * rule matches, it restores the saved originals instead, and either way it schedules a refresh.
 * Dispose drops the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.AdaptiveProperties;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Utils
{
    public class AdaptivePropertiesListener : IDisposable
    {
        /// <summary>
        /// True while the saved originals are what the component shows. It keeps the originals from
        /// being written again on every width change that matches no rule.
        /// </summary>
        protected bool AppliedOriginalProperties { get; set; } = true;

        public Dictionary<string, IPropertyValueViewModel> OriginalProperties { get; set; }
        private int screenWidth;
        private AdaptiveSettingItem lastPropertyApplied;
        private readonly IMessagingCenter _messagingCenter;
        private List<AdaptiveSettingItem> _settings;
        private IComponentConfiguration _configuration;
        private Action<Action> _refresh;
        private IComponentViewModel _component;

        public AdaptivePropertiesListener(IMessagingCenter messagingCenter)
        {
            _messagingCenter = messagingCenter;
        }
        
        
        public void WatchAdaptiveComponents(IComponentViewModel component, IComponentConfiguration configuration, Action<Action> refresh)
        {
            // A null component or null children make Any return null, which is not true. So
            // nothing is set up or subscribed unless there is at least one adaptive-properties
            // child.
            if (true != component?.Children?.Any(c => c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent")) return;

            _configuration = configuration;
            _refresh = refresh;
            _component = component;
            SetSettings();
            BackupOriginalProperties();
            if (screenWidth <= 0)
            {
                screenWidth = IUser.Instance?.ScreenWidth ?? 0;
            }
            
            if (screenWidth > 0)
            {
                // Passing one less than the known width makes the equal-width check in
                // SizeWindowChanged fail, so the rule for the current width is applied now. With a
                // width of 1024, the call gets 1023, then reads 1024 back from IUser.Instance.
                SizeWindowChanged(this, screenWidth - 1);
            }
            
            // Subscribing last means a cached width replayed at subscription time finds the
            // settings and originals already in place.
            _messagingCenter.Subscribe<int>(this, "SizeWindowChanged", SizeWindowChanged);
        }

        public void SetSettings()
        {
            if (_component == null )
            {
                return;
            }
            AppliedOriginalProperties = false;
            lastPropertyApplied = null;
            _settings = GetSettings();
        }

        private List<AdaptiveSettingItem> GetSettings()
        {
            // Rules keep the children's order, and GetProperty takes the first match, so an
            // earlier child wins when ranges overlap. A child is dropped if it has no Settings
            // properties or if neither width bound is positive. Roles defaults to empty and
            // IsAuthenticated to "All".
            return _component.Children.Where(c => c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent")
                .Select(c => new AdaptiveSettingItem
                {
                    Component = c,
                    Properties = c.GetValueAs<AdaptiveSettings>("Settings")?.Properties,
                    MaxWidth = c.GetValueAs<int>("MaxWidth"),
                    MinWidth = c.GetValueAs<int>("MinWidth"),
                    Roles = c.GetValueAs<string>("Roles", string.Empty),
                    IsAuthenticated = c.GetValueAs<string>("IsAuthenticated", "All"),
                })
                .Where(c => c.Properties != null && (c.MinWidth > 0 || c.MaxWidth > 0)).ToList();
        }

        public void SetConfiguration(IComponentConfiguration configuration)
        {
            _configuration = configuration;
        }

        private void SizeWindowChanged(object sender, int width)
        {
            if (_configuration.IsPreview)
            {
                return;
            }

            if (screenWidth == width) return;
            // The user's reported width wins over the message argument, which is used only when
            // there is no IUser.Instance.
            screenWidth = IUser.Instance?.ScreenWidth ?? width;
            AppliePropertiesBySize();
        }

        private void AppliePropertiesBySize()
        {
            var property = GetProperty();
            if (property == null)
            {
                lastPropertyApplied = null;
                if (!AppliedOriginalProperties)
                {
                    AppliedPropertiesToParent(OriginalProperties);
                    AppliedOriginalProperties = true;
                }
                return;
            }

            if (property == lastPropertyApplied) return;
            
            AppliedOriginalProperties = false;
            lastPropertyApplied = property;
            AppliedPropertiesToParent(property.Properties);
        }

        private AdaptiveSettingItem GetProperty()
        {
            return _settings.FirstOrDefault(Isvalid);
        }

        private bool Isvalid(AdaptiveSettingItem s)
        {
            return CheckSize(s) && CheckAuthenticate(s) && InRole(s);
        }

        private bool CheckSize(AdaptiveSettingItem s)
        {
            // Both bounds are inclusive: a rule with MinWidth 0 and MaxWidth 767 matches widths 0
            // through 767, and 768 falls outside it.
            return screenWidth >= s.MinWidth && (s.MaxWidth <= 0 || screenWidth <= s.MaxWidth);
        }
        
        
        private bool CheckAuthenticate(AdaptiveSettingItem s)
        {
            // "Autenticados" matches only a signed-in user. "Sin autenticar" matches a user who is
            // not signed in, or no user at all. Any other value, such as the default "All",
            // matches everyone.
            switch (s.IsAuthenticated)
            {
                case "Autenticados" :
                    return IUser.Instance?.IsAuthenticated == true;
                case "Sin autenticar" :
                    return IUser.Instance?.IsAuthenticated != true;
                default:
                    return true;
            }
        }

        private bool InRole(AdaptiveSettingItem s)
        {
            // A blank Roles value matches everyone. Otherwise the whole value is passed to
            // Contains on the user's Roles, and a missing user or roles list fails the check.
            if (string.IsNullOrEmpty( s.Roles?.Trim()))
            {
                return true;
            }
            return IUser.Instance?.Roles?.Contains(s.Roles) == true;
        }

        private void AppliedPropertiesToParent(Dictionary<string, object> properties)
        {
            var component = _component;
            AdaptiveSettings.SetValues(component.GetProperties(), properties, component); 
            // The refresh is delayed 80 ms and keyed by the component's Id with CancelFirsInQueue.
            // A burst of resize messages keeps restarting the timer and ends in one refresh 80 ms
            // after the last change.
            TimerUtils.InvokeSimple(TimeSpan.FromMilliseconds(80), () =>
            {
                _refresh?.Invoke(null);
            }, component.Id, TimerUtils.ExecuteMode.CancelFirsInQueue);
        }


        private void AppliedPropertiesToParent(Dictionary<string, IPropertyValueViewModel> properties)
        {
            var component = _component;
            AdaptiveSettings.SetValues(component.GetProperties(), properties, component); 
            TimerUtils.InvokeSimple(TimeSpan.FromMilliseconds(80), () =>
            {
                _refresh?.Invoke(null);
            }, component.Id, TimerUtils.ExecuteMode.CancelFirsInQueue);
        }
        
        private void BackupOriginalProperties()
        {
            // Only the first backup is kept, so the saved originals are never overwritten by rule
            // values already applied to the component.
            if (OriginalProperties != null)
            {
                return;
            }
            OriginalProperties = _component.CloneComponent().GetProperties();
        }
        
        void IDisposable.Dispose()
        {
            // Asks the messaging center to drop every subscription made with this listener as
            // subscriber, including the SizeWindowChanged one.
            _messagingCenter.Unsubscribe<AdaptivePropertiesListener>(this);
        }

      
    }
}
