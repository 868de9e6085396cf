/*
 * Gathers a patient's demographic and insurance details together with the exams of one visit. From
 * these it derives a display name and a comma-separated list of distinct exam IDs. Two visits are
 * equal when resource ID, patient ID, first and last name (ignoring case) and birth date match.
 * Their exam lists must also match item by item and in order, using ExamContext's == operator. The
 * == and != operators handle nulls first and then defer to that typed comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Domain.ComplexTypes
{
    public class VisitContext : IEquatable<VisitContext>
    {
        public bool IsReadOnly { get; set; }
        public Guid ResourceId { get; set; }
        public int PatientId { get; set; }
        public string PatientLastName { get; set; }
        public string PatientFirstName { get; set; }
        public DateTime PatientBirthDate { get; set; }
        public string PatientCode1 { get; set; }
        public string PatientCode2 { get; set; }
        public string PatientMaidenName { get; set; }
        public bool PatientSexMale { get; set; }
        public string PatientAddress { get; set; }
        public string PatientCity { get; set; }
        public string PatientProvince { get; set; }
        public string PatientCountry { get; set; }
        public string PatientZipCode { get; set; }
        public string PatientTelephoneHome { get; set; }
        public string PatientTelephoneWork { get; set; }
        public short PatientHeight { get; set; }
        public short PatientWeight { get; set; }
        public string PatientInsuranceNumber { get; set; }
        public string PatientInsuranceCompany { get; set; }
        public string PatientDoctorTechnician { get; set; }
        public string HospitalDepartment { get; set; }
        public string PatientComment { get; set; }
        public string PatientMarker { get; set; }
        public List<ExamContext> ExamFiles { get; set; }
        public int ReportFileType = 0;


        public string PatientFullName
        {
            get
            {
                // Trim removes the separating space when one part is empty or null, so a missing
                // first name leaves just the last name, and two null names give an empty string.
                return ((FirstNameBeforeInPatientFullName) ? this.PatientFirstName + " " + this.PatientLastName : this.PatientLastName + " " + this.PatientFirstName).Trim();
            }
        }
        /// <summary>
        /// Defaults to true, so PatientFullName shows the first name before the last name unless
        /// this is changed.
        /// </summary>
        public bool FirstNameBeforeInPatientFullName { get; set; } = true;
        public string ExamIds
        {
            get
            {
                // ExamFiles must be set, since the LINQ calls throw on a null source. Several
                // files of one exam collapse to a single ID, kept in order of first appearance, so
                // exam IDs 3, 5, 3 give "3,5".
                List<Int32> ExamsDinstinct = this.ExamFiles.GroupBy(e => e.ExamId).Select(g => g.First().ExamId).ToList();
                return string.Join(",", ExamsDinstinct);
            }
        }

        public bool Equals(VisitContext other)
        {
            if (other == null) { return false; }

            // Check the Resource ID
            if (this.ResourceId != other.ResourceId) { return false; }

            // Check the patient ID
            if (this.PatientId != other.PatientId) { return false; }

            // Check the first name
            if (!string.Equals(this.PatientFirstName, other.PatientFirstName, StringComparison.InvariantCultureIgnoreCase)) { return false; }

            // Check the last name
            if (!string.Equals(this.PatientLastName, other.PatientLastName, StringComparison.InvariantCultureIgnoreCase)) { return false; }

            // Check the birth date
            if (this.PatientBirthDate != other.PatientBirthDate) { return false; }

            // Check the exam list
            if (this.ExamFiles == null || other.ExamFiles == null) { return false; }
            // A null list on either side has already made the visits unequal, even when both lists
            // are null. Here the lists must also hold the same number of exams, and order matters,
            // so the same exams in a different order make the visits unequal.
            if (this.ExamFiles.Count != other.ExamFiles.Count) { return false; }
            for (int ExamIndex = 0; ExamIndex < this.ExamFiles.Count; ExamIndex++)
            {
                // This uses ExamContext's == operator, so two null entries match and a null entry
                // against a non-null entry fails.
                if (this.ExamFiles[ExamIndex] != other.ExamFiles[ExamIndex]) { return false; }
            }

            return true;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as VisitContext);
        }
        public override int GetHashCode()
        {
            var hashCode = 620834183;
            hashCode = hashCode * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(ResourceId);
            hashCode = hashCode * -1521134295 + PatientId.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(PatientLastName);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(PatientFirstName);
            hashCode = hashCode * -1521134295 + PatientBirthDate.GetHashCode();
            hashCode = hashCode * -1521134295 + (ExamFiles?.Count ?? 0);
            return hashCode;
        }
        public static bool operator ==(VisitContext x, VisitContext y)
        {
            // The same object returns true here before Equals runs, so a visit is == to itself
            // even when its ExamFiles is null, although calling Equals on it directly would return
            // false.
            if (ReferenceEquals(x, y)) { return true; }
            if (ReferenceEquals(x, null)) { return false; }
            if (ReferenceEquals(y, null)) { return false; }
            return x.Equals(y);
        }
        public static bool operator !=(VisitContext x, VisitContext y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            return $"ResourceId={this.ResourceId}, PatientId={this.PatientId}, Patient={this.PatientFirstName}{this.PatientLastName}, Birthdate={this.PatientBirthDate}";
        }
    }
}
