/*
 * The bar in its modes, through AppBar, ExcelDock and NativeMethods, on the Windows stand-in with a
 * copy of the example layout.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace OfficeTab.Tests {
    public class BarTests {
        private readonly string _layout = Path.GetTempFileName();

        public BarTests() {
            File.Copy(Path.Combine(Server.Root, "stubs/windows.txt"), _layout, true);
            Environment.SetEnvironmentVariable("OFFICETAB_WINDOWS", _layout);
        }

        private static RECT Rect(int handle) {
            RECT r;
            NativeMethods.GetWindowRect(new IntPtr(handle), out r);
            return r;
        }

        [Fact]
        public void UnderTheRibbonTheBarTakesExcelsStripOnceAndUndockRestoresTheHost() {
            using (var bar = new BarForm()) {
                bar.Apply(BarMode.UnderRibbon, true);
                Assert.Equal(new Rectangle(40, 190, 1200, BarForm.BarHeight), bar.Bounds);
                Assert.Equal(ExcelDock.EnsureGap(new IntPtr(0x10000), BarForm.BarHeight), bar.Bounds);
                Assert.Equal(190 + BarForm.BarHeight, Rect(0x10003).Top);
                Assert.Equal(190 + BarForm.BarHeight, Rect(0x10004).Top);
                Assert.Equal(214 + BarForm.BarHeight, Rect(0x10005).Top);
                Assert.Equal(816, Rect(0x10005).Bottom);
                bar.Undock();
                Assert.Equal(190, Rect(0x10003).Top);
            }
        }

        [Fact]
        public void UnderTheRibbonTheBarFollowsWordAndHidesOverBackstage() {
            string word = File.ReadAllText(_layout).Replace("vf Book1", "v  Book1").Replace("v  Document1", "vf Document1");
            File.WriteAllText(_layout, word);
            using (var bar = new BarForm()) {
                bar.Apply(BarMode.UnderRibbon, true);
                Assert.Equal(new Rectangle(200, 250, 900, BarForm.BarHeight), bar.Bounds);
                Assert.Equal(250 + BarForm.BarHeight, Rect(0x20002).Top);
                File.WriteAllText(_layout, word.Replace("FullpageUIHost   200 100 1100 900 -", "FullpageUIHost   200 100 1100 900 v"));
                Server.Until(() => !bar.Visible);
                bar.Undock();
            }
        }

        [Fact]
        public void DockedAtTheTopASecondBarGoesBelowTheFirst() {
            using (var first = new BarForm())
            using (var second = new BarForm()) {
                first.Apply(BarMode.DockedTop, true);
                second.Apply(BarMode.DockedTop, true);
                Assert.Equal(new Rectangle(0, BarForm.BarHeight, Screen.PrimaryScreen.Bounds.Width, BarForm.BarHeight), second.Bounds);
                first.Undock();
                second.Undock();
            }
        }
    }
}
