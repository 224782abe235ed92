/*
 * Keeps a fade level in 0..1 and moves it linearly toward a target on a coroutine, then hands the
 * target to an optional callback.
 */
using System;
using System.Collections;
using LeopotamGroup.Common;
using UnityEngine;

namespace LeopotamGroup.FX {
    // Drawing the fade is the renderer's.
    public class FadeManager : UnitySingleton<FadeManager> {
        float _fade;

        public void SetFade (float fade) {
            _fade = Mathf.Clamp01 (fade);
        }

        public void StartFadeTo (float to, float seconds, Action<float> onDone) {
            StartCoroutine (OnFadeTo (_fade, to, seconds, onDone));
        }

        IEnumerator OnFadeTo (float from, float to, float seconds, Action<float> onDone) {
            // For example, a fade from 0 to 1 over 0.5 s sets 0.5 at time 0.25. Zero or negative
            // seconds skip the loop and jump straight to the target.
            for (var time = 0f; time < seconds; time += Time.deltaTime) {
                SetFade (from + (to - from) * time / seconds);
                yield return null;
            }
            SetFade (to);
            if (onDone != null) {
                onDone (to);
            }
        }
    }
}
