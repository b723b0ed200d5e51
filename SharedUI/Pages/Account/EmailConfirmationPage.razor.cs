/*
 * Asks the account feed whether the user's email is confirmed. If it is not, it shows an error
 * toast and stops. Otherwise it marks the cached user info as confirmed and then invokes the
 * parent's success callback.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;


namespace SharedUI.Pages.Account;

[Route("/ConfirmationEmail")]
public partial class EmailConfirmationPage
{
    [Inject] private ILocalizationService _localizationService { get; set; }
    [Inject] private IAccountFeed _accountFeed { get; set; }
    [Inject] private IMcToast _toast { get; set; }
    [Inject] private IInfoUser _infoUser { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    [Parameter]
    public EventCallback OnSuccessFully { get; set; }
    
    protected async Task IsConfirmed()
    {
        var result = await _accountFeed.IsEmailConfirmed();
        if (result == false)
        {
            await _toast.Show("Tu correo aún no ha sido confirmado", "error");
            return;
        }

        // The flag is set before the callback, so the parent's handler already sees the email as
        // confirmed.
        _infoUser.ConfirmedEmail = true;
        await OnSuccessFully.InvokeAsync();
    }
}
