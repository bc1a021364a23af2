/*
 * Encrypts and decrypts strings with AES, using the UTF-8 bytes of a caller's string directly as
 * the key. EncryptString writes the text through a CryptoStream into memory and returns Base64 of
 * the random IV followed by the ciphertext. DecryptString splits off the first 16 bytes as the IV
 * and reads the rest back as text, so the two round-trip only under the same key string. That
 * string must encode to 16, 24 or 32 bytes, or creating the transform throws.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace GALREVAN.Framework.Common.Extensions;

public static class EncryptDecryptExtensions
{
    public static string EncryptString(this string text, string keyString)
    {
        var key = System.Text.Encoding.UTF8.GetBytes(keyString);

        using var aesAlg = Aes.Create();
        if (aesAlg != null)
        {
            using var encryptor = aesAlg.CreateEncryptor(key, aesAlg.IV);
            using var msEncrypt = new MemoryStream();
            // Disposing the CryptoStream at the end of this block writes the final padded block,
            // which must happen before ToArray reads the buffer.
            using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
            {
                using var swEncrypt = new StreamWriter(csEncrypt);
                swEncrypt.Write(text);
            }

            var iv = aesAlg.IV;

            var encryptedContent = msEncrypt.ToArray();

            var result = new byte[iv.Length + encryptedContent.Length];

            Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
            Buffer.BlockCopy(encryptedContent, 0, result, iv.Length, encryptedContent.Length);

            return Convert.ToBase64String(result);
        }
        return null;
    }

    public static string DecryptString(this string cipherText, string keyString)
    {
        var fullCipher = Convert.FromBase64String(cipherText);

        var iv = new byte[16];
        var cipher = new byte[fullCipher.Length - iv.Length];

        Buffer.BlockCopy(fullCipher, 0, iv, 0, iv.Length);
        Buffer.BlockCopy(fullCipher, iv.Length, cipher, 0, cipher.Length);
        var key = System.Text.Encoding.UTF8.GetBytes(keyString);

        using var aesAlg = Aes.Create();
        if (aesAlg != null)
        {
            using var decryptor = aesAlg.CreateDecryptor(key, iv);
            string result;
            using (var msDecrypt = new MemoryStream(cipher))
            {
                using var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
                using var srDecrypt = new StreamReader(csDecrypt);
                result = srDecrypt.ReadToEnd();
            }

            return result;
        }
        return null;
    }
}
