/*
 * Static string helpers that check for a GUID, strip Vietnamese diacritics, drop characters
 * outside letters, digits, whitespace and hyphens, and collapse whitespace and hyphen runs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GALREVAN.Framework.Common;

public static class Utils
{
    public static bool IsGuid(string input)
    {
        return Guid.TryParse(input, out _);
    }

    public static string RemoveVietnameseSign(string input)
    {
        string decomposed = input.Normalize(NormalizationForm.FormD);
        // FormD splits an accented letter into a base letter and combining marks, and this filter
        // drops the marks, so 'ế' becomes 'e'.
        string withoutMarks = new string(decomposed.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        // 'đ' and 'Đ' do not decompose into a base letter and a mark, so they are replaced one by
        // one.
        return withoutMarks.Normalize(NormalizationForm.FormC).Replace('đ', 'd').Replace('Đ', 'D');
    }

    public static string RemoveSpecialCharacters(string input)
    {
        return Regex.Replace(input, @"[^a-zA-Z0-9\s-]", string.Empty);
    }

    public static string ConvertToUrl(string input)
    {
        // Any run of whitespace or hyphens becomes one space, so 'a -- b' gives 'a b'.
        return Regex.Replace(input, @"[\s-]+", " ").Trim();
    }
}
