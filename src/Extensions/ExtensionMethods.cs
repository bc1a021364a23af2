/*
 * URI and text helpers: AddQuery rebuilds a query string with one parameter's values replaced, and
 * ToUniqueName turns text into a lowercase, hyphenated name through the Utils helpers.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace GALREVAN.Framework.Common.Extensions;

public static class ExtensionMethods
{
	public static Uri AddQuery(this Uri uri, string name, string value)
	{
		NameValueCollection httpValueCollection = HttpUtility.ParseQueryString(uri.Query);

		// Removing first leaves only the new value, placed after the other keys: ?a=1&b=2 with a=3
		// becomes ?b=2&a=3.
		httpValueCollection.Remove(name);
		httpValueCollection.Add(name, value);

		UriBuilder ub = new UriBuilder(uri);

		if (httpValueCollection.Count == 0)
			ub.Query = string.Empty;
		else
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < httpValueCollection.Count; i++)
			{
				string text = httpValueCollection.GetKey(i);
				{
					// ParseQueryString decoded the keys and values, so they are encoded again
					// here; a null key, from a segment without '=', gets no 'name=' prefix.
					text = HttpUtility.UrlEncode(text);

					string val = (text != null) ? (text + "=") : string.Empty;
					string[] vals = httpValueCollection.GetValues(i);

					if (sb.Length > 0)
						sb.Append('&');

					if (vals == null || vals.Length == 0)
						sb.Append(val);
					else
					{
						if (vals.Length == 1)
						{
							sb.Append(val);
							sb.Append(HttpUtility.UrlEncode(vals[0]));
						}
						else
						{
							for (int j = 0; j < vals.Length; j++)
							{
								if (j > 0)
									sb.Append('&');

								sb.Append(val);
								sb.Append(HttpUtility.UrlEncode(vals[j]));
							}
						}
					}
				}
			}

			ub.Query = sb.ToString();
		}

		return ub.Uri;
	}

    public static string ToUniqueName(this string uriString)
    {
        return Utils.ConvertToUrl(Utils.RemoveSpecialCharacters(Utils.RemoveVietnameseSign(uriString))).ToLower().Replace(' ', '-');
    }
}
