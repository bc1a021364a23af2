/*
 * Simple string checks and cleanup: email validity through MailAddress parsing, a chain of web-URL
 * checks, and regex-based tag stripping.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace GALREVAN.Framework.Common;

public class StringUtils
{
    public static bool IsValidEmail(string input)
    {
        try
        {
            // Only FormatException counts as invalid; any other exception from the constructor
            // propagates to the caller.
            _ = new MailAddress(input);
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    public static bool IsValidUrl(string webSiteUrl)
    {
        if (webSiteUrl.StartsWith("www."))
            webSiteUrl = "http://" + webSiteUrl;

        if (Uri.TryCreate(webSiteUrl, UriKind.Absolute, out Uri? uri))
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                if (uri.Host.Replace("www.", "").Split('.').Length > 1)
                    if (uri.HostNameType == UriHostNameType.Dns)
                        if (uri.Host.Length > uri.Host.LastIndexOf(".") + 1)
                            return webSiteUrl.Length <= 100;

        return false;
    }

    public static string RemoveHtmlTags(string html)
    {
        html = Regex.Replace(html, "<[^>]>", (match) =>
        {
            string value = match.Value;
            return $"<{Guid.NewGuid().ToString("N")}:{value.Substring(1, value.Length - 2)}>";
        });

        html = Regex.Replace(html, "<.*?>", string.Empty);

        html = Regex.Replace(html, "<(" + Guid.Empty.ToString("N") + "|[^:>]*):*>", (match) =>
        {
            string ns = match.Groups[1].Value;
            string value = match.Value.Substring(ns.Length + 2, match.Value.Length - ns.Length - 3);
            return "<" + value + ">";
        });
        return html;
    }
}
