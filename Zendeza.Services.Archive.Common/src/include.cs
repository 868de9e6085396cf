using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;

namespace Zendeza.Services.Archive.Common
{
    /// <summary>
    /// general exam reduction data
    /// </summary>
    public class AddExamArguments
    {
        public AddExamArguments()
        {
            
        }
        //
        // Summary:
        //     Holds the Name of the resource, has to correspond with the entries in the location
        //     names in the Architect Database
        public string ResourceName { get; set; }

        //
        // Summary:
        //     Gets the database name.
        public string DatabaseName { get; set; }

        //
        // Summary:
        //     base storage path
        public string BasePath { get; set; }
        //
        // Summary:
        //     Sets the password, leave empty if no password should be used.
        public string Password { get; set; }
        //
        // Summary:
        //     Sets the username.
        public string UserName { get; set; }
        //
        // Summary:
        //     Use the Sql Auth or Windows Auth.
        public bool UseSqlAuth { get; set; }
        //
        // Summary:
        //     Sets the sql server name.
        public string ServerName { get; set; }
        //
        // Summary:
        //     Sql Provider.
        public string Provider { get; set; }


        public int PatientID { get; set; }

        public DateTime ExamDateTime { get; set; }

        public string ExamComment { get; set; }

        //
        // Summary:
        //     EEG File path
        public string EegPath { get; set; }

        //
        // Summary:
        //     Event File Path
        public string EventPath { get; set; }

        //
        // Summary:
        //     List of Date and File paths of the corresponding videos
        public List<Tuple<DateTime, string>> Videos { get; set; }

        //
        // Summary:
        //     Technicians ID, if not set, this value should be -1
        public int TechnicianID { get; set; }

        //
        // Summary:
        //     DoctorID, if no doctor set, this value should be -1
        public int DoctorID { get; set; }

        //
        // Summary:
        //     Requesting Doctor ID, if not set, this value should be -1
        public int ReqDoctorID { get; set; }

        //
        // Summary:
        //     HospitalDepartmentID, if not set, this value should be -1
        public int HospitalDepartmentID { get; set; }
    }
}

namespace Zendeza.Services.Archive.Common
{
    public class AddExamResult
    {
        public string EegPath { get; set; }
        public string EventPath { get; set; }
        public Dictionary<int, string> Videos { get; set; }
    }
}

namespace Zendeza.Services.Archive.Common
{
    /// <summary>
    /// Handles interaction with the underlying archive
    /// </summary>
    public abstract class ArchiveBase
    {
        /// <summary>
        /// so all archive plug-ins can log with the same target
        /// </summary>
        public readonly Logger LOG = LogManager.GetLogger("archive");

        /// <summary>
        /// so all archive plug-ins can get there names
        /// </summary>
        public abstract string Name { get; }

        public abstract bool IsSupported(GetExamArguments arguments);
        public abstract bool IsSupported(AddExamArguments arguments);

        /// <summary>
        /// gets the data of a single Exam (RDA) ID from the database supplied with the parameters
        /// </summary>
        /// <param name="arguments">Database Parameter</param>
        /// <returns>the data and file paths of the given database exam</returns>
        public abstract GetExamResult GetExam(GetExamArguments arguments);

        /// <summary>
        /// adds a single Exam (RDA) to the corresponding database supplied with the parameters
        /// </summary>
        /// <param name="arguments">Database Parameter</param>
        /// <returns>the file paths of the added exam</returns>
        public abstract AddExamResult AddExam(AddExamArguments arguments);

        /// <summary>
        /// shortens a full EEG path (separated by backslashes or slashes) to its last two folders and the file name
        /// </summary>
        /// <param name="tempFullPath">the full eeg path</param>
        /// <returns>the last three segments of the path, e.g. Exams\{Patient ID}\{Exam ID}.eeg</returns>
        public static string GetLocalFromFullPath(string tempFullPath)
        {
            string[] pathArr = tempFullPath.Split('\\', '/');
            if (pathArr.Length < 3)
            {
                throw new ArgumentException("full path '" + tempFullPath + "' has no correct format (need to have at least two subfolders)");
            }
            else
            {
                return Path.Combine(pathArr[pathArr.Length - 3], pathArr[pathArr.Length - 2], pathArr[pathArr.Length - 1]);
            }
        }

