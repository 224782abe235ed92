// Engine stand-in.
namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
    }
}
