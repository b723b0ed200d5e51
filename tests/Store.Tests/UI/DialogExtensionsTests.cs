/*
 * Renders a DialogService host with bUnit and opens confirmations through the ShowConfirmation
 * extension. The tests click a button or the backdrop and record which of the caller's callbacks
 * ran. Record builds a callback that appends its name to the shared list, so each assertion shows
 * both the callback that ran and that the other did not. Show runs the call through InvokeAsync,
 * so the dialog list changes on the renderer's dispatcher.
 */
using SharedUI.Extensions;
using SharedUI.Shared.Controls.Dialog;

namespace Store.Tests.UI;

/// <summary>DialogExtensions.ShowConfirmation: the dialog's buttons and its backdrop call the caller's accept or cancel.</summary>
public class DialogExtensionsTests : BunitContext
{
    private readonly List<string> _calls = new();
    private readonly IRenderedComponent<DialogService> _dialogs;

    public DialogExtensionsTests()
    {
        _dialogs = Render<DialogService>();
    }

    private Func<Task> Record(string call) => () => { _calls.Add(call); return Task.CompletedTask; };

    private void Show(Action<DialogService> show) => _dialogs.InvokeAsync(() => show(_dialogs.Instance));

    [Theory]
    [InlineData("Sí", "accept")]
    [InlineData("No", "cancel")]
    public void A_button_calls_accept_or_cancel_only(string button, string expected)
    {
        Show(d => d.ShowConfirmation("¿Vaciar el carrito?", "Se quitarán todos los productos", onConfirm: Record("accept"), onCancel: Record("cancel"), okText: "Sí", cancelText: "No"));

        _dialogs.FindAll("button").Single(b => b.TextContent == button).Click();

        Assert.Equal(new[] { expected }, _calls);
        // After either button the dialog has closed, so no .confirmation-dialog element is left.
        Assert.Empty(_dialogs.FindAll(".confirmation-dialog"));
    }

    [Fact]
    public void The_callers_other_names_for_accept_and_its_text_are_the_same_settings()
    {
        // SubmitAction and SubmitButtonText act as onConfirm and okText. The cancel button is
        // drawn before the accept button.
        Show(d => d.ShowConfirmation("Dirección", "¿Eliminar esta dirección?", SubmitAction: Record("accept"), SubmitButtonText: "Eliminar", CancelButtonText: "Volver"));

        Assert.Equal(new[] { "Volver", "Eliminar" }, _dialogs.FindAll("button").Select(b => b.TextContent));
        _dialogs.FindAll("button").Single(b => b.TextContent == "Eliminar").Click();

        Assert.Equal(new[] { "accept" }, _calls);
    }

    [Fact]
    public void The_backdrop_cancels_a_cancellable_dialog_and_leaves_the_others_open()
    {
        Show(d => d.ShowConfirmation("Aviso", "Pedido enviado", onConfirm: Record("accept"), onCancel: Record("cancel")));
        _dialogs.Find(".dialog-backdrop").Click();
        Assert.Equal(new[] { "cancel" }, _calls);

        // With cancelOnOverlayClick false, a backdrop click calls nothing. The list still holds
        // only the first dialog's cancel, and this dialog stays open.
        Show(d => d.ShowConfirmation("Aviso", "Pedido enviado", onConfirm: Record("accept"), onCancel: Record("cancel"), cancelOnOverlayClick: false));
        _dialogs.Find(".dialog-backdrop").Click();
        Assert.Equal(new[] { "cancel" }, _calls);
        Assert.Single(_dialogs.FindAll(".confirmation-dialog"));
    }

    [Fact]
    public void ForceCancel_leaves_only_the_cancel_button()
    {
        // forceCancel drops the accept button even though okText is given. The one remaining
        // button shows cancelText and calls onCancel.
        Show(d => d.ShowConfirmation("Horario", "La sucursal está cerrada", onCancel: Record("cancel"), okText: "Ok", cancelText: "Entendido", forceCancel: true));

        var button = Assert.Single(_dialogs.FindAll("button"));
        Assert.Equal("Entendido", button.TextContent);
        button.Click();
        Assert.Equal(new[] { "cancel" }, _calls);
    }
}
