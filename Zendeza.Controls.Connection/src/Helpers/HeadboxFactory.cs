/*
 * Builds a fixed catalogue of six headbox entries, each pairing a display name and description
 * with its EEG and bipolar channel limits and a picture read from resources compiled into this
 * assembly. The factory holds no state beyond the URI prefix, and each call to CreateHeadboxList
 * constructs a fresh list with fresh BitmapImage objects, so callers never share entries or
 * images.
 */
using Zendeza.Controls.Connection.Objects;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Zendeza.Controls.Connection.Helpers
{
    internal class HeadboxFactory
    {
        /// <summary>
        /// Absolute pack URI pointing into this assembly's compiled resources; image file names are
        /// joined to it by plain concatenation, so it has to keep its trailing slash.
        /// </summary>
        readonly string imageUriPrefix = "pack://application:,,,/Zendeza.Controls.Connection;component/Images/Headboxes/";

        public List<Headbox> CreateHeadboxList()
        {            
            // The returned list keeps the order written here, and the first four entries carry an
            // empty Description rather than null.
            return new List<Headbox>
            {
                new Headbox
                {
                    Name = "Morpheus",
                    Description = "",
                    MaxEegChannels = 32,
                    MaxBipolarChannels = 8,
                    Image = new BitmapImage(new Uri(imageUriPrefix + "morpheus.png", UriKind.Absolute))
                },
                new Headbox
                {
                    Name = "SD PLUS",
                    Description = "",
                    MaxEegChannels = 32,
                    MaxBipolarChannels = 8,
                    Image = new BitmapImage(new Uri(imageUriPrefix + "sd_plus.png", UriKind.Absolute))
                },
                new Headbox
                {
                    Name = "SD LTM 32 EXPRESS",
                    Description = "",
                    MaxEegChannels = 32,
                    MaxBipolarChannels = 8,
                    Image = new BitmapImage(new Uri(imageUriPrefix + "morpheus.png", UriKind.Absolute))
                },
                new Headbox
                {
                    Name = "SD LTM 64 EXPRESS",
                    Description = "",
                    MaxEegChannels = 64,
                    MaxBipolarChannels = 6,
                    Image = new BitmapImage(new Uri(imageUriPrefix + "jb_ltm64_express.png", UriKind.Absolute))
                },
                new Headbox
                {
                    Name = "JB LTM DSUB",
                    Description = "JackBox con Doppio Connettore D-Sub 37 Pin e Ingressi Touch Proof addizionali per Terra, Referenza e 4 Ingressi Bipolari per Sistemi della serie SD LTM EXPRESS",
                    MaxEegChannels = 64,
                    MaxBipolarChannels = 4,
                    Image = new BitmapImage(new Uri(imageUriPrefix + "Jackboxes/jb_ltm_dsub.png", UriKind.Absolute))
                },
                new Headbox
                {
                    Name = "JB LTM TOPHAT",
                    Description = "JackBox con Ingressi Touch Proof per tutti i Canali, inclusi 8 Bipolari, Referenza Comune e Terra e Doppio Connettore D-Sub 37 Pin",
                    MaxEegChannels = 64,
                    MaxBipolarChannels = 8,
                    Image = new BitmapImage(new Uri(imageUriPrefix + "jb_ltm_tophat.png", UriKind.Absolute))
                }
            };
        }
    }
}
