/*
 * Moves exam files into their final places on disk and keeps the video file references in EEG
 * headers pointing at the right files. The AdjustFileSystem overloads recompute each file's local
 * path from its internal ID, reconnect it, and move temporary files into that path, creating
 * folders first. The Exam overload then updates EEG headers from temporary IDs and clears those
 * IDs. ModifyExamFileSystem pairs each source file with an equal file in the destination exam,
 * renames it to the destination path, then rewrites each EEG header's video ID list to destination
 * IDs. Failures in ModifyExamFileSystem are logged and returned as null.
 */
using Common.Logging;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Framework.FileOperations;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Zendeza.Services.Archive.Managers
{
    public static class ExamManager
    {

        private static readonly ILog log = LogManager.GetCurrentClassLogger();

        internal static void AdjustFileSystem(Exam exam)
        {
            foreach (var g in exam.ExamFiles)
            {
                g.AdjustLocalPathFromInternalID();
                g.Reconnect();
                if (g.IsTempFile)
                {
                    FileOperation.CreateDirectoryFromFilePath(g.FullPath);
                    System.IO.File.Move(g.TempFullPath, g.FullPath);
                    // After the move the file no longer carries its temporary source path.
                    g.TempFullPath = string.Empty;
                }
            }

            // modifica EEG header (eeg4) per video.
            foreach (var file in exam.ExamFiles.Where(e => e.IsEeg))
            {
                // This runs only after every file has been moved and reconnected, so header
                // updates see the final paths.
                Services.Archive.Helpers.EegHeader4Helper.AdjustVideoHeaderFromTempID(file, exam);
            }

            // TempID is reset only after the header pass, which is given the exam while the
            // temporary IDs are still set.
            foreach (var e in exam.ExamFiles)
            {
                e.TempID = 0;
            }
        }

        /// <summary>
        /// Single-file variant: no EEG header adjustment and TempID is left unchanged.
        /// </summary>
        internal static void AdjustFileSystem(ExamFile examFile)
        {
            examFile.AdjustLocalPathFromInternalID();
            examFile.Reconnect();
            if (examFile.IsTempFile)
            {
                FileOperation.CreateDirectoryFromFilePath(examFile.FullPath);
                System.IO.File.Move(examFile.TempFullPath, examFile.FullPath);
                examFile.TempFullPath = string.Empty;
            }
        }

        /// <summary>
        /// Modified folders path on file system for all examFiles of exam 
        /// sourceExam info are not updated
        /// </summary>
        /// <param name="examFileToModify">exam files included in the exam, TempSrc folder info are fill </param>
        /// <param name="examDest">Exam of file to add, with TempDest folder info are fill fill</param>
        /// <param name="resourceFolder">radice path di archivio</param>
        /// <returns></returns>
        public static List<ExamFile> ModifyExamFileSystem(List<ExamFile> examFileToModify, Exam examDest, string resourceFolder, bool isJetProvider)
        {
            Dictionary<ExamFile, ExamFile> examDestFile = new Dictionary<ExamFile, ExamFile>();
            foreach (var item in examFileToModify)
            {
                // Matching uses ExamFile.Equals and takes the first equal destination file.
                ExamFile fileToAdd = examDest.ExamFiles.FirstOrDefault(f => f.Equals(item));
                if (fileToAdd != null)
                {
                    examDestFile.Add(item, fileToAdd);
                }
            }

            // Any source file without a match makes the counts differ, so the method returns
            // before touching the disk.
            if (examDestFile.Count != examFileToModify.Count)
            {
                log.ErrorFormat("[ExamManager.ModifyExamFileSystem] Method failed. Some exam files have no matching file in destination exam");
                return null;
            }

            // A failure returns null, and files renamed before it stay at their new paths.
            try
            {
                // create path file system folders
                System.IO.Directory.CreateDirectory(examDest.GetExamFullPath(resourceFolder, isJetProvider));

                foreach (var item in examFileToModify)
                {
                    // Both paths are built under resourceFolder from the unconnected file
                    // locations, one for the source file and one for its paired destination file.
                    var polyFrom = item.GetUnconnectedFullPath(resourceFolder);
                    var polyTo = examDestFile[item].GetUnconnectedFullPath(resourceFolder);
                    log.DebugFormat("[ExamManager.ModifyExamFileSystem] create folder \"{0}\"", polyTo);
                    FileOperation.CreateDirectoryFromFilePath(polyTo);
                    log.DebugFormat("[ExamManager.ModifyExamFileSystem] move \"{0}\" to \"{1}\"", polyFrom, polyTo);
                    FileOperation.RenameFile(polyFrom, polyTo);
                    log.DebugFormat("[ExamManager.ModifyExamFileSystem] end move \"{0}\" to \"{1}\"", polyFrom, polyTo);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("[ExamManager.ModifyExamFileSystem] Method failed. Exception: {0}", ex.ToString());
                return null;
            }

            // The result holds the destination files, not the source files.
            List<ExamFile> result = examDestFile.Values.ToList();

            // modifica EEG header (eeg4) per video.
            var videoList = result.FindAll(f => f.IsEeg);
            foreach (var file in videoList)
            {
                var path = file.GetUnconnectedFullPath(resourceFolder);
                try
                {
                    // Example: a header listing [5, 7], where source files 5 and 7 pair with
                    // destination files 12 and 13, is rewritten as [12, 13] in the same order. An
                    // ID with no source file is logged and dropped, so the list can shrink.
                    List<int> origValList = Helpers.EegHeader4Helper.ReadVideoFileNumbers(path);
                    List<int> destValList = new List<int>();
                    foreach (var item in origValList)
                    {
                        var item1 = examFileToModify.FirstOrDefault(f => (f.ID == item));
                        if (item1 != null)
                        {
                            destValList.Add(examDestFile[item1].ID);
                        }
                        else
                        {
                            log.WarnFormat("[ExamManager.ModifyExamFileSystem] Missing Video File with ID={0}", item);
                        }
                    }
                    Services.Archive.Helpers.EegHeader4Helper.WriteVideoFileNumbers(path, destValList);
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("[ExamManager.ModifyExamFileSystem] Eeg4 header error; file=\"{0}\". Exception: {1}", path, ex.ToString());
                    // A header error also returns null, even though all files have already been
                    // moved.
                    return null;
                }
            }

            return result;
        }
    }
}
