// Stand-in for Plugin.Firebase.CloudMessaging (Plugin.Firebase): the device's push token.
// Firebase gives each install a token of its own; this one makes one per process and keeps it.
using System.Security.Cryptography;

namespace Plugin.Firebase.CloudMessaging;

public interface IFirebaseCloudMessaging
{
    Task<string> GetTokenAsync();
}

public class FirebaseCloudMessagingImplementation : IFirebaseCloudMessaging
{
    readonly Lazy<string> token = new(() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant());

    public Task<string> GetTokenAsync()
    {
        return Task.FromResult(token.Value);
    }
}

public static class CrossFirebaseCloudMessaging
{
    static readonly Lazy<IFirebaseCloudMessaging> implementation = new(() => new FirebaseCloudMessagingImplementation());

    public static IFirebaseCloudMessaging Current => implementation.Value;
}
