/*
 * Shares one JsonSerializerOptions instance, so JSON keeps property names exactly as declared in
 * C# and is written without indentation.
 */
using System.Text.Json;

namespace TelvoFen.Shared.Contanst
{
    public class SerializerOption
    {
        public static JsonSerializerOptions Default = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            WriteIndented = false                   /* Deshabilita el formateador de valores    */
        };
    }
}
