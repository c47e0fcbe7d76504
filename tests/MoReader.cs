/*
 * A test helper that walks a .mo catalog's original and translation tables and decodes each string
 * as UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace Melberen.Localization.Overrides.Tests
{
    /// <summary>Reads the (original, translation) pairs of a .mo catalog in table order.</summary>
    internal static class MoReader
    {
        public static List<KeyValuePair<string, string>> Read(byte[] mo)
        {
            // The header holds the entry count at byte 8 and the offsets of the originals and
            // translations tables at bytes 12 and 16.
            int n = BitConverter.ToInt32(mo, 8), orig = BitConverter.ToInt32(mo, 12), trans = BitConverter.ToInt32(mo, 16);
            var pairs = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < n; i++)
                pairs.Add(new KeyValuePair<string, string>(At(mo, orig + 8 * i), At(mo, trans + 8 * i)));
            return pairs;
        }

        private static string At(byte[] mo, int descriptor)
        {
            int length = BitConverter.ToInt32(mo, descriptor), offset = BitConverter.ToInt32(mo, descriptor + 4);
            // Each descriptor holds a length and then an offset, and the length leaves out a NUL
            // byte that must follow the string.
            Assert.Equal(0, mo[offset + length]);
            return Encoding.UTF8.GetString(mo, offset, length);
        }
    }
}
