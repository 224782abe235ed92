// Engine stand-in.
using System;

namespace UnityEngine {
    public static class Debug {
        public static void Log (object message) {
            Console.WriteLine (message);
        }
    }
}
