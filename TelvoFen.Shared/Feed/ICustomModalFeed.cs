/*
 * Declares a modal lookup that returns no data, an event carrying a modal result, and loading and
 * saving of a list of displayed modal names.
 */
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

public interface ICustomModalFeed
{
    event EventHandler<CustomModalModel> OnCustomModalResult;
    Task GetCustomModal(string productCode, string categoryCode);
    Task<List<string>> GetModalDisplayed();
    void SaveModalDisplayed(List<string> modalsDisplayed);
}
