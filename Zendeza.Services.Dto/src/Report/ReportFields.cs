/*
 * Holds patient and exam values as plain settable properties, mostly strings, with no logic or
 * checks. Each one stays null, false or zero until a caller fills it, so consumers must handle
 * those defaults.
 */
namespace Zendeza.Services.Dto
{
    /// <summary>
    /// The patient and exam values a report's fields are filled with.
    /// </summary>
    public class ReportFields
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// BirthDate and ExamRecordingDate are strings, so their format is whatever the filler
        /// writes; nothing here parses or checks them.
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
        public bool Sex { get; set; }
        /// <summary>
        /// Height and Weight are plain integers; no unit or range is enforced here, and zero is
        /// what an unset value reads as.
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
        public string ExamComment { get; set; }
        public string ExamHospital { get; set; }
        public string ExamRecordingDate { get; set; }
        public string PatientComment { get; set; }
        public string ExamMarker { get; set; }
    }
}
