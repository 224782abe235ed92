/*
 * Runs the launcher screen as a console program. BuildScreen gives a new Logic component its
 * widgets, each on its own GameObject, with the spinner hidden. Main pumps engine frames about
 * every 16 ms, turns typed lines into taps and prints a one-line picture of the screen whenever it
 * changes. Input is read on a background task, so frames keep running while nobody types. The loop
 * ends once Application.quitting fires.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Client.LocalLogics.Startup;
using UnityEngine;
using UnityEngine.UI;

namespace Example {
    // The engine's part.
    static class Program {
        static T Widget<T> () where T : Component {
            return new GameObject ().AddComponent<T> ();
        }

        public static Logic BuildScreen () {
            var logic = Widget<Logic> ();
            logic.LauncherVersion = Widget<Text> ();
            logic.InstalledVersion = Widget<Text> ();
            logic.AvailableVersion = Widget<Text> ();
            logic.ButtonLabel = Widget<Text> ();
            logic.ProgressBar = Widget<Slider> ();
            logic.Error = Widget<Text> ();
            logic.Button = Widget<Button> ();
            logic.Krutilka = Widget<RectTransform> ();
            logic.Krutilka.gameObject.SetActive (false);
            return logic;
        }

        public static void Tap (Logic logic, string tap) {
            // A button tap is ignored while the button is not interactable.
            if (tap == "button" && logic.Button.interactable) {
                logic.OnButtonPressed ();
            } else if (tap == "back") {
                logic.OnBackPressed ();
            } else if (tap == "exit") {
                logic.OnExitPressed ();
            }
        }

        /// <summary>
        /// For example, with the spinner shown, only "launcher 1.0" visible and progress at 0.427,
        /// this gives "(spinner) launcher 1.0 | 42% | [label]". The percent is truncated, and the
        /// label gets round brackets instead of square ones when the button is not interactable.
        /// </summary>
        static string Show (Logic logic) {
            var shown = logic.Krutilka.gameObject.activeSelf ? "(spinner) " : "";
            foreach (var text in new[] { logic.LauncherVersion, logic.InstalledVersion, logic.AvailableVersion, logic.Error }) {
                shown += text.gameObject.activeSelf ? text.text + " | " : "";
            }
            shown += logic.ProgressBar.gameObject.activeSelf ? (int) (logic.ProgressBar.value * 100f) + "% | " : "";
            return shown + (logic.Button.interactable ? "[" + logic.ButtonLabel.text + "]" : "(" + logic.ButtonLabel.text + ")");
        }

        static void Main () {
            var logic = BuildScreen ();
            var quit = false;
            Application.quitting += () => quit = true;
            var tap = Task.Run (Console.ReadLine);
            string screen = null;
            while (!quit) {
                MonoBehaviour.Frame ();
                // A null line means input has ended, so no new read starts: taps stop but frames
                // go on.
                if (tap.IsCompleted && tap.Result != null) {
                    Tap (logic, tap.Result.Trim ());
                    tap = Task.Run (Console.ReadLine);
                }
                var shown = Show (logic);
                if (shown != screen) {
                    Console.WriteLine (screen = shown);
                }
                Thread.Sleep (16);
            }
        }
    }
}
