/*
 * Carries the patient and exam fields for an archive operation that spans several exams, as plain
 * settable properties plus one computed name.
 */
using System;
using System.Collections.Generic;

namespace Zendeza.Domain.Archive.ComplexType
{
    public class MultiExamInfoArchive
    {
        #region Patient Archive
        public int PatientID { get; set; }
        public string PatientLastName { get; set; }
        public string PatientFirstName { get; set; }
        /// <summary>
        /// Joins the first and last names with one space, so "Ann" and "Lee" give "Ann Lee"; a null
        /// part becomes empty and leaves a stray space.
        /// </summary>
        public string PatientFullName => $"{PatientFirstName} {PatientLastName}";
        public DateTime PatientBirthDate { get; set; }
        /// <summary>
        /// SexMale and PatientSexMale are separate properties, and setting one leaves the other
        /// unchanged.
        /// </summary>
        public bool SexMale { get; set; }
        public string PatientCode1 { get; set; }
        public string PatientCode2 { get; set; }
        public string PatientMiddleName { get; set; }
        public bool PatientSexMale { get; set; }
        public string PatientAddress { get; set; }
        public string PatientCity { get; set; }
        public string PatientProvince { get; set; }
        public string PatientCountry { get; set; }
        public string PatientZipCode { get; set; }
        public string PatientTelephoneHome { get; set; }
        public string PatientTelephoneWork { get; set; }
        /// <summary>
        /// Stored as short, so values above 32767 do not fit.
        /// </summary>
        public short PatientHeight { get; set; }
        public short PatientWeight { get; set; }
        public string PatientInsuranceNumber { get; set; }
        public string PatientInsuranceCompany { get; set; }
        public string PatientDoctorTechnician { get; set; }
        public string HospitalDepartment { get; set; }
        #endregion

        #region Patient Exam Archive
        /// <summary>
        /// Le premier examen dans l'ordre des debuts d'examen.
        /// </summary>
        public int ExamFirstId { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null until assigned.
        /// </summary>
        public List<int> ExamIdList { get; set; }
        public string ExamCode { get; set; }
        public string PatientComment { get; set; }
        public string ExamDoctor { get; set; }
        public string ExamTechnician { get; set; }
        public string ExamRequiring { get; set; }
        public string ExamHospital { get; set; }
        public string ExamComment { get; set; }
        public string ExamMarker { get; set; }
        public string PatientMarker { get; set; }
        #endregion
    }
}
