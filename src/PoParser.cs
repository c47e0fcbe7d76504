using System;
using System.Text;
using System.Collections.Generic;

namespace Melberen.Localization.Overrides
{
    /// <summary>
    /// Parse a gettext `.po` (Portable Object) plain-text file into `PoEntry` records.
    /// 
    /// CATALOG CONTENT RULES:
    ///   - `msgstr[N]` lines map into `MsgStrs[N]` per zero-indexed plural slot.
    ///   - Unstated slots are padded with empty strings.
    ///   - Entries with an empty msgid and no context (the header) are dropped.
    /// </summary>
    public static class PoParser
    {
        public static List<PoEntry> Parse(string poText)
        {
            var entries = new List<PoEntry>();
            string[] lines = poText.Replace("\r\n", "\n").Split('\n');

            int i = 0;
            PoEntry current = null;   // accumulate into this between msgid and msgstr lines

            while (i < lines.Length)
            {
                // Only trailing space is trimmed, so a keyword line with leading indent matches
                // nothing and is skipped.
                string line = lines[i].TrimEnd();   // strip trailing whitespace so StartsWith checks work
                i++;

                // Obsolete "#~" entries count as comments and are dropped.
                if (line.Length == 0 || line.StartsWith("#")) { continue; }

                if (line.StartsWith("msgctxt "))
                {
                    Flush(entries, current);
                    // msgctxt always begins a new entry and flushes the previous one.
                    current = new PoEntry { Context = ReadQuoted(line.Substring("msgctxt ".Length), lines, ref i) };
                    continue;
                }

                if (line.StartsWith("msgid_plural "))
                {
                    if (current == null) current = new PoEntry();
                    current.MsgIdPlural = ReadQuoted(line.Substring("msgid_plural ".Length), lines, ref i);
                    continue;
                }

                if (line.StartsWith("msgid "))
                {
                    // An entry opened by msgctxt still has an empty MsgId, so this msgid joins it
                    // instead of starting a new entry.
                    if (current == null || current.MsgId.Length > 0)
                    {
                        Flush(entries, current);
                        current = new PoEntry();
                    }
                    current.MsgId = ReadQuoted(line.Substring("msgid ".Length), lines, ref i);
                    continue;
                }

                if (line.StartsWith("msgstr["))
                {
                    // e.g. msgstr[2] "значения" maps to MsgStrs[2].
                    if (current == null) current = new PoEntry();
                    int rb = line.IndexOf(']');
                    // "msgstr[" is seven characters, so a bracket before index 8 means the index
                    // is empty.
                    if (rb < 8)
                        throw new FormatException("Malformed .po plural directive: " + line);
                    // A non-numeric or too-large index throws from int.Parse.
                    int idx = int.Parse(line.Substring(7, rb - 7));
                    // A plural slot can never lie beyond the size of the catalog text itself.
                    if (idx < 0 || idx > poText.Length)
                        throw new FormatException("Plural index out of range: " + line);
                    // This expects exactly one character between ']' and the opening quote.
                    string content = ReadQuoted(line.Substring(rb + 2), lines, ref i);    // skip ']' + ' '
                    // A lone msgstr[2] yields ["", "", text].
                    while (current.MsgStrs.Count <= idx) { current.MsgStrs.Add(""); }
                    current.MsgStrs[idx] = content;
                    continue;
                }

                if (line.StartsWith("msgstr "))
                {
                    if (current == null) current = new PoEntry();
                    string content = ReadQuoted(line.Substring("msgstr ".Length), lines, ref i);
                    // A plain msgstr always fills slot 0 and replaces any earlier value there.
                    if (current.MsgStrs.Count == 0) current.MsgStrs.Add(content); else current.MsgStrs[0] = content;
                    continue;
                }
                // Anything else (unknown directive) → silently skip (robustness).
            }

            // Flush the final accumulated entry + discard the empty sentinel.
            Flush(entries, current);
            // The header entry (empty msgid, no context) is removed, but an empty msgid with a
            // context is kept.
            entries.RemoveAll(e => e.MsgId.Length == 0 && e.Context == null);
            return entries;
        }

        private static void Flush(List<PoEntry> entries, PoEntry cur)
        {
            // An entry with only a context and no msgid or msgstr is dropped.
            if (cur != null && (cur.MsgId.Length > 0 || cur.MsgStrs.Count > 0)) entries.Add(cur);
        }

        /// <summary>
        /// Read a possibly-multi-line `"…"` string starting at `firstPart` (already trimmed of
        /// its keyword — e.g. after `msgid "` or `msgstr[2] "`).  Consumes additional
        /// continuation lines (lines whose first non-blank char is `"`).  Advances `i`
        /// past the last consumed line.  Returns the decoded string.
        /// </summary>
        private static string ReadQuoted(string firstPart, string[] lines, ref int i)
        {
            var sb = new StringBuilder();
            // Throws FormatException if the first part is not one complete quoted string.
            AppendQuotedLine(sb, firstPart.Trim());

            while (i < lines.Length)
            {
                string nxt = lines[i].Trim();
                // A continuation is any following line that starts with a quote after trimming,
                // whether indented or not.
                if (nxt.StartsWith("\"")) { AppendQuotedLine(sb, nxt); i++; }
                else break;
            }
            return sb.ToString();
        }

        private static void AppendQuotedLine(StringBuilder sb, string quotedLine)
        {
            if (quotedLine.Length < 2 || quotedLine[0] != '"' || quotedLine[quotedLine.Length - 1] != '"')
                throw new FormatException("Malformed .po quoted string: " + quotedLine);
            string inner = quotedLine.Substring(1, quotedLine.Length - 2);

            // Un-escape \n \t \r \" \\ — standard `.po` escapes.
            for (int k = 0; k < inner.Length; k++)
            {
                char c = inner[k];
                // A lone trailing backslash is kept as a literal character.
                if (c == '\\' && k + 1 < inner.Length)
                {
                    char n = inner[k + 1];
                    switch (n)
                    {
                        case 'n':  sb.Append('\n'); k++; break;
                        case 't':  sb.Append('\t'); k++; break;
                        case 'r':  sb.Append('\r'); k++; break;
                        case '"':  sb.Append('"');  k++; break;
                        case '\\': sb.Append('\\'); k++; break;
                        // An unknown escape keeps its backslash, and the next character is copied
                        // on the following pass.
                        default:   sb.Append(c);    break;
                    }
                }
                else { sb.Append(c); }
            }
        }
    }
}
