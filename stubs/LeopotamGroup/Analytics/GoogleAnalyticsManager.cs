// Analytics stand-in: each hit is logged, nothing is sent.
using LeopotamGroup.Common;
using UnityEngine;

namespace LeopotamGroup.Analytics {
    public class GoogleAnalyticsManager : UnitySingleton<GoogleAnalyticsManager> {
        public void TrackScreen () {
            Debug.Log ("analytics: screen");
        }

        public void TrackEvent (string category, string action) {
            Debug.Log ("analytics: event " + category + " " + action);
        }
    }
}
