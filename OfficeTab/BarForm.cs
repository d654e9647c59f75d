/*
 * The tab bar: one thin borderless top-most window with no content. Apply puts it where a mode
 * wants it: across the top of the primary screen as a shell app bar (DockedTop), in a strip that
 * ExcelDock makes under the ribbon of the Office window in front, followed by a timer
 * (UnderRibbon), or as a small window the user can move (Floating). Undock undoes what a mode
 * changed: the app bar is removed and every host the bar used is laid out again.
 */
namespace OfficeTab {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal sealed class BarForm : Form {
        public const int BarHeight = 28;
        private const int WmWindowPosChanged = 0x0047;
        private const int AbnPosChanged = 0x1;

        private readonly Timer _follow = new Timer { Interval = 250 };
        private readonly HashSet<IntPtr> _hosts = new HashSet<IntPtr>();
        private AppBar _appBar;
        private IntPtr _host;

        public BarForm() {
            Text = "Office Tab";
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.FromArgb(37, 99, 235);
            _follow.Tick += (s, e) => Follow();
        }

        protected override bool ShowWithoutActivation { get { return true; } }

        public void Apply(BarMode mode, bool visible) {
            Undock();
            if (!visible) return;
            FormBorderStyle = mode == BarMode.Floating ? FormBorderStyle.FixedToolWindow : FormBorderStyle.None;
            if (mode == BarMode.UnderRibbon) {
                _follow.Start();
                Follow();
                return;
            }
            if (mode == BarMode.Floating) {
                Location = new Point(100, 100);
                ClientSize = new Size(480, BarHeight);
            }
            Show();
            if (mode == BarMode.DockedTop) {
                _appBar = new AppBar(this, BarHeight);
                _appBar.Register();
            }
        }

        public void Undock() {
            _follow.Stop();
            if (_appBar != null) {
                _appBar.Dispose();
                _appBar = null;
            }
            foreach (IntPtr host in _hosts) ExcelDock.Restore(host);
            _hosts.Clear();
            _host = IntPtr.Zero;
            Hide();
        }

        /// <summary>
        /// Puts the bar in the strip under the ribbon of the Office window in front, or hides it
        /// when another window is in front, a Backstage view is open or the strip can't be made.
        /// </summary>
        private void Follow() {
            IntPtr front = NativeMethods.GetForegroundWindow();
            if (front == Handle) return;
            Rectangle strip = ExcelDock.IsHostFrame(front) && !ExcelDock.IsBackstageOpen(front)
                ? ExcelDock.EnsureGap(front, BarHeight) : Rectangle.Empty;
            IntPtr host = strip.IsEmpty ? IntPtr.Zero : front;
            if (_host != IntPtr.Zero && _host != host) ExcelDock.Restore(_host);
            _host = host;
            if (host == IntPtr.Zero) {
                Hide();
                return;
            }
            _hosts.Add(host);
            Bounds = strip;
            Show();
        }

        protected override void WndProc(ref Message m) {
            if (_appBar != null && m.Msg == _appBar.CallbackMessage && m.WParam.ToInt32() == AbnPosChanged) _appBar.SetPosition();
            if (_appBar != null && m.Msg == WmWindowPosChanged) _appBar.NotifyWindowPosChanged();
            base.WndProc(ref m);
        }
    }
}
