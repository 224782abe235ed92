/*
 * Shape of the version-check JSON, read from short keys v and u.
 */
using LeopotamGroup.Serialization;

namespace Client.LocalLogics.Startup {
    public class ServerResponse {
        [JsonName("v")]
        public string Version;

        [JsonName("u")]
        public string Url;
    }
}
