/*
 * Message holding the data for a text report export. Its first eight constructor arguments match
 * the PDF export message in type and order. It adds a doctor ID, the doctor's last and first
 * names, the report text, a report path and a plugin name. Every value is copied as given into a
 * public field with no checks, so null strings, zero IDs, an empty Guid and a null DateFile reach
 * the receiver unchanged.
 */
using System;

namespace Zendeza.Controls.Reporting.Messages
{
    /// <summary>
    /// Message to export to HL7 WorkList
    /// </summary>
    public sealed class MessageHL7ExportText
    {
        /// <summary>
        /// ID media file
        /// </summary>
        public int ID;

        /// <summary>
        /// Hl7 connection string
        /// </summary>
        public string HL7DatabaseConnectionString;

        /// <summary>
        /// Resource Connection string
        /// </summary>
        public string ResourceConnectionString;

        /// <summary>
        /// ID patient
        /// </summary>
        public int PatientID;
       
        /// <summary>
        /// ID exam
        /// </summary>
        public int ExamID;

        /// <summary>
        /// ID Report
        /// </summary>
        public int FileID;
       
        /// <summary>
        /// Resource ID
        /// </summary>
        public Guid ResourceID;

        /// <summary>
        /// Report date/time
        /// </summary>
        public System.DateTime? DateFile;

        /// <summary>
        /// ID doctor
        /// </summary>
        public int DochTechID;

        /// <summary>
        /// Doctor last name
        /// </summary>
        public string LastNameDoctor;

        /// <summary>
        /// Doctor first name
        /// </summary>
        public string FirstNameDoctor;

        /// <summary>
        /// Path report
        /// </summary>
        public string PathReport;

        /// <summary>
        /// Plugin name
        /// </summary>
        public string PluginName;

        /// <summary>
        /// Report Text
        /// </summary>
        public string ReportText;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Id">ID media file</param>
        /// <param name="hl7DatabaseConnectionString">HL7 connection string</param>
        /// <param name="resourceConnectionString">Resource connection string</param>
        /// <param name="resourceID">Resource ID</param>
        /// <param name="patientID">Patient ID</param>
        /// <param name="examID">Exam ID</param>
        /// <param name="fileID">File ID</param>
        /// <param name="dateFile">Report date/time</param>
        /// <param name="dochTechID">Doctor ID</param>
        /// <param name="lastNameDoctor">Doctor last name</param>
        /// <param name="firstNameDoctor">Doctor first name</param>
        /// <param name="reportText">Report text</param>
        /// <param name="pathReport">Path report</param>
        /// <param name="pluginName">Plugin name</param>
        public MessageHL7ExportText(int Id, string hl7DatabaseConnectionString, string resourceConnectionString, Guid resourceID, int patientID, int examID, int fileID, System.DateTime? dateFile, int dochTechID, string lastNameDoctor, string firstNameDoctor, string reportText, string pathReport, string pluginName)
        {
            // After the date, the order is dochTechID, lastNameDoctor, firstNameDoctor,
            // reportText, pathReport, pluginName. Those last five are all strings, so a swapped
            // pair compiles and lands in the wrong field.
            ID = Id;
            HL7DatabaseConnectionString = hl7DatabaseConnectionString;
            ResourceConnectionString = resourceConnectionString;
            ResourceID = resourceID;
            PatientID = patientID;
            ExamID = examID;
            FileID = fileID;
            // ReportText comes from the twelfth argument, after the doctor names, even though its
            // field is assigned earlier. Assignment order has no effect here because every field
            // is independent.
            ReportText = reportText;
            DateFile = dateFile;
            DochTechID = dochTechID;
            // The last name comes before the first name in both the parameter list and the fields.
            LastNameDoctor = lastNameDoctor;
            FirstNameDoctor = firstNameDoctor;
            PathReport = pathReport;
            PluginName = pluginName;
        }
    }
}
