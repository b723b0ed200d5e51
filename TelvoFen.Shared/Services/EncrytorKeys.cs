/*
 * RSA public and private key strings, with key size defaulting to 1024.
 */
namespace TelvoFen.Shared.Services
{
    public class EncrytorKeys
    {
        public string RSAPublicKey { get; set; }
        public string RSAPrivateKey { get; set; }
        public int KeySize { get; set; } = 1024;
    }
}
