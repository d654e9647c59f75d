/*
 * Builds an update dialog from an Updater.Info that shows the offered version, optional release
 * notes, a status line and two buttons. Pressing the update button disables it and runs
 * Updater.DownloadAndInstall on a thread-pool thread. Download progress and the final result come
 * back to the UI thread through BeginInvoke. A null error closes the dialog; any other result
 * clears the status, re-enables the button and shows the error text.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace OfficeTab
{
    // Offers a newer version and downloads and starts its installer on request.
    internal sealed class UpdateForm : DialogBase
    {
        private readonly Updater.Info _info;
        private readonly Label _status;
        private Button _update;

        public UpdateForm(Updater.Info info) : base(Lang.T("UpdTitle"))
        {
            _info = info;

            AddTitle(Lang.T("UpdTitle"));
            AddText(string.Format(Lang.T("UpdIntro"), info.Version, AppInfo.Version), 52);
            if (!string.IsNullOrEmpty(info.Notes))
            {
                AddText(Lang.T("UpdNotes"), 18);
                AddText(info.Notes, 40, Color.FromArgb(64, 64, 64));
            }
            _status = AddText(" ", 18, Color.Gray);
            AddButtons(
                Btn(Lang.T("UpdNow"), delegate { Start(); }),
                Btn(Lang.T("UpdLater"), delegate { Close(); }));

            // AddButtons does not hand back the buttons it creates, so the update button is found
            // again by its caption; Start needs _update to be set here.
            foreach (Control c in Controls)
            {
                Button b = c as Button;
                if (b != null && b.Text == Lang.T("UpdNow")) _update = b;
            }
            Finish();
        }

        private void Start()
        {
            // Disabling the button first stops a second click from queuing a second download while
            // one is running.
            _update.Enabled = false;
            UseWaitCursor = true;
            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                string error = Updater.DownloadAndInstall(_info, delegate(int pct)
                {
                    try
                    {
                        // The callback runs on the worker thread, so label updates are marshalled
                        // to the UI thread; the empty catch drops updates that arrive after the
                        // form's handle is gone.
                        BeginInvoke((MethodInvoker)delegate
                        { _status.Text = string.Format(Lang.T("UpdDownloading"), pct); });
                    }
                    catch { }
                });

                try
                {
                    BeginInvoke((MethodInvoker)delegate
                    {
                        UseWaitCursor = false;
                        if (error == null)
                        {
                            Close();
                        }
                        else
                        {
                            _status.Text = " ";
                            _update.Enabled = true;
                            MessageBox.Show(this, Lang.T("UpdFailed") + "\n" + error, "Office Tab",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    });
                }
                catch { }
            });
        }
    }
}
