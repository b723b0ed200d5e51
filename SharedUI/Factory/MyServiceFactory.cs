using Microsoft.Extensions.DependencyInjection;
using TelvoFen.Shared.Factory;

namespace SharedUI.Factory;

/// <summary>
/// Gives a service of the current scope on demand, for the page builder that starts one service
/// per CMS component type.
/// </summary>
public class MyServiceFactory : IMyServiceFactory
{
    private readonly IServiceProvider _serviceProvider;

    public MyServiceFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public T Create<T>() where T : class
    {
        return _serviceProvider.GetRequiredService<T>();
    }
}
