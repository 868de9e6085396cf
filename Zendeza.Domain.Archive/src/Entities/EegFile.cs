using Zendeza.Domain.Archive.Types;
using Zendeza.Domain.Core.Common.Types;
using System;
using System.Linq;

namespace Zendeza.Domain.Archive.Entities
{
    /// <summary>
    /// User can possible open EEG files from old versions of DB, belonging to the 
    /// same exam.
    /// So we need to keep a reference at a logical entity level in the form of EegFile.
    /// </summary>
    public class EegFile
    {
        public EegFileType EegType
        {
            get;
            set;
        }
        public ExamFile ExamFile
        {
            get;
            set;
        }
        [Obsolete("use examFile.FullPath")]
        public string FilePath
        {
            get;
            set;
        }
        public FileOpenMode OpenMode
        {
            get;
            set;
        }
        [Obsolete]
        public EegFile()
        {
        }
        public EegFile(ExamFile examFile, FileOpenMode openMode)
        {
            this.ExamFile = examFile;
            this.FilePath = examFile.FullPath;
            this.OpenMode = openMode;
        }
    }
}
