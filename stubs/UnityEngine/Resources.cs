// Stand-in for the Unity engine (not the engine itself): loads the blank placeholder assets by
// name from the Resources folder beside the start program (images as textures, sounds as clips).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The folder of placeholder assets; by default "Resources" beside the program.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The same asset object for the same name; null for a name with no file.</summary>
        public static Object Load(string name)
        {
            Object asset;
            if (loaded.TryGetValue(name, out asset)) return asset;
            string png = Path.Combine(Folder, name + ".png");
            if (File.Exists(png))
            {
                byte[] header = new byte[24];
                using (FileStream file = File.OpenRead(png)) file.Read(header, 0, 24);
                asset = new Texture2D(BigEndian(header, 16), BigEndian(header, 20)) { name = name };
            }
            else if (File.Exists(Path.Combine(Folder, name + ".wav")))
            {
                asset = new AudioClip { name = name };
            }
            loaded[name] = asset;
            return asset;
        }

        private static int BigEndian(byte[] bytes, int at)
        {
            return (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
        }
    }
}
