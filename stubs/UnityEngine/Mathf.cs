// Engine stand-in.
using System;

namespace UnityEngine {
    public static class Mathf {
        public static float Clamp01 (float value) {
            return Math.Clamp (value, 0f, 1f);
        }
    }
}
