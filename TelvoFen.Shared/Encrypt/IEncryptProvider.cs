/*
 * Declares asynchronous encryption and decryption for strings and for values of any type.
 */
namespace TelvoFen.Shared.Encrypt;

public interface IEncryptProvider
{
    public Task<string> TextEncrypt(string input);
    public Task<string> TextDecrypt(string input);
    public Task<string> Encrypt<T>(T input);
    public Task<T> Decrypt<T>(string input);
}
