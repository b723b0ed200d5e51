namespace SharedUI.Utils;

public partial class Startup
{
    /// <summary>
    /// Runs the loading flow (business, user, pages, order id, device) once; a later call finds
    /// it loaded and does nothing.
    /// </summary>
    private async Task InitializedRequiredFields()
    {
        if (IsLoaded)
            return;

        await LoadedCompleted();
    }
}
