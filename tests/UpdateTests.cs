/*
 * The update check and "Update now", against the server stand-in and the installer stand-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace OfficeTab.Tests {
    public class UpdateTests {
        [Fact]
        public void CheckOffersOnlyANewerVersionAndFailsWhenTheServerCannotBeRead() {
            // "1.0.10" is newer than the running "1.0.1", so Check returns its version and notes.
            using (new Server("--version", "1.0.10", "--notes", "Faster tabs")) {
                Updater.Info info = Updater.Check();
                Assert.Equal("1.0.10", info.Version);
                Assert.Equal("Faster tabs", info.Notes);
            }
            // The same version is not offered, so Check returns null.
            using (new Server("--version", "1.0.1")) Assert.Null(Updater.Check());
            // A version that does not parse and an unreachable server both make Check throw
            // instead of returning null.
            using (new Server("--version", "soon")) Assert.Throws<FormatException>(() => Updater.Check());
            Assert.Throws<WebException>(() => Updater.Check());
        }

        [Fact]
        public void UpdateNowStartsTheDownloadedInstallerOrShowsWhyItFailed() {
            string ran = Path.Combine(Path.GetTempPath(), "setup-ran.txt");
            // Deleting the marker first stops a file left by an earlier run from satisfying the
            // wait below.
            File.Delete(ran);
            using (new Server("--version", "1.2.0", "--installer", Path.Combine(Server.Root, "build/stubs/setup.exe"))) {
                var percents = new List<int>();
                // Null means success; the progress callback ends at 100.
                Assert.Null(Updater.DownloadAndInstall(Updater.Check(), percents.Add));
                Assert.Equal(100, percents.Last());
                Assert.True(Updater.InstallerStarted);
                // Polls until the installer has actually run and written its marker file.
                Server.Until(() => File.Exists(ran));
            }
            using (new Server("--version", "1.2.0", "--installer", "missing.exe")) {
                var form = new UpdateForm(Updater.Check());
                form.Show();
                // Waiting for "Update now" to be enabled again marks the end of the attempt; the
                // single answered box is the failure message.
                var boxes = Ui.Answering(DialogResult.OK, () => {
                    Ui.Click(form, Lang.T("UpdNow"));
                    Server.Until(() => Ui.Find<Button>(form, Lang.T("UpdNow")).Enabled);
                });
                Assert.Single(boxes);
            }
        }
    }
}
