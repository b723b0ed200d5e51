/*
 * Contract with one member that opens a URI given as a string.
 */
namespace TelvoFen.Components.Services;

public interface IPlatformFunctions
{
    void OpenUri(string uri);
}
