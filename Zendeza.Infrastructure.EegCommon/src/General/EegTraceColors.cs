using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Zendeza.Infrastructure.EegCommon.General
{
    /// <summary>
    /// Common colors used for Trace alternating colors!!
    /// </summary>
    public static class EegTraceColors
    {
        /// <summary>Contains the PDT color gray 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Gray1 { get { return 4294967295u; } }
        /// <summary>Contains the PDT color gray 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Gray2 { get { return 4292927712u; } }
        /// <summary>Contains the PDT color gray 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Gray3 { get { return 4290822336u; } }
        /// <summary>Contains the PDT color gray 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Gray4 { get { return 4286611584u; } }
        /// <summary>Contains the PDT color gray 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Gray5 { get { return 4282400832u; } }
        /// <summary>Contains the PDT color gray 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Gray6 { get { return 4278190080u; } }

        /// <summary>Contains the PDT color red 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Red1 { get { return 4294951104u; } }
        /// <summary>Contains the PDT color red 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Red2 { get { return 4294934656u; } }
        /// <summary>Contains the PDT color red 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Red3 { get { return 4294901760u; } }
        /// <summary>Contains the PDT color red 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Red4 { get { return 4290772992u; } }
        /// <summary>Contains the PDT color red 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Red5 { get { return 4286578688u; } }
        /// <summary>Contains the PDT color red 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Red6 { get { return 4282384384u; } }

        /// <summary>Contains the PDT color orange 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Orange1 { get { return 4294959296u; } }
        /// <summary>Contains the PDT color orange 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Orange2 { get { return 4294951040u; } }
        /// <summary>Contains the PDT color orange 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Orange3 { get { return 4294934528u; } }
        /// <summary>Contains the PDT color orange 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Orange4 { get { return 4290789376u; } }
        /// <summary>Contains the PDT color orange 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Orange5 { get { return 4286595072u; } }
        /// <summary>Contains the PDT color orange 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Orange6 { get { return 4286595136u; } }

        /// <summary>Contains the PDT color yellow 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Yellow1 { get { return 4294967232u; } }
        /// <summary>Contains the PDT color yellow 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Yellow2 { get { return 4294967168u; } }
        /// <summary>Contains the PDT color yellow 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Yellow3 { get { return 4294967040u; } }
        /// <summary>Contains the PDT color yellow 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Yellow4 { get { return 4290822144u; } }
        /// <summary>Contains the PDT color yellow 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Yellow5 { get { return 4286611456u; } }
        /// <summary>Contains the PDT color yellow 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Yellow6 { get { return 4282400768u; } }

        /// <summary>Contains the PDT color green 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Green1 { get { return 4290838464u; } }
        /// <summary>Contains the PDT color green 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Green2 { get { return 4286644096u; } }
        /// <summary>Contains the PDT color green 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Green3 { get { return 4278255360u; } }
        /// <summary>Contains the PDT color green 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Green4 { get { return 4278239232u; } }
        /// <summary>Contains the PDT color green 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Green5 { get { return 4278222848u; } }
        /// <summary>Contains the PDT color green 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Green6 { get { return 4278206464u; } }

        /// <summary>Contains the PDT color cyan 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Cyan1 { get { return 4290838527u; } }
        /// <summary>Contains the PDT color cyan 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Cyan2 { get { return 4286644223u; } }
        /// <summary>Contains the PDT color cyan 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Cyan3 { get { return 4278255615u; } }
        /// <summary>Contains the PDT color cyan 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Cyan4 { get { return 4278239424u; } }
        /// <summary>Contains the PDT color cyan 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Cyan5 { get { return 4278222976u; } }
        /// <summary>Contains the PDT color cyan 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Cyan6 { get { return 4278206528u; } }

        /// <summary>Contains the PDT color blue 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Blue1 { get { return 4290822399u; } }
        /// <summary>Contains the PDT color blue 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Blue2 { get { return 4286611711u; } }
        /// <summary>Contains the PDT color blue 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Blue3 { get { return 4278190335u; } }
        /// <summary>Contains the PDT color blue 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Blue4 { get { return 4278190272u; } }
        /// <summary>Contains the PDT color blue 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Blue5 { get { return 4278190208u; } }
        /// <summary>Contains the PDT color blue 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Blue6 { get { return 4278190144u; } }

        /// <summary>Contains the PDT color magenta 1.</summary> 
        /// <value> The first color (4).</value> 
        public static uint Magenta1 { get { return 4294951167u; } }
        /// <summary>Contains the PDT color magenta 2.</summary> 
        /// <value> The second color (4).</value> 
        public static uint Magenta2 { get { return 4294934783u; } }
        /// <summary>Contains the PDT color magenta 3.</summary> 
        /// <value> The third color (4).</value> 
        public static uint Magenta3 { get { return 4294902015u; } }
        /// <summary>Contains the PDT color magenta 4.</summary> 
        /// <value> The fourth color (4).</value> 
        public static uint Magenta4 { get { return 4290773184u; } }
        /// <summary>Contains the PDT color magenta 5.</summary> 
        /// <value> The fifth color (4).</value> 
        public static uint Magenta5 { get { return 4286578816u; } }
        /// <summary>Contains the PDT color magenta 6.</summary> 
        /// <value> The sixth color (4).</value> 
        public static uint Magenta6 { get { return 4282384448u; } }




        /// <summary>
        /// Colors ordered by row.
        /// </summary>
        /// <value>
        /// A list containing the colors.
        /// </value>
        public static List<uint> ColorsColumns { get
            {
                var colorList = new[]
                                    {
                                        Gray1,Gray2,Gray3,Gray4,Gray5,Gray6,
                                        Red1,Red2,Red3,Red4,Red5,Red6,
                                        Orange1,Orange2,Orange3,Orange4,Orange5,Orange6,
                                        Yellow1,Yellow2,Yellow3,Yellow4,Yellow5,Yellow6,
                                        Green1,Green2,Green3,Green4,Green5,Green6,
                                        Cyan1,Cyan2,Cyan3,Cyan4,Cyan5,Cyan6,
                                        Blue1,Blue2,Blue3,Blue4,Blue5,Blue6,
                                        Magenta1,Magenta2,Magenta3,Magenta4,Magenta5,Magenta6
                                    };
                return colorList.ToList();
            }
        }


        /// <summary>
        /// Colors ordered by columns.
        /// </summary>
        /// <value>
        /// The colors.
        /// </value>
        public static List<uint> ColorsRows
        {
            get
            {
                var colorList = new[]
                                    {
                                        Gray1,Red1,Orange1,Yellow1,Green1,Cyan1,Blue1,Magenta1,
                                        Gray2,Red2,Orange2,Yellow2,Green2,Cyan2,Blue2,Magenta2,
                                        Gray3,Red3,Orange3,Yellow3,Green3,Cyan3,Blue3,Magenta3,
                                        Gray4,Red4,Orange4,Yellow4,Green4,Cyan4,Blue4,Magenta4,
                                        Gray5,Red5,Orange5,Yellow5,Green5,Cyan5,Blue5,Magenta5,
                                        Gray6,Red6,Orange6,Yellow6,Green6,Cyan6,Blue6,Magenta6
                                    };
                return colorList.ToList();
            }
        }

    }
}
