/*
 * Asks for a 1–5 rating, notes on improvements and missing features, a recommendation answer and
 * an optional email. Send packs these into a field dictionary for Telemetry.SendFeedback and
 * thanks the user. Later just closes, and the decline button sets FbDeclined and saves before
 * closing.
 */
namespace OfficeTab {
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal sealed class FeedbackForm : DialogBase {
        private readonly RadioButton[] _stars;
        private readonly ComboBox _recommend;
        private readonly CheckBox _recommended;
        private readonly TextBox _improve;
        private readonly TextBox _missing;
        private readonly TextBox _email;
        private bool _decided;

        public FeedbackForm() : base(Lang.T("FbTitle")) {
            AddTitle(Lang.T("FbTitle"));
            AddText(Lang.T("FbIntro"), 36);

            // оценка 1–5 в один ряд
            var ratingLabel = new Label { Text = Lang.T("FbRating"), AutoSize = true, Location = new Point(Pad, Y) };
            Controls.Add(ratingLabel);
            Y += 22;
            // These five are the form's only radio buttons, so at most one can be checked, and
            // none is checked at the start.
            _stars = new RadioButton[5];
            for (int i = 0; i < 5; i++) {
                var rb = new RadioButton {
                    Text = (i + 1).ToString(), AutoSize = true,
                    Location = new Point(Pad + i * 56, Y),
                };
                _stars[i] = rb;
                Controls.Add(rb);
            }
            var hint = new Label {
                Text = Lang.T("FbRatingHint"), ForeColor = Color.Gray, AutoSize = true,
                Location = new Point(Pad + 310, Y + 3),
            };
            Controls.Add(hint);
            Y += 32;

            _improve = AddField(Lang.T("FbImprove"), Pad, DialogWidth - Pad * 2, true, 56);
            // Multiline fields also leave Y unchanged. The 84 covers the 18-pixel caption, the
            // 56-pixel box and a 10-pixel gap.
            Y += 84;
            _missing = AddField(Lang.T("FbMissing"), Pad, DialogWidth - Pad * 2, true, 56);
            Y += 84;

            var recLabel = new Label { Text = Lang.T("FbRecommend"), AutoSize = true, Location = new Point(Pad, Y + 3) };
            Controls.Add(recLabel);
            _recommend = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(Pad + 332, Y), Width = 140 };
            _recommend.Items.AddRange(new object[] { Lang.T("Yes"), Lang.T("Maybe"), Lang.T("No") });
            // DropDownList forbids typed text and index 0 is preselected, so SelectedIndex always
            // stays within 0–2 when Send reads it.
            _recommend.SelectedIndex = 0;
            Controls.Add(_recommend);
            Y += 32;

            _recommended = new CheckBox { Text = Lang.T("FbRecommended"), AutoSize = true, Location = new Point(Pad, Y) };
            Controls.Add(_recommended);
            Y += 30;
            _email = AddField(Lang.T("FbEmail"), Pad, DialogWidth - Pad * 2);
            Y += 50;

            AddButtons(
                Btn(Lang.T("FbSend"), (s, e) => Send()),
                Btn(Lang.T("RegLater"), (s, e) => { _decided = true; Close(); }),
                Btn(Lang.T("FbNo"), (s, e) => { _decided = true; Telemetry.FbDeclined = true; Telemetry.Save(); Close(); })
            );
            Finish();
            FormClosing += (s, e) => { if (!_decided) _decided = true; };
        }

        private void Send() {
            _decided = true;
            int rating = 0;
            // Yields the checked button's number, or 0 when none was picked; 0 is then sent as
            // null rather than as a rating.
            for (int i = 0; i < 5; i++) if (_stars[i].Checked) rating = i + 1;
            var fields = new Dictionary<string, object> {
                { "rating", rating == 0 ? (object)null : rating },
                { "improve", Opt(_improve) },
                { "missing", Opt(_missing) },
                { "would_recommend", new[] { "yes", "maybe", "no" }[_recommend.SelectedIndex] },
                { "has_recommended", _recommended.Checked },
                { "email", Opt(_email) },
            };
            Telemetry.SendFeedback(fields);
            MessageBox.Show(this, Lang.T("RegThanks"), "Office Tab", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Close();
        }
    }
}
