/*
 * A name/value collection that travels as one encrypted string. Serialize joins the entries as
 * key=value pairs separated by '&' and adds an expiry timestamp, and Encrypt turns that text into
 * Base64 TripleDES ciphertext. The string constructors run Decrypt, then Deserialize, then check
 * the expiry against the current UTC time. Keys and values are written unescaped, so they must not
 * contain '&', and keys must not contain '='.
 */
using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;

namespace GALREVAN.Framework.Common;

public class SecureQueryString : NameValueCollection
{
	public string EncryptedString
	{
		get
		{
			return Encrypt(Serialize());
		}
	}
	public DateTime ExpireTime
	{
		get
		{
			return _expireTime;
		}
		set
		{
			_expireTime = value;
		}
	}

	/// <summary>
	/// MaxValue unless set, so such a collection never fails the expiry check.
	/// </summary>
	private DateTime _expireTime = DateTime.MaxValue;
	private const string TimeStampKey = "__TimeStamp__";
	private const string CryptoKey = "__CryptoKey__";
	private readonly byte[] _iv = [240, 3, 45, 29, 0, 76, 173, 59];

	public SecureQueryString()
	{
	}

	public SecureQueryString(string encryptedString)
	{
		Deserialize(Decrypt(encryptedString));
		// DateTime.Compare looks only at ticks, so ExpireTime is effectively read as a UTC time.
		if (DateTime.Compare(ExpireTime, DateTime.UtcNow) < 0)
		{
			throw new ExpiredQueryStringException();
		}
	}

	public SecureQueryString(string encryptedString, bool ignoreExpire)
	{
		Deserialize(Decrypt(encryptedString));
		if (!ignoreExpire && DateTime.Compare(ExpireTime, DateTime.UtcNow) < 0)
		{
			throw new ExpiredQueryStringException();
		}
	}

	public override string ToString()
	{
		return EncryptedString;
	}

	private string Encrypt(string serializedQueryString)
	{
		var unicodeText = Encoding.UTF8.GetBytes(serializedQueryString);
		using var tripleDes = TripleDES.Create();
		using var md5 = MD5.Create();

		// The key is the 16-byte MD5 of the CryptoKey constant, the same one Decrypt derives; the
		// 8-byte IV matches the TripleDES block size.
		tripleDes.Key = md5.ComputeHash(Encoding.ASCII.GetBytes(CryptoKey));
		tripleDes.IV = _iv;

		// create encoder
		var transform = tripleDes.CreateEncryptor();

		return Convert.ToBase64String(transform.TransformFinalBlock(unicodeText, 0, unicodeText.Length));
	}

	private string Decrypt(string encryptedQueryString)
	{
		try
		{
			var encryptedBytes = Convert.FromBase64String(encryptedQueryString);
			using var tripleDes = TripleDES.Create();
			using var md5 = MD5.Create();

			tripleDes.Key = md5.ComputeHash(Encoding.ASCII.GetBytes(CryptoKey));
			tripleDes.IV = _iv;

			// Create a decryptor
			var decryptor = tripleDes.CreateDecryptor();
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length));
		}
		catch (CryptographicException)
		{
			// Bad Base64 and bad padding both surface as InvalidQueryStringException.
			throw new InvalidQueryStringException();
		}
		catch (FormatException)
		{
			throw new InvalidQueryStringException();
		}
	}

	private void Deserialize(string decryptedQueryString)
	{
		var pairStrings = decryptedQueryString.Split('&');
		foreach (var pairString in pairStrings)
		{
			// Splits at the first '=' only, so a value may contain '='; segments without any '='
			// are dropped.
			var valueStrings = pairString.Split('=', 2);
			if (valueStrings.Length == 2)
			{
				Add(valueStrings[0], valueStrings[1]);
			}
		}

		if (this[TimeStampKey] != null)
		{
			// The timestamp entry stays in the collection, which is why Serialize skips it and
			// writes the current _expireTime instead.
			_expireTime = new DateTime(long.Parse(this[TimeStampKey]));
		}
	}

	private string Serialize()
	{
		var stringBuilder = new StringBuilder();

		foreach (var key in AllKeys)
		{
			if (key == TimeStampKey)
			{
				continue;
			}
			stringBuilder.Append(key);
			stringBuilder.Append('=');
			stringBuilder.Append(this[key]);
			stringBuilder.Append('&');
		}
		stringBuilder.Append(TimeStampKey);
		stringBuilder.Append('=');
		stringBuilder.Append(_expireTime.Ticks.ToString());
		return stringBuilder.ToString();
	}
}

public class ExpiredQueryStringException : Exception
{
	public ExpiredQueryStringException()
	{
	}
}

public class InvalidQueryStringException : Exception
{
	public InvalidQueryStringException()
	{
	}
}
