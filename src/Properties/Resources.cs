using System.Drawing;
using System.IO;

namespace DalroTix.Properties
{
    /// <summary>
    /// The add-in's resources, embedded from Resources/: the ribbon XML and the toolbar bitmaps.
    /// </summary>
    internal class Resources
    {
        internal static string RibbonXml
        {
            get
            {
                using (StreamReader reader = new StreamReader(Open("RibbonXml.xml")))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        internal static Bitmap mail_send_48x48
        {
            get { return GetBitmap("mail_send_48x48"); }
        }

        internal static Bitmap tools_48x48
        {
            get { return GetBitmap("tools_48x48"); }
        }

        internal static Bitmap upload_48x48
        {
            get { return GetBitmap("upload_48x48"); }
        }

        /// <summary>
        /// The bitmap of that key, or null where there is none.
        /// </summary>
        internal static Bitmap GetBitmap(string key)
        {
            Stream stream = Open(key + ".png");
            return stream == null ? null : new Bitmap(stream);
        }

        private static Stream Open(string name)
        {
            return typeof(Resources).Assembly.GetManifestResourceStream("DalroTix.Resources." + name);
        }
    }
}
