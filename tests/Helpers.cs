/*
 * What the tests share: the server stand-in on a free port with the file it writes, and ways to
 * work the forms as a user would: fields, buttons, and the dialogs that open while a step runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OfficeTab.Tests {
    /// <summary>stubs/server on a free port; OFFICETAB_SERVER points at it while it runs.</summary>
    internal sealed class Server : IDisposable {
        public static readonly string Root = FindRoot();
        public readonly string Received = Path.GetTempFileName();
        public readonly string Url;
        private readonly Process _process;

        public Server(params string[] options) {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/officetab";
            _process = Process.Start(new ProcessStartInfo("python3",
                string.Join(" ", new[] { Path.Combine(Root, "stubs/server/server.py"), port.ToString(), Received }.Concat(options).Select(o => "\"" + o + "\"")))
                { UseShellExecute = false });
            Environment.SetEnvironmentVariable("OFFICETAB_SERVER", Url);
            Until(() => { try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; } });
        }

        /// <summary>The fields of each request of this kind that has arrived, once one has.</summary>
        public List<string> WaitFor(string kind, int count = 1) {
            List<string> lines = null;
            Until(() => (lines = File.ReadAllLines(Received).Where(l => l.StartsWith(kind + " ")).ToList()).Count >= count);
            return lines;
        }

        public void Dispose() {
            _process.Kill();
            _process.WaitForExit();
        }

        /// <summary>Waits up to ten seconds for the condition, keeping the forms running.</summary>
        public static void Until(Func<bool> condition) {
            for (int i = 0; i < 200 && !condition(); i++) {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(condition(), "waited in vain");
        }

        private static string FindRoot() {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/server/server.py"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    internal static class Ui {
        public static TextBox Field(Control form, int index) {
            return form.Controls.OfType<TextBox>().ElementAt(index);
        }

        public static T Find<T>(Control form, string text) where T : Control {
            return form.Controls.OfType<T>().Single(c => c.Text == text);
        }

        public static void Click(Control form, string caption) {
            Find<Button>(form, caption).PerformClick();
        }

        /// <summary>
        /// Runs step while every dialog that opens is handed to answer once; a message box is
        /// closed with result and its form noted in boxes.
        /// </summary>
        public static List<Form> Answering(DialogResult result, Action step, Action<Form> answer = null) {
            var seen = new HashSet<Form>();
            var boxes = new List<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 }) {
                timer.Tick += (s, e) => {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && seen.Add(f)).ToList()) {
                        if (f.GetType().Name == "MessageBoxForm") {
                            boxes.Add(f);
                            f.DialogResult = result;
                        } else if (answer != null) {
                            f.BeginInvoke(answer, f);
                        }
                    }
                };
                timer.Start();
                step();
            }
            return boxes;
        }
    }
}
