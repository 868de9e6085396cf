/*
 * Wraps an exam file together with the mode and time window it is opened for, picks the path on
 * disk to use, and builds a one-line summary for logs. FilePath and ToString both read ExamFile,
 * so it must not be null; the constructor sets it.
 */
using System;
using nr = Zendeza.Domain.Archive.Entities;
using ComType = Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Domain.Archive.ComplexType
{
    using System.Globalization;

    public class ExamFileInformation
    {
        public nr.ExamFile ExamFile { set; get; }

        public ComType.FileOpenMode OpenMode { set; get; }

        public DateTime Begin { set; get; }

        public DateTime End { set; get; }

        public ExamFileInformation(nr.ExamFile examFile)
        {
            ExamFile = examFile;
        }

        public string FilePath
        {
            get
            {
                return (ExamFile.IsTempFile ? ExamFile.TempFullPath : ExamFile.FullPath);
            }
        }

        public override string ToString()
        {
            // Invariant culture keeps the begin and end timestamps in the same format whatever the
            // machine locale.
            return "ID=" + ExamFile.ID + ", type=" + ExamFile.ExamFileTypeID + ", mode=" + OpenMode + " [begin " + Begin.ToString(CultureInfo.InvariantCulture) + " - end " + End.ToString(CultureInfo.InvariantCulture) + "]";
        }
    }
}
