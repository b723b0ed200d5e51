/*
 * Both calls share one MailListDTO. SetMailSubscription fills it from the signed-in user, or with
 * empty strings for a guest. Subscribe then overwrites both fields with the form's values and
 * posts the DTO to the business's subscribe endpoint. A null response counts as failure, as does
 * one whose Success is not true.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.User;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using System;
using System.Threading.Tasks;

namespace SharedUI.Models
{
    /// <summary>
    /// The newsletter sign-up: the form starts from the signed-in user's e-mail and name, and
    /// Subscribe adds the given ones to the business's mailing list.
    /// </summary>
    public class SubscriptionFormModel : ISubscriptionFormModel
    {
        IServiceRequest ServiceClient { get; }
        IInfoUser InfoUser { get; }
        public IBusinessSettings BusinessSettings { get; }
        public MailListDTO MailList { get; set; } = new MailListDTO();

        public SubscriptionFormModel(IServiceRequest serviceClient, IBusinessSettings businessSettings, IInfoUser infoUser)
        {
            ServiceClient = serviceClient;
            BusinessSettings = businessSettings;
            InfoUser = infoUser;
        }

        public Task<bool> SetMailSubscription()
        {
            // A new DTO replaces the old one, so a guest's form starts empty even if a signed-in
            // user filled the previous one.
            MailList = new MailListDTO
            {
                Email = InfoUser.IsAuthenticated ? InfoUser.Email : string.Empty,
                UserName = InfoUser.IsAuthenticated ? InfoUser.FullName : string.Empty
            };

            // Nothing here is awaited; the task is already complete and its result is always true.
            return Task.FromResult(true);
        }

        public async Task<bool> Subscribe(string email, string userName)
        {
            MailList.Email = email;
            MailList.UserName = userName;

            // The business id goes in the route and the DTO is the JSON body.
            var response = await ServiceClient.PostAsJsonAsync<HttpResult>($"api/MailList/Subscribe/{BusinessSettings.BusinessId}", MailList);

            return response?.Success == true;
        }
    }
}
