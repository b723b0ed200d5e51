// Stands in for the store backend's account and referral routes (sign-up/in, passwords, e-mail confirmation, lockout); its mail goes to GET /stub/outbox.
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Account;
using TelvoFen.Shared.DTO.User;
using TelvoFen.Shared.DTO.UserReferrals;
using TelvoFen.Shared.Models.Relationship;
using TelvoFen.Shared.Models.User;

namespace StoreApi.Endpoints;

public static class AccountEndpoints
{
    private const int MaxFailedSignIns = 5;
    private static readonly Dictionary<string, int> FailedSignIns = [];

    public static void MapAccountEndpoints(this IEndpointRouteBuilder app)
    {
        app.MapAny("api/Account/loginuser", async (HttpContext ctx, Store s) =>
        {
            var login = await ctx.Body<UserAccountDTO>();
            lock (s.Gate)
            {
                var account = s.FindAccount(login?.Email?.Trim(), ctx.BusinessId(login?.BussinesId));
                if (account == null)
                {
                    return Results.Json(new UserAccountDTO { IsAuthenticated = false, Exists = false });
                }

                if (account.Locked)
                {
                    return Results.Json(new UserAccountDTO { IsAuthenticated = false, Exists = true, LockoutEnabled = true, Email = account.Email });
                }

                if (!Store.VerifyPassword(login.ClearTextPassword, account.PasswordHash))
                {
                    var failures = FailedSignIns[account.Id] = FailedSignIns.GetValueOrDefault(account.Id) + 1;
                    if (failures >= MaxFailedSignIns)
                    {
                        account.Locked = true;
                        Mail(s, account.Email, "Cuenta bloqueada", $"Tu cuenta se bloqueó tras {failures} intentos fallidos. Recupera tu contraseña para desbloquearla.");
                    }

                    return Results.Json(new UserAccountDTO { IsAuthenticated = false, Exists = true });
                }

                FailedSignIns.Remove(account.Id);
                return SignIn(ctx, s, account, login.LocalOrderId);
            }
        });
        app.MapAny("api/Account/LoginByAccessToken", async (HttpContext ctx, Store s) =>
        {
            var login = await ctx.Body<AccessTokenLogin>();
            lock (s.Gate)
            {
                var account = s.FindAccount(login?.UserName, ctx.BusinessId(login?.BusinessId));
                if (account == null || account.Locked || string.IsNullOrEmpty(login.Password) || login.Password != account.AccessToken)
                {
                    return Results.Json(new UserAccountDTO { IsAuthenticated = false });
                }

                return SignIn(ctx, s, account, null);
            }
        });
        app.MapAny("api/Account/registeruser", async (HttpContext ctx, Store s) =>
        {
            var create = await ctx.Body<CreateAccountDTO>();
            lock (s.Gate)
            {
                var businessId = s.Business(ctx.BusinessId(create?.BusinessId)).BusinessId;
                if (string.IsNullOrWhiteSpace(create?.Email) || string.IsNullOrWhiteSpace(create.Password) || !create.Email.Contains('@'))
                {
                    return Results.Json(new UserAccountDTO { IsAuthenticated = false, Exists = false });
                }

                if (s.FindAccount(create.Email.Trim(), businessId) != null)
                {
                    return Results.Json(new UserAccountDTO { IsAuthenticated = false, Exists = true });
                }

                var account = new Account
                {
                    BusinessId = businessId,
                    Email = create.Email.Trim(),
                    UserName = create.UserName?.Trim(),
                    LastName = create.LastName?.Trim(),
                    PhoneNumber = (create.PhoneNumber ?? create.ContactPhoneNumber)?.Trim(),
                    PrefixPhoneCode = create.PrefixPhoneCode,
                    PasswordHash = Store.HashPassword(create.Password),
                    CustomFields = create.CustomFields ?? [],
                };
                s.Accounts.Add(account);
                s.AddPoints(account, s.Seed.Points.SignUpPoints, "SIGNUP", "Bienvenida");
                s.Notify(account.Id, businessId, "¡Bienvenido a " + s.Business(businessId).BusinessName + "!", "Tu cuenta está lista", "Usa el cupón BIENVENIDO10 en tu primera compra.");
                SendConfirmation(ctx, s, account);
                return SignIn(ctx, s, account, create.LocalOrderId, existed: false);
            }
        });
        app.MapAny("api/Account/getcurrentuser", (HttpContext ctx, Store s) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Request.Cookies.TryGetValue(Api.SessionCookie, out var session) && s.Sessions.TryGetValue(session, out var id) ? s.FindAccount(id) : null;
                return Results.Json(account == null ? new UserAccountDTO { IsAuthenticated = false } : s.ToDto(account));
            }
        });
        app.MapAny("api/account/logoutuser", (HttpContext ctx, Store s) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.UserId(s);
                ctx.EndSession(s);
                if (s.FindAccount(userId) is Account account)
                {
                    // The access token the browser keeps for signing in again is revoked with the session.
                    account.AccessToken = Store.NewCode(48);
                }

                foreach (var token in s.Tokens.Where(t => t.Value.UserId == userId).Select(t => t.Key).ToList())
                {
                    s.Tokens.Remove(token);
                }
            }

            return Results.Json("Success");
        });
        app.MapAny("api/Account/EmailConfirmed/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(ctx.Account(s, uid)?.EmailConfirmed ?? false);
        });
        app.MapAny("api/Account/UserPhoneBlocked/{uid}/{biz}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(ctx.Account(s, uid)?.PhoneBlocked ?? false);
        });
        app.MapAny("api/Account/LockoutEnabled/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(ctx.Account(s, uid)?.Locked ?? false);
        });
        app.MapAny("api/Account/ValidateEmailConfirmation/{biz}/{userId}/{token}", (Store s, string userId, string token) =>
        {
            lock (s.Gate)
            {
                var account = s.FindAccount(Api.Clean(userId));
                if (account == null || account.EmailToken != Api.Clean(token))
                {
                    return Results.Json(Api.Failed("Invalid confirmation link."));
                }

                account.EmailConfirmed = true;
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Account/ValidateToken/{biz}/{userId}/{token}/{tokenType}/{invalidateToken}", (Store s, string userId, string token, string tokenType, string invalidateToken) =>
        {
            lock (s.Gate)
            {
                var account = s.FindAccount(Api.Clean(userId));
                var valid = account != null && Api.Clean(tokenType) switch
                {
                    "RecoveryPassword" => account.RecoveryToken != null && account.RecoveryToken == Api.Clean(token) && account.RecoveryExpires > DateTime.Now,
                    _ => account.EmailToken == Api.Clean(token),
                };
                if (valid && string.Equals(invalidateToken, "true", StringComparison.OrdinalIgnoreCase) && tokenType == "RecoveryPassword")
                {
                    account.RecoveryToken = null;
                }

                return Results.Json(valid ? Api.Done() : Api.Failed("Invalid token."));
            }
        });
        app.MapAny("api/Account/UpdateAccountInformation", async (HttpContext ctx, Store s) =>
        {
            var update = await ctx.Body<MyAccountDTO>();
            lock (s.Gate)
            {
                var account = ctx.Account(s, update?.UserId);
                if (account == null || account.Id != ctx.UserId(s))
                {
                    return Results.Json(Api.Failed("Sign in to update the account."));
                }

                account.UserName = update.Name?.Trim() ?? account.UserName;
                account.LastName = update.LastName?.Trim() ?? account.LastName;
                account.PhoneNumber = update.Phone?.Trim() ?? account.PhoneNumber;
                account.PrefixPhoneCode = update.PrefixPhoneCode ?? account.PrefixPhoneCode;
                if (!string.IsNullOrEmpty(update.GenderCode))
                {
                    account.CustomFields["Gender"] = update.GenderCode;
                }

                if (!string.IsNullOrEmpty(update.DateOfBirth))
                {
                    account.CustomFields["DateOfBirth"] = update.DateOfBirth;
                }

                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Account/UpdatePassword", async (HttpContext ctx, Store s) =>
        {
            var update = await ctx.Body<UpdatePasswordDTO>();
            lock (s.Gate)
            {
                var account = ctx.Account(s, update?.UserId);
                if (account == null || account.Id != ctx.UserId(s))
                {
                    return Results.Json(Api.Failed("USERNOTFOUND"));
                }

                if (!Store.VerifyPassword(update.OldPassword, account.PasswordHash))
                {
                    return Results.Json(Api.Failed("PASSWORDNOTMATCH"));
                }

                if (string.IsNullOrWhiteSpace(update.NewPassword) || update.NewPassword.Length < 6)
                {
                    return Results.Json(Api.Failed("PASSWORDTOOSHORT"));
                }

                account.PasswordHash = Store.HashPassword(update.NewPassword);
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Account/sendrecoverycode", async (HttpContext ctx, Store s) =>
        {
            var request = await ctx.Body<RecoveryRequest>();
            lock (s.Gate)
            {
                var account = s.FindAccount(request?.UserEmail?.Trim(), ctx.BusinessId(request?.BusinessId));
                if (account == null)
                {
                    return Results.Text("NotFound");
                }

                account.RecoveryCode = Random.Shared.Next(100000, 1000000).ToString();
                account.RecoveryToken = Store.NewCode(32);
                account.RecoveryExpires = DateTime.Now.AddMinutes(30);
                var link = $"{ctx.Request.Scheme}://{ctx.Request.Host}/Account/RecoveryPassword/{account.RecoveryToken}/{account.Id}";
                Mail(s, account.Email, "Recupera tu contraseña", $"Tu código es {account.RecoveryCode}. También puedes usar este enlace: {link}");
                return Results.Text("Success");
            }
        });
        app.MapAny("api/Account/recoverpassword", async (HttpContext ctx, Store s) =>
        {
            var request = await ctx.Body<RecoveryRequest>();
            lock (s.Gate)
            {
                var account = s.FindAccount(request?.UserEmail?.Trim(), ctx.BusinessId(request?.BusinessId));
                if (account?.RecoveryCode == null || account.RecoveryCode != request.VerificationCode?.Trim() || account.RecoveryExpires < DateTime.Now)
                {
                    return Results.Text("InvalidCode");
                }

                return Results.Text(ResetPassword(account, request.NewPassword));
            }
        });
        app.MapAny("api/Account/RecoverPasswordByUserId", async (HttpContext ctx, Store s) =>
        {
            var request = await ctx.Body<RecoveryRequest>();
            lock (s.Gate)
            {
                var account = s.FindAccount(request?.UserId);
                if (account?.RecoveryToken == null || account.RecoveryToken != request.VerificationCode || account.RecoveryExpires < DateTime.Now)
                {
                    return Results.Text("InvalidToken");
                }

                return Results.Text(ResetPassword(account, request.NewPassword));
            }
        });
        app.MapAny("api/Account/Deletion/Cancel/{uid}/{biz}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                if (account == null || account.ScheduledRemoval == null)
                {
                    return Results.Json(Api.Failed("No deletion is scheduled."));
                }

                account.ScheduledRemoval = null;
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Account/Deletion/{uid}/{biz}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                if (account == null || account.Id != ctx.UserId(s))
                {
                    return Results.Json(Api.Failed("Sign in to delete the account."));
                }

                account.ScheduledRemoval = DateTime.Now.AddDays(30);
                Mail(s, account.Email, "Eliminación de cuenta programada", $"Tu cuenta se eliminará el {account.ScheduledRemoval:dd/MM/yyyy}. Inicia sesión y cancela si cambias de opinión.");
                return Results.Json(Api.Done(value: account.ScheduledRemoval.Value.ToString("O")));
            }
        });

        // ----- User fields and preferences -----
        app.MapAny("api/UserPreference/Upsert", async (HttpContext ctx, Store s) =>
        {
            var preference = await ctx.Body<UpsertUserPreference>();
            lock (s.Gate)
            {
                var account = ctx.Account(s, preference?.UserId);
                if (account == null || string.IsNullOrEmpty(preference.PreferenceName))
                {
                    return Results.Json(Api.Failed("Unknown user or preference."));
                }

                account.Preferences[preference.PreferenceName] = preference.PreferenceValue;
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/User/Relationships/{biz}/{uid}", (Store s, string biz) =>
        {
            var business = s.Business(Api.Clean(biz));
            return Results.Json(new UserRelationshipModel { Email = business.ContactMailToList, FullName = "Atención al cliente " + business.BusinessName, PhoneNumber = business.Phone });
        });
        app.MapAny("api/UserCustomFields/Upsert/{biz}/{uid}", async (HttpContext ctx, Store s, string uid) =>
        {
            var fields = await ctx.Body<Dictionary<string, string>>() ?? [];
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                if (account == null)
                {
                    return Results.Json(false);
                }

                foreach (var (name, value) in fields)
                {
                    account.CustomFields[name] = value;
                }

                return Results.Json(true);
            }
        });
        app.MapAny("api/UserCustomFields/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                if (account == null)
                {
                    return Results.Json<UserCustomFieldsModel>(null);
                }

                var gender = account.CustomFields.GetValueOrDefault("Gender");
                return Results.Json(new UserCustomFieldsModel
                {
                    UserPhoneNumberInWhiteList = !account.PhoneBlocked,
                    GenderCode = gender,
                    GenderName = s.Seed.Genders.FirstOrDefault(g => g.GenderCode == gender)?.GenderName,
                    DateOfBirth = account.CustomFields.GetValueOrDefault("DateOfBirth"),
                    CallingCodeContactPhone = account.CustomFields.GetValueOrDefault("CallingCode-ContactPhone") ?? account.PrefixPhoneCode,
                    ContactPhone = account.CustomFields.GetValueOrDefault("Contact-Phone") ?? account.PhoneNumber,
                });
            }
        });

        // ----- Referrals -----
        app.MapAny("api/UserReferrals/activeProgram", (Store s) => Results.Json(s.Seed.ReferralProgram));
        app.MapAny("api/UserReferrals/Validate/{referralId}", (Store s, string referralId) =>
        {
            lock (s.Gate) return Results.Json(s.Referrals.Any(r => r.ReferralId == Api.Clean(referralId) && r.State == "Pending"));
        });
        app.MapAny("api/UserReferrals/Accept/{referralId}", (HttpContext ctx, Store s, string referralId) =>
        {
            lock (s.Gate)
            {
                var referral = s.Referrals.FirstOrDefault(r => r.ReferralId == Api.Clean(referralId) && r.State == "Pending");
                var referred = ctx.Account(s);
                if (referral == null || referred == null || referred.Id == referral.ReferrerId)
                {
                    return Results.Json(false);
                }

                referral.State = "Accepted";
                referral.ReferredUserEmail = referred.Email;
                if (s.FindAccount(referral.ReferrerId) is Account referrer)
                {
                    s.AddPoints(referrer, s.Seed.ReferralProgram?.RewardPoints ?? s.Seed.Points.ReferralPoints, "REFERRAL", "Referido " + referred.FullName);
                    s.Notify(referrer.Id, referrer.BusinessId, "¡Tu invitado se registró!", referred.FullName, "Ganaste puntos por tu referido.");
                }

                return Results.Json(true);
            }
        });
        app.MapAny("api/UserReferrals/all/{pageIndex}/{pageSize}", (HttpContext ctx, Store s, string pageIndex, string pageSize) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.UserId(s);
                var mine = s.Referrals.Where(r => r.ReferrerId == userId).OrderByDescending(r => r.Created).ToList();
                return Results.Json(new PaginationResult<UserReferralDto> { Results = mine.Page(Api.Int(pageSize, 20), Api.Int(pageIndex, 1)).Select(ToDto).ToList() });
            }
        });
        app.MapAny("api/UserReferrals/new", async (HttpContext ctx, Store s) =>
        {
            var invite = await ctx.Body<NewReferralDto>();
            lock (s.Gate)
            {
                var referrer = ctx.Account(s);
                var email = invite?.ReferredUserEmail?.Trim();
                if (referrer == null || string.IsNullOrEmpty(email) || !email.Contains('@') || s.FindAccount(email, referrer.BusinessId) != null
                    || s.Referrals.Any(r => string.Equals(r.ReferredUserEmail, email, StringComparison.OrdinalIgnoreCase)))
                {
                    return Results.Json<UserReferralDto>(null);
                }

                var referral = new Referral { ReferrerId = referrer.Id, BusinessId = referrer.BusinessId, ReferredUserEmail = email, ReferredUserName = invite.ReferredUserName?.Trim() };
                s.Referrals.Add(referral);
                Invite(ctx, s, referral, referrer);
                return Results.Json(ToDto(referral));
            }
        });
        app.MapAny("api/UserReferrals/resend/{referralId}", (HttpContext ctx, Store s, string referralId) =>
        {
            lock (s.Gate)
            {
                var referral = s.Referrals.FirstOrDefault(r => r.ReferralId == Api.Clean(referralId) && r.State == "Pending" && r.ReferrerId == ctx.UserId(s));
                if (referral != null)
                {
                    Invite(ctx, s, referral, s.FindAccount(referral.ReferrerId));
                }

                return Results.Json(referral != null);
            }
        });

        // ----- Stand-in only: the outbox and unlocking an account -----
        app.MapGet("stub/outbox", (Store s) =>
        {
            lock (s.Gate) return Results.Json(s.Messages.OfType<MailMessage>().OrderByDescending(m => m.Date).ToList());
        });
        app.MapPost("stub/accounts/{email}/unlock", (Store s, string email) =>
        {
            lock (s.Gate)
            {
                var accounts = s.Accounts.Where(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)).ToList();
                accounts.ForEach(a => { a.Locked = false; FailedSignIns.Remove(a.Id); });
                return Results.Json(Api.Done(value: accounts.Count.ToString()));
            }
        });
    }

    private static IResult SignIn(HttpContext ctx, Store s, Account account, string localOrderId, bool existed = true)
    {
        ctx.StartSession(s, account);
        var cart = Api.Clean(localOrderId) is string orderId && s.Orders.TryGetValue(orderId, out var order) && order.IsCart ? order : null;
        if (cart != null && cart.Head.UserId == "Anonimo")
        {
            cart.Head.UserId = account.Id;
            cart.Head.UserEmail = account.Email;
        }

        var user = s.ToDto(account);
        user.Exists = existed;
        return Results.Json(user);
    }

    private static string ResetPassword(Account account, string newPassword)
    {
        if (string.IsNullOrWhiteSpace(newPassword) || newPassword.Length < 6)
        {
            return "PasswordTooShort";
        }

        account.PasswordHash = Store.HashPassword(newPassword);
        account.RecoveryCode = null;
        account.RecoveryToken = null;
        account.Locked = false;
        FailedSignIns.Remove(account.Id);
        return "Success";
    }

    private static void SendConfirmation(HttpContext ctx, Store s, Account account) =>
        Mail(s, account.Email, "Confirma tu correo",
            $"Abre {ctx.Request.Scheme}://{ctx.Request.Host}/Account/ConfirmEmail?user={account.Id}&code={account.EmailToken} para confirmar tu correo.");

    private static void Invite(HttpContext ctx, Store s, Referral referral, Account referrer) =>
        Mail(s, referral.ReferredUserEmail, referrer?.FullName + " te invita a " + s.Business(referral.BusinessId).BusinessName,
            $"Regístrate en {ctx.Request.Scheme}://{ctx.Request.Host}/Login?referralId={referral.ReferralId}");

    internal static void Mail(Store s, string to, string subject, string body)
    {
        s.Messages.Add(new MailMessage(to, subject, body, DateTime.Now));
        Console.WriteLine($"[StoreApi outbox] To: {to} | {subject} | {body}");
    }

    private static UserReferralDto ToDto(Referral r) => new()
    {
        ReferredUserEmail = r.ReferredUserEmail,
        ReferredUserName = r.ReferredUserName,
        StateDescription = r.State == "Accepted" ? "Registrado" : "Invitación enviada",
        CanResendEmail = r.State == "Pending",
    };

    private sealed class AccessTokenLogin
    {
        public string BusinessId { get; set; }
        public string LoginSecurityMethod { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    private sealed class RecoveryRequest
    {
        public string UserEmail { get; set; }
        public string UserId { get; set; }
        public string VerificationCode { get; set; }
        public string NewPassword { get; set; }
        public string BusinessId { get; set; }
        public string Language { get; set; }
    }
}

public sealed record MailMessage(string To, string Subject, string Body, DateTime Date);
