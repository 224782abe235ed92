// Engine stand-in: a rotation kept as its Euler angles.
namespace UnityEngine {
    public struct Quaternion {
        public Vector3 eulerAngles;

        public static Quaternion Euler (float x, float y, float z) {
            return new Quaternion { eulerAngles = new Vector3 { x = x, y = y, z = z } };
        }
    }
}
