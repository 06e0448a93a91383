// Stand-in for UnityEngine.PlayerPrefs (engine): a key/value text file, one "key<TAB>type<TAB>value" line each, written by Save and on quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, object> data;

        // Setting it loads that file (empty when missing). Default: env PLAYERPREFS_FILE, else "game.prefs" in the current directory.
        public static string FilePath
        {
            get => path ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string e && e.Length > 0 ? e : "game.prefs";
            // Setting the path replaces every value held in memory with the file's contents, so a
            // Set not yet saved is lost; the engine has no such property.
            set { path = value; Load(); }
        }

        static Dictionary<string, object> Data { get { if (data == null) Load(); return data; } }

        static void Load()
        {
            data = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                // Lines without exactly three tab-separated parts, unknown type names and numbers
                // that fail to parse are skipped without error.
                if (p.Length != 3) continue;
                string key = Unescape(p[0]);
                switch (p[1])
                {
                    case "int": if (int.TryParse(p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) data[key] = i; break;
                    case "float": if (float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) data[key] = f; break;
                    case "string": data[key] = Unescape(p[2]); break;
                }
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                    : kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : Escape((string)kv.Value);
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(val).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static void DeleteAll() => Data.Clear();
    }
}
