/*
 * Shared frame for the survey dialogs: it fixes the window style and a 520-pixel client width, and
 * lays out controls top to bottom with the running cursor Y. AddTitle, AddText, AddCheck and
 * AddLink place a control at Y and advance it. AddField and AddButtons leave Y unchanged, so
 * callers can put fields side by side and then advance Y themselves. A subclass adds controls in
 * visual order, adds its buttons last, then calls Finish to fit the window height to the content.
 */
namespace OfficeTab {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>Общий каркас окон-анкет: отступы, заголовок, кнопки.</summary>
    internal abstract class DialogBase : Form {
        protected const int Pad = 24;
        /// <summary>
        /// Vertical layout cursor in 96-DPI pixels; it starts at the top padding and only grows.
        /// </summary>
        protected int Y = Pad;
        protected const int DialogWidth = 520;

        protected DialogBase(string title) {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = true;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new SizeF(96f, 96f);
            Font = new Font("Segoe UI", 9f);
            BackColor = Color.White;
            Icon = AppIcon.Load(32);
            ClientSize = new Size(DialogWidth, 400);
        }

        protected Label AddTitle(string text) {
            var logo = new PictureBox {
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = AppIcon.LoadLogo(),
            };
            logo.SetBounds(Pad, Y, 40, 40);
            Controls.Add(logo);
            var l = new Label {
                Text = text,
                Font = new Font("Segoe UI Semibold", 13f),
                AutoSize = true,
                UseMnemonic = false,
            };
            l.Location = new Point(Pad + 52, Y + 6);
            Controls.Add(l);
            Y += 52;
            return l;
        }

        protected Label AddText(string text, int height, Color? color = null) {
            var l = new Label { Text = text };
            int width = DialogWidth - Pad * 2;
            // The height is the larger of the requested minimum and the wrapped text height. That
            // height is measured at the 472-pixel content width (520 minus two paddings), plus one
            // extra line of font height as slack.
            height = Math.Max(height, TextRenderer.MeasureText(text, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak).Height + Font.Height);
            l.SetBounds(Pad, Y, width, height);
            if (color.HasValue) l.ForeColor = color.Value;
            Controls.Add(l);
            Y += height + 6;
            return l;
        }

        /// <summary>
        /// Puts the caption at Y and the box 18 pixels below it. Y is not advanced, so the caller
        /// must step past the caption, the box and a gap.
        /// </summary>
        protected TextBox AddField(string caption, int x, int w, bool multiline = false, int height = 23) {
            var l = new Label { Text = caption, AutoSize = true, Location = new Point(x, Y) };
            Controls.Add(l);
            var t = new TextBox {
                Multiline = multiline,
            };
            t.SetBounds(x, Y + 18, w, height);
            if (multiline) t.ScrollBars = ScrollBars.Vertical;
            Controls.Add(t);
            return t;
        }

        protected CheckBox AddCheck(string text, bool isChecked) {
            var cb = new CheckBox { Text = text, Checked = isChecked };
            int width = DialogWidth - Pad * 2;
            // 26 pixels are reserved for the check glyph, and the height never drops below Pad
            // (24).
            int h = Math.Max(Pad, TextRenderer.MeasureText(text, Font, new Size(width - 26, int.MaxValue), TextFormatFlags.WordBreak).Height + Font.Height);
            cb.SetBounds(Pad, Y, width, h);
            cb.TextAlign = ContentAlignment.TopLeft;
            cb.CheckAlign = ContentAlignment.TopLeft;
            Controls.Add(cb);
            Y += h + 8;
            return cb;
        }

        protected LinkLabel AddLink(string text, string url) {
            var link = new LinkLabel {
                Text = text,
                AutoSize = true,
                LinkColor = Color.FromArgb(37, 99, 235),
                Location = new Point(Pad, Y),
            };
            link.LinkClicked += (s, a) => {
                try { System.Diagnostics.Process.Start(url); } catch { }
            };
            Controls.Add(link);
            Y += Pad;
            return link;
        }

        /// <summary>
        /// Lays buttons out right to left on the current Y, and the first tuple becomes the
        /// rightmost, filled primary button. With the right edge at 496 and a minimum width of 96,
        /// a short first caption spans 400–496 and the next button ends at 390.
        /// </summary>
        protected void AddButtons(params Tuple<string, EventHandler>[] buttons) {
            int x = DialogWidth - Pad;
            for (int i = 0; i < buttons.Length; i++) {
                var b = new Button { Text = buttons[i].Item1 };
                // ширина по тексту + воздух с обеих сторон
                int w = Math.Max(96, TextRenderer.MeasureText(b.Text, Font).Width + 28);
                b.SetBounds(x - w, Y, w, 30);
                b.Click += buttons[i].Item2;
                if (i == 0) {
                    // основная кнопка диалога – заметной заливкой
                    b.BackColor = Color.FromArgb(37, 99, 235);
                    b.ForeColor = Color.White;
                    b.FlatStyle = FlatStyle.Flat;
                    b.FlatAppearance.BorderSize = 0;
                }
                Controls.Add(b);
                x -= w + 10;
            }
        }

        protected static Tuple<string, EventHandler> Btn(string text, EventHandler onClick) {
            return Tuple.Create(text, onClick);
        }

        /// <summary>Высота содержимого из Y: без лишнего хвоста снизу.</summary>
        protected void Finish() {
            // Adds 30 for the button row, which AddButtons placed at Y without advancing it, plus
            // the bottom padding.
            ClientSize = new Size(DialogWidth, Y + 30 + Pad);
        }

        /// <summary>
        /// Returns the trimmed text, or null when the box is empty or whitespace, so blank answers
        /// travel as null rather than as empty strings.
        /// </summary>
        protected static string Opt(TextBox t) {
            string s = t.Text.Trim();
            return s.Length > 0 ? s : null;
        }
    }
}
