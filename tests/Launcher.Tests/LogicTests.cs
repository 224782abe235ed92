/*
 * Checks the launcher screen end to end. Each test builds the example screen on its own temporary
 * data folder, serves files through the stub update server, taps the button, pumps frames until
 * the button is interactable, then checks widget texts and visibility. HttpClient's default proxy
 * is pointed at that local server, so the hosts in build URLs need not exist. Shared static state
 * and port 8081 are why the tests run one at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using Client.LocalLogics.Startup;
using Example;
using LeopotamGroup.Common;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Launcher.Tests {
    public class LogicTests {
        /// <summary>
        /// Offers version 2.0 with a build URL that the proxy sends to the local server.
        /// </summary>
        const string Newer = "{\"v\": \"2.0\", \"u\": \"http://updates.example:8081/build.apk\"}";

        static readonly byte[] Build = { 1, 2, 3 };

        /// <summary>
        /// A fresh data folder per call keeps tests apart. The installed version is set after
        /// loading the settings, and one frame runs Start of the new components.
        /// </summary>
        static Logic Screen (string installed) {
            HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:8081");
            Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
            var settings = UnitySingleton<SettingsManager>.Instance;
            settings.LoadSettings ();
            settings.Settings.InstalledVersion = installed;
            Application.targetFrameRate = 0;
            var logic = Program.BuildScreen ();
            MonoBehaviour.Frame ();
            return logic;
        }

        /// <summary>
        /// Pumps a frame every 10 ms until done holds, failing after 20 seconds.
        /// </summary>
        static void RunUntil (Func<bool> done) {
            for (var end = DateTime.UtcNow.AddSeconds (20); !done (); MonoBehaviour.Frame ()) {
                Assert.True (DateTime.UtcNow < end);
                Thread.Sleep (10);
            }
        }

        /// <summary>
        /// A null info leaves get/info absent, so the server answers 404. Disposing the listener
        /// frees port 8081 for the next press.
        /// </summary>
        static void Press (Logic logic, string info, bool served) {
            var folder = Directory.CreateTempSubdirectory ().FullName;
            Directory.CreateDirectory (folder + "/get");
            if (info != null) {
                File.WriteAllText (folder + "/get/info", info);
            }
            if (served) {
                File.WriteAllBytes (folder + "/build.apk", Build);
            }
            using (UpdateServer.Server.Start (folder)) {
                Program.Tap (logic, "button");
                RunUntil (() => logic.Button.interactable);
            }
        }

        [Fact]
        public void StartScreen () {
            var logic = Screen (null);
            Assert.Equal ("launcher " + BuildInfo.Instance.AppVersion, logic.LauncherVersion.text);
            Assert.Equal ("check version", logic.ButtonLabel.text);
            Assert.All (new Component[] { logic.InstalledVersion, logic.Error, logic.ProgressBar, logic.AvailableVersion }, w => Assert.False (w.gameObject.activeSelf));
            Assert.NotEqual (10, Application.targetFrameRate);
            RunUntil (() => Application.targetFrameRate == 10);
        }

        [Fact]
        public void BackQuitsUnlessUILockedAndExitQuits () {
            var logic = Screen (null);
            var quits = 0;
            Application.quitting += () => quits++;
            Globals.IsUILocked = true;
            Program.Tap (logic, "back");
            Program.Tap (logic, "exit");
            Globals.IsUILocked = false;
            Program.Tap (logic, "back");
            // Two of the three taps must quit.
            Assert.Equal (2, quits);
        }

        [Theory]
        [InlineData (Newer, "download", null, "available 2.0")]
        [InlineData (null, "check version", "network error", null)]
        [InlineData ("not json", "check version", "bad response", null)]
        [InlineData ("{\"v\": \"1.0\", \"u\": \"x\"}", "check version", null, "available 1.0")]
        [InlineData ("{\"v\": \"1.10\", \"u\": \"x\"}", "download", null, "available 1.10")]
        [InlineData ("{\"v\": \"2.0\"}", "check version", null, null)]
        public void Check (string info, string button, string error, string available) {
            // With 1.5 installed: 2.0 offers a download, no info gives network error, and
            // unparsable text gives bad response. 1.0 is shown but not offered. 1.10 must beat
            // 1.5, which plain string order would not give. Info without a URL offers nothing.
            var logic = Screen ("1.5");
            Press (logic, info, false);
            Assert.Equal (button, logic.ButtonLabel.text);
            // A hidden widget reads as null, so one expected value covers both visibility and
            // text.
            Assert.Equal (error, logic.Error.gameObject.activeSelf ? logic.Error.text : null);
            Assert.Equal (available, logic.AvailableVersion.gameObject.activeSelf ? logic.AvailableVersion.text : null);
        }

        [Theory]
        [InlineData (true)]
        [InlineData (false)]
        public void DownloadInstallsAndRemembersVersion (bool served) {
            // The first press finds 2.0 and the second presses download; an unserved build gets a
            // 404, which must show bad response.
            var logic = Screen (null);
            Press (logic, Newer, true);
            Press (logic, Newer, served);
            if (!served) {
                Assert.Equal ("bad response", logic.Error.text);
                return;
            }
            Assert.Equal (Build, File.ReadAllBytes (Application.persistentDataPath + "/build.apk"));
            Assert.Equal ("installed 2.0", logic.InstalledVersion.text);
            Assert.False (logic.ProgressBar.gameObject.activeSelf);
            Assert.Equal ("check version", logic.ButtonLabel.text);
            // The version is read after LoadSettings, so it must survive a reload from the data
            // folder.
            UnitySingleton<SettingsManager>.Instance.LoadSettings ();
            Assert.Equal ("2.0", UnitySingleton<SettingsManager>.Instance.Settings.InstalledVersion);
        }
    }
}
