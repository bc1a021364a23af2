/*
 * Checks a password against a stored salted hash. The password's UTF-8 bytes are followed by the
 * decoded salt and hashed with the chosen algorithm, and the Base64 result is compared with the
 * stored hash. For the HMAC variants the salt bytes also serve as the HMAC key, so the salt enters
 * the hash twice.
 */
using System.Security.Cryptography;
using System.Text;
using System;

namespace GALREVAN.Framework.Common;
public class PasswordHashVerifier
{
    public static bool VerifyPasswordHash(string password, string passwordHash, string passwordSalt, AlgorithmType algorithmType)
    {
        // The comparison is ordinal and ignores case.
        return string.Equals(HashPasswordWithSalt(password, passwordSalt, algorithmType),
                passwordHash, StringComparison.OrdinalIgnoreCase);
    }

    private static string HashPasswordWithSalt(string password, string salt, AlgorithmType algorithmType)
    {
        // The salt must be valid Base64, or FromBase64String throws FormatException before any
        // hashing happens.
        byte[] saltBytes = Convert.FromBase64String(salt);
        using (HashAlgorithm hashAlgorithm = GetHashAlgorithm(algorithmType, saltBytes))
        {
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);

            byte[] combinedBytes = new byte[passwordBytes.Length + saltBytes.Length];
            passwordBytes.CopyTo(combinedBytes, 0);
            saltBytes.CopyTo(combinedBytes, passwordBytes.Length);

            byte[] combinedHash = hashAlgorithm.ComputeHash(combinedBytes);
            return Convert.ToBase64String(combinedHash);
        }
    }

    private static HashAlgorithm GetHashAlgorithm(AlgorithmType algorithmType, byte[] key)
    {
        // An AlgorithmType value with no case here throws NotSupportedException; the key argument
        // is used only by the HMAC cases.
        switch (algorithmType)
        {
            case AlgorithmType.MD5:
                return MD5.Create();
            case AlgorithmType.SHA1:
                return SHA1.Create();
            case AlgorithmType.SHA256:
                return SHA256.Create();
            case AlgorithmType.SHA384:
                return SHA384.Create();
            case AlgorithmType.SHA512:
                return SHA512.Create();
            case AlgorithmType.HMACMD5:
                return new HMACMD5(key);
            case AlgorithmType.HMACSHA1:
                return new HMACSHA1(key);
            case AlgorithmType.HMACSHA256:
                return new HMACSHA256(key);
            case AlgorithmType.HMACSHA384:
                return new HMACSHA384(key);
            case AlgorithmType.HMACSHA512:
                return new HMACSHA512(key);
            default:
                throw new NotSupportedException($"Algorithm type {algorithmType} is not supported.");
        }
    }
}
