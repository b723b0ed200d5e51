/*
 * Tests the demo customer's referral page and signing up from an invitation. The first test
 * invites through the page's form, then checks the list entry, the mail carrying a referralId, and
 * the error for a repeated address. The second test adds a pending referral to Api.Store under its
 * Gate lock and signs up at /SignUp with that referralId. It then checks that the referral is
 * Accepted, the new customer is signed in, and the referrer has 100 more points. ScrolledToTheEnd
 * calls LoadMoreItems on the infinite list directly.
 */
using AngleSharp.Dom;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.DTO.UserReferrals;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;

namespace Store.Tests.App;

/// <summary>Referrals (/Referral) of the demo customer, and signing up from an invitation.</summary>
public class ReferralTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    public ReferralTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task A_friend_is_invited_by_name_and_email_and_a_second_invite_to_the_same_address_is_refused()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/Referral");

        // The list fetches its first page only when asked, so it is asked before inviting.
        await ScrolledToTheEnd(app);
        Invite(app, "Luis Pérez", "luis@correo.example");
        // Sent: the page cleared its list and closed the form.
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".p-3 input.mc-input")), Wait);
        // Sending cleared the list, so it must be asked again before Luis can appear.
        await ScrolledToTheEnd(app);
        app.WaitForAssertion(() => Assert.Single(Luis(app)), Wait);
        Assert.Equal("Luis Pérez", Luis(app)[0].QuerySelector(".detail-line span").TextContent);
        // The invitation mail goes to the invited address and its body carries a referralId.
        Assert.Contains(Api.Store.Messages.OfType<StoreApi.Endpoints.MailMessage>(), m => m.To == "luis@correo.example" && m.Body.Contains("referralId="));

        // Same address under another name: the page shows an error dialog, and the list still
        // holds a single Luis.
        Invite(app, "Luis", "luis@correo.example");
        app.WaitForAssertion(() => Assert.Equal("Error", app.Find(".confirmation-dialog .main-color").TextContent.Trim()), Wait);
        Assert.Single(Luis(app));
    }

    [Fact]
    public async Task Signing_up_from_an_invitation_accepts_it_and_gives_the_points_to_the_customer_who_invited()
    {
        StoreApi.Referral referral;
        int pointsBefore;
        // The shared store is changed and read under its Gate lock, as in the other tests here.
        lock (Api.Store.Gate)
        {
            var ana = Api.Store.FindAccount(StoreAppFixture.DemoEmail);
            referral = new StoreApi.Referral { ReferrerId = ana.Id, BusinessId = ana.BusinessId, ReferredUserEmail = "marta@correo.example", ReferredUserName = "Marta" };
            Api.Store.Referrals.Add(referral);
            // The balance before the sign-up, so the rise can be checked afterwards.
            pointsBefore = Api.Store.PointsBalance(ana.Id);
        }

        // The sign-up page first asks whether the invitation still holds.
        await StartAsync();
        // Validate is true for the pending referral and false for an unknown id.
        Assert.True(await Get<IUserReferralsFeed>().Validate(referral.ReferralId));
        Assert.False(await Get<IUserReferralsFeed>().Validate("not-an-invitation"));

        var app = await RenderAppAsync("/SignUp?referralId=" + referral.ReferralId);
        app.WaitForElement("form", Wait);
        // The values are typed into the form's inputs by position; the email is the invitation's.
        string[] typed = ["Marta", "Ruiz", "3205551234", "1011121314", "marta@correo.example", "Marta123*"];
        // The lambda captures the loop variable i. Awaiting each InvokeAsync before the next
        // iteration means it still reads the intended index.
        for (var i = 0; i < typed.Length; i++)
            await app.InvokeAsync(() => app.FindAll("form input.mc-input")[i].Change(typed[i]));
        On(app, () => app.Find("form").Submit());

        // Polls, with a limit of 10000, until the referral leaves Pending.
        await Fakes.Eventually.True(() => referral.State != "Pending", 10000);
        Assert.Equal("Accepted", referral.State);
        Assert.True(Get<IInfoUser>().IsAuthenticated);
        Assert.Equal("marta@correo.example", Get<IInfoUser>().Email);
        // Once accepted, the invitation no longer validates.
        Assert.False(await Get<IUserReferralsFeed>().Validate(referral.ReferralId));
        // The inviting customer gains exactly 100 points for the accepted invitation.
        lock (Api.Store.Gate)
            Assert.Equal(pointsBefore + 100, Api.Store.PointsBalance(Api.Store.FindAccount(StoreAppFixture.DemoEmail).Id));
    }

    /// <summary>
    /// The page's JS: the list's last-item marker came into view (at first, and again after the list was cleared), so
    /// the list asks for the next page.
    /// </summary>
    private static async Task ScrolledToTheEnd(IRenderedComponent<WebApp.App> app)
    {
        // The page has one infinite list of referral DTOs, and FindComponent takes it.
        var list = app.FindComponent<InfiniteScrolling<UserReferralDto>>();
        await list.InvokeAsync(() => list.Instance.LoadMoreItems());
    }

    /// <summary>
    /// Entries whose .email text is the invited address, used to count duplicates.
    /// </summary>
    private static IElement[] Luis(IRenderedComponent<WebApp.App> app) =>
        app.FindAll(".referral-users .user").Where(e => e.QuerySelector(".email").TextContent == "luis@correo.example").ToArray();

    /// <summary>
    /// Opens the invite form, waits until its two inputs exist, types the name and email, and
    /// clicks Enviar.
    /// </summary>
    private static void Invite(IRenderedComponent<WebApp.App> app, string name, string email)
    {
        app.WaitForElement("button.btn-referral", Wait).Click();
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".p-3 input.mc-input").Count), Wait);
        // Each change runs on the renderer's dispatcher and is waited on before the next one
        // starts.
        On(app, () => app.InvokeAsync(() => app.FindAll(".p-3 input.mc-input")[0].Change(name)).Wait());
        On(app, () => app.InvokeAsync(() => app.FindAll(".p-3 input.mc-input")[1].Change(email)).Wait());
        On(app, () => app.InvokeAsync(() => app.FindAll(".p-3 button").Single(b => b.TextContent == "Enviar").Click()).Wait());
    }
}
