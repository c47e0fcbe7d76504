/*
 * Compiles PoEntry lists to .mo bytes and reads them back with MoReader to check the header
 * fields, how context and plural forms are packed into one key, and the sort order of the tables.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Melberen.Localization.Overrides.Tests
{
    public class MoCompilerTests
    {
        [Fact]
        public void WritesHeaderAndKeyWithContextAndPlural()
        {
            var entry = new PoEntry { Context = "menu", MsgId = "%d file", MsgIdPlural = "%d files" };
            entry.MsgStrs.AddRange(new[] { "un", "plusieurs" });

            byte[] mo = MoCompiler.Compile(new List<PoEntry> { entry });

            Assert.Equal(0x950412DEu, BitConverter.ToUInt32(mo, 0));
            Assert.Equal(1, BitConverter.ToInt32(mo, 8));
            // The header is 28 bytes, so the originals table starts right after it and the
            // translations table starts 8 bytes later, one 8-byte descriptor per entry.
            Assert.Equal(28, BitConverter.ToInt32(mo, 12));
            Assert.Equal(36, BitConverter.ToInt32(mo, 16));
            var pair = Assert.Single(MoReader.Read(mo));
            Assert.Equal("menu\x04%d file\0%d files", pair.Key);
            Assert.Equal("un\0plusieurs", pair.Value);
        }

        [Fact]
        public void SortsOriginalsByTheirUtf8BytesWithTranslationsBeside()
        {
            var entries = PoParser.Parse(
                "msgid \"Quit\"\nmsgstr \"q\"\nmsgctxt \"menu\"\nmsgid \"Quit\"\nmsgstr \"m\"\nmsgid \"\U0001F600\"\nmsgstr \"e\"\n" +
                "msgid \"\uFF21\"\nmsgstr \"f\"\nmsgid \"New Game\"\nmsgstr \"n\"\n");

            var pairs = MoReader.Read(MoCompiler.Compile(entries));

            // Ordinal UTF-16 order would put the surrogate pair of U+1F600 before U+FF21, but
            // their UTF-8 lead bytes, F0 against EF, put it last.
            Assert.Equal(new[] { "New Game=n", "Quit=q", "menu\x04Quit=m", "\uFF21=f", "\U0001F600=e" },
                pairs.ConvertAll(p => p.Key + "=" + p.Value));
        }
    }
}
