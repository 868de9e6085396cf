/*
 * Supplies the fixed catalogue of four jackboxes offered for selection, each with a name,
 * description, EEG and bipolar channel limits and a resource image. The class is static and keeps
 * only the URI prefix; CreateJackboxList builds a new list with new images on every call, and the
 * connection setup view loads it into its grid once that view has loaded.
 */
using Zendeza.Controls.Connection.Objects;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Zendeza.Controls.Connection.Helpers;

internal static class JackboxFactory
{
    /// <summary>
    /// Pack URI of this assembly's Images/Jackboxes resource folder; file names are appended
    /// directly, so the trailing slash is needed.
    /// </summary>
    static string imageUriPrefix = "pack://application:,,,/Zendeza.Controls.Connection;component/Images/Jackboxes/";

    public static List<Jackbox> CreateJackboxList()
    {
        // Callers receive the entries in this order; MaxEegChannels is 32 only for the first entry
        // and 64 for the other three.
        return new List<Jackbox>
        {
            new Jackbox
            {
                Name = "JB LTM 32 EXPRESS",
                Description = "JackBox con 32 Ingressi a Referenza Comune, 21 disposti a forma di Testina, 8 commutabili in Bipolare per Sistemi della serie SD LTM EXPRESS",
                MaxEegChannels = 32,
                MaxBipolarChannels = 8,
                Image = new BitmapImage(new Uri(imageUriPrefix + "jb_ltm32_express.png", UriKind.Absolute))
            },
            new Jackbox
            {
                Name = "JB LTM 64 EXPRESS",
                Description = "JackBox con 64 Ingressi a Referenza Comune di cui 6 commutabili in Bipolare per Sistemi della serie SD LTM EXPRESS",
                MaxEegChannels = 64,
                MaxBipolarChannels = 6,
                Image = new BitmapImage(new Uri(imageUriPrefix + "jb_ltm64_express.png", UriKind.Absolute))
            },
            new Jackbox
            {
                Name = "JB LTM DSUB",
                Description = "JackBox con Doppio Connettore D-Sub 37 Pin e Ingressi Touch Proof addizionali per Terra, Referenza e 4 Ingressi Bipolari per Sistemi della serie SD LTM EXPRESS",
                MaxEegChannels = 64,
                MaxBipolarChannels = 4,
                Image = new BitmapImage(new Uri(imageUriPrefix + "jb_ltm_dsub.png", UriKind.Absolute))
            },
            new Jackbox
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
