/*
 * Calls DalvaRix.Common's request, text and filter helpers through Helpers.aspx. The page takes
 * the helper name in fn, a number in n and a string in s, and the tests compare its trimmed body
 * with the expected text. Query values go through Call, and form values go through CallWithForm.
 */
using System;
using System.Net;
using System.Net.Http;
using Xunit;

namespace DalvaRix.Tests
{
    /// <summary>DalvaRix.Common's helpers, called by Helpers.aspx on requests of the tests' own.</summary>
    [Collection("Site")]
    public class CommonTests
    {
        private readonly SiteFixture site;

        public CommonTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>The helper's result, without the line end that follows the page's script.</summary>
        private string Call(string fn, string s, int n = 0, params (string Name, string Value)[] headers)
        {
            // s is escaped, so it reaches the helper exactly as given. The headers go on the
            // request, e.g. X-Forwarded-For for GetIp.
            return this.site.Get("Helpers.aspx?fn=" + fn + "&n=" + n + "&s=" + Uri.EscapeDataString(s), headers).TrimEnd('\n');
        }

        private string CallWithForm(string fn, string s)
        {
            // The value is wrapped in an HTML-encoded hidden input, so SiteFixture.Post decodes it
            // and posts it as the form field s.
            return this.site.Post("Helpers.aspx?fn=" + fn, "<input type=\"hidden\" name=\"s\" value=\"" + WebUtility.HtmlEncode(s) + "\" />").TrimEnd('\n');
        }

        [Fact]
        public void RequestHelperReadsQueryAndForm()
        {
            // The filter doubles the single quote and encodes the angle brackets.
            Assert.Equal("it''s &lt;b&gt;", this.Call("GetQueryString", "it's <b>"));
            Assert.Equal("it's <b>", this.Call("GetQueryStringNoFilter", "it's <b>"));
            Assert.Equal("it''s &lt;b&gt;", this.CallWithForm("GetFormString", "it's <b>"));
            Assert.Equal("it's <b>", this.CallWithForm("GetFormStringNoFilter", "it's <b>"));
            // With no s at all, the helper gives an empty string.
            Assert.Equal("", this.site.Get("Helpers.aspx?fn=GetQueryString").TrimEnd('\n'));
        }

        [Fact]
        public void GetQueryIntGivesZeroForNonNumbers()
        {
            Assert.Equal("12", this.Call("GetQueryInt", "12"));
            Assert.Equal("0", this.Call("GetQueryInt", "x"));
        }

        [Fact]
        public void GetIpPrefersForwardedFor()
        {
            Assert.Equal("127.0.0.1", this.Call("GetIp", ""));
            // The header takes precedence over the connection's own loopback address.
            Assert.Equal("203.0.113.7", this.Call("GetIp", "", 0, ("X-Forwarded-For", "203.0.113.7")));
        }

        [Fact]
        public void WrapTextBreaksByWidthCountingWideCharactersTwice()
        {
            Assert.Equal("abc<br/>def<br/>g", this.Call("WrapText", "abcdefg", 3));
            // Wide characters count as two: 中 and 文 fill width 4, so 字 starts the next line.
            Assert.Equal("中文<br/>字", this.Call("WrapText", "中文字", 4));
        }

        [Fact]
        public void FilterScriptEncodesDangerousElementsOnly()
        {
            // Only the script and iframe tags are encoded, in either letter case, and b is kept.
            Assert.Equal("<b>x</b>&lt;script&gt;alert(1)&lt;/script&gt;&lt;IFRAME src=a&gt;&lt;/iframe&gt;",
                this.Call("FilterScript", "<b>x</b><script>alert(1)</script><IFRAME src=a></iframe>"));
            // Unclosed tags and event handler attributes are encoded too.
            Assert.Equal("<b>x</b>&lt;script src=a.js&gt;", this.Call("FilterScript", "<b>x</b><script src=a.js>"));
            Assert.Equal("<b>x</b>&lt;img src=a.gif onload=show()&gt;", this.Call("FilterScript", "<b>x</b><img src=a.gif onload=show()>"));
        }

        [Fact]
        public void SqlInjectCheckRefusesKeywordsAndQuotes()
        {
            Assert.Equal("True", this.Call("SQLInjectCheck", "plain words"));
            // A lone space passes.
            Assert.Equal("True", this.Call("SQLInjectCheck", " "));
            Assert.Equal("False", this.Call("SQLInjectCheck", "1 or 1=1"));
            Assert.Equal("False", this.Call("SQLInjectCheck", "x;drop\ttable t"));
            // Call escapes the percent sign, so the helper sees the literal text %20 and still
            // refuses it.
            Assert.Equal("False", this.Call("SQLInjectCheck", "select%20*"));
        }

        [Fact]
        public void StripHtmlRemovesTagsAndEntityBrackets()
        {
            Assert.Equal("bold & b", this.Call("StripHTML", "<p>bold</p><script>x()</script> &amp; &lt;b&gt;"));
            // The entity becomes a space, and the trailing line end and spaces are removed.
            Assert.Equal("a b", this.Call("StripHTML", "a&nbsp;b\r\n  "));
        }

        [Fact]
        public void SubStringLeftAndRightCut()
        {
            Assert.Equal("中文...", this.Call("SubString", "中文字测试", 2));
            Assert.Equal("ab中文...", this.Call("SubString", "ab中文字", 3));
            // A string no longer than the limit comes back without the dots.
            Assert.Equal("abc", this.Call("SubString", "abc", 4));
            // Left and Right trim the spaces first, so they cut "abcd".
            Assert.Equal("ab", this.Call("Left", "  abcd ", 2));
            Assert.Equal("cd", this.Call("Right", "  abcd ", 2));
            // A length longer than the string gives an empty result, not the whole string.
            Assert.Equal("", this.Call("Left", "ab", 5));
            Assert.Equal("", this.Call("Right", "ab", 5));
        }
    }
}
