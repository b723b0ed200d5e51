namespace SharedUI.Utils;

public partial class Startup
{
    /// <summary>
    /// Starts the network monitor and runs the loading flow (business, user, pages, order id,
    /// device) once; a later call finds it loaded and does nothing.
    /// </summary>
    private async Task InitializedRequiredFields()
    {
        if (IsLoaded)
            return;

        await _monitorStatusNetwork.Init();
        await LoadedCompleted();
    }
}
