/*
 * Sends a contact-form message to the backend. The constructor stores a request client and the
 * business settings. SendMessage copies name, email, subject and message from the view model and
 * adds the business id and language from the settings. It posts them as JSON to the contact
 * endpoint and returns the response's Success flag.
 */
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using System;
using System.Threading.Tasks;

namespace SharedUI.Models
{
    public class ContactModel
    {
        IServiceRequest ServiceClient { get; }
        public IBusinessSettings BusinessSettings { get; }

        public ContactModel(IServiceRequest serviceClient, IBusinessSettings businessSettings)
        {
            ServiceClient = serviceClient;
            BusinessSettings = businessSettings;
        }

        public async Task<bool> SendMessage(ContactViewModel viewModel)
        {
            var response = await ServiceClient.PostAsJsonAsync<HttpResult>("api/Contact/SendMessage", new ContactMessageDTO
            {
                BusinessId = BusinessSettings.BusinessId,
                Email = viewModel.Email,
                Language = BusinessSettings.Language,
                Message = viewModel.Message,
                Name = viewModel.Name,
                Subject = viewModel.Subject
            });

            return response.Success;
        }
    }
}
