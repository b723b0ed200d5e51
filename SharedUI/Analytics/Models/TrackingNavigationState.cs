/*
 * Holds one tracking on/off flag, starting enabled, registered per scope so each scope toggles its
 * own copy.
 */
namespace SharedUI.Analytics.Models
{
    public class TrackingNavigationState
    {
        private bool _isTrackingEnabled = true;

        public void DisableTracking() => _isTrackingEnabled = false;

        public void EnableTracking() => _isTrackingEnabled = true;

        public bool IsTrackingEnabled() => _isTrackingEnabled;
    }
}
