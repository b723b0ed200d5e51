/*
 * Stores in protected local storage whether the user may see credit card details and when that was
 * last set, and reads both values back together. AuthToShowCreditCard does not await its two
 * writes, so a read made right after it may still return the older values.
 */
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Utils;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace TelvoFen.Shared.Models.Account
{
    public class SecurityLogin : ISecurityLogin
    {
        private ILocalStorageService _localStorageService;

        /// <summary>
        /// The write and the parse both use this format with the invariant culture; if it changes,
        /// timestamps stored earlier no longer parse.
        /// </summary>
        private string DateFormat = "yyyy-MM-dd HH:mm";

        public SecurityLogin(ILocalStorageService localStorageService)
        {
            _localStorageService = localStorageService;
        }

        public void AuthToShowCreditCard(bool auth)
        {
            TaskExtension.RunAsync(_localStorageService.SetItem<bool>("AuthToShowCreditCard", auth, protectLocalStorage: true, false));
            TaskExtension.RunAsync(_localStorageService.SetItem<string>("LasAuthToShowCreditCard", DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture), protectLocalStorage: true, false));
        }

        public async Task<(bool authToShowCreditCard, DateTime lasAuthToShowCreditCard)> IsAuthToShowCreditCard()
        {
            var task_results = await TaskExecutor.WhenAll(
                _localStorageService.GetItemAsync<bool>("AuthToShowCreditCard", protectLocalStorage: true, false),
                _localStorageService.GetItemAsync<string>("LasAuthToShowCreditCard", protectLocalStorage: true, false)
                );

            // A missing value or text that does not match the format leaves dt at
            // DateTime.MinValue, and that is what callers receive as the last time.
            DateTime.TryParseExact(task_results.Item2, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt);

            return (task_results.Item1, dt);
        }
    }
}
