// Engine stand-in.
using System;
using System.IO;

namespace UnityEngine {
    public static class Application {
        static string _dataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Launcher");

        public static int targetFrameRate;

        public static event Action quitting;

        public static string persistentDataPath {
            get { return Directory.CreateDirectory (_dataPath).FullName; }
            set { _dataPath = value; }
        }

        /// <summary>
        /// Only raises quitting; Unity's Quit also ends the player.
        /// </summary>
        public static void Quit () {
            if (quitting != null) {
                quitting ();
            }
        }
    }
}
