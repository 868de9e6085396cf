using System;
using Comtype = Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Domain.Archive.Entities
{
    //this class has all info required to open a videoFile
    // this file is a simple "area" in database where videofile,BeginTime e EndTime are stored
    // e.g. VideoAvi in use by program
    //      VideoMac as the EEGTrace
    public class VideoFile
    {
        /// <summary>
        /// the file that was selected (descriptive purposes)
        /// </summary>
        public ExamFile ExamFile { get; set; }
        /// <summary>
        /// the path of the file to use. may be different from the examfile path 
        /// if a temp-copy is opened
        /// </summary>
        [Obsolete("use examFile.FullPath")]
        public string FilePath { get; set; }

        public Comtype.FileOpenMode OpenMode { get; set; }

        [Obsolete]
        public VideoFile()
        {
        }

        public VideoFile(ExamFile examFile, Comtype.FileOpenMode openMode)
        {
            ExamFile = examFile;
            FilePath = examFile.FullPath;
            OpenMode = openMode;
        }
    }
}
