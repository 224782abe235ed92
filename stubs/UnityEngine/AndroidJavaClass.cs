// Phone stand-in.
namespace UnityEngine {
    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass (string className) {
            _name = className;
        }

        public T CallStatic<T> (string method, params object[] args) {
            return Call<T> (method, args);
        }

        public T GetStatic<T> (string field) {
            // Returns an AndroidJavaClass, never the value.
            return Use<T> (field);
        }
    }
}
