/*
 * Exposes settings as properties that each read the injected configuration by their own names.
 */
using Microsoft.Extensions.Configuration;
using System.Runtime.CompilerServices;

namespace TelvoFen.Shared.Services;

public class ConfigurationSettings : IConfigurationSettings
{
    public string OnlineApi30
    {
        get { return GetConfigurationSettings(); }
    }

    public string ApplicationType
    {
        get { return GetConfigurationSettings(); }
    }

    
    public IConfiguration Configuration { get; }

    public ConfigurationSettings(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    /// <summary>
    /// CallerMemberName passes in the calling property's name, so renaming a property changes the
    /// key it reads; a missing key returns null.
    /// </summary>
    private string GetConfigurationSettings([CallerMemberName] string propertyName = null)
    {
        var result = Configuration[propertyName];
        
        return result ;
    }

}
