/*
 * Shows the stored consents as two checkboxes, the privacy link and the installation id, and
 * offers a Close button and a data-deletion button.
 */
namespace OfficeTab {
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Раздел «Конфиденциальность»: текущее состояние согласий,
    /// идентификатор установки, переход к полной политике и удаление
    /// данных. Изменённые флажки сохраняются, и серверу отправляется
    /// новое согласие.
    /// </summary>
    internal sealed class PrivacyForm : DialogBase {
        public PrivacyForm() : base(Lang.T("PrivTitle")) {
            AddTitle(Lang.T("PrivTitle"));
            AddText(Lang.T("PrivWhat"), 150);
            var stats = AddCheck(Lang.T("RegConsentStats"), Telemetry.Seen && Telemetry.ConsentStats);
            var contact = AddCheck(Lang.T("RegConsentContact"), Telemetry.ConsentContact);
            AddLink(Lang.T("RegPrivacyLink"), "https://vendor.example/officetab/privacy.html");
            AddText(Lang.T("PrivId") + " " + Telemetry.InstallId, 18, Color.Gray);
            Y += 6;

            AddButtons(
                Btn(Lang.T("Close"), (s, e) => {
                    // Compares the boxes with the stored values before overwriting them, so
                    // SendConsent runs only when a box actually changed. Otherwise Telemetry.Save
                    // is called with Seen now set.
                    bool changed = stats.Checked != Telemetry.ConsentStats || contact.Checked != Telemetry.ConsentContact;
                    Telemetry.Seen = true;
                    Telemetry.ConsentStats = stats.Checked;
                    Telemetry.ConsentContact = contact.Checked;
                    if (changed) Telemetry.SendConsent(); else Telemetry.Save();
                    Close();
                }),
                Btn(Lang.T("PrivDelete"), (s, e) => {
                    // Nothing happens unless the user answers Yes.
                    if (MessageBox.Show(this, Lang.T("PrivDeleteConfirm"), "Office Tab", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                    Telemetry.RequestDeletion();
                    // The boxes are unticked and both consents are stored and sent at once, so they
                    // stay withdrawn however the dialog is then closed.
                    stats.Checked = false;
                    contact.Checked = false;
                    Telemetry.ConsentStats = false;
                    Telemetry.ConsentContact = false;
                    Telemetry.SendConsent();
                    MessageBox.Show(this, Lang.T("PrivDeleted"), "Office Tab", MessageBoxButtons.OK, MessageBoxIcon.Information);
                })
            );
            Finish();
        }
    }
}
