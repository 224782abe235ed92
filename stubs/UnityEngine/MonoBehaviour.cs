// Engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class MonoBehaviour : Component {
        internal static readonly Queue<Component> Added = new Queue<Component> ();

        static readonly List<(IEnumerator, DateTime)> _waiting = new ();

        static DateTime _lastFrame = DateTime.UtcNow;

        public void StartCoroutine (IEnumerator routine) {
            Resume (routine);
        }

        static void Resume (IEnumerator routine) {
            if (routine.MoveNext ()) {
                _waiting.Add ((routine, DateTime.UtcNow.AddSeconds (routine.Current is WaitForSeconds wait ? wait.Seconds : 0f)));
            }
        }

        // The engine's frame.
        public static void Frame () {
            Time.deltaTime = (float) (DateTime.UtcNow - _lastFrame).TotalSeconds;
            _lastFrame = DateTime.UtcNow;
            while (Added.Count > 0) {
                var component = Added.Dequeue ();
                // Finds only a non-public Start and calls no Update, while Unity calls Start of
                // any access and Update each frame.
                var start = component.GetType ().GetMethod ("Start", BindingFlags.Instance | BindingFlags.NonPublic);
                if (start != null) {
                    start.Invoke (component, null);
                }
            }
            foreach (var (routine, until) in _waiting.ToArray ()) {
                if (routine.Current is WWW www ? www.isDone : DateTime.UtcNow >= until) {
                    _waiting.Remove ((routine, until));
                    Resume (routine);
                }
            }
        }
    }
}
