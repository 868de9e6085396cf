/*
 * Message holding the data for a PDF export: a media file ID, HL7 and resource connection strings,
 * a resource Guid, patient, exam and report file IDs, an optional report date, a PDF path, a
 * plugin name and conclusion text. It has the flag message's fields plus the resource Guid, file
 * ID, PDF path and conclusions. The constructor only copies arguments into public fields with no
 * checks, so empty Guids, zero IDs and null strings all pass through.
 */
using System;

namespace Zendeza.Controls.Reporting.Messages
{
    /// <summary>
    /// Message to export to HL7 WorkList
    /// </summary>
    public sealed class MessageHL7ExportPDF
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
        /// ID report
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
        /// Path pdf
        /// </summary>
        public string PathPdf;

        /// <summary>
        /// Plugin name
        /// </summary>
        public string PluginName;

        /// <summary>
        /// Conclusions
        /// </summary>
        public string Conclusioni;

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
        /// <param name="pathPdf">Path pdf</param>
        /// <param name="pluginName">Plugin name</param>
        /// <param name="conclusioni">Conclusions</param>
        public MessageHL7ExportPDF(int Id, string hl7DatabaseConnectionString, string resourceConnectionString, Guid resourceID, int patientID, int examID, int fileID, System.DateTime? dateFile, string conclusioni, string pathPdf, string pluginName)
        {
            // Positional order is Id, HL7 connection, resource connection, resource Guid, patient
            // ID, exam ID, file ID, date, conclusioni, pathPdf, pluginName. The last three are all
            // strings, so callers must pass the conclusions before the path; a swap compiles
            // without error.
            ID = Id;
            HL7DatabaseConnectionString = hl7DatabaseConnectionString;
            ResourceConnectionString = resourceConnectionString;
            ResourceID = resourceID;
            PatientID = patientID;
            ExamID = examID;
            FileID = fileID;
            Conclusioni = conclusioni;
            DateFile = dateFile;
            PathPdf = pathPdf;
            PluginName = pluginName;
        }
    }
}
