/*
 * Contract for a contact service with a single entry point taking a component model, its
 * configuration and an untyped dialog service.
 */
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.ViewModels;


namespace TelvoFen.Shared.Services.Contact
{
    public interface IContactService
    {

        void StartService(PropertyComponentModel component, IComponentConfiguration Configuration, object dialogService);
    }
}
