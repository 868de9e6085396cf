/*
 * Describes one exam recording within a visit: its identifiers, staff and hospital text, and the
 * paths to its EEG, report, video, events and analysis files. Two exams are treated as the same
 * when the exam ID, the EEG file ID and path, and the report file ID and path all match, with
 * paths compared ignoring case. The == and != operators route through this typed comparison, and
 * VisitContext uses them to compare its exam lists item by item.
 */
using System;
using System.Collections.Generic;


namespace Zendeza.Domain.ComplexTypes
{
    public class ExamContext : IEquatable<ExamContext>
    {
        public bool Primary { get; set; }
        public int ExamFileId { get; set; }
        public int ExamReportFileId { get; set; }
        public DateTime ExamFileDate { get; set; }
        public int ExamId { get; set; }
        public string ExamCode { get; set; }
        public string ExamDoctor { get; set; }
        public string ExamTechnician { get; set; }
        public string ExamRequiring { get; set; }
        public string ExamHospital { get; set; }
        public string ExamComment { get; set; }
        public string ExamMarker { get; set; }
        public string PathFileEeg { get; set; }
        public string PathFileReport { get; set; }
        public List<string> ListPathFileVideo { get; set; }
        public string PathFileEvents { get; set; }
        public string PathFileAnalysis { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as ExamContext);
        }

        public bool Equals(ExamContext other)
        {
            // This check goes through the overloaded == operator, which settles a null argument
            // with reference checks before it reaches Equals, so it does not recurse.
            if (other == null) { return false; }

            // Check the Exam ID
            if (ExamId != other.ExamId) { return false; }

            // Check the PathFileEeg file
            if (ExamFileId != other.ExamFileId) { return false; }
            // Paths are compared culture-invariantly and ignoring case, so paths that differ only
            // in letter case count as equal, and two null paths are equal as well.
            if (!string.Equals(PathFileEeg, other.PathFileEeg, StringComparison.InvariantCultureIgnoreCase)) { return false; }

            // Check the PathFileReport file
            if (ExamReportFileId != other.ExamReportFileId) { return false; }
            if (!string.Equals(PathFileReport, other.PathFileReport, StringComparison.InvariantCultureIgnoreCase)) { return false; }

            return true;
        }
        public override int GetHashCode()
        {
            var hashCode = -641330501;
            hashCode = hashCode * -1521134295 + ExamFileId.GetHashCode();
            hashCode = hashCode * -1521134295 + ExamId.GetHashCode();
            hashCode = hashCode * -1521134295 + (PathFileEeg == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(PathFileEeg));
            return hashCode;
        }
        /// <summary>
        /// Two nulls are equal and a single null never is; otherwise the typed Equals decides.
        /// </summary>
        public static bool operator ==(ExamContext x, ExamContext y)
        {
            if (ReferenceEquals(x, y)) { return true; }
            if (ReferenceEquals(x, null)) { return false; }
            if (ReferenceEquals(y, null)) { return false; }
            return x.Equals(y);
        }
        public static bool operator !=(ExamContext x, ExamContext y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            return $"ExamId={ExamId}, FileId={ExamFileId}, FileEeg={PathFileEeg}";
        }
    }
}
