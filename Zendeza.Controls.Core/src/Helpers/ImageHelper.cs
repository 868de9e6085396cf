/*
 * Turns a System.Drawing.Bitmap into a WPF BitmapImage by encoding it as PNG into a memory stream
 * and decoding that stream; any other object, or a failure while encoding or decoding, yields
 * null.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zendeza.Controls.Core.Helpers
{
    public static class ImageHelper
    {
        public static BitmapImage GetGlyph(this object objImg)
        {
            if(objImg is System.Drawing.Bitmap)
            {
                try
                {
                    MemoryStream memory = new MemoryStream();
                    (objImg as System.Drawing.Bitmap).Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                    BitmapImage img = new BitmapImage();
                    img.BeginInit();
                    // Save leaves the stream positioned at its end, so it is rewound before the
                    // image reads from it.
                    memory.Seek(0, SeekOrigin.Begin);
                    img.StreamSource = memory;
                    img.EndInit();
                    return img;
                }
                catch
                {
                    return null;
                }                
            }
            else
            {
                return null;
            }            
        }
    }
}
