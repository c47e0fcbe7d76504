/*
 * Holds one .po entry; PoParser fills it and MoCompiler encodes it as a key and translation.
 */
using System.Collections.Generic;

namespace Melberen.Localization.Overrides
{
    public class PoEntry
    {
        public string Context;
        public string MsgId = "";
        public string MsgIdPlural;
        /// <summary>
        /// Each index is one plural slot, and MoCompiler joins the slots with NUL bytes.
        /// </summary>
        public List<string> MsgStrs = new List<string>();
    }
}
