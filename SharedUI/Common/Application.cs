/*
 * Runs startup synchronization and decides when a server-sent custom modal is shown. Sync asks the
 * cart to sync, then starts session and visit-log saving and the custom-modal fetch in the
 * background. The fetched modal comes back through the feed's OnCustomModalResult event, which the
 * constructor subscribes to. There, the saved list of displayed modal ids is checked before
 * OnShowModal is raised.
 */
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Utils;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared;

namespace SharedUI.Common
{
    public class Application : IApplication
    {
        private ISessionFeed _sessionFeed;
        private ICart Cart { get; }
        public ICustomModalFeed CustomModalFeed { get; }

        public event EventHandler<CustomModalModel> OnShowModal;

        public Application(
            ICart cart,
            ICustomModalFeed customModalFeed,
            ISessionFeed sessionFeed
        ) 
        {
            _sessionFeed = sessionFeed;
            Cart = cart;
            CustomModalFeed = customModalFeed;
            CustomModalFeed.OnCustomModalResult += CustomModalFeed_OnCustomModalResult;
        }

        public void Sync()
        {
            Cart.SyncCart();

            // SaveSession and SaveVisitLog
            TaskExecutor.RunAsync(() => PushVisitLogs(), () => { });

            // Get custom modal
            TaskExecutor.RunAsync(() => GetCustomModal(), () => { });
     
            SetTypeMicroData();
        }

        public async Task PushVisitLogs() 
        {
            try
            {
                // The session is saved before the visit log. A failure is only written to the
                // console and not rethrown, so if the session save throws, the visit log is not
                // saved.
                await _sessionFeed.SaveSession();
                await _sessionFeed.SaveVisitLog();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private async Task GetCustomModal() 
        {
            string landingPageId = string.Empty;

            string pageHtmlId = string.Empty;

            await CustomModalFeed.GetCustomModal(landingPageId, pageHtmlId);
        }

        private void SetTypeMicroData()
        {
        }

        private async void CustomModalFeed_OnCustomModalResult(object sender, CustomModalModel customModal)
        {
            // A result without a modal id is ignored and nothing is shown.
            if (!string.IsNullOrEmpty(customModal?.CustomModalId))
            {
                List<string> customModalSession = await CustomModalFeed.GetModalDisplayed() ?? new List<string>();

                // A SESSION modal whose id is already in the displayed list is not shown again.
                // Other modes remove the id instead of adding it, so they are shown on every
                // result.
                if (customModal.CustomModalBy.Equals("SESSION") && customModalSession.Contains(customModal.CustomModalId)) return;

                if (customModal.CustomModalBy.Equals("SESSION"))
                    customModalSession.Add(customModal.CustomModalId);
                else
                    customModalSession.Remove(customModal.CustomModalId);
                // The updated list is saved before the modal event is raised.
                CustomModalFeed.SaveModalDisplayed(customModalSession);
             

                OnShowModal?.Invoke(this, customModal);
            }
        }
    }
}
