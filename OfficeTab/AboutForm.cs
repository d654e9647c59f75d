/*
 * Builds the About dialog entirely in code: absolutely positioned controls show a logo, the name
 * and version, a description and an author line, followed by two links and a single closing
 * button. All captions come from Lang.T.
 */
namespace OfficeTab {
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Окно «О программе»: версия, авторство, сайт и контакт.
    /// </summary>
    internal sealed class AboutForm : Form {
        public AboutForm(Icon appIcon) {
            // The caption is reused as the window title, so trailing ellipsis characters and dots
            // are stripped: "About…" becomes "About".
            Text = Lang.T("About").TrimEnd('…', '.');
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            // All bounds below are pixels at 96 DPI. Dpi scaling with these dimensions rescales
            // them on screens with a different DPI.
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new SizeF(96f, 96f);
            Font = new Font("Segoe UI", 9f);
            BackColor = Color.White;
            ClientSize = new Size(420, 268);
            if (appIcon != null) Icon = appIcon;

            var logo = new PictureBox {
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = AppIcon.LoadLogo(),
            };
            logo.SetBounds(24, 24, 64, 64);
            Controls.Add(logo);

            var name = new Label {
                Text = "Office Tab",
                Font = new Font("Segoe UI Semibold", 16f),
                AutoSize = true,
                Location = new Point(104, 22),
            };
            Controls.Add(name);

            var version = new Label {
                Text = Lang.T("Version") + " " + AppInfo.Version,
                ForeColor = Color.FromArgb(96, 96, 96),
                AutoSize = true,
                Location = new Point(106, 58),
            };
            Controls.Add(version);

            var desc = new Label {
                Text = Lang.T("AboutDesc"),
            };
            // The box is a fixed 372×48 with AutoSize off, so the description wraps inside it and
            // any text needing more height is cut off.
            desc.SetBounds(24, 104, 372, 48);
            Controls.Add(desc);

            var author = new Label {
                Text = "© 2026 Sample Studio",
                Font = new Font("Segoe UI Semibold", 9f),
                AutoSize = true,
                Location = new Point(24, 160),
            };
            Controls.Add(author);

            AddLink(Lang.T("Website") + ": ", "vendor.example", "https://vendor.example", 182);
            AddLink(Lang.T("Contact") + ": ", "info@vendor.example", "mailto:info@vendor.example", 202);

            var close = new Button {
                Text = Lang.T("Close"),
                DialogResult = DialogResult.OK,
            };
            close.SetBounds(316, 226, 80, 28);
            Controls.Add(close);
            // Enter and Esc both go to the same button, so either key closes the dialog with
            // DialogResult.OK.
            AcceptButton = close;
            CancelButton = close;
        }

        /// <summary>
        /// Only the text after the caption is clickable, because LinkArea starts at caption.Length
        /// and spans text.Length. A 9-character caption with a 14-character text makes characters 9
        /// through 22 the link.
        /// </summary>
        private void AddLink(string caption, string text, string target, int y) {
            var link = new LinkLabel {
                Text = caption + text,
                LinkArea = new LinkArea(caption.Length, text.Length),
                LinkColor = Color.FromArgb(37, 99, 235),
                AutoSize = true,
                Location = new Point(24, y),
            };
            link.LinkClicked += (s, a) => {
                // Process.Start passes the http or mailto target to the shell's default handler. A
                // launch failure is caught and ignored, so a click never throws from the dialog.
                try { Process.Start(target); } catch { }
            };
            Controls.Add(link);
        }
    }
}
