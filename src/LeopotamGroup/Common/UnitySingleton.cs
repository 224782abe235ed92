/*
 * Gives each subclass T a lazily created instance: the first read of Instance makes a new
 * GameObject, adds T to it and calls OnConstruct before returning it.
 */
using UnityEngine;

namespace LeopotamGroup.Common {
    public abstract class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T> {
        static T _instance;

        public static T Instance {
            get {
                if (_instance == null) {
                    _instance = new GameObject ().AddComponent<T> ();
                    _instance.OnConstruct ();
                }
                return _instance;
            }
        }

        protected virtual void OnConstruct () {
        }
    }
}
