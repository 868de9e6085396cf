/*
 * Carries one patient's record as plain settable properties with no attributes, so it declares no
 * key, length limit or required field of its own. Unlike the mapped Patient entity, city,
 * province, country and the doctor are held here as text rather than as ID columns. Photo and
 * extra data travel as raw byte arrays.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.OrderRequest
{
    using System;
    
    public class T_PatientExchange
    {
        /// <summary>
        /// Nullable, so a record without this number holds null rather than zero.
        /// </summary>
        public Nullable<int> ID_Patient_SPLUS { get; set; }
        public string IDPatient { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MaidenName { get; set; }
        public string TitlePatient { get; set; }
        public Nullable<System.DateTime> BirthDate { get; set; }
        /// <summary>
        /// Three-valued: true, false, or null when the value was not recorded.
        /// </summary>
        public Nullable<bool> Sex { get; set; }
        /// <summary>
        /// Height and Weight are 16-bit, so their values must fit the short range, which tops out
        /// at 32767.
        /// </summary>
        public Nullable<short> Height { get; set; }
        public Nullable<short> Weight { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string TelephoneNumber1 { get; set; }
        public string TelephoneNumber2 { get; set; }
        public string InsuranceNumber { get; set; }
        public string InsuranceCompany { get; set; }
        public string PatCode_1 { get; set; }
        public string PatCode_2 { get; set; }
        public string PatHospDepartment { get; set; }
        public string PatComment { get; set; }
        public string PatTitleDoctor { get; set; }
        public string PatFirstNameDoctor { get; set; }
        public string PatLastNameDoctor { get; set; }
        public Nullable<bool> PatDoc_Tech { get; set; }
        public Nullable<bool> PatInt_ExtDoctor { get; set; }
        public string PatFree1 { get; set; }
        public string PatFree2 { get; set; }
        public string PatMarker { get; set; }
        public string PatUsed_By { get; set; }
        public Nullable<System.DateTime> PatRecDate { get; set; }
        /// <summary>
        /// Raw bytes with no declared format or size limit, and null when absent.
        /// </summary>
        public byte[] PatPhoto { get; set; }
        public byte[] PatExtra { get; set; }
        public string Free0 { get; set; }
        public string Free1 { get; set; }
        public string Free2 { get; set; }
        public string Free3 { get; set; }
        public string Free4 { get; set; }
        public string Free5 { get; set; }
        public string Free6 { get; set; }
        public string Free7 { get; set; }
        public string Free8 { get; set; }
        public string Free9 { get; set; }
    }
}
