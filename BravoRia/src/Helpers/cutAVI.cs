/*
 * Declares the native cutAvi call that reports a video file's container type, with the enum
 * mapping its returned values.
 */
using System.Runtime.InteropServices;

namespace BravoRia.Helpers
{
	public static class cutAvi
	{

		[DllImport("cutAvi.dll")] //Dll名
		public static extern VideoTypes GetVideoFileType(string FileSorg);


        public enum VideoTypes : long
        { 
            AutoDetect = 0, 
            AVI = 1, 
            MPEG = 2, 
            ASF = 3, 
            StripedAVI = 4, 
            CompatAVI = 5, 
            Image = 6, 
            AutoDetect2 = 7 
        }
	}
}
