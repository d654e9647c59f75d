/*
 * Product constants; as const values they are compiled into each caller, so changing one requires
 * a rebuild.
 */
namespace OfficeTab
{
    internal static class AppInfo
    {
        public const string Version = "1.0.1";
        public const string Product = "Office Tab";
        public const string Company = "Brightleaf Labs";
        public const string Website = "https://brightleaf.example";
        public const string Email = "info@brightleaf.example";
    }
}
