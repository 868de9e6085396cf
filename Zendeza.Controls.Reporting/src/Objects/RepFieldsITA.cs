/*
 * Plain property bag for one patient and one exam, with no logic of its own. Every property can be
 * read and written freely. Strings start as null and the two int properties start at 0, and
 * whoever fills the object decides the format of every value, dates included.
 */
namespace Zendeza.Controls.Reporting.Objects
{
    /// <summary>
    /// Class that contains parameters for replace keys in the contextMedical text
    /// </summary>
    public class RepFieldsITA
    {
        public string Nome { get; set; }
        public string Cognome { get; set; }
        /// <summary>
        /// Held as text rather than a DateTime, so the date arrives already formatted by whoever
        /// sets it.
        /// </summary>
        public string BirthDate { get; set; }
        public string Info { get; set; }
        public string Maiden { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string TelephoneHome { get; set; }
        public string TelephoneWork { get; set; }
        public string Sex { get; set; }
        /// <summary>
        /// Height and Weight are plain ints, so an unset value reads as 0, the same as an explicit
        /// zero.
        /// </summary>
        public int Height { get; set; }
        public int Weight { get; set; }
        public string InsuranceNumber { get; set; }
        public string InsuranceCompany { get; set; }
        public string Doctor { get; set; }
        public string Hospital { get; set; }
        public string Marker { get; set; }
        public string ID1 { get; set; }
        public string ID2 { get; set; }
        public string ExamCode { get; set; }
        public string ExamDoctor { get; set; }
        public string ExamTechnician { get; set; }
        public string ExamRequiring { get; set; }
        public string ExamHospital { get; set; }
        public string ExamComment { get; set; }
        public string ExamRecordingDate { get; set; }
        public string PatientComment { get; set; }
        public string ExamMarker { get; set; }
    }
}
