// Engine stand-in.
namespace UnityEngine.UI {
    public sealed class Slider : Component {
        /// <summary>
        /// The value is not clamped here; Unity clamps it to the slider's range.
        /// </summary>
        public float value;
    }
}
