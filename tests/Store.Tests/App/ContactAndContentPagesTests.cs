/*
 * Drives the rendered store app through its contact page, the page-builder contact section, the
 * home subscription section and several content pages, and asserts on the rendered markup and on
 * the mail the backend fixture records. Each form test first waits for the reCAPTCHA element
 * inside its form, so typing starts only after the form has rendered. The form helpers find each
 * field again by selector and raise its event inside the renderer's dispatcher. Failed sends are
 * proved two ways: by the error text on screen and by no matching message in the outbox, which is
 * read under the store's lock.
 */
using AngleSharp.Dom;
using StoreApi.Endpoints;
using Microsoft.AspNetCore.Components;

namespace Store.Tests.App;

/// <summary>The contact form and its page-builder twin, the subscription form, and the content pages.</summary>
public class ContactAndContentPagesTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    /// <summary>
    /// Registered before any render, so every form in this class that reads the reCAPTCHA response
    /// through JS interop gets this same answer.
    /// </summary>
    public ContactAndContentPagesTests(StoreAppFixture api) : base(api)
    {
        // The reCAPTCHA box, ticked: the stand-in script answers the site key.
        JSInterop.Setup<string>("mcGoogleRecaptcha.getResponse").SetResult("stub-recaptcha-public-key");
    }

    /// <summary>
    /// Copies the recorded mails under Store.Gate, so a message the server adds at the same time
    /// cannot change the list while an assertion enumerates it; entries that are not MailMessage
    /// are skipped.
    /// </summary>
    private List<MailMessage> Outbox()
    {
        lock (Api.Store.Gate) return Api.Store.Messages.OfType<MailMessage>().ToList();
    }

    /// <summary>
    /// Fields are chosen by position under the form selector: mc-input 0, 1 and 2 are name, email
    /// and subject, and the first textarea is the message. If the markup order changes, values land
    /// in the wrong fields.
    /// </summary>
    private static async Task Fill(IRenderedComponent<WebApp.App> app, string form, string name, string email, string subject, string message)
    {
        // Each field is looked up again as it is typed in: the form re-renders in between.
        await Type(app, form + " input.mc-input", 0, name);
        await Type(app, form + " input.mc-input", 1, email);
        await Type(app, form + " input.mc-input", 2, subject);
        await Type(app, form + " textarea", 0, message);
    }

    /// <summary>
    /// FindAll runs inside InvokeAsync when the call is made, so index counts only the elements
    /// that match at that moment, after any earlier re-render.
    /// </summary>
    private static Task Type(IRenderedComponent<WebApp.App> app, string selector, int index, string value) =>
        app.InvokeAsync(() => app.FindAll(selector)[index].Change(value));

    /// <summary>
    /// Find fails the test when nothing matches; when several elements match it takes the first
    /// one.
    /// </summary>
    private static Task Click(IRenderedComponent<WebApp.App> app, string selector) =>
        app.InvokeAsync(() => app.Find(selector).Click());

    [Fact]
    public async Task The_contact_page_sends_a_message_and_refuses_one_without_a_message()
    {
        var app = await RenderAppAsync("/Contact");
        app.WaitForElement("main .google-recaptcha", TimeSpan.FromSeconds(20));

        // The message is left empty, so the send must fail: the error text appears and no mail
        // carrying the typed address is recorded.
        await Fill(app, "main", "Ana Pérez", "ana@correo.com", "Pedido", "");
        await Click(app, "main button.btn-primary");
        app.WaitForAssertion(() => Assert.Contains("No se pudo enviar tu mensaje", app.Markup), TimeSpan.FromSeconds(10));
        Assert.DoesNotContain(Outbox(), m => m.Body.Contains("ana@correo.com"));

        // Only the message is retyped; the second send still carries the subject typed first, as
        // the subject assertion below shows.
        await Type(app, "main textarea", 0, "¿Cuándo llega mi pedido?");
        await Click(app, "main button.btn-primary");
        app.WaitForAssertion(() => Assert.Contains("Tu mensaje fue enviado", app.Markup), TimeSpan.FromSeconds(10));
        // The mail subject is the typed subject with "Contacto: " in front, and the body carries
        // both the address and the message.
        Assert.Contains(Outbox(), m => m.Subject == "Contacto: Pedido" && m.Body.Contains("ana@correo.com") && m.Body.Contains("¿Cuándo llega mi pedido?"));
    }

    [Fact]
    public async Task A_message_lost_on_the_way_is_told_as_not_sent_by_the_contact_page_and_its_cms_twin()
    {
        // Every request to this endpoint fails for the rest of the test, including the one sent
        // later from the page-builder form.
        FailRequestsTo("api/Contact/SendMessage");
        var app = await RenderAppAsync("/Contact");
        app.WaitForElement("main .google-recaptcha", TimeSpan.FromSeconds(20));
        await Fill(app, "main", "Ana Pérez", "ana@correo.com", "Pedido", "¿Cuándo llega mi pedido?");
        await Click(app, "main button.btn-primary");
        app.WaitForAssertion(() => Assert.Contains("No se pudo enviar tu mensaje", app.Markup), TimeSpan.FromSeconds(10));
        // The dialog must be dismissed and its text gone before navigating; otherwise the later
        // assertion could pass on the first form's leftover error.
        await Click(app, ".confirmation-dialog button");
        app.WaitForAssertion(() => Assert.DoesNotContain("No se pudo enviar tu mensaje", app.Markup));

        // Navigates inside the same rendered app instead of rendering again, so the
        // failing-request setup still applies.
        Get<NavigationManager>().NavigateTo("/Page/Nosotros");
        app.WaitForElement("section[data-id=about-contact] .google-recaptcha", TimeSpan.FromSeconds(20));
        await Fill(app, "section[data-id=about-contact]", "Luis", "luis@correo.com", "Mayoreo", "Quiero comprar por bulto.");
        await Click(app, "section[data-id=about-contact] button");
        app.WaitForAssertion(() => Assert.Contains("No se pudo enviar tu mensaje", app.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task A_cms_page_by_name_shows_its_content_and_its_contact_component_sends()
    {
        var app = await RenderAppAsync("/Page/Nosotros");
        app.WaitForElement("section[data-id=about-contact] .google-recaptcha", TimeSpan.FromSeconds(20));
        Assert.Contains("Nuestra historia", app.Markup);

        await Fill(app, "section[data-id=about-contact]", "Luis", "luis@correo.com", "Mayoreo", "Quiero comprar por bulto.");
        await Click(app, "section[data-id=about-contact] button");

        app.WaitForAssertion(() => Assert.Contains("Tu mensaje fue enviado", app.Markup), TimeSpan.FromSeconds(10));
        // Here too the subject is prefixed with "Contacto: ".
        Assert.Contains(Outbox(), m => m.Subject == "Contacto: Mayoreo" && m.Body.Contains("luis@correo.com"));
        // The form is emptied for the next message.
        Assert.All(app.FindAll("section[data-id=about-contact] input.mc-input"), input => Assert.Equal(string.Empty, input.GetAttribute("value") ?? string.Empty));
    }

    [Fact]
    public async Task The_subscription_component_subscribes_an_address_and_refuses_a_malformed_one()
    {
        var app = await RenderAppAsync("/");
        const string form = "section[data-id=home-subscription]";
        app.WaitForElement(form + " .google-recaptcha", TimeSpan.FromSeconds(20));

        // This address has no dot in its domain, so it is refused before any mail is sent. The
        // error shows inside the section, and no mail goes to that recipient.
        await Type(app, form + " input[type=email]", 0, "marta@correo");
        // The name field is the only input in the section that is neither an email input nor
        // hidden.
        await Type(app, form + " input:not([type=email]):not([type=hidden])", 0, "Marta Ruiz");
        // Submits the form element directly instead of clicking a button.
        await app.InvokeAsync(() => app.Find(form + " form").Submit());
        app.WaitForAssertion(() => Assert.Contains("Correo inválido", app.Find(form).TextContent));
        Assert.DoesNotContain(Outbox(), m => m.To.StartsWith("marta@"));

        // Only the email is corrected; the name typed earlier is kept for this submit.
        await Type(app, form + " input[type=email]", 0, "marta@correo.com");
        await app.InvokeAsync(() => app.Find(form + " form").Submit());
        app.WaitForAssertion(() => Assert.Contains("¡Gracias por suscribirte!", app.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains(Outbox(), m => m.To == "marta@correo.com" && m.Subject == "Suscripción confirmada");
    }

    [Fact]
    public async Task The_delivery_conditions_page_shows_the_business_text()
    {
        var app = await RenderAppAsync("/DeliveryConditions");
        // Polls for up to ten seconds, because the text may appear only after the page's content
        // loads.
        app.WaitForAssertion(() => Assert.Contains("Entregas de lunes a sábado", app.Find("main").TextContent), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task The_policies_page_opens_a_policy()
    {
        var app = await RenderAppAsync("/Politicas");
        // Queries the item again on each call, so it sees the element after a re-render instead of
        // a stale one; Single fails if the title is in no item or in more than one.
        IElement Returns() => app.FindAll("#section-politics .accordion-item").Single(h => h.TextContent.Contains("Politica de Devoluciones"));
        // A closed policy is shown by the d-none class on its body.
        Assert.Contains("d-none", Returns().QuerySelector(".accordion-body").ClassName);

        await app.InvokeAsync(() => Returns().QuerySelector(".accordion-header").Click());

        app.WaitForAssertion(() => Assert.DoesNotContain("d-none", Returns().QuerySelector(".accordion-body").ClassName));
        Assert.Contains("Se aceptarán devoluciones", Returns().TextContent);
    }

    [Fact]
    public async Task The_regulations_page_lists_each_regulation_with_its_file()
    {
        var app = await RenderAppAsync("/Reglamentos");
        app.WaitForAssertion(() =>
        {
            var links = app.FindAll(".card-container a");
            // The order of the links is asserted as well as their text.
            Assert.Equal(new[] { "Reglamento de puntos", "Política de datos personales" }, links.Select(a => a.TextContent.Trim()));
            Assert.Equal("docs/reglamento-puntos.pdf", links[0].GetAttribute("href"));
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task The_egg_freshness_page_shows_the_code_checker()
    {
        var app = await RenderAppAsync("/EggFreshness");
        app.WaitForAssertion(() => Assert.Contains("Código de Frescura", app.Find("main").TextContent));
        Assert.NotNull(app.Find("#batch"));
        Assert.NotNull(app.Find("#btnBatch"));
        // The checker is wired by an inline script, so the test checks that the script text refers
        // to the button's id.
        Assert.Contains("getElementById('btnBatch')", app.Find("main script").TextContent);
    }
}
