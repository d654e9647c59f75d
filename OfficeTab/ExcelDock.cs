/*
 * Finds the host's visible direct children by window class, works out where the tab strip belongs,
 * and moves the content windows down with asynchronous SetWindowPos calls. ClientRectOf turns
 * every child rectangle into the host's client coordinates before any comparison. ShiftIfNeeded
 * checks each child against its expected original top, so calling EnsureGap again on an already
 * shifted host returns the same strip without moving anything twice. Nothing here moves a child
 * back directly; Restore leaves that to the host's own layout pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace OfficeTab
{
    // Makes room for the tab strip inside an Office host window.
    //
    // EnsureGap moves the host's child windows below the ribbon down by a gap
    // and returns the freed strip in screen coordinates; Restore posts a
    // WM_SIZE so the host lays its children out again.
    public static class ExcelDock
    {
        /// <summary>
        /// Class names are compared with ordinal string equality, so a match must be exact,
        /// including case.
        /// </summary>
        private const string NameBoxClass = "EXCEL;";           // the name box
        private const string FormulaBarClass = "EXCEL<";        // the formula bar beside it
        private const string DeskClass = "XLDESK";              // the workbook client area
        private const string BandClass = "EXCEL2";              // the ribbon bands
        private const string ExcelFrame = "XLMAIN";             // Excel's main window
        private const string WordFrame = "OpusApp";             // Word's main window
        private const string PowerPointFrame = "PPTFrameClass";
        private const string WordContentClass = "_WwF";         // the document view
        private const string PowerPointContentClass = "MDIClient"; // the slide area
        private const string DockClass = "MsoCommandBarDock";   // Office's top-dock container
        private const string BackstageClass = "FullpageUIHost"; // the File (Backstage) view

        private const uint WmSize = 0x0005;
        private const int SizeRestored = 0;
        private const int SizeMaximized = 2;

        /// <summary>
        /// SwpAsyncWindowPos posts the move to the thread that owns the child, so the caller does
        /// not block on that thread.
        /// </summary>
        private const uint SwpNoZOrder = 0x0004;
        private const uint SwpNoActivate = 0x0010;
        private const uint SwpAsyncWindowPos = 0x4000;

        // True for Excel's main window.
        public static bool IsExcelFrame(IntPtr hWnd)
        {
            return hWnd != IntPtr.Zero && NativeMethods.GetClassNameOf(hWnd) == ExcelFrame;
        }

        // True for the main window of Excel, Word or PowerPoint.
        public static bool IsHostFrame(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero) return false;
            string cls = NativeMethods.GetClassNameOf(hWnd);
            return cls == ExcelFrame || cls == WordFrame || cls == PowerPointFrame;
        }

        // True while a visible Backstage (File) view is a direct child of the window.
        public static bool IsBackstageOpen(IntPtr host)
        {
            // Only direct children are walked, from GW_CHILD along GW_HWNDNEXT, so a Backstage
            // window nested deeper is not found.
            for (IntPtr h = NativeMethods.GetWindow(host, NativeMethods.GW_CHILD);
                 h != IntPtr.Zero; h = NativeMethods.GetWindow(h, NativeMethods.GW_HWNDNEXT))
            {
                if (NativeMethods.IsWindowVisible(h)
                    && NativeMethods.GetClassNameOf(h) == BackstageClass)
                    return true;
            }
            return false;
        }

        // Move this host's content down by gap and return the free strip
        // in screen coordinates - Empty when the host is not recognised or
        // its layout does not match.
        public static Rectangle EnsureGap(IntPtr host, int gap)
        {
            string cls = NativeMethods.GetClassNameOf(host);
            if (cls == ExcelFrame) return EnsureGapExcel(host, gap);
            if (cls == WordFrame) return EnsureGapSimple(host, gap, WordContentClass);
            if (cls == PowerPointFrame) return EnsureGapSimple(host, gap, PowerPointContentClass);
            return Rectangle.Empty;
        }

        // Word and PowerPoint: the content window is moved down from the
        // bottom of the topmost dock container.
        private static Rectangle EnsureGapSimple(IntPtr host, int gap, string contentClass)
        {
            // dockBottom stays -1 when no dock is found, and rootTop starts at int.MaxValue so the
            // first visible dock always sets it.
            IntPtr content = IntPtr.Zero;
            int dockBottom = -1;
            int rootTop = int.MaxValue;
            for (IntPtr h = NativeMethods.GetWindow(host, NativeMethods.GW_CHILD);
                 h != IntPtr.Zero; h = NativeMethods.GetWindow(h, NativeMethods.GW_HWNDNEXT))
            {
                if (!NativeMethods.IsWindowVisible(h)) continue;
                string cls = NativeMethods.GetClassNameOf(h);
                // If several visible windows have the content class, the last one in enumeration
                // order is used.
                if (cls == contentClass) content = h;
                else if (cls == DockClass)
                {
                    RECT r = ClientRectOf(host, h);
                    // Keeps the bottom of the topmost dock: docks with tops 0 and 120 and bottoms
                    // 90 and 150 give dockBottom 90.
                    if (r.Top < rootTop) { rootTop = r.Top; dockBottom = r.Bottom; }
                }
            }
            if (content == IntPtr.Zero || dockBottom < 0) return Rectangle.Empty;
            // The content is expected to start exactly at dockBottom; shrinking keeps its bottom
            // edge where it was.
            if (!ShiftIfNeeded(host, content, dockBottom, gap, true)) return Rectangle.Empty;

            RECT client; NativeMethods.GetClientRect(host, out client);
            POINT p = new POINT { X = 0, Y = dockBottom };
            NativeMethods.ClientToScreen(host, ref p);
            // The client rectangle starts at 0, so Right is the full client width. With dockBottom
            // 90, gap 24 and the client origin at screen (100,200), the result is (100,290) with
            // height 24.
            return new Rectangle(p.X, p.Y, client.Right, gap);
        }

        private static Rectangle EnsureGapExcel(IntPtr xl, int gap)
        {
            IntPtr nameBox = IntPtr.Zero, formulaBar = IntPtr.Zero, desk = IntPtr.Zero;
            var bands = new List<RECT>();
            for (IntPtr h = NativeMethods.GetWindow(xl, NativeMethods.GW_CHILD);
                h != IntPtr.Zero; h = NativeMethods.GetWindow(h, NativeMethods.GW_HWNDNEXT))
            {
                if (!NativeMethods.IsWindowVisible(h)) continue;
                string cls = NativeMethods.GetClassNameOf(h);
                if (cls == NameBoxClass) nameBox = h;
                else if (cls == FormulaBarClass) formulaBar = h;
                else if (cls == DeskClass) desk = h;
                else if (cls == BandClass) bands.Add(ClientRectOf(xl, h));
            }
            // The workbook area is required; the name box and formula bar are optional.
            if (desk == IntPtr.Zero) return Rectangle.Empty;

            RECT deskRect = ClientRectOf(xl, desk);
            // rootTop becomes the highest top among the desk, name box and formula bar. offset
            // becomes the taller of the two bars: tops 100 with bottoms 122 and 124 give offset
            // 24.
            int rootTop = deskRect.Top;
            int offset = 0;
            foreach (IntPtr h in new IntPtr[] { nameBox, formulaBar })
            {
                if (h == IntPtr.Zero) continue;
                RECT r = ClientRectOf(xl, h);
                rootTop = Math.Min(rootTop, r.Top);
                offset = Math.Max(offset, r.Bottom - r.Top);
            }

            // The strip goes below the lowest band that ends above the name
            // box, formula bar and workbook area.
            int top = 0;
            // If no band ends at or above rootTop, top stays 0 and the strip sits at the top of
            // the client area.
            foreach (RECT r in bands)
                if (r.Bottom <= rootTop && r.Bottom > top) top = r.Bottom;

            // The bars are expected to start at top and are only moved, keeping their height.
            foreach (IntPtr h in new IntPtr[] { nameBox, formulaBar })
            {
                if (h != IntPtr.Zero && !ShiftIfNeeded(xl, h, top, gap, false))
                    return Rectangle.Empty;
            }
            // The desk is expected at top + offset. With top 90, offset 24 and gap 20, it goes
            // from 114 to 134 and its height shrinks by 20.
            if (!ShiftIfNeeded(xl, desk, top + offset, gap, true))
                return Rectangle.Empty;

            RECT client; NativeMethods.GetClientRect(xl, out client);
            POINT p = new POINT { X = 0, Y = top };
            NativeMethods.ClientToScreen(xl, ref p);
            return new Rectangle(p.X, p.Y, client.Right, gap);
        }

        // Put this host back the way Office laid it out by posting a WM_SIZE
        // with its current client size, which makes it lay out its children again.
        public static void Restore(IntPtr host)
        {
            // Windows that are closed or minimised are left alone.
            if (host == IntPtr.Zero || !NativeMethods.IsWindow(host) || NativeMethods.IsIconic(host)) return;
            RECT r;
            if (!NativeMethods.GetClientRect(host, out r)) return;
            IntPtr cmd = NativeMethods.IsZoomed(host) ? new IntPtr(SizeMaximized)
                                                    : new IntPtr(SizeRestored);
            // The height goes into the high word and the width into the low word. A client size of
            // 1200x800 gives (800 << 16) | 1200.
            IntPtr lp = new IntPtr((r.Bottom << 16) | (r.Right & 0xFFFF)); // height high, width low

            // PostMessage returns before the host has laid anything out.
            NativeMethods.PostMessage(host, WmSize, cmd, lp);
        }

        // ---- internal ----------------------------------------------------

        // Move a child by gap only if it still sits at its original spot: that
        // makes the call idempotent, and backs off if Office rearranged the
        // window. shrink trims the height by gap; otherwise the window is only
        // moved.
        private static bool ShiftIfNeeded(IntPtr host, IntPtr h, int originalTop, int gap, bool shrink)
        {
            RECT r = ClientRectOf(host, h);
            // With originalTop 90 and gap 20, a top of 110 returns true without moving, a top of
            // 90 moves the window to 110, and any other top returns false.
            if (r.Top == originalTop + gap) return true;
            if (r.Top != originalTop) return false;

            int height = r.Bottom - r.Top;
            // The clamp keeps the height from going negative when the window is shorter than the
            // gap.
            if (shrink) height = Math.Max(0, height - gap);
            NativeMethods.SetWindowPos(h, IntPtr.Zero, r.Left, originalTop + gap,
                r.Right - r.Left, height,
                SwpNoZOrder | SwpNoActivate | SwpAsyncWindowPos);
            return true;
        }

        /// <summary>
        /// Converts the child's screen rectangle into the parent's client coordinates by converting
        /// its top-left and bottom-right corners separately.
        /// </summary>
        private static RECT ClientRectOf(IntPtr parent, IntPtr child)
        {
            RECT r;
            NativeMethods.GetWindowRect(child, out r);
            POINT tl = new POINT { X = r.Left, Y = r.Top };
            POINT br = new POINT { X = r.Right, Y = r.Bottom };
            NativeMethods.ScreenToClient(parent, ref tl);
            NativeMethods.ScreenToClient(parent, ref br);
            return new RECT { Left = tl.X, Top = tl.Y, Right = br.X, Bottom = br.Y };
        }
    }
}
