/*
 * Exercises the security helpers: string encryption with a key, the encrypted SecureQueryString
 * with its expiry time, salted password-hash checks across plain and HMAC algorithms, and file
 * hashing. The SecureQueryString tests serialise with ToString and parse with the string
 * constructor. That constructor throws on expired or foreign input unless told to ignore expiry.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using GALREVAN.Framework.Common.Extensions;
using Xunit;

namespace GALREVAN.Framework.Common.Tests;

public class SecurityTests
{
    [Fact]
    public void EncryptedStringDecryptsOnlyWithItsKey()
    {
        string cipher = "secret text".EncryptString("0123456789abcdef");

        Assert.Equal("secret text", cipher.DecryptString("0123456789abcdef"));
        // A wrong key may either throw CryptographicException or decrypt to other text; both pass,
        // and the test fails only if the original plaintext comes back.
        try
        {
            Assert.NotEqual("secret text", cipher.DecryptString("fedcba9876543210"));
        }
        catch (CryptographicException)
        {
        }
    }

    [Fact]
    public void SecureQueryStringGivesPairsBack()
    {
        // The values include non-ASCII letters and '=' characters, so the round trip must keep
        // both exactly.
        var query = new SecureQueryString { ["id"] = "42", ["name"] = "Đường phố", ["code"] = "abc==" };
        query.ExpireTime = DateTime.UtcNow.AddMinutes(5);

        var result = new SecureQueryString(query.ToString());

        Assert.Equal("42", result["id"]);
        Assert.Equal("Đường phố", result["name"]);
        Assert.Equal("abc==", result["code"]);

        // A pair added to a parsed instance must survive a second round trip, and the original
        // expiry time must be kept.
        result["page"] = "2";
        var again = new SecureQueryString(result.ToString());

        Assert.Equal("2", again["page"]);
        Assert.Equal(query.ExpireTime, again.ExpireTime);
    }

    [Fact]
    public void SecureQueryStringRejectsExpiredUnlessIgnoredAndForeignStrings()
    {
        var query = new SecureQueryString { ["id"] = "42" };
        query.ExpireTime = DateTime.UtcNow.AddMinutes(-1);
        string encrypted = query.ToString();

        // Expiry is enforced by default and when false is passed; passing true skips the check and
        // still gives back the pairs.
        Assert.Throws<ExpiredQueryStringException>(() => new SecureQueryString(encrypted));
        Assert.Throws<ExpiredQueryStringException>(() => new SecureQueryString(encrypted, false));
        Assert.Equal("42", new SecureQueryString(encrypted, true)["id"]);
        // Plain text and Base64 of arbitrary bytes both fail as invalid, not as expired.
        Assert.Throws<InvalidQueryStringException>(() => new SecureQueryString("not a query string"));
        Assert.Throws<InvalidQueryStringException>(() => new SecureQueryString(Convert.ToBase64String(Encoding.ASCII.GetBytes("made elsewhere!!"))));
    }

    [Fact]
    public void PasswordHashVerifiesOnlyTheRightPassword()
    {
        string salt = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 });
        // The expected input is the UTF-8 password bytes followed by the raw salt bytes, the same
        // order VerifyPasswordHash must use.
        byte[] combined = [.. Encoding.UTF8.GetBytes("p@ssword"), 1, 2, 3, 4];
        string hash = Convert.ToBase64String(SHA256.HashData(combined));

        Assert.True(PasswordHashVerifier.VerifyPasswordHash("p@ssword", hash, salt, AlgorithmType.SHA256));
        Assert.False(PasswordHashVerifier.VerifyPasswordHash("other", hash, salt, AlgorithmType.SHA256));
        // For HMAC, the salt bytes act as the key over the same password-plus-salt input.
        Assert.True(PasswordHashVerifier.VerifyPasswordHash("p@ssword", Convert.ToBase64String(HMACSHA256.HashData(new byte[] { 1, 2, 3, 4 }, combined)), salt, AlgorithmType.HMACSHA256));
        // A value outside the defined enum members must raise NotSupportedException.
        Assert.Throws<NotSupportedException>(() => PasswordHashVerifier.VerifyPasswordHash("p@ssword", hash, salt, (AlgorithmType)99));
    }

    [Fact]
    public void FileHashIsUpperCaseHexAndVerifies()
    {
        string file = Path.GetTempFileName();
        try
        {
            File.WriteAllText(file, "file content");
            string expected = Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(file)));

            // The expected digest is uppercase hex, the format Convert.ToHexString produces.
            Assert.Equal(expected, Security.GetHashFromFile(file, Security.Algorithms.SHA256));
            Assert.True(Security.VerifyHashFromFile(file, Security.Algorithms.SHA256, expected));
            // Sixty-four zeros match the length of a SHA-256 hex digest but not its value, so the
            // check must fail.
            Assert.False(Security.VerifyHashFromFile(file, Security.Algorithms.SHA256, new string('0', 64)));

            // A 16 MB random file is hashed by four long-running tasks at once, which checks that
            // concurrent reads of one file give identical digests.
            File.WriteAllBytes(file, RandomNumberGenerator.GetBytes(16_000_000));
            expected = Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(file)));
            var tasks = Enumerable.Range(0, 4).Select(_ => Task.Factory.StartNew(() => Security.GetHashFromFile(file, Security.Algorithms.SHA256), TaskCreationOptions.LongRunning)).ToArray();
            Assert.All(tasks, task => Assert.Equal(expected, task.Result));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
