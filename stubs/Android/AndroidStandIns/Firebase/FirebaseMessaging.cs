// Stand-in for Firebase.Messaging.RemoteMessage and Firebase.Messaging.FirebaseMessagingService (Xamarin.Firebase.Messaging):
// a push message's data, and the service the push is delivered to.
using Android.App;

namespace Firebase.Messaging;

public class RemoteMessage
{
    public RemoteMessage(IDictionary<string, string> data)
    {
        Data = data;
    }

    public IDictionary<string, string> Data { get; }
}

public abstract class FirebaseMessagingService : Service
{
    public virtual void OnMessageReceived(RemoteMessage message)
    {
    }
}
