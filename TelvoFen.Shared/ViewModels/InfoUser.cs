/*
 * Holds the current user's identity, phone, roles and client details. It can be filled from the
 * authentication state's claims or from a UserAccountDTO. The constructor that takes an
 * AuthenticationStateProvider registers the instance as IUser.Instance and starts it as anonymous.
 * GetClaimsPrincipal then refreshes it from the current claims, or resets it to anonymous when the
 * user is not authenticated. Only the IsAuthenticated and IsMobile setters raise OnRefreshed; the
 * other properties change silently.
 */
using Microsoft.AspNetCore.Components.Authorization;
using TelvoFen.Components.Models.User;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models.User;
using TelvoFen.Shared.Services;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace TelvoFen.Shared.ViewModels
{
    public class InfoUser : IUser, IInfoUser
    {
        private AuthenticationStateProvider _authenticationStateProvider;
        private ClaimsPrincipal _claimsPrincipal;

        private string orderId;

        private bool isAuthenticated;

        private bool isMobile;

        public InfoUser(AuthenticationStateProvider authenticationStateProvider)
        {
            // IUser.Instance is static, so the most recently constructed instance replaces any
            // earlier one. The parameterless constructor sets neither this nor the provider, so
            // GetClaimsPrincipal cannot be used on such an instance.
            IUser.Instance = this;
            _authenticationStateProvider = authenticationStateProvider;
            SetAnonymousUser();
        }

        public InfoUser()
        {
        }

        /// <summary>
        /// Setting IsAuthenticated first raises OnRefreshed before the other fields are reset.
        /// LockedEnable, ConfirmedEmail, IsPasswordPredefined, ScheduledDeletion and OrderId are
        /// not touched, so they keep their previous values. PrefixPhoneCode becomes null while the
        /// other strings become empty.
        /// </summary>
        private void SetAnonymousUser()
        {
            IsAuthenticated = false;
            FullName = string.Empty;
            Name = string.Empty;
            Email = "Anonimo";
            Id = "Anonimo";
            LastName = string.Empty;
            Token = string.Empty;
            PrefixPhoneCode = null;
            PhoneNumber = string.Empty;
            Roles = new List<string>();
        }

        public async Task<ClaimsPrincipal> GetClaimsPrincipal()
        {
            var authstate = await _authenticationStateProvider.GetAuthenticationStateAsync();
            _claimsPrincipal = authstate.User;

            // An unauthenticated principal is still returned, not null, after the anonymous reset.
            if (!(_claimsPrincipal?.Identity?.IsAuthenticated ?? false))
            {
                SetAnonymousUser();

                return _claimsPrincipal;
            }

            // IsAuthenticated is assigned before the claim fields, so OnRefreshed handlers run
            // while Id, Email and the rest still hold their old values. Id and Email have no
            // fallback and can become null; most other strings fall back to empty.
            IsAuthenticated = _claimsPrincipal?.Identity.IsAuthenticated ?? false;
            Id = _claimsPrincipal?.Id();
            Email = _claimsPrincipal?.Email();
            FullName = _claimsPrincipal?.Fullname() ?? string.Empty;
            Name = _claimsPrincipal?.GivenName() ?? string.Empty;
            LastName = _claimsPrincipal?.LastName() ?? string.Empty;
            LockedEnable = _claimsPrincipal?.LockedEnableClaim() ?? default;
            ConfirmedEmail = _claimsPrincipal?.ConfirmedEmailClaim() ?? default;
            Token = _claimsPrincipal?.Token() ?? string.Empty;
            PrefixPhoneCode = _claimsPrincipal?.PrefixPhoneCode() ?? string.Empty;
            PhoneNumber = _claimsPrincipal?.PhoneNumber() ?? string.Empty;
            IsPasswordPredefined = _claimsPrincipal?.IsPasswordPredefinedClaim() ?? default;
            Roles = _claimsPrincipal?.Roles() ?? new List<string>();
            ScheduledDeletion = _claimsPrincipal.GetScheduledDeletion();

            return _claimsPrincipal;
        }

        public bool IsAuthenticated
        {
            get => isAuthenticated;
            set
            {
                isAuthenticated = value;
                OnPropertyChanged();
            }
        }

        public bool IsMobile
        {
            get => isMobile;
            set
            {
                isMobile = value;
                OnPropertyChanged();
            }
        }

        public void LoadUser(UserAccountDTO user)
        {
            // As in GetClaimsPrincipal, the event fires before the remaining fields change. A null
            // IsPasswordPredefined becomes false, RolesList is taken as is and may be null, and a
            // null user throws.
            IsAuthenticated = user.IsAuthenticated;
            Id = user.Id;
            Email = user.Email;
            FullName = user.FullName;
            Name = user.UserName;
            LastName = user.LastName;
            LockedEnable = user.LockoutEnabled;
            ConfirmedEmail = user.EmailConfirmed;
            Token = user.Token;
            PrefixPhoneCode = user.PrefixPhoneCode;
            PhoneNumber = user.PhoneNumber;
            Roles = user.RolesList;
            IsPasswordPredefined = user.IsPasswordPredefined.GetValueOrDefault();
        }

        public bool IsPasswordPredefined { get; set; }

        public bool LockedEnable { get; set; }

        public bool ConfirmedEmail { get; set; }

        public string Token { get; set; }

        public string PrefixPhoneCode { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// Not reset by SetAnonymousUser, GetClaimsPrincipal or LoadUser, so it survives login and
        /// logout.
        /// </summary>
        public string OrderId { get => orderId; set => orderId = value; }
        public string Id { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public bool NotHasPendinInformation { get; set; }
        public string Gender { get; set; }
        public UserCustomFieldsModel CustomFields { get; set; }
        public int ScreenWidth { get; set; }
        public string Browser { get; set; }
        public string OS { get; set; }
        public List<string> Roles { get; set; }
        public bool IsBrowserMode { get; set; }
        public string Platform { get; set; }
        public AccountsScheduledDeletion ScheduledDeletion { get; set; }

        public event EventHandler OnRefreshed;

        private void OnPropertyChanged() => OnRefreshed?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Exact, case-sensitive list lookup; null Roles gives false.
        /// </summary>
        public bool IsInRole(string role) => Roles?.Contains(role) ?? false;
    }
}
