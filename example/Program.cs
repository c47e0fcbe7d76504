using System;
using System.IO;
using Melberen.Localization.Overrides;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does the game's part: sets the data folder, asks the mod for a locale's catalog and writes it out.
    /// Usage: example &lt;game data folder&gt; &lt;locale&gt; &lt;output .mo&gt;
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: example <game data folder> <locale> <output .mo>");
                return 2;
            }
            Application.dataPath = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
            byte[] catalog = LanguageOverride.GetOfflineCatalogBytes(args[1]);
            if (catalog == null)
            {
                Console.Error.WriteLine("No catalog for locale '" + args[1] + "'.");
                return 1;
            }
            File.WriteAllBytes(args[2], catalog);
            Console.WriteLine("Wrote " + catalog.Length + " bytes to " + args[2]);
            return 0;
        }
    }
}
