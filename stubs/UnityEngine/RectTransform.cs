// Engine stand-in.
namespace UnityEngine {
    public sealed class RectTransform : Component {
        public Quaternion localRotation;
    }
}
