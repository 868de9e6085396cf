using Common.Logging;
using Zendeza.EegReviewX.Services;
using System;
using System.IO;

namespace Zendeza.Controls.Core.Helpers
{
    public static class DataExportHelper
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        public static string ZendezaFolder
        {
            get { return "Zendeza"; }
        }

        public static string BrainQuickFolder
        {
            get { return "BrainQuickEEG"; }
        }

        public static string HfoStatisticsCalculationFolder
        {
            get { return "Hfo statistics calculations"; }
        }

        /// <summary>
        /// Returns 'mydocuments\Zendeza\BrainQuickEEG'
        /// </summary>
        /// <returns>The app folder name if it exists. If it doesn't exists, it will be created and will return the path</returns>
        public static string GetBrainQuickDocumentsFolder()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ZendezaFolder, BrainQuickFolder);

            if (!Directory.Exists(path))
            {
                try
                {
                    DirectoryInfo di = Directory.CreateDirectory(path);
                }
                catch (Exception e)
                {
                    log.ErrorFormat("Globals->GetBrainQuickDocumentsFolder failed: {0}", e.ToString());
                    return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }

            return path;
        }

        /// <summary>
        /// Returns 'mydocuments\Zendeza\BrainQuickEEG\Hfo statistics calculations'
        /// </summary>
        /// <returns>The app folder name if it exists. If it doesn't exists, it will be created and will return the path</returns>
        public static string GetBrainQuickHfoStatisticsCalculationFolder()
        {
            string path = Path.Combine(GetBrainQuickDocumentsFolder(), HfoStatisticsCalculationFolder);

            if (!Directory.Exists(path))
            {
                try
                {
                    DirectoryInfo di = Directory.CreateDirectory(path);
                }
                catch (Exception e)
                {
                    log.ErrorFormat("Globals->GetBrainQuickHfoStatisticsCalculationFolder failed: {0}", e.ToString());
                    return GetBrainQuickDocumentsFolder();
                }
            }

            return path;
        }

        /// <summary>
        /// Returns 'filepath'
        /// Where filepath is => 'patientname-examinationdate-now.fileextension'
        /// </summary>
        /// <returns>The file path inside the given root folder</returns>
        public static string GetInstantFilePathForDataExporting(EegService visitService, string rootFolder, string fileExtension)
        {
            var examInfo = visitService.GetMultiExamInfoTrace();
            DateTime tstimestamp = examInfo.RecordingDate;
            string fileName = visitService.VisitContext.PatientFullName + "-" + tstimestamp.ToString("yyyyMMdd_HHmmss") + "-" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "." + fileExtension;
            return Path.Combine(rootFolder, fileName);
        }
    }
}
