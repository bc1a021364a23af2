/*
 * Tests the helper extensions and tools. These are query-parameter editing on URIs, slug building,
 * email and URL checks, HTML tag stripping, number parsing with fallbacks, and timing of actions
 * and functions.
 */
using System;
using System.Threading;
using GALREVAN.Framework.Common.Extensions;
using GALREVAN.Framework.Common.Tools;
using Xunit;

namespace GALREVAN.Framework.Common.Tests;

public class UtilityTests
{
    [Fact]
    public void AddQueryReplacesOrAddsEncodedParameter()
    {
        var uri = new Uri("https://example.com/path?a=1&b=old");

        // An existing key is replaced in place; the space becomes '+' and '&' becomes '%26'.
        Assert.Equal("https://example.com/path?a=1&b=hello+world%26more", uri.AddQuery("b", "hello world&more").ToString());
        // A new key is added after the existing ones, and '=' is encoded as lowercase '%3d'.
        Assert.Equal("https://example.com/path?a=1&b=old&c=x%3dy", uri.AddQuery("c", "x=y").ToString());
    }

    [Fact]
    public void ToUniqueNameMakesSlug()
    {
        // Diacritics and 'đ' are stripped and punctuation is dropped. Runs of spaces and hyphens
        // become one hyphen, the ends are trimmed and the text is lower-cased.
        Assert.Equal("tieng-viet-duong-pho", "  Tiếng Việt -- Đường phố!  ".ToUniqueName());
    }

    [Fact]
    public void TextChecks()
    {
        Assert.True(StringUtils.IsValidEmail("user@example.com"));
        Assert.False(StringUtils.IsValidEmail("not an email"));
        // A host without a scheme is accepted, while an ftp scheme and a dotless host such as
        // localhost are rejected.
        Assert.True(StringUtils.IsValidUrl("www.example.com/page"));
        Assert.False(StringUtils.IsValidUrl("ftp://example.com"));
        Assert.False(StringUtils.IsValidUrl("http://localhost"));
        Assert.Equal("Hello world", StringUtils.RemoveHtmlTags("<p>Hello <b>world</b></p>"));
    }

    [Fact]
    public void NumberParsingFallsBackToDefault()
    {
        Assert.Equal(42, NumberUtils.ParseInt("42"));
        // A decimal string is not an int, so the given default of 7 is returned.
        Assert.Equal(7, NumberUtils.ParseInt("4.2", 7));
        Assert.Equal(2.5, NumberUtils.Parse("2.5"));
        Assert.Null(NumberUtils.Parse("abc"));
    }

    [Fact]
    public void MeasureTimeGivesElapsedAndResult()
    {
        // The elapsed time must cover at least the 20 ms sleep.
        Assert.True(TimeLapse.MeasureTime(() => Thread.Sleep(20)) >= TimeSpan.FromMilliseconds(20));
        var (elapsed, result) = TimeLapse.MeasureTime(() =>
        {
            Thread.Sleep(20);
            return 42;
        });
        Assert.True(elapsed >= TimeSpan.FromMilliseconds(20));
        Assert.Equal(42, result);
        // A null action is rejected with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => TimeLapse.MeasureTime((Action)null!));
    }
}
