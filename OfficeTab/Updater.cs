/*
 * Asks the vendor's server (the address Telemetry uses) for the newest version, and downloads and
 * starts its installer. The server answers the version request with key=value lines: version,
 * notes and url, the installer's address.
 */
namespace OfficeTab {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Text;

    internal static class Updater {
        /// <summary>A version that the server offers.</summary>
        public sealed class Info {
            public string Version;
            public string Notes;
            public string Url;
        }

        /// <summary>True once DownloadAndInstall has started an installer; the program then ends.</summary>
        public static bool InstallerStarted { get; private set; }

        /// <summary>
        /// The offered version when it is newer than this one, else null. Throws when the server
        /// can't be asked or its answer holds no version.
        /// </summary>
        public static Info Check() {
            string answer;
            using (var client = new WebClient { Encoding = Encoding.UTF8 }) {
                answer = client.DownloadString(Telemetry.Server + "/version");
            }
            Dictionary<string, string> v = Settings.ParseValues(answer.Split('\n'));
            string version = Settings.Value(v, "version");
            Version offered;
            if (!Version.TryParse(version, out offered))
                throw new FormatException("The server's answer holds no version: " + answer.Trim());
            if (offered <= new Version(AppInfo.Version)) return null;
            return new Info { Version = version, Notes = Settings.Value(v, "notes"), Url = Settings.Value(v, "url") };
        }

        /// <summary>
        /// Downloads the installer into a temporary file, calling progress with the percentage, and
        /// starts it. Returns null once it has started, else the error's message.
        /// </summary>
        public static string DownloadAndInstall(Info info, Action<int> progress) {
            try {
                string file = Path.Combine(Path.GetTempPath(), "OfficeTabSetup-" + info.Version + ".exe");
                WebRequest request = WebRequest.Create(info.Url);
                using (WebResponse response = request.GetResponse())
                using (Stream from = response.GetResponseStream())
                using (Stream to = File.Create(file)) {
                    var buffer = new byte[4096];
                    long done = 0;
                    int read;
                    while ((read = from.Read(buffer, 0, buffer.Length)) > 0) {
                        to.Write(buffer, 0, read);
                        done += read;
                        if (response.ContentLength > 0) progress((int)(done * 100 / response.ContentLength));
                    }
                }
                Process.Start(new ProcessStartInfo(file) { UseShellExecute = false });
                InstallerStarted = true;
                return null;
            } catch (Exception ex) {
                return ex.Message;
            }
        }
    }
}
