namespace TelvoFen.Shared.Services;

public interface IAddToCartEvents
{
    /// <summary>
    ///   Event for hide all floating component to show a selected
    /// </summary>
    event EventHandler<string> OnHideAll;

    /// <summary>
    /// Hide all floating component
    /// </summary>
    /// <param name="except"></param>
    void HideAll(string except);

    /// <summary>
    /// Updates the order header.
    /// </summary>
    void UpdateOrderHeader();

    /// <summary>
    /// Updates the order elapsed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    void UpdateOrder_Elapsed(object sender, EventArgs e);
}
