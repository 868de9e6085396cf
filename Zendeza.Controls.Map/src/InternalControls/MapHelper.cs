/*
 * Gathers the image helpers that the scalp map controls use. It builds a flat grey placeholder
 * brush and turns electrode angles into 2D map positions and 3D unit-sphere positions through the
 * Electrode extension methods. It also tests whether a new montage line matches the previous one
 * and loads an image brush from a URI. The methods share no state, so they can be called in any
 * order.
 */
using Zendeza.Controls.Map.Helpers;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brushes = System.Windows.Media.Brushes;
using System.Windows;

namespace Zendeza.Controls.Map.InternalControls
{
    internal class MapHelper
    {
        /// <summary>
        /// Create an empty gray map image
        /// </summary>
        /// <returns>Return a frozen <see cref="ImageBrush" /></returns>
        public ImageBrush CreateEmptyMapImage()
        {
            // Indexed1 stores one bit per pixel, so each 128-pixel row takes a stride of 16 bytes;
            // the zeroed buffer points every pixel at palette entry 0, which is grey.
            var width = 128;
            var height = 128;
            var stride = width / 8;
            var pixels = new byte[height * stride];

            BitmapPalette myPalette = new BitmapPalette(new List<System.Windows.Media.Color> { Colors.Gray });
            ImageBrush myBrush = new ImageBrush(BitmapSource.Create(width, height, 96d, 96d, PixelFormats.Indexed1, myPalette, pixels, stride));

            // Freezing makes the brush read-only, so one instance can be shared, also across
            // threads.
            myBrush.Freeze();
            return myBrush;
        }

        /// <summary>
        /// Calculate the electrodes 2D coordinates
        /// </summary>
        /// <param name="electrodes">List of electrodes</param>
        /// <returns>Return the calculated coordinates</returns>
        public Tuple<float[], float[]> CalculateElectrodesCoordinates2D(List<Electrode> electrodes)
        {
            // The returned arrays run parallel to the electrode list: index i of x and of y
            // belongs to electrodes[i].
            float[] x = new float[electrodes.Count];
            float[] y = new float[electrodes.Count];

            for (var i = 0; i < electrodes.Count; i++)
            {
                // Radius 100 places the points in a 200 by 200 area centred on (100, 100); the
                // third value, the sphere height, is dropped.
                var coordinates = electrodes[i].ToCartesianCoordinates(100);
                x[i] = (float)coordinates.Item1;
                y[i] = (float)coordinates.Item2;
            }

            return new Tuple<float[], float[]>(x, y);
        }

        /// <summary>
        /// Calculate the electrodes 3D coordinates
        /// </summary>
        /// <param name="electrodes">List of electrodes</param>
        /// <returns>Return the calculated coordinates</returns>
        public Tuple<float[], float[], float[]> CalculateElectrodesCoordinates3D(List<Electrode> electrodes)
        {
            float[] x = new float[electrodes.Count];
            float[] y = new float[electrodes.Count];
            float[] z = new float[electrodes.Count];

            for (var i = 0; i < electrodes.Count; i++)
            {
                // These are unit-sphere positions, so each x, y and z lies between -1 and 1.
                var coordinates = electrodes[i].To3DCoordinates();
                x[i] = (float)coordinates.Item1;
                y[i] = (float)coordinates.Item2;
                z[i] = (float)coordinates.Item3;
            }

            return new Tuple<float[], float[], float[]>(x, y, z);
        }

        /// <summary>
        /// Compare two montage lines and test if they are the same
        /// </summary>
        /// <param name="oldElectrodes">Montage line reference electrodes</param>
        /// <param name="newElectrodes">Montage line test electrodes</param>
        /// <returns>True if they are equal</returns>
        public bool AreMontageLinesTheSame(List<Electrode> oldElectrodes, List<Electrode> newElectrodes)
        {
            /// There is a new montage line to process
            if (oldElectrodes == null)
            {
                // A missing previous line always counts as different; a null new list instead
                // throws at Count below.
                return false;
            }

            // Lines with fewer than four electrodes always count as changed, even when identical,
            // so they are reprocessed every time.
            if (newElectrodes.Count < 4 || newElectrodes.Count != oldElectrodes.Count)
            {
                return false;
            }

            /// Comparing the new line with the old one to see is they are the same or not
            for (var i = 0; i < oldElectrodes.Count; i++)
            {
                // Compare the 3 informations if they are not the same we need to process the hole map
                bool isSameLabel = oldElectrodes[i].NotInvertingInputLabel == newElectrodes[i].NotInvertingInputLabel;
                // Latitude and longitude must match exactly and index by index, so the same
                // electrodes in another order count as different.
                bool isSameLat = oldElectrodes[i].MapLatitude == newElectrodes[i].MapLatitude;
                bool isSameLong = oldElectrodes[i].MapLongitude == newElectrodes[i].MapLongitude;

                if (!(isSameLabel & isSameLat & isSameLong))
                    return false;
            }
            return true;
        }

        public System.Windows.Media.ImageBrush LoadImageBrush(Uri UriToLoad)
        {
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = UriToLoad;
            bitmapImage.EndInit();

            // Unlike the brush from CreateEmptyMapImage, this brush is returned unfrozen.
            return new System.Windows.Media.ImageBrush { ImageSource = bitmapImage };
        }
    }
}
