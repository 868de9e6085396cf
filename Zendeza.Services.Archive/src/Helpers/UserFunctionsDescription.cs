/*
 * Holds the display text for each user permission as a public static string. The fields are
 * neither const nor readonly, so any code can assign new text at runtime, and every later reader
 * sees the changed value.
 */
namespace Zendeza.Services.Archive.Helpers
{
    public static class UserFunctionsDescription
    {
        public static string CanCreateReportValue = "Can Create Report";
        /// <summary>
        /// The escaped quotes display as "Confirm"/"Sign" and "Read" in the resulting text.
        /// </summary>
        public static string CanSetMarkerToReadValue = "Can \"Confirm\"/\"Sign\" Report - Set Marker to \"Read\"";
        public static string CanReduceEegAndVideoManuallyValue = "Can Reduce EEG and Video Manually";
        public static string CanDeleteVideoFilesValue = "Can Delete Video files";
        public static string CanDeleteEegsValue = "Can Delete EEG files";
        public static string CanDeletePatientsValue = "Can Delete Patients from Database";
        public static string CanArchiveManuallyValue = "Can \"Archive\" (i.e.Move to Archive Resource) Manually";
        public static string CanDefineStatisticItemsValue = "Can Define Statistic Items";
        public static string CanBurnDVDValue = "Can Burn DVD - BD";
        public static string CanModifyTechDoctInforInExamPropertyValue = "Can Modify Technician-Doctor Info in Exam property";
        public static string CanAccessHisValue = "Can Access to External HIS Interface";
        public static string CanModifySettingsValue = "Can Modify Settings";
        public static string CanAcquireEegValue = "Can Acquire EEG";
    }
}
