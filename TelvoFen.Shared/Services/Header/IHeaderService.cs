/*
 * Header service contract: set a title string, and start the service from a component model, a
 * user, its configuration and a dialog service passed as plain object.
 */
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Services.Header
{
    public interface IHeaderService
    {
        void SetTitle(string title);
        void StartService(PropertyComponentModel component, IUser user, IComponentConfiguration Configuration, object dialogService);
    }
}
