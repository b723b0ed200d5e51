/*
 * Returns a localized welcome text chosen by the current user's gender. The gender is read once,
 * in the constructor, into a settable property.
 */
using TelvoFen.Components.Services;
using TelvoFen.Shared.Services;

namespace TelvoFen.Utils.Data.Feed
{
    public class WelcomeByGenderUserFeed
        : Shared.Feed.IWelcomeByGenderUser
    {
        readonly ILocalizationService _localizationService;
        public string UserGender { get; set; }
        public WelcomeByGenderUserFeed(IInfoUser _infoUser, ILocalizationService localizationService)
        {
            _localizationService = localizationService;
            UserGender = _infoUser.Gender;
        }

        public string GetWelcomeByGenderUser()
        {
            // Only the exact value "F" selects the "WelcomeWomen" key. Null, empty or any other
            // value falls back to "Welcome".
            if (UserGender == "F")
            {
                return _localizationService.GetString("WelcomeWomen");
            }
            else
            {
                return _localizationService.GetString("Welcome");

            }
        }
    }
}
