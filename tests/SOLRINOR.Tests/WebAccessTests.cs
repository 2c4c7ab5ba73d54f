/*
 * Checks the static helpers of CONTENTdmWebAccess on fixed strings: taking the data between an
 * old-style reply's markers, and escaping, unescaping and scrubbing XML.
 */
using System;
using SOLRINOR;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// The text replies of the server and the XML escaping that every request and reply goes through.
    /// </summary>
    public class WebAccessTests
    {
        [Fact]
        public void OldStyleReplyGivesTheDataAndAnErrorCodeThrowsWithTheMessage()
        {
            // A first line of 0 means success, and the data comes back starting with it.
            string ok = "<!--start of data-->\n0\nfield1\n<!--end of data-->";
            Assert.StartsWith("0", CONTENTdmWebAccess.GetCONTENTdmOldStyleResults(ok));

            string failed = "<!--start of data-->\n-2\n<!--end of data-->";
            // A bare -2 raises FormatException; a positive code followed by text raises
            // ApplicationException carrying that text.
            Assert.Throws<FormatException>(() => CONTENTdmWebAccess.GetCONTENTdmOldStyleResults(failed));

            string refused = "<!--start of data-->\n5 no such collection\n<!--end of data-->";
            ApplicationException e = Assert.Throws<ApplicationException>(() => CONTENTdmWebAccess.GetCONTENTdmOldStyleResults(refused));
            Assert.Contains("no such collection", e.Message);
        }

        [Fact]
        public void EscapeAndUnescapeAreInverseAndAmpersandIsNotDoubled()
        {
            string text = "A & B <c> \"d\" 'e' &lt;";
            // Each & becomes &amp; once, so an existing &lt; turns into &amp;lt; and unescapes
            // back to &lt;.
            Assert.Equal("A &amp; B &lt;c&gt; &quot;d&quot; &apos;e&apos; &amp;lt;", CONTENTdmWebAccess.EscapeXml(text));
            Assert.Equal(text, CONTENTdmWebAccess.UnescapeXml(CONTENTdmWebAccess.EscapeXml(text)));
            // A control character becomes a space.
            Assert.Equal("a b", CONTENTdmWebAccess.ScrubXml("a\u0001b"));
        }
    }
}
