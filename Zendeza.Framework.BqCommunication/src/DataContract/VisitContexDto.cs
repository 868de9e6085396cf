/*
 * Carries patient and visit data to the receiver in OpenEeg, OpenReport, CreateReport,
 * CreateAnamnesis and the reduction calls. It also comes back in the NotifyEegClosed callback.
 * Every property is a DataMember in the BrainQuickDataContract namespace, so renaming one changes
 * the wire format both processes rely on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zendeza.Framework.BqCommunication.DataContract
{
    [DataContract(Namespace = "BrainQuickDataContract")]
    public class VisitContexDto
    {
        /// <summary>
        /// Gets or sets the resource uid.
        /// </summary>
        [DataMember]
        public Guid ResourceId { get; set; }

        [DataMember]
        public int PatientId { get; set; }

        [DataMember]
        public string PatientLastName { get; set; }

        [DataMember]
        public string PatientFirstName { get; set; }

        /// <summary>
        /// If never set, this serializes as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime PatientBirthDate { get; set; }

        [DataMember]
        public string PatientCode1 { get; set; }

        [DataMember]
        public string PatientCode2 { get; set; }

        [DataMember]
        public string PatientMaidenName { get; set; }

        [DataMember]
        public bool PatientSexMale { get; set; }

        [DataMember]
        public string PatientAddress { get; set; }

        [DataMember]
        public string PatientCity { get; set; }

        [DataMember]
        public string PatientProvince { get; set; }

        [DataMember]
        public string PatientCountry { get; set; }

        [DataMember]
        public string PatientZipCode { get; set; }

        [DataMember]
        public string PatientTelephoneHome { get; set; }

        [DataMember]
        public string PatientTelephoneWork { get; set; }

        /// <summary>
        /// Height and weight are shorts, so values must fit between -32768 and 32767; the unit is
        /// not defined here.
        /// </summary>
        [DataMember]
        public short PatientHeight { get; set; }

        [DataMember]
        public short PatientWeight { get; set; }

        [DataMember]
        public string PatientInsuranceNumber { get; set; }

        [DataMember]
        public string PatientInsuranceCompany { get; set; }

        [DataMember]
        public string PatientDoctorTechnician { get; set; }

        [DataMember]
        public string HospitalDepartment { get; set; }

        [DataMember]
        public string PatientComment { get; set; }

        [DataMember]
        public string PatientMarker { get; set; }

        /// <summary>
        /// Each entry carries its own file paths. Their Primary flag is not transferred, since
        /// ExamContextDto does not serialize it.
        /// </summary>
        [DataMember]
        public List<ExamContextDto> ExamFiles { get; set; }
    }
}
