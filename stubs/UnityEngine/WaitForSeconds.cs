// Engine stand-in.
namespace UnityEngine {
    public sealed class WaitForSeconds {
        internal readonly float Seconds;

        public WaitForSeconds (float seconds) {
            Seconds = seconds;
        }
    }
}