        /// <summary>
        /// error 1002, get exam failed
        /// </summary>
        /// <param name="inner">inner exception that lead to this</param>
        public static ArchiveException GetExamFailed(Exception inner = null)
        {
            return new ArchiveException(1002, "An unknown error occured during the Get Exam phase" + (inner == null ? "" : ": " + inner.Message));
        }
        /// <summary>
        /// error 1003, exam not found
        /// </summary>
        /// <param name="id">id of the exam</param>
        public static ArchiveException ExamIDNotFound(int id)
        {
            return new ArchiveException(1003, string.Format("Exam ID ({0}) not found", id));
        }
        /// <summary>
        /// error 1004, file id not found
        /// </summary>
        /// <param name="id">id of the file</param>
        public static ArchiveException FileIDNotFound(int id)
        {
            return new ArchiveException(1004, string.Format("File ID ({0}) not found", id));
        }
        /// <summary>
        /// error 1008, plugin not found
        /// </summary>
        public static ArchiveException NoPluginFound()
        {
            return new ArchiveException(1008, "No archive plug-in found that supports the reduction task");
        }
        /// <summary>
        /// error 1010, add exam failed
        /// </summary>
        /// <param name="inner">inner exception that lead to this</param>
        public static ArchiveException AddExamFailed(Exception inner = null)
        {
            return new ArchiveException(1010, "An unknown error occured during the Add Exam phase" + (inner == null ? "" : ": " + inner.Message));
        }


        private static readonly Logger sysLOG = LogManager.GetLogger("system");
        /// <summary>
        /// Finds and Returns the correct plug-in by checking the isSupported method
        /// </summary>
        /// <param name="archivePlugins">List of plug-ins</param>
        /// <param name="args">derived class of the arguments class specific for this plugin</param>
        /// <returns>the first plug-in that supports the supplied arguments</returns>
        public static ArchiveBase FindPlugin(List<ArchiveBase> archivePlugins, AddExamArguments args)
        {
            ArchiveBase plugin = null;
            // find the correct plugin
            archivePlugins.ForEach((ArchiveBase r) =>
            {
                if (r.IsSupported(args))
                {
                    sysLOG.Debug(r.Name + ".IsSupported = true");
                    if (plugin == null)
                    {
                        plugin = r;
                    }
                }
                else
                {
                    sysLOG.Debug(r.Name + ".IsSupported = false");
                }
            });
            if (plugin == null)
            {
                sysLOG.Error("No plugin found.");
                throw NoPluginFound();
            }
            return plugin;
        }

        /// <summary>
        /// Finds and Returns the correct plug-in by checking the isSupported method
        /// </summary>
        /// <param name="archivePlugins">List of plug-ins</param>
        /// <param name="args">derived class of the arguments class specific for this plugin</param>
        /// <returns>the first plug-in that supports the supplied arguments</returns>
        public static ArchiveBase FindPlugin(List<ArchiveBase> archivePlugins, GetExamArguments args)
        {
            ArchiveBase plugin = null;
            // find the correct plugin
            archivePlugins.ForEach((ArchiveBase r) =>
            {
                if (r.IsSupported(args))
                {
                    sysLOG.Debug(r.Name + ".IsSupported = true");
                    if (plugin == null)
                    {
                        plugin = r;
                    }
                }
                else
                {
                    sysLOG.Debug(r.Name + ".IsSupported = false");
                }
            });
            if (plugin == null)
            {
                sysLOG.Error("No plugin found.");
                throw NoPluginFound();
            }
            return plugin;
        }


    }
}

