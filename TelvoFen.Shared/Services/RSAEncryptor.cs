/*
 * Encrypts and decrypts strings and object graphs with RSA keys passed around as base64 of the XML
 * that RSACryptoServiceProvider.ToXmlString produces. CipherObject walks an object's public
 * properties by reflection. It encrypts each scalar value, and optionally each name, through
 * Encrypter, and recurses into other properties to build a nested dictionary. DecipherObject
 * reverses this on a dictionary deserialized from JSON: it decrypts string values through
 * Decrypter, recurses into the rest, then converts the result to T by a JSON round trip. Two
 * long-lived providers hold the current public and private keys, and InitializePublicKey and
 * InitializePrivateKey load a key only when it differs from the one already loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TelvoFen.Shared.Contanst;

namespace TelvoFen.Shared.Services
{
    public class RSAEncryptor
    {
        /// <summary>
        /// Used by GenerateKeys and as the default for the constructor and Encrypter.
        /// </summary>
        public const int DEFAULTKEYSIZE = 2048;
        /// <summary>
        /// Set once a key has been loaded; clearing either flag forces the next Initialize call to
        /// reload the key even when the key string is unchanged.
        /// </summary>
        public bool IsInitializePrivateKey { get; set; } = false;
        public bool IsInitializePublicKey { get; set; } = false;

        /// <summary>
        /// Both providers are created with the constructor's key size, but FromXmlString later
        /// replaces their key with whatever the loaded XML describes.
        /// </summary>
        private RSACryptoServiceProvider ProviderPublicKey { get; set; }
        private RSACryptoServiceProvider ProviderPrivateKey { get; set; }

        /// <summary>
        /// Iniciar
        /// </summary>
        /// <param name="keySize">Tamaño de la llave publica y privada</param>
        public RSAEncryptor(int keySize = DEFAULTKEYSIZE)
        {
            ProviderPublicKey = new RSACryptoServiceProvider(keySize);
            ProviderPrivateKey = new RSACryptoServiceProvider(keySize);
        }

        /// <summary>
        /// Genera una clave publica y privada
        /// </summary>
        public EncrytorKeys GenerateKeys()
        {
            // Uses its own 2048-bit provider, independent of the constructor's keySize and of the
            // loaded keys; ToXmlString(false) yields only modulus and exponent, ToXmlString(true)
            // adds the private parameters, and both are base64-encoded from UTF-8 so they can be
            // passed straight to the Initialize methods.
            var result = new EncrytorKeys();

            using (var RSA = new RSACryptoServiceProvider(DEFAULTKEYSIZE))
            {
                var xmlPublicKey = RSA.ToXmlString(false);
                var xmlPrivateKey = RSA.ToXmlString(true);

                var publicKeyBase64 = ToBase64(xmlPublicKey);
                var privateKey64 = ToBase64(xmlPrivateKey);

                result.RSAPublicKey = publicKeyBase64;
                result.RSAPrivateKey = privateKey64;
            }

            return result;
        }

        /// <summary>
        /// Convierte la llave o clave a base64.
        /// </summary>
        /// <param name="publicKey">Llave a convertir</param>
        public string ToBase64(string publicKey) => Convert.ToBase64String(Encoding.UTF8.GetBytes(publicKey));

        /// <summary>
        /// Cifrar un conjunto de propidades de un objeto con la llave publica
        /// </summary>
        /// <param name="data">Objeto a cifrar</param>
        /// <param name="keySize">Tamaño del clave del certificado.</param>
        /// <param name="alsoPropertiesName">Cifrar los nombres de las propiedades.</param>
        /// <param name="ignoreProperties">Propiedades a evitar.</param>
        public Dictionary<string, object> CipherObject(object data, int keySize, string publicKey, bool alsoPropertiesName = false, params string[] ignoreProperties)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            try
            {
                if (data != null)
                {
                    // Only public instance properties are read; a property whose getter throws,
                    // such as an indexer like List's Item read without index arguments, is dropped
                    // by the inner catch, so a collection ends up described by its other
                    // properties such as Count.
                    PropertyInfo[] props = data.GetType().GetProperties().ToArray();

                    foreach (var prop in props)
                    {
                        try
                        {

                            // A property is encrypted unless its name appears in ignoreProperties;
                            // with no ignore list the params array is empty and every property is
                            // encrypted.
                            if (ignoreProperties is null || ignoreProperties is null || !ignoreProperties.Contains(prop.Name))
                            {
                                if (IsValueType(prop.PropertyType))
                                {
                                    // Scalars are turned to text with Convert.ToString, which
                                    // formats numbers and dates with the current culture, and are
                                    // encrypted without URL encoding; with PKCS#1 v1.5 padding a
                                    // 2048-bit key accepts at most 245 bytes, so longer text
                                    // raises CryptographicException.
                                    dictionary.Add(alsoPropertiesName ? Encrypter(prop.Name, publicKey, keySize, false) : prop.Name, Encrypter(Convert.ToString(prop.GetValue(data)) ?? string.Empty, publicKey, keySize, false));
                                }
                                else
                                {
                                    // Any other type becomes a nested dictionary; a null value
                                    // gives an empty one because the recursive call skips null
                                    // data.
                                    dictionary.Add(alsoPropertiesName ? Encrypter(prop.Name, publicKey, keySize, false) : prop.Name, CipherObject(prop.GetValue(data), keySize, publicKey, alsoPropertiesName, ignoreProperties));
                                }

                            }
                            else if (IsValueType(prop.PropertyType))
                            {
                                dictionary.Add(prop.Name, Convert.ToString(prop.GetValue(data)) ?? string.Empty);
                            }
                            else
                            {
                                dictionary.Add(prop.Name, prop.GetValue(data));
                            }
                        }
                        catch (CryptographicException)
                        {
                            throw;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (CryptographicException)
            {
                throw;
            }
            catch (Exception)
            {
            }

            return dictionary;
        }

        /// <summary>
        /// Determina si es un tipo valor o no.
        /// </summary>
        /// <param name="propertyType">Tipo de variable a evñaluar.</param>
        bool IsValueType(Type propertyType) => propertyType == typeof(string)
        || propertyType == typeof(DateTime)
        || propertyType == typeof(byte)
        || propertyType == typeof(int)
        || propertyType == typeof(double)
        || propertyType == typeof(float)
        || propertyType == typeof(decimal)
        || propertyType == typeof(bool)
        || propertyType == typeof(string)
        || propertyType == typeof(DateTime?)
        || propertyType == typeof(byte?)
        || propertyType == typeof(int?)
        || propertyType == typeof(double?)
        || propertyType == typeof(float?)
        || propertyType == typeof(decimal?)
        || propertyType == typeof(bool?)
        || propertyType == typeof(long)
        || propertyType == typeof(long?)
        || propertyType == typeof(Guid)
        || propertyType == typeof(Guid?)
        || propertyType == typeof(char)
        || propertyType == typeof(char?)
        || (Nullable.GetUnderlyingType(propertyType) ?? propertyType).IsEnum;

        /// <summary>
        /// Decifra las propiedades de un objeto
        /// </summary>
        /// <param name="data">Diccionario a descifrar.</param>
        /// <param name="keySize">Tamaño del certificado del diccionario.</param>
        /// <param name="privateKey">Llave privada en base64.</param>
        /// <param name="alsoPropertiesName">Si tambien los nombres de las propiedades están cifrados.</param>
        /// <param name="ignoreProperties">Propiedades a ignorar.</param>
        public T DecipherObject<T>(Dictionary<string, object> data, int keySize, string privateKey, bool alsoPropertiesName = false, params string[] ignoreProperties)
        {
            // Values are expected to be JsonElement, as produced by deserializing JSON into
            // Dictionary<string, object>; IsString inspects their ValueKind.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            try
            {

                if (data != null)
                {
                    foreach (var prop in data.Keys)
                    {
                        try
                        {
                            if (ignoreProperties is null || ignoreProperties is null || !ignoreProperties.Contains(prop))
                            {
                                if (IsString(data[prop]))
                                {
                                    // An empty string is stored as empty without decrypting, since
                                    // there is no ciphertext to decode.
                                    if (!string.IsNullOrEmpty(Convert.ToString(data[prop])))
                                    {
                                        dictionary.Add(alsoPropertiesName ? Decrypter(prop, keySize, privateKey) : prop, Decrypter(Convert.ToString(data[prop]) ?? string.Empty, keySize, privateKey));
                                    }
                                    else
                                    {
                                        dictionary.Add(alsoPropertiesName ? Decrypter(prop, keySize, privateKey) : prop, string.Empty);
                                    }
                                }
                                else
                                {
                                    // Non-string elements are re-serialized and read back as a
                                    // dictionary, then deciphered recursively; a number or boolean
                                    // fails to deserialize as a dictionary and the property is
                                    // dropped by the generic catch, while a JSON null comes back
                                    // as an empty object.
                                    dictionary.Add(alsoPropertiesName ? Decrypter(prop, keySize, privateKey) : prop, DecipherObject<dynamic>(JsonSerializer.Deserialize<Dictionary<string, object>>(JsonSerializer.Serialize(data[prop], SerializerOption.Default), SerializerOption.Default), keySize, privateKey, alsoPropertiesName, ignoreProperties));

                                }
                            }
                            else if (IsString(data[prop]))
                            {
                                dictionary.Add(prop, Convert.ToString(data[prop]) ?? string.Empty);
                            }
                            else
                            {
                                dictionary.Add(prop, data[prop]);
                            }

                        }
                        catch (CryptographicException)
                        {
                            dictionary.Add(prop, string.Empty);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The JSON round trip maps the decrypted string values onto T's properties using
            // SerializerOption.Default; with T as dynamic, as in the recursive call, the result is
            // a JsonElement.
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(dictionary, SerializerOption.Default), SerializerOption.Default)!;
        }

        /// <summary>
        /// Valida si un objeto dinámico es un string.
        /// </summary>
        bool IsString(dynamic json)
        {
            try
            {
                // Convert.ToString on a JsonValueKind gives its name, so only a JsonElement
                // holding a JSON string returns true; for values without a ValueKind member the
                // dynamic binder throws and the result is false.
                return Convert.ToString(json.ValueKind) == "String";
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Cifra un texto con la llave publica del diccionario.
        /// </summary>
        /// <param name="text">Texto a cifrar</param>
        /// <param name="keySize">Tamaño del certificado</param>
        /// <param name="encode">Convertir a URLEncode</param>
        public string Encrypter(string text, string publicKey, int keySize = DEFAULTKEYSIZE, bool encode = true)
        {
            // The key is loaded before every encryption; the string comparison in
            // InitializePublicKey makes repeated calls with the same key cheap.
            InitializePublicKey(publicKey);

            // PKCS#1 v1.5 padding is randomized, so encrypting the same text twice gives different
            // ciphertexts.
            string result = Convert.ToBase64String(ProviderPublicKey.Encrypt(Encoding.UTF8.GetBytes(text), false));

            // With encode true the base64 is URL-encoded, and Decrypter expects plain base64, so
            // such output must be URL-decoded before decrypting.
            if (encode)
                return System.Net.WebUtility.UrlEncode(result);
            else
                return result;
        }

        /// <summary>
        /// Decifra el string con la llave privada.
        /// </summary>
        /// <param name="text">Texto a descifrar</param>
        /// <param name="keySize">Tamaño del certificado</param>
        /// <param name="privateKey">Llave privada en base64</param>
        public string Decrypter(string text, int keySize, string privateKey)
        {
            string result = string.Empty;

            try
            {
                InitializePrivateKey(privateKey);

                // The input must be base64 of ciphertext made with the matching public key and the
                // same padding; malformed base64 throws FormatException and a wrong key throws
                // CryptographicException, both rethrown to the caller.
                result = Encoding.UTF8.GetString(ProviderPrivateKey.Decrypt(Convert.FromBase64String(text), false));
            }
            catch (Exception)
            {
                throw;
            }

            return result ?? string.Empty;
        }
        /// <summary>
        /// Hold the last base64 key loaded into each provider, compared as strings to skip
        /// reloading.
        /// </summary>
        private string initializedPrivateKey = string.Empty;
        private string initializedPublicKey = string.Empty;

        public void InitializePrivateKey(string privateKey)
        {
            if (!IsInitializePrivateKey || initializedPrivateKey != privateKey)
            {
                // The base64 is decoded to UTF-8 XML, the inverse of GenerateKeys, and
                // FromXmlString replaces any key the provider had.
                ProviderPrivateKey.FromXmlString(Encoding.UTF8.GetString(Convert.FromBase64String(privateKey)));
                initializedPrivateKey = privateKey;
                IsInitializePrivateKey = true;

            }
        }

        public void InitializePublicKey(string publicKey)
        {
            if (!IsInitializePublicKey || initializedPublicKey != publicKey)
            {
                ProviderPublicKey.FromXmlString(Encoding.UTF8.GetString(Convert.FromBase64String(publicKey)));
                initializedPublicKey = publicKey;
                IsInitializePublicKey = true;
            }
        }
        /// <summary>
        /// Releases both providers when the object is collected, since nothing else in the class
        /// disposes them.
        /// </summary>
        ~RSAEncryptor()
        {
            try
            {
                ProviderPrivateKey?.Dispose();
                ProviderPublicKey?.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
