/*
 * Each test builds a throwaway game folder, with the data folder inside it and overrides under its
 * Languages subfolder, then checks what GetOfflineCatalogBytes returns for a locale: the compiled
 * .po override, the built-in catalog from Resources, or null. The constructor points the static
 * data path into that folder, and Dispose removes the folder.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Melberen.Localization.Overrides.Tests
{
    /// <summary>The game's call, on a temporary game folder. Every test that sets Application.dataPath stays in this class.</summary>
    public class LanguageOverrideTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a fresh instance for each test, so each test gets its own random folder
        /// under the system temp path.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LanguageOverrideTests()
        {
            Application.dataPath = Path.Combine(root, "Game_Data");
        }

        public void Dispose()
        {
            // The delete is recursive, and the folder exists only once Write has run, so each test
            // here writes a file first.
            Directory.Delete(root, true);
        }

        private void Write(string relative, string text)
        {
            string path = Path.Combine(root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        [Fact]
        public void OverrideIsCompiledToMo()
        {
            Write("Languages/fr/messages.po", "msgid \"Quit\"\nmsgstr \"Quitter\"\n");
            Write("Game_Data/Resources/offline/i18n/fr.bytes", "built-in");

            var pair = Assert.Single(MoReader.Read(LanguageOverride.GetOfflineCatalogBytes("fr")));
            Assert.Equal("Quit", pair.Key);
            Assert.Equal("Quitter", pair.Value);
        }

        [Fact]
        public void WithoutOverrideReturnsBuiltInCatalogOrNull()
        {
            Write("Game_Data/Resources/offline/i18n/de.bytes", "built-in");

            Assert.Equal(Encoding.UTF8.GetBytes("built-in"), LanguageOverride.GetOfflineCatalogBytes("de"));
            Assert.Null(LanguageOverride.GetOfflineCatalogBytes("es"));
        }

        [Fact]
        public void BrokenOverrideReturnsBuiltInCatalogAndLogsError()
        {
            // The msgid's closing quote is missing, so parsing fails and the call falls back to
            // the built-in catalog.
            Write("Languages/fr/messages.po", "msgid \"Quit\nmsgstr \"Quitter\"\n");
            Write("Game_Data/Resources/offline/i18n/fr.bytes", "built-in");
            var error = new StringWriter();
            TextWriter standardError = Console.Error;
            // Debug.LogError writes to standard error, so capturing it here lets the test read the
            // logged message.
            Console.SetError(error);
            try
            {
                Assert.Equal(Encoding.UTF8.GetBytes("built-in"), LanguageOverride.GetOfflineCatalogBytes("fr"));
            }
            finally
            {
                Console.SetError(standardError);
            }
            Assert.Contains("locale 'fr'", error.ToString());
        }
    }
}
