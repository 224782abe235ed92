// Engine stand-in.
using System;
using System.IO;

namespace UnityEngine {
    public static class Resources {
        public static T Load<T> (string path) where T : TextAsset {
            var file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
            // Missing throws; Unity returns null.
            return (T) new TextAsset { text = File.ReadAllText (file) };
        }
    }
}
