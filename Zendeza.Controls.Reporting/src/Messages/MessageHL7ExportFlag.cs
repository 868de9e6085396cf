/*
 * Message carrying a media file ID, HL7 and resource connection strings, patient and exam IDs, an
 * optional report date and a plugin name. The constructor copies each argument into a public field
 * and does nothing else, so the receiver must handle null strings, zero IDs and a null DateFile
 * itself.
 */
using System;

namespace Zendeza.Controls.Reporting.Messages
{
    /// <summary>
    /// Message to export to HL7 WorkList
    /// </summary>
    public sealed class MessageHL7ExportFlag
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
        /// Report date/time
        /// </summary>
        public System.DateTime? DateFile;

        /// <summary>
        /// Plugin name
        /// </summary>
        public string PluginName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Id">ID media file</param>
        /// <param name="hl7DatabaseConnectionString">HL7 connection string</param>
        /// <param name="resourceConnectionString">Resource connection string</param>  
        /// <param name="dateFile">Report date/time</param>
        /// <param name="pluginName">Plugin name</param>
        public MessageHL7ExportFlag(int Id, string hl7DatabaseConnectionString, string resourceConnectionString, int patientID, int examID, System.DateTime? dateFile, string pluginName)
        {
            // Arguments go in by position as Id, HL7 connection, resource connection, patient ID,
            // exam ID, date and plugin name. The two connection strings sit next to each other and
            // are both strings, so swapping them still compiles.
            ID = Id;
            HL7DatabaseConnectionString = hl7DatabaseConnectionString;
            ResourceConnectionString = resourceConnectionString;
            PatientID = patientID;
            ExamID = examID;
            DateFile = dateFile;
            PluginName = pluginName;
        }
    }
}
