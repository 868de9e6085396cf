/*
 * Links an exam file to its event-file type and to the mode used to open it.
 */
using Zendeza.Domain.Archive.Types;
using Zendeza.Domain.Core.Common.Types;
using System;

namespace Zendeza.Domain.Archive.Entities
{
    public class EventFile
    {
        public EventFileType EventType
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
        public EventFile()
        {
        }
        /// <summary>
        /// Copies examFile.FullPath into the obsolete FilePath once, at construction, so later
        /// FullPath changes do not reach FilePath. The parameterless constructor leaves ExamFile
        /// null.
        /// </summary>
        public EventFile(ExamFile examFile, FileOpenMode openMode)
        {
            this.ExamFile = examFile;
            this.FilePath = examFile.FullPath;
            this.OpenMode = openMode;
        }
    }
}
