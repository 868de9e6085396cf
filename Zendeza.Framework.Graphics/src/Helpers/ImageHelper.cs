using System;
using System.Windows.Media.Imaging;

namespace Zendeza.Framework.Graphics.Helpers
{
    /// <summary>
    /// Loads the images that an assembly carries as WPF resources under one folder.
    /// </summary>
    public class ImageHelper
    {
        private readonly string uriPrefix;

        public ImageHelper(string assemblyName, string folder)
        {
            uriPrefix = "pack://application:,,,/" + assemblyName + ";component/" + folder.Trim('/') + "/";
        }

        /// <summary>
        /// The image of the folder with that file name.
        /// </summary>
        public BitmapImage GetImage(string fileName)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(uriPrefix + fileName, UriKind.Absolute);
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
