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
