// Engine stand-in.
namespace UnityEngine.UI {
    public sealed class Button : Component {
        public bool interactable = true;
    }
}
