/*
 * Collects optional registration details and consent choices, and resolves the dialog in one of
 * three ways that all apply the checkboxes to Telemetry first. Send also submits the fields and,
 * with statistics consent, an install event. Later only saves, and Decline also sets RegDeclined.
 * Closing the window any other way counts as Later.
 */
namespace OfficeTab {
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal sealed class RegistrationForm : DialogBase {
        private readonly TextBox _first;
        private readonly TextBox _last;
        private readonly TextBox _email;
        private readonly TextBox _phone;
        private readonly TextBox _role;
        private readonly TextBox _org;
        private readonly RadioButton _personal;
        private readonly RadioButton _organization;
        private readonly CheckBox _contact;
        private readonly CheckBox _stats;
        private bool _decided;

        public RegistrationForm() : base(Lang.T("RegTitle")) {
            AddTitle(Lang.T("RegTitle"));
            AddText(Lang.T("RegIntro"), 52);

            // Two columns with a 12-pixel gap: (520 − 48 − 12) / 2 = 230, so the left column spans
            // 24–254 and the right one starts at 266.
            int half = (DialogWidth - Pad * 2 - 12) / 2;
            _first = AddField(Lang.T("RegFirstName"), Pad, half);
            _last  = AddField(Lang.T("RegLastName"), Pad + half + 12, half);
            // AddField does not advance Y. The 50 covers the 18-pixel caption, the 23-pixel box
            // and a gap.
            Y += 50;
            _email = AddField(Lang.T("RegEmail"), Pad, half);
            _phone = AddField(Lang.T("RegPhone"), Pad + half + 12, half);
            Y += 50;
            _role = AddField(Lang.T("RegRole"), Pad, half);
            _org  = AddField(Lang.T("RegOrgName"), Pad + half + 12, half);
            Y += 50;

            var use = new Label { Text = Lang.T("RegUse"), AutoSize = true, Location = new Point(Pad, Y + 3) };
            Controls.Add(use);
            // These two are the form's only radio buttons, so they form one exclusive group, with
            // personal as the default.
            _personal = new RadioButton { Text = Lang.T("RegPersonal"), AutoSize = true, Location = new Point(134, Y), Checked = true };
            Controls.Add(_personal);
            _organization = new RadioButton { Text = Lang.T("RegOrganization"), AutoSize = true, Location = new Point(264, Y) };
            Controls.Add(_organization);
            Y += 32;

            _contact = AddCheck(Lang.T("RegConsentContact"), false);
            // The statistics box starts from the stored consent, while the contact box always
            // starts unchecked.
            _stats = AddCheck(Lang.T("RegConsentStats"), Telemetry.ConsentStats);
            AddLink(Lang.T("RegPrivacyLink"), "https://vendor.example/officetab/privacy.html");
            Y += 6;

            AddButtons(
                Btn(Lang.T("RegSend"), (s, e) => Send()),
                Btn(Lang.T("RegLater"), (s, e) => Later()),
                Btn(Lang.T("RegNo"), (s, e) => Decline())
            );
            Finish();
            // Every button sets _decided before calling Close, so Later runs here only when the
            // window is closed from the title bar or by the system, and never twice.
            FormClosing += (s, e) => { if (!_decided) Later(); };
        }

        private void ApplyConsents() {
            Telemetry.Seen = true;
            Telemetry.ConsentStats = _stats.Checked;
            // Contact consent is stored only when an email was entered; a ticked box with a blank
            // email stores false.
            Telemetry.ConsentContact = _contact.Checked && Opt(_email) != null;
        }

        private void Send() {
            _decided = true;
            ApplyConsents();
            var fields = new Dictionary<string, object> {
                { "first_name", Opt(_first) },
                { "last_name", Opt(_last) },
                { "email", Opt(_email) },
                { "phone", Opt(_phone) },
                { "role", Opt(_role) },
                { "organization", Opt(_org) },
                { "use", _organization.Checked ? "organization" : "personal" },
            };
            Telemetry.SendRegistration(fields);
            if (Telemetry.ConsentStats) Telemetry.SendInstall();
            MessageBox.Show(this, Lang.T("RegThanks"), "Office Tab", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Close();
        }

        private void Later() {
            _decided = true;
            ApplyConsents();
            Telemetry.Save();
            Close();
        }

        private void Decline() {
            _decided = true;
            ApplyConsents();
            Telemetry.RegDeclined = true;
            Telemetry.Save();
            Close();
        }
    }
}
