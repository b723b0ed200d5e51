namespace TelvoFen.Shared.Services;

/// <summary>
///   Configuration settings of the application
/// </summary>
public interface IConfigurationSettings
{
    public string OnlineApi30 { get; }
    public string ApplicationType { get; }
}
