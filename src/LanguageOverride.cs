using System;
using System.IO;
using UnityEngine;

namespace Melberen.Localization.Overrides
{
    /// <summary>
    /// Supplies the catalog bytes for a locale: a custom translation from the game's
    /// sibling Languages folder when present, otherwise the built-in
    /// `offline/i18n/` resource.
    /// </summary>
    public static class LanguageOverride
    {
        /// <summary>
        /// Return the compiled .mo bytes for `locale`, built from
        /// Languages/&lt;locale&gt;/messages.po next to the game's data folder.
        /// Falls back to the `offline/i18n/` + locale text asset, or null if none exists.
        /// </summary>
        public static byte[] GetOfflineCatalogBytes(string locale)
        {
            // Any read, parse or compile failure is logged and falls through to the built-in
            // resource, so a broken override never blocks loading.
            try
            {
                // Override root: the game's sibling Languages folder.
                string gameRoot = Path.GetDirectoryName(Application.dataPath) ?? ".";
                // Nested two-argument Combine builds gameRoot/Languages/<locale>/messages.po.
                string customPo = Path.Combine(Path.Combine(Path.Combine(gameRoot, "Languages"), locale), "messages.po");

                if (File.Exists(customPo))
                {
                    // Compile the .po in-process.
                    string poText = File.ReadAllText(customPo, System.Text.Encoding.UTF8);
                    var entries = PoParser.Parse(poText);
                    // An override that parses to no entries still returns a header-only catalog,
                    // not the fallback.
                    return MoCompiler.Compile(entries);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("LanguageOverride: failed to load override for locale '" + locale + "': " + ex);
            }
            // Baked-in fallback.
            var asset = Resources.Load("offline/i18n/" + locale) as TextAsset;
            // Null when the resource is missing or is not a TextAsset.
            return asset != null ? asset.bytes : null;
        }
    }
}
