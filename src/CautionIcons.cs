/*
 * Turns an icon number into a caution icon for either Windows Forms or WPF. The number indexes a
 * list of icon file paths deserialized from CautionIcons.xml, which is read again on every lookup.
 * Numbers past the list's end fall back to the default icon path, and so does any failure while
 * reading the list or the icon file. makeImageSource builds on makeDrawingIcon by re-encoding the
 * icon into a 16-pixel-wide WPF bitmap.
 */
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Text;


using log4net;
using System;

namespace MicroTwit
{
    /// <summary>
    /// One entry of the XML icon list; lookups use the entry's position in the list, not its id
    /// field.
    /// </summary>
    [XmlRoot("CautionIconLists")]
    public class CautionIconList
    {
        public int id;
        public string filename;
    }

    class CautionIcons
    {
        const string DEFAULT_ICON_NAME = @"icons\caution.ico";
        ILog log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        const string ICON_LIST_FILE = "CautionIcons.xml";
        const int PIXEL_WIDTH = 16;

        internal System.Drawing.Icon makeDrawingIcon(int id)
        {
            try
            {
                return new System.Drawing.Icon(getCautionIconName(id));
            }
            catch(Exception ex)
            {
                log4net.Warn(ex.Message);
                return new System.Drawing.Icon(getCautionIconName());
            }
        }

        internal System.Windows.Media.ImageSource makeImageSource(int id)
        {
            var icon = makeDrawingIcon(id);
            MemoryStream ms = new MemoryStream();
            // Save leaves the stream at its end, so it is rewound before the bitmap reads from it.
            icon.Save(ms);
            icon.Dispose();
            ms.Position = 0;

            var bi = new System.Windows.Media.Imaging.BitmapImage();
            bi.BeginInit();
            bi.DecodePixelWidth = PIXEL_WIDTH;
            bi.StreamSource = ms;
            bi.EndInit();
            return bi;
        }

        private string getCautionIconName(int id)
        {
            List<CautionIconList> list = xmlToList();
            if (list.Count > id)
            {
                return list[id].filename;
            }
            return DEFAULT_ICON_NAME;
        }

        private string getCautionIconName()
        {
            return DEFAULT_ICON_NAME;
        }

        internal List<CautionIconList> xmlToList()
        {
            List<CautionIconList> temp = new List<CautionIconList>();
            var xs = new XmlSerializer(typeof(List<CautionIconList>));
            // The relative file name resolves against the process's current directory.
            using (var sr = new StreamReader(ICON_LIST_FILE, new UTF8Encoding(false)))
            {
                temp = (List<CautionIconList>)xs.Deserialize(sr);
                sr.Close();
            }
            return temp;
        }
    }
}
