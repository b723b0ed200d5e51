using Microsoft.AspNetCore.Components;

namespace Store.Tests.Fakes;

/// <summary>The browser's address edge, at this machine's address.</summary>
public class TestNavigationManager : NavigationManager
{
    public TestNavigationManager() => Initialize("http://127.0.0.1:5080/", "http://127.0.0.1:5080/");
}
