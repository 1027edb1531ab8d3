/*
 * Loads the tray icons from embedded manifest resources by name.
 */
using System.Drawing;

namespace MobileScan.Properties
{
    /// <summary>
    /// The tray icons, embedded from the Resources folder.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Each read of the property loads the icon again; nothing is cached.
        /// </summary>
        public static Icon Icon => LoadIcon("icon.ico");

        public static Icon Icon_error => LoadIcon("icon_error.ico");

        private static Icon LoadIcon(string name)
        {
            // The resource name is MobileScan.Resources followed by the file name, so a renamed
            // file is no longer found.
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("MobileScan.Resources." + name))
            {
                return new Icon(stream);
            }
        }
    }
}
