/*
 * The welcome, feedback, privacy and report forms, and how Telemetry delivers what they send.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace OfficeTab.Tests {
    public class SurveyTests {
        /// <summary>
        /// The file where Telemetry keeps its key=value state, such as reg_declined=True after a
        /// "no thanks".
        /// </summary>
        private static readonly string StatePath = Path.Combine(Settings.Folder, "telemetry.txt");

        /// <summary>
        /// Shows the form before it is used, so clicks and closes take the same path as on screen,
        /// and returns the same instance for chaining.
        /// </summary>
        private static T Open<T>(T form) where T : Form {
            form.Show();
            return form;
        }

        [Fact]
        public void WelcomeSendsTheFieldsWithAnInstallOnlyWhenStatsAreTickedAndNoThanksIsKept() {
            using (var server = new Server()) {
                // The first pass has stats unticked and an e-mail that is only a space; the second
                // has both.
                foreach (bool stats in new[] { false, true }) {
                    var form = Open(new RegistrationForm());
                    Ui.Field(form, 0).Text = "Ana";
                    Ui.Field(form, 2).Text = stats ? "ana@example.org" : " ";
                    Ui.Find<CheckBox>(form, Lang.T("RegConsentContact")).Checked = true;
                    Ui.Find<CheckBox>(form, Lang.T("RegConsentStats")).Checked = stats;
                    // Answering confirms the message box that appears after sending.
                    Ui.Answering(DialogResult.OK, () => Ui.Click(form, Lang.T("RegSend")));
                    // A ticked contact box without an e-mail is no contact consent.
                    Assert.Equal(stats, Telemetry.ConsentContact);
                }
                // Waiting for the install request first ensures that all three requests are in the
                // Received file before it is read.
                server.WaitFor("install");
                List<string> sent = File.ReadAllLines(server.Received).Where(l => l.StartsWith("registration ") || l.StartsWith("install ")).ToList();
                // Two registrations but only one install, which comes from the pass with stats
                // ticked.
                Assert.Equal(new[] { "registration", "registration", "install" }, sent.Select(l => l.Split(' ')[0]));
                Assert.Contains("\"first_name\": \"Ana\"", sent[0]);
                // A blank e-mail leaves out the key entirely instead of sending it empty.
                Assert.DoesNotContain("email", sent[0]);
                Assert.Contains("\"email\": \"ana@example.org\"", sent[1]);

                // Declining on a fresh form is written to the state file, so the welcome is not
                // offered again.
                Ui.Click(Open(new RegistrationForm()), Lang.T("RegNo"));
                Assert.Contains("reg_declined=True", File.ReadAllText(StatePath));
            }
        }

        [Fact]
        public void FeedbackWithARatingArrivesAndDontAskAgainIsKept() {
            using (var server = new Server()) {
                var form = Open(new FeedbackForm());
                form.Controls.OfType<RadioButton>().Single(r => r.Text == "4").Checked = true;
                Ui.Field(form, 0).Text = "Bigger tabs";
                Ui.Answering(DialogResult.OK, () => Ui.Click(form, Lang.T("FbSend")));
                string sent = server.WaitFor("feedback").Single();
                Assert.Contains("\"rating\": \"4\"", sent);
                Assert.Contains("\"improve\": \"Bigger tabs\"", sent);

                Ui.Click(Open(new FeedbackForm()), Lang.T("FbNo"));
                Assert.Contains("fb_declined=True", File.ReadAllText(StatePath));
            }
        }

        [Fact]
        public void PrivacySendsTheDeletionAndTheChangedConsent() {
            // Stats consent starts on, so that the deletion has consent to withdraw.
            Telemetry.Seen = true;
            Telemetry.ConsentStats = true;
            using (var server = new Server()) {
                var form = Open(new PrivacyForm());
                // Yes confirms the deletion prompt, and the request identifies the install by its
                // InstallId.
                Ui.Answering(DialogResult.Yes, () => Ui.Click(form, Lang.T("PrivDelete")));
                Assert.Contains(Telemetry.InstallId, server.WaitFor("delete").Single());
                // Closed by the title bar's button: the deletion's consent holds all the same.
                form.Close();
                // The consent record reports stats as False, and the in-memory flag agrees.
                Assert.Contains("\"stats\": \"False\"", server.WaitFor("consent").Single());
                Assert.False(Telemetry.ConsentStats);

                // A second form turns stats back on and closes through its own button; the second
                // consent request is the newer one.
                form = Open(new PrivacyForm());
                Ui.Find<CheckBox>(form, Lang.T("RegConsentStats")).Checked = true;
                Ui.Click(form, Lang.T("Close"));
                Assert.Contains("\"stats\": \"True\"", server.WaitFor("consent", 2)[1]);
            }
        }

        [Fact]
        public void SupportRequestCarriesTheLogAndSettingsOnlyWithDetailsTicked() {
            // A two-line log; the trailing newline is dropped in log_tail, and the lines are
            // joined with an escaped \n.
            string log = Path.GetTempFileName();
            File.WriteAllText(log, "first line\nlast line\n");
            using (var server = new Server()) {
                foreach (bool details in new[] { false, true }) {
                    var form = Open(new ReportForm(null, log));
                    // In the details pass the description is whitespace only, and the report
                    // leaves it out.
                    Ui.Field(form, 0).Text = details ? "  " : "The bar hides";
                    Ui.Field(form, 1).Text = "ana@example.org";
                    form.Controls.OfType<CheckBox>().Single().Checked = details;
                    Ui.Answering(DialogResult.OK, () => Ui.Click(form, Lang.T("RepSend")));
                }
                List<string> reports = server.WaitFor("report", 2);
                Assert.Contains("\"description\": \"The bar hides\"", reports[0]);
                Assert.Contains("\"kind\": \"support\"", reports[0]);
                // Without the details box ticked, neither the log nor the settings and version are
                // attached.
                Assert.DoesNotContain("log_tail", reports[0]);
                Assert.DoesNotContain("app_version", reports[0]);
                Assert.DoesNotContain("description", reports[1]);
                Assert.Contains("\"log_tail\": \"first line\\nlast line\"", reports[1]);
                Assert.Contains("\"bar_visible\"", reports[1]);
                // With details ticked, the report carries the settings and the running version.
                Assert.Contains("\"app_version\": \"1.0.1\"", reports[1]);
            }
        }

        [Fact]
        public void ARequestThatFailsIsKeptAndSentFirstOnceTheServerIsBack() {
            using (new Server()) { }
            // The server that OFFICETAB_SERVER names is gone now, so this one fails and is kept.
            Telemetry.SendReport("support", new Dictionary<string, object> { { "description", "offline" } }, false);
            // Gives the failed send time to be stored before the next server starts.
            Thread.Sleep(500);
            using (var server = new Server()) {
                Telemetry.SendReport("support", new Dictionary<string, object> { { "description", "online" } }, false);
                // The stored request is delivered ahead of the new one, so "offline" comes first.
                List<string> reports = server.WaitFor("report", 2);
                Assert.Contains("offline", reports[0]);
                Assert.Contains("online", reports[1]);
            }
        }
    }
}
