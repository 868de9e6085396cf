// Stand-in for the ZD Soft screen recorder SDK wrapper (an external program that cannot be had here):
// creating it reports that the recorder is not installed, which the callers turn into their install message.
using System;

namespace Zendeza.Service.ScreenCapture
{
    /// <summary>
    /// Screen recording and screenshots through the ZD Soft recorder.
    /// </summary>
    public sealed class ZdSoftVideoCapturer
    {
        public ZdSoftVideoCapturer()
        {
            throw new NotSupportedException("The ZD Soft screen recorder is not installed.");
        }

        public void Initialize()
        {
        }

        public void StartCapture(string filePath)
        {
        }

        public void StopCapture()
        {
        }

        public void ScreenShot(string filePath)
        {
        }

        public void Uninitialize()
        {
        }
    }
}
