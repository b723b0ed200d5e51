/*
 * Signs the user out as soon as the page initializes, by calling the injected account feed's
 * logout with the root path.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Feed;

namespace SharedUI.Pages.Account
{
    [Route("/SignOut")]
    public class SignOut : ComponentBase
    {
        [Inject]
        private IAccountFeed _accountFeed { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await _accountFeed.LogoutUser("/");
        }
    }
}
