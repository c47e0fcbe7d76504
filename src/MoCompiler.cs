using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Melberen.Localization.Overrides
{
    /// <summary>
    /// Compile a `PoEntry` list to the binary `.mo` catalog format.
    /// </summary>
    public static class MoCompiler
    {
        /// <summary>
        /// Layout for n entries: a 28-byte header, the originals table at 28, the translations
        /// table at 28+8n and the strings at 28+16n. For n=2 that gives offsets 28, 44 and 60.
        /// </summary>
        public static byte[] Compile(List<PoEntry> entries)
        {
            int n = entries.Count;
            var originals = new byte[n][];
            var translations = new byte[n][];
            for (int i = 0; i < n; i++)
            {
                var entry = entries[i];
                string key = entry.MsgId;
                // A plural key is the msgid, a NUL, then msgid_plural, and readers look it up by
                // those joined bytes.
                if (entry.MsgIdPlural != null) key = key + "\x00" + entry.MsgIdPlural;
                // The EOT-separated prefix is added for any non-null context, even an empty one.
                if (entry.Context != null) key = entry.Context + "\x04" + key;
                originals[i] = Encoding.UTF8.GetBytes(key);
                // Plural forms are NUL-joined in slot order, and an entry with no msgstr yields an
                // empty translation.
                translations[i] = Encoding.UTF8.GetBytes(string.Join("\x00", entry.MsgStrs.ToArray()));
            }
            // The originals table is kept in ascending byte order; translations follow their originals.
            Array.Sort(originals, translations, new ByteOrder());

            const int headerSize = 28;   // magic(4)+revision(4)+n_entries(4)+orig_off(4)+trans_off(4)+hash_n(4)+hash_off(4)
            int origTableOff = headerSize;
            int transTableOff = origTableOff + n * 8;
            int strDataOff = transTableOff + n * 8;

            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                // BinaryWriter writes little-endian, and readers detect byte order from this
                // magic.
                w.Write(0x950412DEu);                // magic
                w.Write((uint)0);                     // major_rev=0, minor_rev=0
                w.Write((uint)n);
                w.Write((uint)origTableOff);
                w.Write((uint)transTableOff);
                w.Write((uint)0);                     // hash table size
                w.Write((uint)strDataOff);            // hash table offset (unused)

                // Layout the string data: [orig_strings...][trans_strings...], each C-string-terminated.
                var origOffsets = new int[n];
                var transOffsets = new int[n];
                int cur = strDataOff;
                // Each offset advances by the length plus the NUL terminator, so "ab" at 60 puts
                // the next string at 63.
                for (int i = 0; i < n; i++) { origOffsets[i] = cur; cur += originals[i].Length + 1; }
                for (int i = 0; i < n; i++) { transOffsets[i] = cur; cur += translations[i].Length + 1; }

                // String descriptor tables: (len, off).
                for (int i = 0; i < n; i++) { w.Write((uint)originals[i].Length); w.Write((uint)origOffsets[i]); }
                for (int i = 0; i < n; i++) { w.Write((uint)translations[i].Length); w.Write((uint)transOffsets[i]); }

                // Strings must be written in the same order their offsets were computed, or the
                // descriptors point at the wrong bytes.
                for (int i = 0; i < n; i++) { w.Write(originals[i]); w.Write((byte)0); }
                for (int i = 0; i < n; i++) { w.Write(translations[i]); w.Write((byte)0); }

                w.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Orders UTF-8 keys by their bytes, as readers of the .mo format expect.
        /// </summary>
        private sealed class ByteOrder : IComparer<byte[]>
        {
            public int Compare(byte[] a, byte[] b)
            {
                int n = Math.Min(a.Length, b.Length);
                for (int i = 0; i < n; i++)
                {
                    // Bytes are unsigned, so values 0x80 and above sort after ASCII.
                    if (a[i] != b[i]) return a[i] - b[i];
                }
                // When one key is a prefix of the other, the shorter key sorts first.
                return a.Length - b.Length;
            }
        }
    }
}
