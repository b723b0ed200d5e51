/*
 * Tracks a per-day visit session for the current user. The session is kept in local storage under
 * one key. A new session is registered with the server when none is stored or the stored one was
 * created on an earlier day. Session and page-visit logs are then posted carrying that session id
 * and the user id. SaveSession and SaveVisitLog both resolve the session id first, so either one
 * may create and register the session.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Session;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;


namespace TelvoFen.Utils.Data.Feed
{
    public class SessionFeed : ISessionFeed
    {
        private readonly NavigationManager _navigationManager;
        private readonly IInfoUser _infoUser;
        private readonly ILocalStorageService _localStorageService;
        private readonly IServiceRequest _serviceRequest;
        private readonly IBusinessSettings _businessSettings;
        /// <summary>
        /// Single storage key used to read, write and remove the session.
        /// </summary>
        private const string KEY_LOCAL_STORAGE = "SessionLog";

        public SessionFeed(ILocalStorageService localStorageService,
                                    IServiceRequest serviceRequest,
                                    IInfoUser infoUser,
                                    NavigationManager navigationManager,
                                    IBusinessSettings businessSettings)
        {
            _navigationManager = navigationManager;
            _infoUser = infoUser;
            _localStorageService = localStorageService;
            _serviceRequest = serviceRequest;
            _businessSettings = businessSettings;

        }

        /// <summary>
        /// If any storage or request step throws, the error is written to the console and an empty
        /// string is returned, so callers then post with an empty session segment.
        /// </summary>
        private async Task<string> GetSessionId()
        {
            try
            {
                SessionStorageModel session =
                    await _localStorageService.GetItemAsync<SessionStorageModel>(KEY_LOCAL_STORAGE, true);
                if (session == null)
                {
                    //Up new Session
                    session = new ();
                    await InsertSession(session.SessionId);
                }
                //Si guardo una sesión ayer, la elimino e inserto una nueva
                if (session.CreationDate.Date != DateTime.Now.Date)
                {
                    // The check compares local calendar days, so a session created late one
                    // evening is replaced by the first call on the next day. The replacement is
                    // registered with the server before it is stored.
                    session = new();
                    await InsertSession(session.SessionId);
                }

                // The session is written back on every successful pass, even when unchanged, so
                // the stored copy matches the id returned.
                await _localStorageService.SetItem(KEY_LOCAL_STORAGE, session, true);
                return session.SessionId;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return string.Empty;
            }
        }

        public void RemoveSession(string sessionId)
        {
           _localStorageService.RemoveItemAsync(KEY_LOCAL_STORAGE, true);
        }

        private async Task InsertSession(string sessionId)
        {
            await _serviceRequest.PostAsJsonStringAsync($"api/VisitLogs/InsertSession/{_businessSettings.BusinessId}/{sessionId}/{_infoUser.Id}");
        }

        public async Task SaveSession()
        {
            await _serviceRequest.PostAsJsonStringAsync($"api/VisitLogs/SaveSession/{await GetSessionId()}/{_infoUser.Id}");
        }

        public async Task SaveVisitLog()
        {
            // The current navigation URI is escaped into the url query parameter.
            await _serviceRequest.PostAsJsonStringAsync($"api/VisitLogs/{_businessSettings.BusinessId}/{await GetSessionId()}/{_infoUser.Id}?url={Uri.EscapeDataString(_navigationManager.Uri)}");
        }
    }
}
