// Engine stand-in.
using System;

namespace UnityEngine {
    public sealed class GameObject {
        public bool activeSelf { get; private set; } = true;

        public T AddComponent<T> () where T : Component {
            var component = Activator.CreateInstance<T> ();
            component.gameObject = this;
            // Awake is never called here, unlike Unity.
            MonoBehaviour.Added.Enqueue (component);
            return component;
        }

        public void SetActive (bool value) {
            activeSelf = value;
        }
    }
}
