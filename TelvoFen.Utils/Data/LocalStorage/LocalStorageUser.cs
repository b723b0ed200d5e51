/*
 * Provides the current order id stored under "OrderId", and creates and saves a new one when none
 * is stored.
 */
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.LocalStorage
{
    public class LocalStorageUser
    {
        public ILocalStorageService LocalStorageService { get; }
        public IBusinessSettings BusinessSettings { get; }
        public LocalStorageUser(ILocalStorageService localStorageService, IBusinessSettings businessSettings)
        {
            LocalStorageService = localStorageService;
            BusinessSettings = businessSettings;
        }

        public async Task<string> GetCurrentOrderId()
        {
            string orderId = await LocalStorageService.GetItemAsync<string>("OrderId", true);

            if (string.IsNullOrEmpty(orderId))
            {
                orderId = RefreshOrderId();
            }

            return orderId;
        }
        public string RefreshOrderId()
        {
            // The id joins the business id without spaces, the local year minus its first two
            // digits, the unpadded month (3 or 11), and the first 13 characters of an upper-case
            // GUID, which are eight hex digits, a dash and four hex digits.
            string orderId = BusinessSettings.BusinessId.Substring(0, BusinessSettings.BusinessId.Length).Replace(" ", "")
                                        + DateTime.Now.Year.ToString().Remove(0, 2)
                                        + DateTime.Now.Month.ToString()
                                        + Guid.NewGuid().ToString().ToUpper().Substring(0, 13);

            // The save is started without awaiting it, so the new id is returned at once.
            SaveOrderId(orderId).RunAsync();
            return orderId;
        }
        public async Task SaveOrderId(string orderId)
        {
            await LocalStorageService.SetItem("OrderId", orderId, true);
        }
    }
}
