/*
 * Declares an entry point of the native DiviCutMp4 library for cutting MP4 files, plus the
 * delegate type for its progress callback, which is passed as a function pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace BravoRia.Helpers
{
    public static class DiviCutMp4
    {
        public delegate bool DiviCutMp4_Progress(long a);

        [DllImport("DiviCutMp4.dll")] //Dll名
        public static extern bool CutMp4([MarshalAs(UnmanagedType.LPStr)] string fileSorg,
                                              [MarshalAs(UnmanagedType.LPStr)] string fileDest,
                                              ref long da,
                                              ref long a,
                                              bool ShowMsg,
                                              [MarshalAs(UnmanagedType.FunctionPtr)] Delegate procAddr);
    }
}
