/*
 * Builds and reads compact string tokens in layers: ASCII fields are concatenated and
 * Base64-encoded, optionally AES-encrypted with EncryptString, then Base64Url-encoded. Readers
 * undo these layers in reverse, strip NUL characters and slice the bytes at fixed positions, which
 * relies on a GUID's default string form always being 36 characters. CreateUniqueToken pairs with
 * GetObjectId and GetDateTimeExpired (id then ticks), and CreateToken pairs with GetTokenInfo
 * (level, GUID, ticks). Both sides must pass the same keyEncrypt, or an empty one.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using GALREVAN.Framework.Common.Extensions;

namespace GALREVAN.Framework.Common.Token;
public static class TokenHelpers
{
    public static string CreateBasicToken(string key)
    {
        try
        {
            string result = string.Empty;

            byte[]? keyBytes = Encoding.UTF8.GetBytes(key);

            if (keyBytes != null)
            {
                result = Convert.ToBase64String(keyBytes);
            }
            // Base64Url-encodes the UTF-8 bytes of the Base64 text, so the key is wrapped twice;
            // GetKeyFromBasicToken removes both layers.
            result = Base64UrlEncoder.Encode(result);
            return result;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static string GetKeyFromBasicToken(string token)
    {
        try
        {
            token = Base64UrlEncoder.Decode(token);

            string result = string.Empty;
            // Text that is not well-formed Base64 yields an empty string instead of an exception.
            if (token.IsBase64())
            {
                byte[] keyBytes = Convert.FromBase64String(token);

                if (keyBytes != null)
                {
                    result = Encoding.UTF8.GetString(keyBytes);
                }
            }

            return result;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static string CreateUniqueToken(string objectId, long ticks, string keyEncrypt)
    {
        try
        {
            string result = string.Empty;

            byte[] objectBytes = Encoding.UTF8.GetBytes(objectId);
            byte[] dateTimeTicksBytes = Encoding.UTF8.GetBytes(ticks.ToString());

            if (dateTimeTicksBytes.Concat(objectBytes) != null)
            {
                // The layout is the object id text followed by the tick digits; for example, a
                // 36-character GUID and ticks 12345 give 41 bytes before Base64.
                result = Convert.ToBase64String(objectBytes.Concat(dateTimeTicksBytes).ToArray());
            }

            if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(keyEncrypt))
            {
                // With an empty keyEncrypt the token stays unencrypted, and the readers skip
                // decryption under the same condition.
                result = result.EncryptString(keyEncrypt);
            }
            result = Base64UrlEncoder.Encode(result);
            return result;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static DateTime? GetDateTimeExpired(string token, string keyEncrypt)
    {
        try
        {
            token = Base64UrlEncoder.Decode(token);
            if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(keyEncrypt))
            {
                token = token.DecryptString(keyEncrypt);
            }

            token = token.Replace("\0", string.Empty);

            DateTime result = DateTime.Now;
            string timeString = string.Empty;

            if (token.IsBase64())
            {
                byte[] bytes = Convert.FromBase64String(token);

                if (bytes != null)
                {
                    // Everything after the first 36 bytes, the GUID text, is taken as the tick
                    // digits; a token shorter than 36 bytes makes this length negative, and the
                    // allocation throws.
                    byte[] dateTimeTicksBytes = new byte[bytes.Length - 36];

                    Array.Copy(bytes, 36, dateTimeTicksBytes, 0, bytes.Length - 36);

                    if (dateTimeTicksBytes != null)
                    {
                        timeString = Encoding.UTF8.GetString(dateTimeTicksBytes);
                    }

                    if (!string.IsNullOrEmpty(timeString))
                    {
                        long ticks = long.Parse(timeString);
                        // Ticks are an offset from _unixYear0, the same base CreateToken uses for
                        // Tick, so ticks 0 gives exactly _unixYear0.
                        result = new DateTime(_unixYear0.Ticks + ticks);
                    }
                }

                // Base64 text always yields a date, DateTime.Now if no tick digits were found;
                // only text that is not Base64 returns null.
                return result;
            }
            return null;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static Guid GetObjectId(string token, string keyEncrypt)
    {
        try
        {
            token = Base64UrlEncoder.Decode(token);

            if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(keyEncrypt))
            {
                token = token.DecryptString(keyEncrypt);
            }

            token = token.Replace("\0", string.Empty);

            Guid objectId = Guid.Empty;
            if (token.IsBase64())
            {
                string objectIdString = string.Empty;
                byte[] bytes = Convert.FromBase64String(token);

                byte[] objectBytes = new byte[36];

                Array.Copy(bytes, 0, objectBytes, 0, 36);

                if (objectBytes != null)
                {
                    objectIdString = Encoding.UTF8.GetString(objectBytes);
                }

                // Guid.Empty is returned when the token is not Base64 or when its first 36 bytes
                // fail Utils.IsGuid.
                if (!string.IsNullOrEmpty(objectIdString) && Utils.IsGuid(objectIdString))
                {
                    objectId = new Guid(objectIdString);
                }
            }
            return objectId;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static string CreateToken(TokenInfo tokenInfo, string encryptKey)
    {
        try
        {
            string token = string.Empty;

            byte[] objectIdBytes = Encoding.UTF8.GetBytes(tokenInfo.ObjectId.ToString());
            byte[] levelBytes = Encoding.UTF8.GetBytes(tokenInfo.Level.ToString());

            if (tokenInfo.Tick == 0)
            {
                // A zero Tick is filled in as the tick distance from _unixYear0 to DateTimeExpired
                // and written back, so the caller's object is changed.
                tokenInfo.Tick = (tokenInfo.DateTimeExpired - _unixYear0).Ticks;
            }
            byte[] dateTimeTicksBytes = Encoding.UTF8.GetBytes(tokenInfo.Tick.ToString());

            if (levelBytes.Concat(objectIdBytes).Concat(dateTimeTicksBytes) != null)
            {
                // The layout is level digits, then GUID text, then tick digits; for example, level
                // 2 and Tick 500 give "2", 36 characters and "500", 40 bytes in all.
                token = Convert.ToBase64String(levelBytes.Concat(objectIdBytes).Concat(dateTimeTicksBytes).ToArray());
            }

            if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(encryptKey))
            {
                token = token.EncryptString(encryptKey);
            }
            token = Base64UrlEncoder.Encode(token);
            return token;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static TokenInfo? GetTokenInfo(string token, string keyEncrypt)
    {
        try
        {
            token = Base64UrlEncoder.Decode(token);
            if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(keyEncrypt))
            {
                token = token.DecryptString(keyEncrypt);
            }

            token = token.Replace("\0", string.Empty);

            if (token.IsBase64())
            {
                byte[] bytes = Convert.FromBase64String(token);

                if (bytes != null)
                {
                    TokenInfo result = new();

                    // The level's length comes from the GUID's first hyphen, 8 characters into the
                    // GUID: for "2" plus a GUID that hyphen is at index 9, giving 9 - 8 = 1. The
                    // search starts at index 1 so that the minus sign of a negative level is
                    // skipped: "-2" gives index 10 and length 2.
                    int levelLength = Array.IndexOf(bytes, (byte)'-', 1) - 8;

                    byte[] levelBytes = new byte[levelLength];

                    Array.Copy(bytes, 0, levelBytes, 0, levelLength);

                    byte[] objectBytes = new byte[36];

                    Array.Copy(bytes, levelLength, objectBytes, 0, 36);

                    byte[] dateTimeTicksBytes = new byte[bytes.Length - levelLength - 36];

                    Array.Copy(bytes, levelLength + 36, dateTimeTicksBytes, 0, bytes.Length - levelLength - 36);

                    if (levelBytes != null && objectBytes != null && dateTimeTicksBytes != null)
                    {
                        result.ObjectId = new Guid(Encoding.UTF8.GetString(objectBytes));
                        result.Level = Convert.ToInt32(Encoding.UTF8.GetString(levelBytes));
                        result.Tick = long.Parse(Encoding.UTF8.GetString(dateTimeTicksBytes));
                        result.DateTimeExpired = new DateTime(_unixYear0.Ticks + result.Tick);
                    }
                    return result;
                }
            }
            return null;
        }
        catch (Exception)
        {
            // Unlike the other readers, any failure here, including a wrong key or a malformed
            // layout, returns null.
            return null;
        }
    }

    public static bool IsBase64(this string base64String)
    {
        // Cheap checks come first, since Base64 text has a length divisible by 4 and no
        // whitespace; the decode attempt then rejects anything else.
        if (
                string.IsNullOrEmpty(base64String)
                || base64String.Length % 4 != 0
                || base64String.Contains(" ")
                || base64String.Contains("\t")
                || base64String.Contains("\r")
                || base64String.Contains("\n"))
            return false;

        try
        {
            Convert.FromBase64String(base64String);
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }
    /// <summary>
    /// This is the base instant for every tick offset the class writes and reads; writers and
    /// readers must share it for expiry times to round-trip.
    /// </summary>
    private static DateTime _unixYear0 = new DateTime(1970, 1, 1, 0, 0, 1);
}
