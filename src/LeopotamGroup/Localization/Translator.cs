/*
 * Looks up text by key in a key=value resource, which is parsed once on first use and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LeopotamGroup.Localization {
    public static class Translator {
        const string SourceName = "Localization";

        static Dictionary<string, string> _texts;

        public static string Get (string key) {
            if (_texts == null) {
                // Only the first '=' splits a line, so values may hold '='. Lines without one are
                // skipped, and a repeated key throws.
                _texts = Resources.Load<TextAsset> (SourceName).text.Split ('\n').Select (line => line.TrimEnd ('\r').Split ('=', 2))
                    .Where (pair => pair.Length == 2).ToDictionary (pair => pair[0], pair => pair[1]);
            }
            return _texts[key];
        }
    }
}
