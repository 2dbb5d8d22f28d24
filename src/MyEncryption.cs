/*
 * Encrypts and decrypts strings with AES in ECB mode, using UTF-8 for the text and key and Base64
 * for the cipher text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 (ECB, PKCS7) with the key's UTF-8 bytes; the encrypted text is Base64.
/// </summary>
public static class MyEncryption
{
    private static Aes createAes(string key)
    {
        Aes tmpAes = Aes.Create();
        // The key's UTF-8 byte count picks the AES size: 16, 24 or 32 bytes give 128, 192 or 256
        // bits, and any other length makes this setter throw CryptographicException.
        tmpAes.Key = Encoding.UTF8.GetBytes(key);
        return tmpAes;
    }

    public static string AesEncryption(string text, string key)
    {
        using (Aes tmpAes = createAes(key))
        {
            byte[] tmpBytes = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(tmpAes.EncryptEcb(tmpBytes, PaddingMode.PKCS7));
        }
    }

    public static string AesDecrypt(string text, string key)
    {
        using (Aes tmpAes = createAes(key))
        {
            byte[] tmpBytes = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(tmpAes.DecryptEcb(tmpBytes, PaddingMode.PKCS7));
        }
    }
}
