/*
 * A push message received by the app; its payload is JSON read as the type the receiver expects.
 */
using System.Text.Json;

namespace TelvoFen.Shared.Models.Notification
{
    public class PayloadNotification
    {
        public string Payload { get; set; }

        public T PayloadTo<T>()
        {
            if (string.IsNullOrEmpty(Payload))
            {
                return default;
            }

            return JsonSerializer.Deserialize<T>(Payload, new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }
    }
}
