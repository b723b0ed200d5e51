/*
 * Fills a footer component's properties from the business settings and from localized labels. It
 * then calls Refresh once, after every value has been written.
 */
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Services.Localization;
using TelvoFen.Components.Models.Component;
using System.Linq;

namespace SharedUI.Services.Footer;
public class FooterService : BaseService, IFooterService
{
    private readonly IBusinessSettings _businessSettings;
    public FooterService(IBusinessSettings businessSettings)
    {
        _businessSettings = businessSettings;
    }

    public void StartService(PropertyComponentModel component)
    {
        // The logo path is prefixed with AppConfigurations.UrlS3. A null logo leaves only the
        // prefix.
        SetProperty<string>("BusinessLogo", AppConfigurations.UrlS3 + _businessSettings.BusinessLogo, component);
        // T is inferred as the list type. When the settings have no social media list, SocialMedia
        // is set to null.
        SetProperty("SocialMedia", _businessSettings.SocialMediaList?.ToList(), component);
        SetProperty<string>("BusinessName", _businessSettings.BusinessName, component);
        SetProperty<string>("BusinessEmail", _businessSettings.ContactMailToList, component);
        SetProperty<string>("BusinessPhone", _businessSettings.Phone, component);
        SetProperty<string>("BusinessAddress", _businessSettings.Address, component);
        SetProperty<string>("ContactTitle", LocalizationService.GetString("ContactUs"), component);
        SetProperty<string>("AddressTitle", LocalizationService.GetString("Address"), component);
        component.Refresh("Properties");
    }
}
