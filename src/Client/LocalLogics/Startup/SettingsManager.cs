/*
 * Singleton that keeps launcher Settings as JSON in PlayerPrefs. On construction it loads and then
 * saves at once, so the stored entry exists after the first run. Logic changes Settings directly
 * and then calls SaveSettings.
 */
using LeopotamGroup.Common;
using LeopotamGroup.Serialization;
using UnityEngine;

namespace Client.LocalLogics.Startup {
    public class SettingsManager : UnitySingleton<SettingsManager> {
        const string SettingsKey = "settings";

        public Settings Settings { get; private set; }

        protected override void OnConstruct () {
            base.OnConstruct ();
            LoadSettings ();
            SaveSettings ();
        }

        public void LoadSettings () {
            // Missing or unreadable data is swallowed and replaced by an empty Settings, so
            // Settings is never null after loading.
            string data = PlayerPrefs.GetString (SettingsKey, null);
            Settings = null;
            try {
                Settings = JsonSerialization.Deserialize<Settings> (data);
            } catch {
            }
            if (Settings == null) {
                Settings = new Settings ();
            }
        }

        public void SaveSettings () {
            try {
                PlayerPrefs.SetString (SettingsKey, JsonSerialization.Serialize (Settings));
            } catch {
            }
        }
    }
}
