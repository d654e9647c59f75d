/*
 * Loads the app icon and logo from resources embedded in the assembly, returning null instead of
 * throwing when a resource is missing or unreadable.
 */
using System.Drawing;
using System.IO;

namespace OfficeTab
{
    /// <summary>
    /// Iconița și logo-ul Office Tab, încărcate din resursele încorporate.
    /// </summary>
    internal static class AppIcon
    {
        public static Icon Load(int size)
        {
            try
            {
                using (Stream s = typeof(AppIcon).Assembly.GetManifestResourceStream("OfficeTab.ico"))
                {
                    // Load(16) asks for a 16×16 image; the Icon constructor picks the frame in the
                    // .ico closest to that size.
                    if (s != null) return new Icon(s, size, size);
                }
            }
            catch { }
            // Reached when the resource is missing or loading fails; callers must handle null.
            return null;
        }

        public static Image LoadLogo()
        {
            try
            {
                using (Stream s = typeof(AppIcon).Assembly.GetManifestResourceStream("OfficeTab.png"))
                {
                    // A Bitmap needs its stream for as long as it lives, so a copy is returned
                    // that is free of the stream disposed here.
                    if (s != null) using (var logo = new Bitmap(s)) return new Bitmap(logo);
                }
            }
            catch { }
            return null;
        }
    }
}
