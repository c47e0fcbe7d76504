// A stand-in for the Unity engine, which can't be had here: only the members that
// the mod calls, reading the game's data folder from disk.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The game's data folder; the game root is its parent. Set by the caller doing the game's part.</summary>
        public static string dataPath { get; set; }
    }

    public static class Debug
    {
        /// <summary>Write `message` to standard error.</summary>
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Load &lt;dataPath&gt;/Resources/&lt;path&gt;.bytes as a `TextAsset`, or null if that file does not exist.
        /// </summary>
        public static object Load(string path)
        {
            string file = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path + ".bytes");
            return File.Exists(file) ? new TextAsset { bytes = File.ReadAllBytes(file) } : null;
        }
    }

    public class TextAsset
    {
        public byte[] bytes { get; set; }
    }
}
