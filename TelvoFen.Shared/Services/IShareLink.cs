/*
 * Pairs a Toggle method taking a bool with an OnToggle event carrying a bool.
 */
namespace TelvoFen.Shared.Services;

public interface IShareLink
{
    event EventHandler<bool> OnToggle;
    void Toggle(bool show);
}
