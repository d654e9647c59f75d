/*
 * The start: Main sets the saved language, puts up the tray icon and the bar, offers the welcome
 * form until it is sent or declined (or, a week after the first start, the feedback form), and
 * runs the message loop until Exit. The tray menu switches the bar, its mode and the language,
 * saving each change at once, and opens every form. An exception that reaches the message loop is
 * appended to the app log and opens ReportForm as an error report; the program keeps running.
 */
namespace OfficeTab {
    using System;
    using System.IO;
    using System.Windows.Forms;

    internal sealed class Program : ApplicationContext {
        public static readonly string LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OfficeTab", "OfficeTab.log");

        internal readonly NotifyIcon Tray = new NotifyIcon();
        internal readonly BarForm Bar = new BarForm();
        private readonly Settings _settings;

        [STAThread]
        private static void Main() {
            Settings settings = Settings.Load();
            if (settings.Language != null) Lang.Current = settings.Language;
            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) => ReportError(e.Exception);
            var program = new Program(settings);
            OfferSurveys();
            Application.Run(program);
        }

        internal Program(Settings settings) {
            _settings = settings;
            Tray.Icon = AppIcon.Load(16);
            Tray.Visible = true;
            BuildMenu();
            Bar.Apply(settings.Mode, settings.BarVisible);
        }

        private static void OfferSurveys() {
            if (!Telemetry.RegSent && !Telemetry.RegDeclined) Open(new RegistrationForm());
            else if (!Telemetry.FbSent && !Telemetry.FbDeclined && DateTime.Now - Telemetry.FirstStart >= TimeSpan.FromDays(7)) Open(new FeedbackForm());
        }

        /// <summary>Builds the tray menu anew in the current language, with the current choices checked.</summary>
        private void BuildMenu() {
            Tray.Text = Lang.T("TrayText");
            var menu = new ContextMenuStrip();
            var show = new ToolStripMenuItem(Caption("ShowBar")) { Checked = _settings.BarVisible };
            show.Click += (s, e) => { _settings.BarVisible = !_settings.BarVisible; Changed(true); };
            menu.Items.Add(show);
            menu.Items.Add(new ToolStripSeparator());
            foreach (BarMode mode in Enum.GetValues(typeof(BarMode))) {
                var item = new ToolStripMenuItem(Caption("Mode" + mode)) { Checked = mode == _settings.Mode };
                item.Click += (s, e) => { _settings.Mode = mode; Changed(true); };
                menu.Items.Add(item);
            }
            menu.Items.Add(new ToolStripSeparator());
            var language = new ToolStripMenuItem(Caption("Language"));
            for (int i = 0; i < Lang.Codes.Length; i++) {
                string code = Lang.Codes[i];
                var item = new ToolStripMenuItem(Lang.Names[i]) { Checked = code == Lang.Current };
                item.Click += (s, e) => { Lang.Current = code; _settings.Language = code; Changed(false); };
                language.DropDownItems.Add(item);
            }
            menu.Items.Add(language);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Caption("MenuFeedback"), null, (s, e) => Open(new FeedbackForm()));
            menu.Items.Add(Caption("MenuPrivacy"), null, (s, e) => Open(new PrivacyForm()));
            menu.Items.Add(Caption("MenuSupport"), null, (s, e) => Open(new ReportForm(null, LogPath)));
            menu.Items.Add(Caption("MenuUpdate"), null, (s, e) => CheckForUpdates());
            menu.Items.Add(Caption("About"), null, (s, e) => Open(new AboutForm(AppIcon.Load(32))));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Caption("Exit"), null, (s, e) => Exit());
            Tray.ContextMenuStrip = menu;
        }

        // A menu shows "&" only when it is doubled; a single one marks the access key.
        private static string Caption(string key) {
            return Lang.T(key).Replace("&", "&&");
        }

        private void Changed(bool bar) {
            _settings.Save();
            if (bar) Bar.Apply(_settings.Mode, _settings.BarVisible);
            BuildMenu();
        }

        private void CheckForUpdates() {
            Updater.Info info;
            try {
                info = Updater.Check();
            } catch (Exception ex) {
                MessageBox.Show(Lang.T("UpdCheckFailed") + "\n" + ex.Message, "Office Tab", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (info == null) {
                MessageBox.Show(string.Format(Lang.T("UpdUpToDate"), AppInfo.Version), "Office Tab", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Open(new UpdateForm(info));
            if (Updater.InstallerStarted) Exit();
        }

        private void Exit() {
            Bar.Undock();
            Tray.Visible = false;
            Tray.Dispose();
            Application.Exit();
        }

        private static void Open(Form form) {
            using (form) form.ShowDialog();
        }

        internal static void ReportError(Exception error) {
            try {
                Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + error + Environment.NewLine);
            } catch { }
            Open(new ReportForm(error, LogPath));
        }
    }
}
