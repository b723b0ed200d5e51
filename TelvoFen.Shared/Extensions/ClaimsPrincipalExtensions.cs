/*
 * Reads user details from the claims of a signed-in principal, and the readers differ on a missing
 * claim. Id and Email throw. Fullname returns whatever the identity gives as its name. The phone
 * and role readers fall back to an empty string or an empty list. The given name, surname, token,
 * flag and deletion readers catch any exception and return an empty string, false or null.
 */
using TelvoFen.Shared.DTO;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text.Json;

namespace TelvoFen.Shared.Extensions
{
    public static class ClaimsPrincipalExtensions
    {
        public static string Id(this ClaimsPrincipal usr)
        {
            // FindFirst returns null when the claim is absent, so a principal without this claim
            // throws NullReferenceException here instead of getting a default.
            return usr.FindFirst(ClaimTypes.NameIdentifier).Value;
        }

        public static string Email(this ClaimsPrincipal usr)
        {
            return usr.FindFirst(ClaimTypes.Email).Value;
        }

        public static string PrefixPhoneCode(this ClaimsPrincipal usr)
        {
            return usr.FindFirst("PrefixPhoneCode")?.Value ?? string.Empty;
        }

        public static string PhoneNumber(this ClaimsPrincipal usr)
        {
            return usr.FindFirst("PhoneNumber")?.Value ?? string.Empty;
        }

        public static List<string> Roles(this ClaimsPrincipal usr)
        {
            // Roles are stored as one comma-separated claim, e.g. "Admin,Seller" gives ["Admin",
            // "Seller"]. Entries are not trimmed, so "Admin, Seller" keeps a leading space on the
            // second role.
            return usr.FindFirst("Roles")?.Value.Split(',')?.ToList() ?? new List<string>();
        }

        public static string GivenName(this ClaimsPrincipal usr)
        {
            try
            {
                return usr.FindFirst(ClaimTypes.GivenName).Value;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        public static string LastName(this ClaimsPrincipal usr)
        {
            try
            {
                return usr.FindFirst(ClaimTypes.Surname).Value;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        public static string Token(this ClaimsPrincipal usr)
        {
            try
            {
                return usr.FindFirst("Token").Value;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        public static bool ConfirmedEmailClaim(this ClaimsPrincipal usr)
        {
            try
            {
                // A missing claim ends in the catch and gives false; a value that does not parse
                // as a boolean, such as "yes", also gives false because TryParse leaves the out
                // value at its default.
                bool.TryParse(usr.FindFirst("ConfirmedEmailClaim").Value, out bool confirmedEmailClaim);

                return confirmedEmailClaim;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool IsPasswordPredefinedClaim(this ClaimsPrincipal usr)
        {
            try
            {
                bool.TryParse(usr.FindFirst("IsPasswordPredefined").Value, out bool IsPasswordPredefined);

                return IsPasswordPredefined;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool LockedEnableClaim(this ClaimsPrincipal usr)
        {
            try
            {
                bool.TryParse(usr.FindFirst("LockedEnableClaim").Value, out bool LockedEnableClaim);

                return LockedEnableClaim;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Comes from the identity's Name rather than a claim lookup here, so it depends on which
        /// claim type the identity treats as its name.
        /// </summary>
        public static string Fullname(this ClaimsPrincipal usr)
        {
            return usr.Identity.Name;
        }

        public static AccountsScheduledDeletion GetScheduledDeletion(this ClaimsPrincipal usr)
        {
            try
            {
                // A missing claim, malformed JSON or a mismatched shape all end in null, so
                // callers cannot tell them apart from a claim that holds the JSON literal null.
                return JsonSerializer.Deserialize<AccountsScheduledDeletion>(usr.FindFirst("ScheduledDeletionJson").Value);
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
