/*
 * Checks PoParser's handling of comments, the empty-msgid header, contexts, plural slots,
 * continuation lines and escapes, and checks that malformed input raises FormatException.
 */
using System;
using Xunit;

namespace Melberen.Localization.Overrides.Tests
{
    public class PoParserTests
    {
        [Fact]
        public void ReadsContextAndPluralSlotsSkippingCommentsAndHeader()
        {
            var entries = PoParser.Parse(
                "# translator comment\nmsgid \"\"\nmsgstr \"Content-Type: text/plain; charset=UTF-8\\n\"\n\n" +
                "msgctxt \"menu\"\nmsgid \"Quit\"\nmsgstr \"Quitter\"\n\n" +
                "#, c-format\nmsgid \"%d apple\"\nmsgid_plural \"%d apples\"\nmsgstr[2] \"pommes\"\n");

            // The comment lines and the header entry with an empty msgid produce no entries.
            Assert.Equal(2, entries.Count);
            Assert.Equal("menu", entries[0].Context);
            Assert.Equal("Quit", entries[0].MsgId);
            Assert.Equal(new[] { "Quitter" }, entries[0].MsgStrs);
            Assert.Null(entries[1].Context);
            Assert.Equal("%d apple", entries[1].MsgId);
            Assert.Equal("%d apples", entries[1].MsgIdPlural);
            // Only msgstr[2] is given, so slots 0 and 1 are filled with empty strings.
            Assert.Equal(new[] { "", "", "pommes" }, entries[1].MsgStrs);
        }

        [Fact]
        public void JoinsContinuationLinesAndDecodesEscapes()
        {
            // The empty first string and the two continuation strings are joined, and the leading
            // spaces before the second continuation are accepted.
            var entry = Assert.Single(PoParser.Parse("msgid \"\"\n\"Line\\n\"\n  \"\\t\\\"two\\\" \\\\ \\r\"\nmsgstr \"x\"\n"));

            Assert.Equal("Line\n\t\"two\" \\ \r", entry.MsgId);
        }

        /// <summary>
        /// The cases are a string missing its closing quote, an empty plural index and a negative
        /// plural index.
        /// </summary>
        [Theory]
        [InlineData("msgid \"unterminated\nmsgstr \"x\"\n")]
        [InlineData("msgid \"a\"\nmsgstr[] \"x\"\n")]
        [InlineData("msgid \"a\"\nmsgstr[-1] \"x\"\n")]
        public void RejectsMalformedInput(string po)
        {
            Assert.Throws<FormatException>(() => PoParser.Parse(po));
        }
    }
}