namespace Zendeza.Services.Archive.Common
{
    /// <summary>
    /// general archive exception
    /// codes: 
    /// 1000 - unknown
    /// 1001 - not implemented
    /// 1002 - Get exam failed
    /// 1003 - exam not found
    /// 1004 - file id not found
    /// 1008 - plugin not found
    /// 1010 - add exam failed
    /// </summary>
    public class ArchiveException : Exception
    {
        private readonly string _Message = "";
        public override string Message { get { return this._Message; } }
        /// <summary>
        /// stores the code in the Data of the exception under the key "code"
        /// </summary>
        /// <param name="code">archive error code</param>
        /// <param name="message">message of the exception</param>
        public ArchiveException(int code, string message)
        {
            this.Data.Add("code", code);
            this._Message = message;
        }
        /// <summary>
        /// error 1000, unknown
        /// </summary>
        /// <param name="inner">inner exception that lead to this</param>
        public static ArchiveException UnknownError(Exception inner = null)
        {
            return new ArchiveException(1000, "Unknown Archive Error " + (inner == null ? "" : ":" + inner.Message));
        }
        /// <summary>
        /// error 1001, not implemented
        /// </summary>
        public static ArchiveException NotImplemented()
        {
            return new ArchiveException(1001, "Function not implemented");
        }
    }
}

namespace Zendeza.Services.Archive.Common
{
    /// <summary>
    /// general exam reduction data
    /// </summary>
    public class GetExamArguments
    {
        public GetExamArguments()
        {

        }
        //
        // Summary:
        //     Holds the Name of the resource, has to correspond with the entries in the location
        //     names in the Architect Database
        public string ResourceName { get; set; }

        //
        // Summary:
        //     Gets the database name.
        public string DatabaseName { get; set; }

        //
        // Summary:
        //     base storage path
        public string BasePath { get; set; }
        //
        // Summary:
        //     Sets the password, leave empty if no password should be used.
        public string Password { get; set; }
        //
        // Summary:
        //     Sets the username.
        public string UserName { get; set; }
        //
        // Summary:
        //     Use the Sql Auth or Windows Auth.
        public bool UseSqlAuth { get; set; }
        //
        // Summary:
        //     Sets the sql server name.
        public string ServerName { get; set; }
        //
        // Summary:
        //     Sql Provider.
        public string Provider { get; set; }

        //
        // Summary:
        //     ID of the patient
        public int PatientID { get; set; }

        //
        // Summary:
        //     ID of the Exam (RDA File) to get
        public int ExamID { get; set; }

        //
        // Summary:
        //     ID of the corresponding eeg file
        public int FileID { get; set; }
    }
}

namespace Zendeza.Services.Archive.Common
{
    public class GetExamResult
    {
        //
        // Summary:
        //     patient first name saved in the database
        public string PatientFirstName { get; set; }

        //
        // Summary:
        //     patient last name saved in the database
        public string PatientLastName { get; set; }

        //
        // Summary:
        //     datetime saved in the database
        public DateTime ExamDateTime { get; set; }

        //
        // Summary:
        //     comment of the exam
        public string ExamComment { get; set; }

        //
        // Summary:
        //     local path(E:\\Exams\\{Patient ID}\\{Exam ID}.extension) of the eeg file saved in the database
        public string EEGPath { get; set; }

        //
        // Summary:
        //     local path of the shot event file saved in the database
        public string EventPath { get; set; }

        //
        // Summary:
        //     local paths of all videos in the database
        public String[] VideoPaths { get; set; }
        //
        // Summary:
        //     ID of the Technician
        public int TechnicianID { get; set; }

        //
        // Summary:
        //     ID of the Doctor
        public int DoctorID { get; set; }

        //
        // Summary:
        //     ID of the Doctor that requested the exam
        public int ReqDoctorID { get; set; }

        //
        // Summary:
        //     ID of the HospitalDepartment
        public int HospitalDepartmentID { get; set; }
    }
}
