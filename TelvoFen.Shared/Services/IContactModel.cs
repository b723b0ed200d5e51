/*
 * Declares sending a contact view model asynchronously, returning a bool result.
 */
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Shared.Services;

public interface IContactModel
{
    Task<bool> SendMessage(ContactViewModel viewModel);
}
