// Engine stand-in.
namespace UnityEngine {
    public class TextAsset {
        public string text;
    }
}
