/*
 * The user's choices: where the bar goes, whether it is shown, and the interface language, kept as
 * key=value lines in settings.txt in the OfficeTab folder under the application-data folder. A
 * missing file or a value that doesn't read gives the default. ReadValues and WriteValues keep
 * Telemetry's state the same way, and ParseValues reads the Updater's answer.
 */
namespace OfficeTab {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>Where the bar goes; the names match the Lang keys "Mode" + name.</summary>
    internal enum BarMode { UnderRibbon, DockedTop, Floating }

    internal sealed class Settings {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OfficeTab");
        private static readonly string FilePath = Path.Combine(Folder, "settings.txt");

        public BarMode Mode = BarMode.UnderRibbon;
        public bool BarVisible = true;
        /// <summary>One of Lang.Codes, or null while the user has chosen none.</summary>
        public string Language;

        public static Settings Load() {
            Dictionary<string, string> values = ReadValues(FilePath);
            var s = new Settings();
            BarMode mode;
            if (Enum.TryParse(Value(values, "mode"), out mode) && Enum.IsDefined(typeof(BarMode), mode)) s.Mode = mode;
            s.BarVisible = Flag(values, "bar_visible", true);
            string language = Value(values, "language");
            if (Array.IndexOf(Lang.Codes, language) >= 0) s.Language = language;
            return s;
        }

        public void Save() {
            WriteValues(FilePath, new Dictionary<string, object> {
                { "mode", Mode },
                { "bar_visible", BarVisible },
                { "language", Language },
            });
        }

        /// <summary>The key=value lines of a file; empty when there is no file.</summary>
        internal static Dictionary<string, string> ReadValues(string path) {
            return ParseValues(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
        }

        internal static Dictionary<string, string> ParseValues(IEnumerable<string> lines) {
            var values = new Dictionary<string, string>();
            foreach (string line in lines) {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return values;
        }

        /// <summary>Writes one key=value line for each value that is not null.</summary>
        internal static void WriteValues(string path, IDictionary<string, object> values) {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, values.Where(v => v.Value != null).Select(v => v.Key + "=" + v.Value));
        }

        internal static string Value(Dictionary<string, string> values, string key) {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        internal static bool Flag(Dictionary<string, string> values, string key, bool fallback) {
            bool flag;
            return bool.TryParse(Value(values, key), out flag) ? flag : fallback;
        }
    }
}
