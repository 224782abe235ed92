/*
 * Persisted launcher settings: just the installed version, under key v.
 */
using LeopotamGroup.Serialization;

namespace Client.LocalLogics.Startup {
    public class Settings {
        [JsonName("v")]
        public string InstalledVersion;
    }
}
