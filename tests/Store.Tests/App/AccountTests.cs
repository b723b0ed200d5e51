/*
 * Drives the store's web app through bUnit: it renders pages with RenderAppAsync, fills inputs,
 * clicks and submits, then checks both the rendered markup and the records in Api.Store, such as
 * accounts, sessions, sent mail and tokens. Each test creates its own account with NewAccount
 * under a distinct e-mail, and many sign in with SignInAsync before rendering a protected page. UI
 * effects arrive asynchronously, so they are awaited with WaitForAssertion or the polling WaitFor
 * helper, both bounded by Wait. The first group runs whole account flows; the second checks the
 * claims, token renewal and redirects those flows depend on.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Bunit.TestDoubles;
using StoreApi;
using StoreApi.Endpoints;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace Store.Tests.App;

/// <summary>
/// The account jobs (sign up, sign in and out, passwords, e-mail confirmation, profile, deletion, lockout) through the
/// app's own pages and services over the backend stand-in, and the rules they rest on.
/// </summary>
public class AccountTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    /// <summary>
    /// Shared timeout for every WaitForAssertion call and for the WaitFor polling loop, so a flow
    /// that never reaches its expected state fails after 15 seconds instead of hanging.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// IClassFixture gives every test in this class the same StoreAppFixture instance, so accounts
    /// added to Api.Store stay there for later tests, which is why each test signs up or creates a
    /// different e-mail.
    /// </summary>
    public AccountTests(StoreAppFixture api) : base(api) { }

    // ----- The jobs -----

    [Fact]
    public async Task Sign_up_registers_the_new_customer_with_dialing_code_and_id_and_signs_them_in()
    {
        var app = await RenderAppAsync("/SignUp");

        // Values go to the mc-input fields in document order; the assertions below show that order
        // is first name, last name, phone, identification, e-mail, password.
        Fill(app, "main input.mc-input", "Marta", "Ríos", "88887777", "001-050505-0000E", "marta@example.com", "Marta123*");
        // The dialing code comes from a select rather than an input, so it is set with its own
        // change event; "+52" is checked later against PrefixPhoneCode.
        await app.InvokeAsync(() => app.Find("main select.mc-select").Change("+52"));
        await app.InvokeAsync(() => app.Find("main form").Submit());

        // Success is judged by the app navigating to BaseUri, the home page.
        app.WaitForAssertion(() => Assert.Equal(Get<NavigationManager>().BaseUri, Get<NavigationManager>().Uri), Wait);
        var account = Api.Store.FindAccount("marta@example.com");
        Assert.Equal(("Marta", "Ríos", "+52", "88887777"), (account.UserName, account.LastName, account.PrefixPhoneCode, account.PhoneNumber));
        // Identification has no property on Account; the store keeps it in CustomFields under the
        // "Identification" key.
        Assert.Equal("001-050505-0000E", account.CustomFields["Identification"]);
        var user = await Get<IInfoUser>().GetClaimsPrincipal();
        // The principal's NameIdentifier must equal the stored account Id, showing the new session
        // belongs to the account just created.
        Assert.Equal(account.Id, user.FindFirst(ClaimTypes.NameIdentifier)?.Value);
    }

    [Fact]
    public async Task Sign_up_with_an_e_mail_already_taken_says_so()
    {
        var app = await RenderAppAsync("/SignUp");

        // Uses the fixture's DemoEmail, which the expected message shows is already registered.
        Fill(app, "main input.mc-input", "Otra", "Persona", "88880000", "001-060606-0000F", StoreAppFixture.DemoEmail, "Otra1234*");
        On(app, () => app.Find("main form").Submit());

        app.WaitForAssertion(() => Assert.Contains($"Ya existe una cuenta con el correo '{StoreAppFixture.DemoEmail}'", app.Markup), Wait);
        // A refused sign-up must leave the visitor signed out.
        Assert.False(Get<IInfoUser>().IsAuthenticated);
    }

    [Fact]
    public async Task Sign_in_refuses_a_wrong_password_and_with_the_right_one_opens_the_page_asked_for()
    {
        var account = NewAccount("pedro@example.com", "Pedro123*");
        var app = await RenderAppAsync("/SignIn?returnUrl=myaccount");

        // The first attempt uses a wrong password and must show the wrong-credentials message
        // before the right one is tried on the same form.
        Type(app, "main input.mc-input", account.Email, "Mala1234*");
        On(app, () => app.Find("main button.account-login").Click());
        app.WaitForAssertion(() => Assert.Contains("Usuario o contraseña incorrectos.", app.Markup), Wait);

        Type(app, "main input.mc-input", account.Email, "Pedro123*");
        On(app, () => app.Find("main button.account-login").Click());
        // The page loads the app again at the address asked for (the reload then finds the session).
        var navigation = (BunitNavigationManager)Get<NavigationManager>();
        // BunitNavigationManager.History records each navigation with its options; the entry must
        // end in /myaccount, the returnUrl from the address, and carry ForceLoad.
        app.WaitForAssertion(() => Assert.Contains(navigation.History, h => h.Uri.EndsWith("/myaccount") && h.Options.ForceLoad), Wait);
        Assert.True((await Get<AuthenticationStateProvider>().GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
    }

    [Fact]
    public async Task Sign_out_ends_the_session_and_the_stored_access_token_no_longer_signs_in()
    {
        var account = NewAccount("sara@example.com", "Sara1234*");
        await SignInAsync(account.Email, "Sara1234*");

        await RenderAppAsync("/SignOut");

        WaitForHome();
        // The provider is asked afresh after sign-out; since a later test shows it falls back to
        // the stored access token when the session is gone, a false result here also means that
        // token no longer signs in.
        var state = await Get<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.False(state.User.Identity!.IsAuthenticated);
    }

    [Fact]
    public async Task Forgot_password_sends_a_code_that_sets_a_new_password_which_then_signs_in()
    {
        var account = NewAccount("olvido@example.com", "Vieja123*");
        var app = await RenderAppAsync("/ForgotPassword");

        Fill(app, "main input.mc-input", account.Email);
        On(app, () => app.Find("main button.mc-btn-primary").Click());
        app.WaitForAssertion(() => Assert.Contains("Código de verificación", app.Markup), Wait);
        // The regex captures the digits after "código es" in the most recent recovery mail to this
        // address, so an older mail is never used.
        var code = System.Text.RegularExpressions.Regex.Match(LastMail(account.Email, "Recupera").Body, @"código es (\d+)").Groups[1].Value;

        // The two inputs are the code and the new password; a wrong code is tried first and must
        // be refused.
        Fill(app, "main input.mc-input", "000000", "Nueva123*");
        On(app, () => app.Find("main button.btn-general").Click());
        app.WaitForAssertion(() => Assert.Contains("El código no es válido o ya venció.", app.Markup), Wait);
        Fill(app, "main input.mc-input", code, "Nueva123*");
        On(app, () => app.Find("main button.btn-general").Click());

        app.WaitForAssertion(() => Assert.Contains("Tu contraseña se cambió correctamente.", app.Markup), Wait);
        // SignsIn goes through the login view model, not the page, to confirm the new password
        // works.
        Assert.True(await SignsIn(account.Email, "Nueva123*"));
    }

    [Fact]
    public async Task The_mailed_recovery_link_sets_a_new_password_which_then_signs_in()
    {
        var account = NewAccount("enlace@example.com", "Vieja123*");
        var forgot = Get<IForgotPasswordViewModel>();
        forgot.UserEmail = account.Email;
        // The recovery mail is sent through the view model directly; SendRecoveryCode returns true
        // when the request is accepted.
        Assert.True(await forgot.SendRecoveryCode());
        // Takes the first http or https URL in the mail body; only its PathAndQuery is rendered,
        // so the host in the link does not affect the test.
        var link = new Uri(System.Text.RegularExpressions.Regex.Match(LastMail(account.Email, "Recupera").Body, @"https?://\S+").Value);

        var app = await RenderAppAsync(link.PathAndQuery);
        app.WaitForAssertion(() => Assert.Contains("Nueva contraseña", app.Markup), Wait);
        Fill(app, "main input.mc-input", "Enlace123*");
        On(app, () => app.Find("main button.btn-general").Click());

        // After the password is set, the page navigates to /Login.
        app.WaitForAssertion(() => Assert.EndsWith("/Login", Get<NavigationManager>().Uri), Wait);
        Assert.True(await SignsIn(account.Email, "Enlace123*"));
    }

    [Fact]
    public async Task The_mailed_confirmation_link_confirms_the_e_mail()
    {
        var account = NewAccount("confirma@example.com", "Confirma1*", confirmed: false);

        // The link carries the account Id as user and the account's EmailToken as code, the pair
        // the store checks.
        var app = await RenderAppAsync($"/Account/ConfirmEmail?user={account.Id}&code={account.EmailToken}");

        app.WaitForAssertion(() => Assert.Contains("Tu correo ha sido confirmado correctamente", app.Markup), Wait);
        Assert.True(account.EmailConfirmed);
    }

    [Fact]
    public async Task After_sign_in_an_unconfirmed_customer_is_asked_to_confirm_then_for_gender_and_date_of_birth()
    {
        var account = NewAccount("pendiente@example.com", "Pendiente1*", confirmed: false);
        await SignInAsync(account.Email, "Pendiente1*");
        var app = await RenderAppAsync("/");

        // An unconfirmed account signed in on the home page gets the confirm-email prompt first.
        app.WaitForAssertion(() => Assert.Contains("Confirma tu correo electrónico", app.Find(".confirm-email").TextContent), Wait);
        // The e-mail is confirmed through the feed, as a mailed link would do, before the prompt's
        // button is pressed, so the button's check finds it confirmed and moves on.
        Assert.True(await Get<IAccountFeed>().ValidateEmailConfirmation(account.Id, account.EmailToken));
        On(app, () => app.Find(".confirm-email button").Click());
        app.WaitForAssertion(() => Assert.Contains("Completa tus datos", app.Find(".update-information-content").TextContent), Wait);
        // Waiting for three options makes sure the select has loaded its choices before "F" is
        // picked.
        app.WaitForAssertion(() => Assert.Equal(3, app.FindAll(".update-information-content select option").Count), Wait);
        On(app, () => app.Find(".update-information-content select").Change("F"));
        On(app, () => app.Find(".update-information-content input[type=date]").Change("1990-03-15"));
        // The content block sits inside the form, so Closest finds the form to submit.
        On(app, () => app.Find(".update-information-content").Closest("form")!.Submit());

        // GetValueOrDefault lets the assertion retry while the save is pending instead of throwing
        // KeyNotFoundException.
        app.WaitForAssertion(() => Assert.Equal("1990-03-15", account.CustomFields.GetValueOrDefault("DateOfBirth")), Wait);
        Assert.Equal("F", account.CustomFields["Gender"]);
    }

    [Fact]
    public async Task A_date_of_birth_left_blank_is_refused()
    {
        var account = NewAccount("sinfecha@example.com", "Sinfecha1*");
        await SignInAsync(account.Email, "Sinfecha1*");
        var app = await RenderAppAsync("/UpdateInformation");
        // Waits for the gender options as above so the form is fully loaded before the empty
        // submit.
        app.WaitForAssertion(() => Assert.Equal(3, app.FindAll(".update-information-content select option").Count), Wait);

        On(app, () => app.Find(".update-information-content").Closest("form")!.Submit());

        app.WaitForAssertion(() => Assert.Equal("Campo requerido", app.Find(".update-information-content .validation-message").TextContent), Wait);
        // A refused form must store nothing under DateOfBirth.
        Assert.False(account.CustomFields.ContainsKey("DateOfBirth"));
    }

    [Fact]
    public async Task The_account_menu_greets_the_customer_and_links_their_pages()
    {
        var account = NewAccount("menu@example.com", "Menu1234*");
        await SignInAsync(account.Email, "Menu1234*");

        var app = await RenderAppAsync("/Account");

        // The greeting joins the UserName and LastName that NewAccount gives every test account.
        app.WaitForAssertion(() => Assert.Contains("Hola Cliente Prueba!", app.Find(".account-menu").TextContent), Wait);
        var links = app.FindAll(".account-menu a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Contains("/myaccount", links);
        Assert.Contains("/DeleteMyAccount", links);
    }

    [Fact]
    public async Task My_account_changes_the_name_and_keeps_the_phone()
    {
        var account = NewAccount("nombre@example.com", "Nombre123*");
        await SignInAsync(account.Email, "Nombre123*");
        var app = await RenderAppAsync("/myaccount");

        // The tel input must show NewAccount's phone first, proving the form loaded from the
        // account before any edit.
        app.WaitForAssertion(() => Assert.Equal("88881111", app.Find("main input[type=tel]").GetAttribute("value")), Wait);
        // Only the text inputs are filled, first name then last name; the phone is left as loaded.
        Fill(app, "main input.mc-input[type=text]", "Clienta", "Nueva");
        On(app, () => app.Find("main form").Submit());

        app.WaitForAssertion(() => Assert.Contains("Su cuenta ha sido actualizada correctamente", app.Markup), Wait);
        Assert.Equal(("Clienta", "Nueva", "88881111"), (account.UserName, account.LastName, account.PhoneNumber));
        // IInfoUser.FullName must reflect the new name without signing in again.
        Assert.Equal("Clienta Nueva", Get<IInfoUser>().FullName);
    }

    [Fact]
    public async Task Update_password_refuses_a_wrong_current_password_and_the_new_one_then_signs_in()
    {
        var account = NewAccount("clave@example.com", "Clave123*");
        await SignInAsync(account.Email, "Clave123*");
        var app = await RenderAppAsync("/MyAccount/UpdatePassword");

        // The three inputs are current password, new password and its confirmation.
        Fill(app, "main input.mc-input", "Otra1234*", "Clave456*", "Clave456*");
        On(app, () => app.Find("main form").Submit());
        app.WaitForAssertion(() => Assert.Contains("La contraseña actual es incorrecta.", app.Markup), Wait);
        // After the refusal the stored hash must still match the old password, checked with
        // Store.VerifyPassword.
        Assert.True(StoreApi.Store.VerifyPassword("Clave123*", account.PasswordHash));

        Fill(app, "main input.mc-input", "Clave123*", "Clave456*", "Clave456*");
        On(app, () => app.Find("main form").Submit());
        app.WaitForAssertion(() => Assert.Contains("La contraseña ha sido actualizada correctamente", app.Markup), Wait);
        Assert.True(await SignsIn(account.Email, "Clave456*"));
    }

    [Fact]
    public async Task Delete_my_account_schedules_the_deletion_and_signs_out()
    {
        var account = NewAccount("borrar@example.com", "Borrar123*");
        await SignInAsync(account.Email, "Borrar123*");
        var app = await RenderAppAsync("/DeleteMyAccount");

        // Single throws if no button, or more than one, has exactly this text, so the test also
        // pins the button's label.
        On(app, () => app.FindAll("button").Single(b => b.TextContent == "Continuar").Click());

        app.WaitForAssertion(() => Assert.Contains("programada para eliminarse de forma permanente en 30 días", app.Markup), Wait);
        // A scheduled removal more than 29 days ahead matches the 30-day message; a null
        // ScheduledRemoval compares false and fails the check.
        Assert.True(account.ScheduledRemoval > DateTime.Now.AddDays(29));
        // Sessions maps session keys to account ids, so no value equal to the account Id means
        // this account's session was removed.
        app.WaitForAssertion(() => Assert.False(Api.Store.Sessions.ContainsValue(account.Id)), Wait);
    }

    [Fact]
    public async Task On_the_next_sign_in_a_scheduled_deletion_can_be_cancelled()
    {
        var account = NewAccount("arrepentido@example.com", "Vuelve123*");
        // The removal is scheduled directly on the stored account before sign-in, so the app meets
        // it on its first load.
        account.ScheduledRemoval = DateTime.Now.AddDays(20);
        await SignInAsync(account.Email, "Vuelve123*");
        var app = await RenderAppAsync("/");

        app.WaitForAssertion(() => Assert.Contains("Tu cuenta está programada para eliminarse el día", app.Markup), Wait);
        On(app, () => app.FindAll("button").Single(b => b.TextContent == "Cancelar eliminación de cuenta").Click());

        app.WaitForAssertion(() => Assert.Null(account.ScheduledRemoval), Wait);
        app.WaitForAssertion(() => Assert.Contains("Se ha cancelado la eliminación de tu cuenta.", app.Markup), Wait);
    }

    [Fact]
    public async Task A_signed_in_customer_whose_account_gets_locked_is_sent_to_the_locked_page()
    {
        var account = NewAccount("bloqueo@example.com", "Bloqueo1*");
        await SignInAsync(account.Email, "Bloqueo1*");
        await RenderAppAsync("/");

        // The lock is set on the stored account after the app has loaded; the next navigation must
        // notice it.
        account.Locked = true;
        Get<NavigationManager>().NavigateTo("/Account");

        // The rendered component from RenderAppAsync is not kept, so the address is polled with
        // WaitFor instead of WaitForAssertion.
        WaitFor(() => Get<NavigationManager>().Uri.EndsWith("/AccountLocked"));
    }

    // ----- The rules they rest on -----

    [Fact]
    public async Task The_signed_in_user_s_claims_and_info_are_built_from_the_account()
    {
        var account = NewAccount("claims@example.com", "Claims123*");
        await SignInAsync(account.Email, "Claims123*");

        var principal = await Get<IInfoUser>().GetClaimsPrincipal();

        // Identity.Name is the full name built from NewAccount's "Cliente" and "Prueba".
        Assert.Equal("Cliente Prueba", principal.Identity!.Name);
        Assert.Equal(account.Email, principal.FindFirst(ClaimTypes.Email)?.Value);
        Assert.Equal(account.Id, principal.FindFirst(ClaimTypes.NameIdentifier)?.Value);
        var user = Get<IInfoUser>();
        Assert.Equal((account.Id, "Cliente", "Prueba", "+52", "88881111"), (user.Id, user.Name, user.LastName, user.PrefixPhoneCode, user.PhoneNumber));
        Assert.Contains("Customer", user.Roles);
    }

    [Fact]
    public async Task A_security_token_the_server_refuses_is_renewed_before_the_request()
    {
        var account = NewAccount("token@example.com", "Token1234*");
        await SignInAsync(account.Email, "Token1234*");
        var storage = Get<ILocalStorageService>();
        // Replaces the browser's stored "Token" with a value the server does not know.
        _ = storage.SetItem("Token", "refused-token");

        // Any feed call that needs the token triggers the renewal before the request goes out.
        Assert.NotNull(await Get<IUserCustomFieldFeed>().GetCustomFields());

        var token = await storage.GetItemAsync<string>("Token");
        Assert.NotEqual("refused-token", token);
        // Api.Store.TokenUser must map the renewed token to this account, not merely to some valid
        // user.
        Assert.Equal(account.Id, Api.Store.TokenUser(token));
    }

    [Fact]
    public async Task A_browser_whose_session_is_gone_signs_back_in_with_its_stored_access_token()
    {
        var account = NewAccount("acceso@example.com", "Acceso123*");
        await SignInAsync(account.Email, "Acceso123*");
        // Clearing Sessions drops every server session, leaving only what the browser stored.
        Api.Store.Sessions.Clear();

        var state = await Get<AuthenticationStateProvider>().GetAuthenticationStateAsync();

        Assert.Equal(account.Id, state.User.FindFirst(ClaimTypes.NameIdentifier)?.Value);
    }

    [Theory]
    [InlineData("Account")]
    [InlineData("myaccount")]
    [InlineData("MyAccount/UpdatePassword")]
    [InlineData("DeleteMyAccount")]
    public async Task An_authorize_page_sends_a_signed_out_visitor_to_sign_in(string page)
    {
        var app = await RenderAppAsync("/" + page);

        // The page name is escaped into returnUrl, so "MyAccount/UpdatePassword" is expected as
        // "MyAccount%2FUpdatePassword".
        app.WaitForAssertion(() => Assert.EndsWith("/SignIn?returnUrl=" + Uri.EscapeDataString(page), Get<NavigationManager>().Uri), Wait);
        // The sign-in button must be rendered, not only the address changed.
        Assert.NotEmpty(app.FindAll("button.account-login"));
    }

    // ----- Helpers -----

    private Account NewAccount(string email, string password, bool confirmed = true)
    {
        // Every account gets the same name, phone, dialing code and BusinessId; tests asserting
        // "Cliente Prueba", "88881111" or "+52" rely on these. The same object is stored, so tests
        // read what the app changed straight from it.
        var account = new Account
        {
            BusinessId = "TELVOFEN",
            Email = email,
            UserName = "Cliente",
            LastName = "Prueba",
            PhoneNumber = "88881111",
            PrefixPhoneCode = "+52",
            PasswordHash = StoreApi.Store.HashPassword(password),
            EmailConfirmed = confirmed,
        };
        // Added under Api.Store.Gate, the lock LastMail also takes, so the collection is not
        // changed while another holder of Gate uses it.
        lock (Api.Store.Gate) Api.Store.Accounts.Add(account);
        return account;
    }

    /// <summary>Types the values into the inputs the selector finds, in order, as the browser's change events.</summary>
    private static void Fill(IRenderedComponent<WebApp.App> app, string selector, params string[] values)
    {
        // FindAll runs again for each value, so elements re-rendered by the previous change are
        // found fresh. The lambda captures the loop variable i, which works because GetResult
        // blocks until each change has run before i advances.
        for (var i = 0; i < values.Length; i++)
            On(app, () => app.InvokeAsync(() => app.FindAll(selector)[i].Change(values[i])).GetAwaiter().GetResult());
    }

    /// <summary>Types the values into the inputs the selector finds, in order, as the browser's input events.</summary>
    private static void Type(IRenderedComponent<WebApp.App> app, string selector, params string[] values)
    {
        // Same pattern as Fill, but Input raises input events instead of change events.
        for (var i = 0; i < values.Length; i++)
            On(app, () => app.InvokeAsync(() => app.FindAll(selector)[i].Input(values[i])).GetAwaiter().GetResult());
    }

    private MailMessage LastMail(string to, string subject)
    {
        // Last throws when no mail to this address has a subject containing the text, which fails
        // the calling test at that point.
        lock (Api.Store.Gate)
            return Api.Store.Messages.OfType<MailMessage>().Last(m => m.To == to && m.Subject.Contains(subject));
    }

    /// <summary>Signs in through the app's own sign-in view model.</summary>
    private async Task<bool> SignsIn(string email, string password)
    {
        var login = Get<ILoginViewModel>();
        login.UserName = email;
        login.Password = password;
        // Returns LoginUser's result, true when the credentials were accepted.
        return await login.LoginUser();
    }

    /// <summary>
    /// Home means the current address equals BaseUri exactly.
    /// </summary>
    private void WaitForHome() => WaitFor(() => Get<NavigationManager>().Uri == Get<NavigationManager>().BaseUri);

    private static void WaitFor(Func<bool> condition)
    {
        // Blocks the test thread, checking the condition every 50 ms until it holds or Wait has
        // passed.
        var until = DateTime.UtcNow + Wait;
        while (!condition() && DateTime.UtcNow < until)
            Thread.Sleep(50);
        // The condition is checked once more, so one that becomes true right at the deadline still
        // passes.
        Assert.True(condition());
    }
}
