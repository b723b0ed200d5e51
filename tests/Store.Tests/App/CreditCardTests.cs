/*
 * Tests the saved-card pages of the rendered app as a signed-in customer, and the card view
 * model's number rules. The page tests fill the upsert form through positional input helpers and
 * submit it. They then check both the rendered list and the card feed's own list, so a refused
 * card is shown to be unsaved in the backend and not just missing from the screen. A card is found
 * by its masked number, which serves as its id. Editing opens through the card's options menu, and
 * an eye toggle must be clicked before a masked field can be retyped. The last two tests use
 * CreditCardViewModel directly, with no rendering.
 */
using AngleSharp.Dom;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.ViewModels;

namespace Store.Tests.App;

/// <summary>Saved cards (/CreditCards, /CreditCards/Upsert), signed in as the demo customer. The stand-in keeps them masked; nothing is paid.</summary>
public class CreditCardTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    /// <summary>
    /// Shared timeout for the waits in this class.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);
    /// <summary>
    /// Expiry year two years ahead, picked with month 12 in Fill, so the card's expiry date is
    /// always in the future.
    /// </summary>
    private static readonly string Year = (DateTime.Today.Year + 2).ToString();

    public CreditCardTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task A_card_is_added_masked_with_its_type_then_edited_and_deleted()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/CreditCards/Upsert");
        // Only the last four digits stay visible once masked, so this card shows as twelve stars
        // followed by 4444.
        Fill(app, "5555 5555 5555 4444", "123", bank: "Banco Andino");
        On(app, () => app.Find("form").Submit());

        // A save that succeeds returns the app to the list route.
        app.WaitForAssertion(() => Assert.EndsWith("/CreditCards", Get<NavigationManager>().Uri), Wait);
        var item = Card(app, "************4444");
        Assert.Equal("fab fa-cc-mastercard", item.QuerySelector("i").ClassName);

        // Edit: the form opens with the saved card; the security code is asked again.
        ChooseOption(app, "************4444", 1);
        // The holder field shows the saved value, which proves the card was loaded. Because that
        // first input is not empty, Fill leaves holder, phone and expiry alone.
        app.WaitForAssertion(() => Assert.Equal("Ana Gomez", Inputs(app)[0].GetAttribute("value")), Wait);
        // Eye 1 belongs to the security code; the code must be shown before it can be retyped.
        On(app, () => Eye(app, 1).Click());
        Fill(app, cvv: "321", bank: "Banco del Valle");
        On(app, () => app.Find("form").Submit());
        app.WaitForAssertion(() => Assert.EndsWith("/CreditCards", Get<NavigationManager>().Uri), Wait);
        var saved = Assert.Single(await Get<ICreditCardFeed>().CreditCardList(), c => c.CreditCardId == "************4444");
        // The bank change was stored, and the brand and masked number stayed the same.
        Assert.Equal(("Banco del Valle", "MASTERCARD", "************4444"), (saved.IssuingBank, saved.CreditCardType, saved.CreditCard.CCNumber));

        // Delete, once confirmed.
        ChooseOption(app, "************4444", 0);
        // Deleting waits for the confirm button in the delete popup.
        app.WaitForElement(".creditcard-delete-content button", Wait);
        On(app, () => app.Find(".creditcard-delete-content button").Click());
        // Polls the feed for up to 10000 ms, because the delete finishes after the click; the line
        // below repeats the check so that a failure reports the list.
        await Fakes.Eventually.True(() => Get<ICreditCardFeed>().CreditCardList().Result.All(c => c.CreditCardId != "************4444"), 10000);
        Assert.DoesNotContain(await Get<ICreditCardFeed>().CreditCardList(), c => c.CreditCardId == "************4444");
    }

    [Fact]
    public async Task A_card_number_that_fails_the_check_digit_is_refused_and_not_saved()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/CreditCards/Upsert");
        // The last digit breaks the card-number check digit, so the number is refused.
        Fill(app, "4111 1111 1111 1112", "123", bank: "Banco Andino");
        On(app, () => app.Find("form").Submit());

        // The refusal appears as an error dialog, and the app stays on the upsert route.
        app.WaitForAssertion(() => Assert.Equal("Error", app.Find(".confirmation-dialog .main-color").TextContent.Trim()), Wait);
        Assert.EndsWith("/CreditCards/Upsert", Get<NavigationManager>().Uri);
        Assert.DoesNotContain(await Get<ICreditCardFeed>().CreditCardList(), c => c.CreditCardId.EndsWith("1112"));
    }

    [Fact]
    public async Task A_card_whose_security_code_is_too_short_is_refused_by_the_form_and_not_saved()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/CreditCards/Upsert");
        // A two-digit security code leaves the form incomplete. The refusal is a toast sent
        // through JS interop, not the error dialog.
        Fill(app, "4242 4242 4242 4242", "12", bank: "Banco Andino");
        On(app, () => app.Find("form").Submit());

        app.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["mcToasts.show"], i => Equals(i.Arguments[0], "Completa todos los campos.")), Wait);
        Assert.DoesNotContain(await Get<ICreditCardFeed>().CreditCardList(), c => c.CreditCardId.EndsWith("4242"));
    }

    [Fact]
    public async Task Editing_a_card_to_a_new_number_replaces_the_card_saved_under_the_old_one()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/CreditCards/Upsert");
        Fill(app, "4012 8888 8888 1881", "123", bank: "Banco Andino");
        On(app, () => app.Find("form").Submit());
        // Waits until the first save shows up in the list before editing the card.
        Card(app, "************1881");

        ChooseOption(app, "************1881", 1);
        app.WaitForAssertion(() => Assert.Equal("Ana Gomez", Inputs(app)[0].GetAttribute("value")), Wait);
        On(app, () => Eye(app, 0).Click());
        // Both eyes are clicked so that the number and the code can both be replaced.
        On(app, () => Eye(app, 1).Click());
        // A 15-digit number masks to eleven stars plus 0005, and that mask becomes the card's new
        // id.
        Fill(app, "3782 822463 10005", "4321");
        On(app, () => app.Find("form").Submit());

        app.WaitForAssertion(() => Assert.EndsWith("/CreditCards", Get<NavigationManager>().Uri), Wait);
        var cards = await Get<ICreditCardFeed>().CreditCardList();
        // The card under the old id is removed, not kept beside the new one.
        Assert.DoesNotContain(cards, c => c.CreditCardId == "************1881");
        Assert.Equal("AMERICANEXPRESS", Assert.Single(cards, c => c.CreditCardId == "***********0005").CreditCardType);
    }

    [Fact]
    public async Task Editing_a_card_to_a_number_that_is_refused_keeps_the_card_saved_under_the_old_one()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/CreditCards/Upsert");
        Fill(app, "4000 0566 5566 5556", "123", bank: "Banco Andino");
        On(app, () => app.Find("form").Submit());
        Card(app, "************5556");

        ChooseOption(app, "************5556", 1);
        app.WaitForAssertion(() => Assert.Equal("Ana Gomez", Inputs(app)[0].GetAttribute("value")), Wait);
        On(app, () => Eye(app, 0).Click());
        On(app, () => Eye(app, 1).Click());
        // The same number that failed the check-digit test; because the edit is refused, the card
        // saved under the old id must stay.
        Fill(app, "4111 1111 1111 1112", "4321");
        On(app, () => app.Find("form").Submit());

        app.WaitForAssertion(() => Assert.Equal("Error", app.Find(".confirmation-dialog .main-color").TextContent.Trim()), Wait);
        Assert.Contains(await Get<ICreditCardFeed>().CreditCardList(), c => c.CreditCardId == "************5556");
    }

    [Theory]
    [InlineData("4111-1111 1111 1111", "************1111", "fab fa-cc-visa")]
    [InlineData("5555 5555 5555 4444", "************4444", "fab fa-cc-mastercard")]
    [InlineData("3782 822463 10005", "***********0005", "fab fa-cc-amex")]
    [InlineData("6011 1111 1111 1117", "************1117", "fab fa-cc-discover")]
    [InlineData("9999 9999 9999 9995", "************9995", "far fa-credit-card")]
    public void A_card_number_is_kept_as_its_digits_shown_masked_and_its_brand_icon_follows_its_first_digits(string typed, string masked, string icon)
    {
        var card = new CreditCardViewModel();
        card.CreditCard.CCNumber = typed;
        // As the card form's save does.
        card.CreditCardType = card.CreditCard.CCNumber.GetCreditCardType();

        // The expected value is built by keeping only the digits of the typed text, so dashes and
        // spaces are dropped.
        Assert.Equal(new string(typed.Where(char.IsDigit).ToArray()), card.CreditCard.CCNumber);
        // For example, "4111-1111 1111 1111" keeps sixteen digits and masks to twelve stars plus
        // 1111; a number starting with 9 gets the generic card icon.
        Assert.Equal((masked, icon), (card.CreditCardMasked, card.CreditCardTypeImage));
    }

    [Fact]
    public void An_edited_card_counts_as_changed_only_when_its_number_no_longer_masks_to_the_card_it_was_saved_as()
    {
        // The id to edit is the masked form of the card it was saved as.
        var card = new CreditCardViewModel { CreditCardIdToEdit = "************1111" };

        card.CreditCard.CCNumber = "************1111";
        // The masked text itself masks to the same id, so it does not count as changed.
        Assert.False(card.CreditCardIdHasChanged);
        card.CreditCard.CCNumber = "4111 1111 1111 1111";
        // The full number ending 1111 also masks to ************1111, so it is still not changed;
        // the Mastercard number masks to ************4444, so it is.
        Assert.False(card.CreditCardIdHasChanged);
        card.CreditCard.CCNumber = "5555 5555 5555 4444";
        Assert.True(card.CreditCardIdHasChanged);
    }

    /// <summary>The form's visible inputs: holder, number, security code, phone, bank.</summary>
    private static IReadOnlyList<IElement> Inputs(IRenderedComponent<WebApp.App> app) =>
        app.FindAll("form input").Where(e => e.GetAttribute("type") != "hidden").ToList();

    /// <summary>Fills the card form as a user types (the fields left null are left as they are).</summary>
    private static void Fill(IRenderedComponent<WebApp.App> app, string number = null, string cvv = null, string bank = null)
    {
        // Waits for the form to render before reading any input.
        app.WaitForElement("form input", Wait);
        // An empty holder means a new card. Holder, phone (input 3), month 12 and Year are set
        // only in that case; when editing, the loaded values are kept.
        if (Inputs(app)[0].GetAttribute("value") is null or "")
        {
            Type(app, 0, "Ana Gomez");
            Type(app, 3, "3001234567");
            On(app, () => app.FindAll("form select")[0].Change("12"));
            On(app, () => app.FindAll("form select")[1].Change(Year));
        }
        // The positions follow Inputs: 1 is the number, 2 the security code, 4 the bank.
        if (number != null) Type(app, 1, number);
        if (cvv != null) Type(app, 2, cvv);
        if (bank != null) Type(app, 4, bank);
    }

    private static void Type(IRenderedComponent<WebApp.App> app, int index, string value) => On(app, () =>
    {
        try
        {
            // Some fields listen for input events and others for change events; Input throws
            // MissingEventHandlerException when no input handler is bound, and Change is then used
            // instead.
            Inputs(app)[index].Input(value);
        }
        catch (MissingEventHandlerException)
        {
            Inputs(app)[index].Change(value);
        }
    });

    /// <summary>The eye beside the card number (0) or the security code (1), which shows the field for editing.</summary>
    private static IElement Eye(IRenderedComponent<WebApp.App> app, int index) =>
        app.FindAll("form .input-group input + .input-group-text")[index];

    /// <summary>
    /// Returns the element from the last attempt that succeeded. Single throws until exactly one
    /// item shows the masked number, which keeps WaitForAssertion retrying.
    /// </summary>
    private static IElement Card(IRenderedComponent<WebApp.App> app, string maskedNumber)
    {
        IElement card = null;
        app.WaitForAssertion(() => card = app.FindAll(".creditcard-item").Single(e => e.QuerySelector(".creditcard-name").TextContent == maskedNumber), Wait);
        return card;
    }

    /// <summary>Opens the option menu (delete, update) of the card.</summary>
    /// <summary>Opens the card's options and chooses one (0: delete, 1: edit).</summary>
    private static void ChooseOption(IRenderedComponent<WebApp.App> app, string maskedNumber, int option)
    {
        // Waits for the card to appear before opening its options.
        Card(app, maskedNumber);
        // The item is looked up again inside the dispatcher instead of reusing Card's result,
        // since a re-render may have replaced it.
        On(app, () => app.FindAll(".creditcard-item").Single(e => e.QuerySelector(".creditcard-name").TextContent == maskedNumber).QuerySelector(".creditcard-item-settings").Click());
        app.WaitForElement(".creditcard-popup-options", Wait);
        // Options are picked by list position, so reordering the popup's items changes which
        // action a test performs.
        On(app, () => app.Find(".creditcard-popup-options").QuerySelectorAll("li")[option].Click());
    }
}
