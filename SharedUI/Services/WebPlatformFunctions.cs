/*
 * Web version of IPlatformFunctions whose OpenUri takes no action.
 */
using TelvoFen.Components.Services;

namespace SharedUI.Services;

public class WebPlatformFunctions: IPlatformFunctions
{
    public void OpenUri(string uri)
    {
        
    }
}
