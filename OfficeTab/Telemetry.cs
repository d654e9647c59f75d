/*
 * What the survey forms send to the vendor's server, and the consents and answers they keep. The
 * state lives in telemetry.txt beside the settings and is read on first use. Every request first
 * goes to the end of outbox.txt; a background flush then posts the outbox in order and drops each
 * request the server took, so a request that fails waits there and goes first on the next send or
 * the next start. The forms never wait for the network.
 */
namespace OfficeTab {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;

    internal static class Telemetry {
        private static readonly string StatePath = Path.Combine(Settings.Folder, "telemetry.txt");
        private static readonly string OutboxPath = Path.Combine(Settings.Folder, "outbox.txt");
        private static readonly object OutboxLock = new object();
        private static readonly object FlushLock = new object();

        public static string InstallId { get; private set; }
        public static DateTime FirstStart { get; private set; }
        /// <summary>True once the user has seen a consent choice; ConsentStats counts only then.</summary>
        public static bool Seen { get; set; }
        public static bool ConsentStats { get; set; }
        public static bool ConsentContact { get; set; }
        public static bool RegSent { get; private set; }
        public static bool RegDeclined { get; set; }
        public static bool FbSent { get; private set; }
        public static bool FbDeclined { get; set; }

        /// <summary>The vendor's server; OFFICETAB_SERVER points it elsewhere.</summary>
        public static string Server {
            get { return Environment.GetEnvironmentVariable("OFFICETAB_SERVER") ?? AppInfo.Website + "/officetab"; }
        }

        static Telemetry() {
            Dictionary<string, string> v = Settings.ReadValues(StatePath);
            DateTime firstStart;
            InstallId = Settings.Value(v, "install_id");
            FirstStart = DateTime.TryParse(Settings.Value(v, "first_start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out firstStart) ? firstStart : DateTime.Now;
            Seen = Settings.Flag(v, "seen", false);
            ConsentStats = Settings.Flag(v, "consent_stats", true);
            ConsentContact = Settings.Flag(v, "consent_contact", false);
            RegSent = Settings.Flag(v, "reg_sent", false);
            RegDeclined = Settings.Flag(v, "reg_declined", false);
            FbSent = Settings.Flag(v, "fb_sent", false);
            FbDeclined = Settings.Flag(v, "fb_declined", false);
            if (InstallId == null) {
                InstallId = Guid.NewGuid().ToString("N");
                Save();
            }
            ThreadPool.QueueUserWorkItem(delegate { Flush(); });
        }

        public static void Save() {
            Settings.WriteValues(StatePath, new Dictionary<string, object> {
                { "install_id", InstallId },
                { "first_start", FirstStart.ToString("o", CultureInfo.InvariantCulture) },
                { "seen", Seen },
                { "consent_stats", ConsentStats },
                { "consent_contact", ConsentContact },
                { "reg_sent", RegSent },
                { "reg_declined", RegDeclined },
                { "fb_sent", FbSent },
                { "fb_declined", FbDeclined },
            });
        }

        public static void SendRegistration(IDictionary<string, object> fields) {
            RegSent = true;
            Save();
            Send("registration", fields, true);
        }

        public static void SendFeedback(IDictionary<string, object> fields) {
            FbSent = true;
            Save();
            Send("feedback", fields, true);
        }

        /// <summary>The app and Windows versions go only with includeDetails.</summary>
        public static void SendReport(string kind, IDictionary<string, object> fields, bool includeDetails) {
            fields["kind"] = kind;
            if (includeDetails) fields["windows_version"] = Environment.OSVersion.VersionString;
            Send("report", fields, includeDetails);
        }

        public static void SendInstall() {
            Send("install", new Dictionary<string, object> { { "windows_version", Environment.OSVersion.VersionString } }, true);
        }

        public static void SendConsent() {
            Save();
            Send("consent", new Dictionary<string, object> { { "stats", ConsentStats }, { "contact", ConsentContact } }, true);
        }

        /// <summary>Asks the server to delete all it keeps for InstallId.</summary>
        public static void RequestDeletion() {
            Send("delete", new Dictionary<string, object>(), true);
        }

        private static void Send(string kind, IDictionary<string, object> fields, bool withVersion) {
            var all = new Dictionary<string, object> { { "install_id", InstallId }, { "lang", Lang.Current } };
            if (withVersion) all["app_version"] = AppInfo.Version;
            foreach (KeyValuePair<string, object> f in fields) all[f.Key] = f.Value;
            string body = string.Join("&", all.Where(f => f.Value != null).Select(f =>
                Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(Convert.ToString(f.Value, CultureInfo.InvariantCulture))));
            lock (OutboxLock) File.AppendAllText(OutboxPath, kind + " " + body + Environment.NewLine);
            ThreadPool.QueueUserWorkItem(delegate { Flush(); });
        }

        /// <summary>Posts the outbox's requests in order until it is empty or one fails.</summary>
        private static void Flush() {
            lock (FlushLock) {
                try {
                    while (true) {
                        string first;
                        lock (OutboxLock) first = File.Exists(OutboxPath) ? File.ReadLines(OutboxPath).FirstOrDefault() : null;
                        if (first == null) return;
                        int space = first.IndexOf(' ');
                        using (var client = new WebClient()) {
                            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                            client.UploadString(Server + "/" + first.Substring(0, space), first.Substring(space + 1));
                        }
                        lock (OutboxLock) File.WriteAllLines(OutboxPath, File.ReadAllLines(OutboxPath).Skip(1));
                    }
                } catch (Exception) {
                    // No server or no network: the request stays first in the outbox.
                }
            }
        }
    }
}
