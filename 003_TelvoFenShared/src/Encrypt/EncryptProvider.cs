/*
 * Reversible encryption of the values the app keeps in protected storage. The UTF-8 bytes of a
 * text are XORed with HiddenKey (byte i with HiddenKey[i % HiddenKey.Length]) and written as
 * Base64; decryption reverses the steps. The JavaScript side (dataSyncLocalStorage.*Encrypted*)
 * receives the same HiddenKey and applies the same scheme. Objects are encrypted as their JSON.
 */
using System.Text;
using System.Text.Json;
using TelvoFen.Shared.Contanst;

namespace TelvoFen.Shared.Encrypt;

public class EncryptProvider : IEncryptProvider
{
    /// <summary>
    /// The key shared with the JavaScript storage helpers: 32 values from 0 to 255.
    /// </summary>
    public static int[] HiddenKey = new int[]
    {
        83, 201, 17, 142, 230, 68, 119, 5, 187, 44, 253, 96, 131, 20, 172, 59,
        214, 103, 38, 160, 77, 249, 12, 195, 88, 137, 226, 51, 110, 183, 29, 240
    };

    public Task<string> TextEncrypt(string input)
    {
        if (string.IsNullOrEmpty(input))
            return Task.FromResult(input);

        return Task.FromResult(Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(input))));
    }

    public Task<string> TextDecrypt(string input)
    {
        if (string.IsNullOrEmpty(input))
            return Task.FromResult(input);

        return Task.FromResult(Encoding.UTF8.GetString(Xor(Convert.FromBase64String(input))));
    }

    public Task<string> Encrypt<T>(T input)
    {
        return TextEncrypt(JsonSerializer.Serialize(input, SerializerOption.Default));
    }

    public async Task<T> Decrypt<T>(string input)
    {
        string json = await TextDecrypt(input);

        if (string.IsNullOrEmpty(json))
            return default;

        return JsonSerializer.Deserialize<T>(json, SerializerOption.Default);
    }

    private static byte[] Xor(byte[] data)
    {
        var result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            result[i] = (byte)(data[i] ^ (HiddenKey[i % HiddenKey.Length] & 0xFF));
        }
        return result;
    }
}
