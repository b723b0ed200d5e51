/*
 * Reversible encryption of the values the app keeps in protected storage, the same scheme the
 * JavaScript side (WebApp storage.js, dataSyncLocalStorage.*Encrypted*) applies with the same
 * HiddenKey: each UTF-16 code unit i of the text is XORed with (HiddenKey[i % HiddenKey.Length] &
 * 0xFFFF), written as two bytes (little-endian), and the bytes are Base64. Decryption reverses the
 * steps. Objects are encrypted as their JSON.
 */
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

        var bytes = new byte[input.Length * 2];
        for (int i = 0; i < input.Length; i++)
        {
            int unit = input[i] ^ KeyAt(i);
            bytes[i * 2] = (byte)(unit & 0xFF);
            bytes[i * 2 + 1] = (byte)((unit >> 8) & 0xFF);
        }

        return Task.FromResult(Convert.ToBase64String(bytes));
    }

    public Task<string> TextDecrypt(string input)
    {
        if (string.IsNullOrEmpty(input))
            return Task.FromResult(input);

        byte[] bytes = Convert.FromBase64String(input);
        var units = new char[bytes.Length / 2];
        for (int i = 0; i < units.Length; i++)
        {
            units[i] = (char)((bytes[i * 2] | (bytes[i * 2 + 1] << 8)) ^ KeyAt(i));
        }

        return Task.FromResult(new string(units));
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

    private static int KeyAt(int index)
    {
        return HiddenKey[index % HiddenKey.Length] & 0xFFFF;
    }
}
