/*
 * Plain data holder for one jackbox entry: name, description, maximum EEG and bipolar channels,
 * and a display image.
 */
using System.Windows.Media.Imaging;

namespace Zendeza.Controls.Connection.Objects
{
    internal class Jackbox
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int MaxEegChannels { get; set; }
        public int MaxBipolarChannels { get; set; }
        public BitmapSource Image { get; set; }
    }
}
