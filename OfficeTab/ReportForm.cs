/*
 * Sends a support request, or an error report when an exception is attached. The description and
 * email are always included. The error text, the log tail and two settings are added only when the
 * details box is checked, and that choice is also passed to Telemetry.SendReport.
 */
namespace OfficeTab {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Обращение в поддержку или отчёт об ошибке. Техподробности
    /// отправляются, только если пользователь сам согласился их отправить.
    /// </summary>
    internal sealed class ReportForm : DialogBase {
        private readonly Exception _error;
        private readonly string _logPath;
        private readonly TextBox _what;
        private readonly TextBox _email;
        private readonly CheckBox _details;

        public ReportForm(Exception error, string logPath) : base(Lang.T(error != null ? "ErrTitle" : "SupTitle")) {
            _error = error;
            _logPath = logPath;
            AddTitle(Lang.T(error != null ? "ErrTitle" : "SupTitle"));
            AddText(Lang.T(error != null ? "ErrIntro" : "SupIntro"), 36);
            _what = AddField(Lang.T(error != null ? "RepWhat" : "RepDescribe"), Pad, DialogWidth - Pad * 2, true, 80);
            // The 108 covers the 18-pixel caption, the 80-pixel box and a 10-pixel gap.
            Y += 108;
            _email = AddField(Lang.T("FbEmail"), Pad, DialogWidth - Pad * 2);
            Y += 50;
            _details = AddCheck(Lang.T("RepDetails"), false);
            AddLink(Lang.T("RepOpenLog"), logPath);
            Y += 6;

            AddButtons(
                Btn(Lang.T("RepSend"), (s, e) => Send()),
                Btn(Lang.T("Close"), (s, e) => Close())
            );
            Finish();
        }

        private void Send() {
            var fields = new Dictionary<string, object> {
                { "description", Opt(_what) },
                { "email", Opt(_email) },
            };
            if (_details.Checked) {
                if (_error != null) {
                    fields["error_message"] = _error.Message;
                    string details = _error.ToString();
                    // The exception text is capped at its first 8000 characters.
                    fields["error_details"] = details.Length > 8000 ? details.Substring(0, 8000) : details;
                }
                fields["log_tail"] = LogTail(_logPath, 40);
                Settings s = Settings.Load();
                fields["mode"] = s.Mode.ToString();
                fields["bar_visible"] = s.BarVisible;
            }
            Telemetry.SendReport(_error != null ? "error" : "support", fields, _details.Checked);
            MessageBox.Show(this, Lang.T("RepSent"), "Office Tab", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Close();
        }

        private static string LogTail(string path, int lines) {
            try {
                if (path == null || !File.Exists(path)) return null;
                string[] all = File.ReadAllLines(path);
                int from = Math.Max(0, all.Length - lines);
                string tail = string.Join("\n", all, from, all.Length - from);
                // This cap keeps the last 8000 characters, so the newest entries survive.
                return tail.Length > 8000 ? tail.Substring(tail.Length - 8000) : tail;
            } catch { return null; }
        }
    }
}
