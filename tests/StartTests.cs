/*
 * The start: the tray menu, the choices it keeps, the error handler and the About box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OfficeTab.Tests {
    public class StartTests {
        /// <summary>
        /// Finds the tray menu's top-level item by its translated text with each "&amp;" doubled,
        /// because menu text treats a single "&amp;" as a mnemonic marker; for example "Privacy
        /// &amp; data…" becomes "Privacy &amp;&amp; data…". Single fails the test if no item, or
        /// more than one, matches.
        /// </summary>
        private static ToolStripMenuItem Item(Program program, string key) {
            return program.Tray.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == Lang.T(key).Replace("&", "&&"));
        }

        [Fact]
        public void TrayMenuSwitchesTheLanguageKeepsItAndRebuildsTheMenu() {
            // The bar starts hidden, so only the tray is exercised here.
            var program = new Program(new Settings { BarVisible = false });
            try {
                Assert.NotNull(program.Tray.Icon);
                Assert.Equal("Privacy && data…", Item(program, "MenuPrivacy").Text);
                // Item resolves keys through the current language, so finding "Exit" as "Ieșire"
                // afterwards shows that the menu was rebuilt, not merely relabelled.
                Item(program, "Language").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Română").PerformClick();
                Assert.Equal("ro", Lang.Current);
                Assert.Equal("Ieșire", Item(program, "Exit").Text);
                // Settings.Load reads back from disk, so this proves the choice was written and
                // not only held in memory.
                Assert.Equal("ro", Settings.Load().Language);
            } finally {
                // Lang.Current is shared static state, and other tests compare against English
                // text.
                Lang.Current = "en";
                program.Tray.Dispose();
            }
        }

        [Fact]
        public void ModeAndShowBarMoveTheBarAndAreKept() {
            // Starting floating makes docking produce a visible change in bounds.
            var program = new Program(new Settings { Mode = BarMode.Floating });
            try {
                Assert.True(program.Bar.Visible);
                Item(program, "ModeDockedTop").PerformClick();
                // Docked at the top, the bar spans the full primary screen width at the origin,
                // for example (0, 0, 1920, BarHeight) on a 1920-pixel-wide screen.
                Assert.Equal(new System.Drawing.Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, BarForm.BarHeight), program.Bar.Bounds);
                Assert.Equal(BarMode.DockedTop, Settings.Load().Mode);
                // The bar is visible at this point, so the click hides it and stores false.
                Item(program, "ShowBar").PerformClick();
                Assert.False(program.Bar.Visible);
                Assert.False(Settings.Load().BarVisible);
            } finally {
                // Runs even after a failed assertion, so the bar does not stay docked for later
                // tests.
                program.Bar.Undock();
                program.Tray.Dispose();
            }
        }

        [Fact]
        public void SettingsThatDoNotReadGiveTheDefaults() {
            Directory.CreateDirectory(Settings.Folder);
            // Each value is unreadable: 7 is not a mode Load accepts, "maybe" is not a boolean,
            // and Load rejects "de" as a language.
            File.WriteAllText(Path.Combine(Settings.Folder, "settings.txt"), "mode=7\nbar_visible=maybe\nlanguage=de\n");
            Settings s = Settings.Load();
            // Each bad value falls back on its own default rather than failing the whole load.
            Assert.Equal(BarMode.UnderRibbon, s.Mode);
            Assert.True(s.BarVisible);
            Assert.Null(s.Language);
        }

        [Fact]
        public void AnErrorIsLoggedAndItsReportArrivesWithTheMessage() {
            using (var server = new Server()) {
                string title = null;
                // The callback receives the form that ReportError opens: it records the title,
                // ticks the only checkbox and sends, while Answering accepts the message box that
                // follows with OK.
                Ui.Answering(DialogResult.OK, () => Program.ReportError(new InvalidOperationException("boom in a menu")), form => {
                    title = form.Text;
                    form.Controls.OfType<CheckBox>().Single().Checked = true;
                    Ui.Click(form, Lang.T("RepSend"));
                });
                Assert.Equal(Lang.T("ErrTitle"), title);
                // ReportError writes the message to the log file as well as offering the report.
                Assert.Contains("boom in a menu", File.ReadAllText(Program.LogPath));
                string report = server.WaitFor("report").Single();
                Assert.Contains("\"error_message\": \"boom in a menu\"", report);
                Assert.Contains("\"kind\": \"error\"", report);
            }
        }

        [Fact]
        public void AboutShowsTheLogoAndBothLinks() {
            using (var about = new AboutForm(AppIcon.Load(32))) {
                Assert.NotNull(about.Controls.OfType<PictureBox>().Single().Image);
                Assert.Equal(2, about.Controls.OfType<LinkLabel>().Count());
            }
        }
    }
}
