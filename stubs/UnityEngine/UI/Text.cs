// Engine stand-in.
namespace UnityEngine.UI {
    public sealed class Text : Component {
        public string text;
    }
}
