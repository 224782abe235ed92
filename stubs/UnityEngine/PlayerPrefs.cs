// Engine stand-in: the prefs are one file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        static string FileName { get { return Application.persistentDataPath + "/prefs.json"; } }

        static Dictionary<string, string> Load () {
            return File.Exists (FileName) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (FileName)) : new Dictionary<string, string> ();
        }

        public static string GetString (string key, string defaultValue) {
            string value;
            return Load ().TryGetValue (key, out value) ? value : defaultValue;
        }

        public static void SetString (string key, string value) {
            var prefs = Load ();
            prefs[key] = value;
            // Writes the file at once; Unity holds changes in memory until Save or quit.
            File.WriteAllText (FileName, JsonSerializer.Serialize (prefs));
        }
    }
}
