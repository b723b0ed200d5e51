/*
 * Subscription service contract with one entry point taking a component model, its configuration
 * and a dialog service passed as plain object.
 */
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Services.Subscription
{
    public interface ISubscriptionService
    {
        void StartService(PropertyComponentModel component, IComponentConfiguration Configuration, object dialogService);
    }
}
