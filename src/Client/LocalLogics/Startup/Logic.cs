/*
 * Drives a launcher screen that asks a remote endpoint for the latest build, downloads the package
 * and hands it to the Android installer. One button does both jobs: while _lastResponse holds no
 * usable response it runs a version check, and once a check has returned a version newer than the
 * stored installed one it runs the download and then the install. Each long step runs as a
 * coroutine that sets Globals.IsUILocked and reports back through a ServerResponseHandler carrying
 * a localization error key or null. Once installation starts, the new version is written to
 * SettingsManager and the screen returns to check mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using LeopotamGroup.Analytics;
using LeopotamGroup.Common;
using LeopotamGroup.FX;
using LeopotamGroup.Localization;
using LeopotamGroup.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Client.LocalLogics.Startup {
    /// <summary>
    /// Callback for the async steps: err is a localization key that is later passed to SetError, or
    /// null on success; data is the raw response body where there is one.
    /// </summary>
    delegate void ServerResponseHandler (string err, string data);

    sealed class Logic : MonoBehaviour {
        const string VersionCheckUrl = "http://updates.example:8081/get/info";

        /// <summary>
        /// Localization keys looked up through Translator; the three version keys are used as
        /// format strings with the version as the single argument.
        /// </summary>
        const string LauncherVersionText = "launcher-version";
        const string InstalledVersionText = "installed-version";
        const string AvailableVersionText = "available-version";
        const string CheckVersionText = "btn.check-version";
        const string DownloadVersionText = "btn.download-version";
        const string NetworkError = "error.network";
        const string ResponseError = "error.response";
        const string DownloadingError = "error.downloading";

        public Text LauncherVersion;

        public Text InstalledVersion;

        public Text AvailableVersion;

        public Text ButtonLabel;

        public Slider ProgressBar;

        public Text Error;

        public Button Button;

        /// <summary>
        /// Rotated by RotateKrutilka while active; shown only while a version check is in flight.
        /// </summary>
        public RectTransform Krutilka;

        /// <summary>
        /// Assigned only in UpdateVisuals, and only to a response whose version is newer than the
        /// installed one; a non-null value with a Url switches OnButtonPressed from checking to
        /// downloading.
        /// </summary>
        ServerResponse _lastResponse;

        void Start () {
            // Starts fully faded and fades out over half a second; the frame rate drops to 10 only
            // after that fade finishes.
            UnitySingleton<FadeManager>.Instance.SetFade (1f);
            UnitySingleton<FadeManager>.Instance.StartFadeTo (0f, 0.5f, (d) => {
                Application.targetFrameRate = 10;
            });
            LauncherVersion.text = string.Format (Translator.Get (LauncherVersionText), BuildInfo.Instance.AppVersion);
            // A null response puts the button in check mode and hides the available-version label;
            // the next calls hide the error and the progress bar.
            UpdateVisuals (null);
            SetError (null);
            SetProgressBar (0f);
            SetAvailableVersion (null);

            UnitySingleton<GoogleAnalyticsManager>.Instance.TrackScreen ();
        }

        /// <summary>
        /// Compares with numeric ordering, so runs of digits compare as numbers: available 1.10
        /// against installed 1.9 compares 10 with 9, is greater, and switches to download mode.
        /// Equal or older versions keep check mode and clear _lastResponse. A null installed
        /// version sorts below any string, so any received version counts as newer.
        /// </summary>
        void UpdateVisuals (ServerResponse res) {
            if (res == null || string.Compare (res.Version, UnitySingleton<SettingsManager>.Instance.Settings.InstalledVersion, CultureInfo.InvariantCulture, CompareOptions.NumericOrdering) <= 0) {
                ButtonLabel.text = Translator.Get (CheckVersionText);
                SetAvailableVersion (res != null ? res.Version : null);
                _lastResponse = null;
            } else {
                ButtonLabel.text = Translator.Get (DownloadVersionText);
                _lastResponse = res;
                SetAvailableVersion (res.Version);
            }
            // The installed label stays hidden until a version has been stored in settings.
            if (string.IsNullOrEmpty (UnitySingleton<SettingsManager>.Instance.Settings.InstalledVersion)) {
                InstalledVersion.gameObject.SetActive (false);
            } else {
                InstalledVersion.text = string.Format (Translator.Get (InstalledVersionText), UnitySingleton<SettingsManager>.Instance.Settings.InstalledVersion);
                InstalledVersion.gameObject.SetActive (true);
            }
        }

        /// <summary>
        /// One fixed path is shared by the download target and the install intent, so the install
        /// opens whatever the last download wrote.
        /// </summary>
        string GetBuildFileName () {
            Debug.Log (Application.persistentDataPath);
            return Application.persistentDataPath + "/build.apk";
        }

        /// <summary>
        /// Opens the downloaded package through an Android VIEW intent with the package-archive
        /// MIME type, started from Unity's current activity. The callback runs as soon as
        /// startActivity returns, before the outcome of the installation is known.
        /// </summary>
        void ProcessInstallation (ServerResponseHandler cb) {
            UnitySingleton<GoogleAnalyticsManager>.Instance.TrackEvent ("default", "installing");
            var intent = new AndroidJavaObject ("android.content.Intent", new object[] { "android.intent.action.VIEW" });
            var data = new AndroidJavaObject ("java.io.File", new object[] { GetBuildFileName () });
            var refUri = new AndroidJavaClass ("android.net.Uri");
            var uri = refUri.CallStatic<AndroidJavaObject> ("fromFile", new object[] { data });
            intent.Call<AndroidJavaObject> ("setDataAndType", new object[] { uri, "application/vnd.android.package-archive" });
            intent.Call<AndroidJavaObject> ("addFlags", new object[] { 0x10000000 });
            var refPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            var currentActivity = refPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
            currentActivity.Call ("startActivity", new object[] { intent });
            if (cb != null) {
                cb (null, null);
            }
        }

        void ProcessDownload (ServerResponseHandler cb) {
            // The UI stays locked until OnProcessDownload finishes; the current _lastResponse is
            // passed in now, and its Url is the address fetched.
            Globals.IsUILocked = true;
            StartCoroutine (OnProcessDownload (_lastResponse, cb));
        }

        /// <summary>
        /// Runs WebClient's async download and polls every 0.1 s from the coroutine; the completion
        /// and progress events write locals that the loop reads.
        /// </summary>
        IEnumerator OnProcessDownload (ServerResponse res, ServerResponseHandler cb) {
            UnitySingleton<GoogleAnalyticsManager>.Instance.TrackEvent ("default", "downloading");
            string error = null;
            // Starts at a tiny positive value because SetProgressBar hides the bar for anything <=
            // 0, so the bar is visible from the first frame.
            float progress = 0.00001f;
            SetProgressBar (progress);
            using (var client = new WebClient ()) {
                client.Headers.Set ("User-Agent", BuildInfo.Instance.ToString ());
                bool isFinished = false;
                client.DownloadFileCompleted += (sender, args) => {
                    // Any transport error or a cancellation maps to the ResponseError key; success
                    // leaves error null.
                    error = args.Error != null || args.Cancelled ? ResponseError : null;
                    isFinished = true;
                };
                client.DownloadFileAsync (new Uri (res.Url), GetBuildFileName ());
                var waiter = new WaitForSeconds (0.1f);
                while (!isFinished) {
                    client.DownloadProgressChanged += (sender, e) => {
                        // ProgressPercentage runs 0..100, so 45 becomes 0.45; a reading of 0 is
                        // raised to the same floor so the bar stays shown.
                        progress = e.ProgressPercentage / 100.0f;
                        if (progress < 0.00001f) {
                            progress = 0.00001f;
                        }
                    };
                    SetProgressBar (progress);
                    yield return waiter;
                }
            }
            // Unlocks before calling back, so the callback already runs with the UI unlocked.
            Globals.IsUILocked = false;
            if (cb != null) {
                cb (error, null);
            }
        }

        void ProcessVersionCheck (ServerResponseHandler cb) {
            Globals.IsUILocked = true;
            SetKrutilka (true);
            StartCoroutine (OnProcessVersionCheck (cb));
        }

        IEnumerator OnProcessVersionCheck (ServerResponseHandler cb) {
            // A fixed five-second wait comes before the request is sent, and Krutilka spins
            // throughout it.
            yield return new WaitForSeconds (5.0f);
            UnitySingleton<GoogleAnalyticsManager>.Instance.TrackEvent ("default", "checking");
            var headers = new Dictionary<string, string> ();
            headers.Add ("User-Agent", BuildInfo.Instance.ToString ());
            using (var www = new WWW (VersionCheckUrl, null, headers)) {
                yield return www;
                // Any non-empty WWW error becomes the NetworkError key; the body text is passed
                // either way, and the caller parses it only when there is no error.
                Globals.IsUILocked = false;
                if (cb != null) {
                    SetKrutilka (false);
                    cb (!string.IsNullOrEmpty (www.error) ? NetworkError : null, www.text);
                }
            }
        }

        /// <summary>
        /// Null or empty hides the label instead of formatting an empty version.
        /// </summary>
        void SetAvailableVersion (string version) {
            if (string.IsNullOrEmpty (version)) {
                AvailableVersion.gameObject.SetActive (false);
                return;
            }
            AvailableVersion.gameObject.SetActive (true);
            AvailableVersion.text = string.Format (Translator.Get (AvailableVersionText), version);
        }

        /// <summary>
        /// Zero or negative hides the bar, which is how callers reset it; other values are clamped
        /// to 0..1, so 1.5 shows as full.
        /// </summary>
        void SetProgressBar (float value) {
            if (value <= 0f) {
                ProgressBar.gameObject.SetActive (false);
                return;
            }
            ProgressBar.gameObject.SetActive (true);
            ProgressBar.value = Mathf.Clamp01 (value);
        }

        /// <summary>
        /// err is a localization key, not display text, and is translated before it is shown.
        /// </summary>
        void SetError (string err) {
            if (string.IsNullOrEmpty (err)) {
                Error.gameObject.SetActive (false);
                return;
            }
            Error.text = Translator.Get (err);
            Error.gameObject.SetActive (true);
        }

        void SetKrutilka (bool visible) {
            // Returns early when already in the requested state, so repeated calls with the same
            // value start no extra rotation coroutine.
            if (visible == Krutilka.gameObject.activeSelf) {
                return;
            }
            if (visible) {
                Krutilka.gameObject.SetActive (true);
                StartCoroutine (RotateKrutilka ());
            } else {
                Krutilka.gameObject.SetActive (false);
            }
        }

        IEnumerator RotateKrutilka () {
            // Turns 500 degrees per second around z, scaled by frame time, and ends by itself once
            // Krutilka is deactivated.
            while (Krutilka.gameObject.activeSelf) {
                var rot = Krutilka.localRotation.eulerAngles;
                Krutilka.localRotation = Quaternion.Euler (0f, 0f, rot.z - Time.deltaTime * 500.0f);
                yield return null;
            }
        }

        /// <summary>
        /// Back is ignored while a check or download holds the UI lock, whereas the exit button
        /// quits regardless.
        /// </summary>
        public void OnBackPressed () {
            if (!Globals.IsUILocked) {
                Application.Quit ();
            }
        }

        public void OnExitPressed () {
            Application.Quit ();
        }

        public void OnButtonPressed () {
            if (!Globals.IsUILocked) {
                // No stored response, or one without a Url, means check mode; otherwise the button
                // downloads and then installs.
                if (_lastResponse == null || string.IsNullOrEmpty (_lastResponse.Url)) {
                    Button.interactable = false;
                    ProcessVersionCheck ((checkErr, checkData) => {
                        Button.interactable = true;
                        if (checkErr != null) {
                            SetError (checkErr);
                            return;
                        }
                        try {
                            var dt = JsonSerialization.Deserialize<ServerResponse> (checkData);
                            if (dt != null) {
                                // A response missing either field is treated like no response,
                                // which leaves check mode in place; malformed JSON lands in the
                                // catch as ResponseError.
                                if (dt.Version == null || dt.Url == null) {
                                    dt = null;
                                }
                            }
                            UpdateVisuals (dt);
                            SetError (null);
                        } catch {
                            SetError (ResponseError);
                        }
                    });
                } else {
                    Button.interactable = false;
                    AvailableVersion.gameObject.SetActive (false);
                    InstalledVersion.gameObject.SetActive (false);
                    // During the download the button label shows the text of the DownloadingError
                    // key.
                    ButtonLabel.text = Translator.Get (DownloadingError);
                    ProcessDownload ((downloadErr, downloadData) => {
                        Button.interactable = true;
                        AvailableVersion.gameObject.SetActive (true);
                        InstalledVersion.gameObject.SetActive (true);
                        if (downloadErr != null) {
                            SetError (downloadErr);
                            return;
                        }
                        Button.interactable = false;
                        ProcessInstallation ((installErr, installData) => {
                            Button.interactable = true;
                            // Stores and saves the new version as installed; UpdateVisuals then
                            // sees equal versions, clears _lastResponse and puts the button back
                            // in check mode.
                            UnitySingleton<SettingsManager>.Instance.Settings.InstalledVersion = _lastResponse.Version;
                            UnitySingleton<SettingsManager>.Instance.SaveSettings ();
                            UpdateVisuals (_lastResponse);
                            SetProgressBar (0f);
                        });
                    });
                }
            }
        }
    }
}
