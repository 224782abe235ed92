// Phone stand-in: each Java call is logged with its arguments; nothing runs.
namespace UnityEngine {
    public class AndroidJavaObject {
        protected string _name;

        public AndroidJavaObject (string className, params object[] args) {
            _name = className + "(" + string.Join (", ", args) + ")";
            Debug.Log ("java: new " + _name);
        }

        protected AndroidJavaObject () {
        }

        protected T Use<T> (string member) {
            Debug.Log ("java: " + _name + "." + member);
            // Casting throws unless T is object, AndroidJavaObject or AndroidJavaClass; Unity
            // converts the Java result.
            return (T) (object) new AndroidJavaClass (_name + "." + member);
        }

        public void Call (string method, params object[] args) {
            Call<AndroidJavaObject> (method, args);
        }

        public T Call<T> (string method, params object[] args) {
            return Use<T> (method + "(" + string.Join (", ", args) + ")");
        }

        public override string ToString () {
            return _name;
        }
    }
}
