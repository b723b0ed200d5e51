/*
 * Renders SubscriptionComponent inside a cascading IComponentConfiguration marked online and
 * interactive. The test fills the form, submits it, and expects one UserSubscriptionModel on the
 * "Subscription" message. The messaging center is registered and subscribed before rendering, and
 * the component resolves the same singleton, so the handler sees what the form sends.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.Models.Subscription;
using TelvoFen.Components.PartialViews.Subscription;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;

namespace Store.Tests.Components;

public class SubscriptionComponentTests : BunitContext
{
    [Fact]
    public void A_form_with_no_captcha_key_sends_the_subscription()
    {
        Services.AddSingleton<IMessagingCenter, MessagingCenter>();
        Services.AddTransient<AdaptivePropertiesListener>();
        var sent = new List<UserSubscriptionModel>();
        Services.GetRequiredService<IMessagingCenter>().Subscribe<UserSubscriptionModel>(this, "Subscription", (_, model) => sent.Add(model));
        var component = new PropertyComponentModel { Id = "home-subscription", IsVisible = true };
        component.SetValueAs("ShowSubscriptionForm", true, false);
        var form = Render<CascadingValue<IComponentConfiguration>>(p => p
            .Add(c => c.Value, new ComponentConfiguration { IsOnline = true, IsInteractive = true })
            .AddChildContent<SubscriptionComponent>(c => c.Add(s => s.Component, component)));
        // No captcha key is set, so no captcha widget is drawn to hold back the submit.
        Assert.Empty(form.FindAll(".google-recaptcha"));

        form.Find("input[type=email]").Change("rosa@correo.com");
        // The name field is picked as the only input that is neither the email nor hidden.
        form.Find("input:not([type=email]):not([type=hidden])").Change("Rosa Díaz");
        form.Find("form").Submit();

        Assert.Equal(("rosa@correo.com", "Rosa Díaz"), (Assert.Single(sent).Email, sent[0].UserFullName));
    }
}
