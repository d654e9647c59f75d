// Stand-in for the real installer that an update downloads: it installs nothing and only appends
// the time and the arguments it was started with to setup-ran.txt in the temporary folder.
using System;
using System.IO;

static class Setup {
    static void Main(string[] args) {
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "setup-ran.txt"),
            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " setup ran with: " + string.Join(" ", args) + Environment.NewLine);
    }
}
