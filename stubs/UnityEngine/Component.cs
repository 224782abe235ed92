// Engine stand-in.
namespace UnityEngine {
    public class Component {
        public GameObject gameObject { get; internal set; }
    }
}
