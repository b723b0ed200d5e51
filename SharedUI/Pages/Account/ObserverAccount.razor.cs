/*
 * Checks an authenticated user's account on initialization and after every navigation. Each check
 * asks the account feed whether lockout is enabled and, if so, force-reloads to /AccountLocked.
 * Otherwise it opens the update-information modal when information is pending, at most once per
 * component instance and not on the email confirmation route. The navigation handler is attached
 * in OnInitialized and detached in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Shared;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Account;

public partial class ObserverAccount : ComponentBase, IDisposable
{
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private IInfoUser _infoUser { get; set; }
    [Inject]
    private IAccountFeed _accountFeed { get; set; }
    
    private Modal UpdateInformationModal { get; set; }
    private bool HasPendingInformationChecked { get; set; }
    private bool UpdateInformationIsVisible { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The update form starts visible only when the cached user info says the email is
        // confirmed.
        UpdateInformationIsVisible = _infoUser.ConfirmedEmail;
        IsLockedAccount();
        _navigationManager.LocationChanged += OnLocationChanged;
    }
    
    private void OnLocationChanged(object sender, EventArgs e)
    {
        IsLockedAccount();
    }

    public void Dispose()
    {
        _navigationManager.LocationChanged -= OnLocationChanged;
    }
    
    private void OnSuccessFullyUpdate()
    {
        UpdateInformationModal.Close();
    }

    private void ChangePageUpdateInformation()
    {
        UpdateInformationIsVisible = true;
        UpdateInformationModal?.RefreshContent();
        InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }

    private void IsLockedAccount()
    {
        // Anonymous users skip both the lockout request and the pending-information check.
        if (_infoUser.IsAuthenticated is false)
        {
            return;
        }

        _accountFeed.IsLockoutEnabled().RunAsync(lockedEnable =>
        {
            if (lockedEnable)
            {
                _navigationManager.NavigateTo("/AccountLocked", true);
            }
            else
            {
                PendingAccountUpdate();
            }
        });

    }
    
    private void PendingAccountUpdate()
    {
        if (HasPendingInformationChecked)
        {
            return;
        }

        // This returns before the flag is set, so a later navigation off this route still runs the
        // pending-information check.
        if (_navigationManager.Uri.Contains("/Account/ConfirmEmail"))
        {
            return;
        }
        
        HasPendingInformationChecked = true;
        if (_accountFeed.HasPendingInformation())
        {
            UpdateInformationModal.Show();
        }
    }
}
