/*
 * Gathers the files of several exams around their selected EEG recordings and keeps them in two
 * linked views: a flat list of every wrapper, and a map from each EEG wrapper to its exam's event
 * file, analyser data file and videos. The constructor builds both views. The list properties
 * filter the flat list on every call. The update methods either swap one file's wrapper in both
 * views or set an interval in place, and in-place changes show through either view because both
 * hold the same wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Domain.Archive.ComplexType
{
    public class MultiExamEegContext
    {
        /// <summary>
        /// Holds wrappers in insertion order, and the dictionary's keys and values are these same
        /// objects.
        /// </summary>
        private readonly List<ExamFileInformation> examInformationFiles = new List<ExamFileInformation>();

        /// <summary>
        /// Item1 is the event wrapper and Item2 the analyser wrapper, and each is null when the
        /// exam lacks that file; Item3 holds the videos and may be empty.
        /// </summary>
        public Dictionary<ExamFileInformation, Tuple<ExamFileInformation, ExamFileInformation, List<ExamFileInformation>>> ExamRelatedFilesDictionary { get; } =
            new Dictionary<ExamFileInformation, Tuple<ExamFileInformation, ExamFileInformation, List<ExamFileInformation>>>();

        public FileOpenMode GlobalOpenMode { get; private set; }

        public MultiExamEegContext(List<Exam> exams, FileOpenMode globalOpenMode, List<int> eegFileIDs)
        {
            GlobalOpenMode = globalOpenMode;

            foreach (var exam in exams)
            {
                // Reset for each exam and overwritten on each match, so if several files of one
                // exam match, all of them enter the list but only the last becomes a dictionary
                // key.
                ExamFileInformation eegFileInformation = null;

                foreach (var ef in exam.ExamFiles)
                {
                    // A file needs both the EEG flag and an ID listed in eegFileIDs; an EEG file
                    // with an unlisted ID is left out.
                    if (ef.IsEeg && eegFileIDs.Exists(e => e == ef.ID))
                    {
                        eegFileInformation = new ExamFileInformation(ef) {OpenMode = globalOpenMode};
                        examInformationFiles.Add(eegFileInformation);
                    }
                }
                // An exam with no selected EEG file contributes nothing, not even its event,
                // analyser or video files.
                if (eegFileInformation != null) //Pour chaque EEG.
                {
                    ExamFileInformation eventFileInformation = null;
                    ExamFileInformation analyserData = null;
                    var videoFileInformationList = new List<ExamFileInformation>();

                    if (exam.EventFile != null)
                    {
                        // Unlike the EEG wrappers, the event, analyser and video wrappers are not
                        // given globalOpenMode here.
                        eventFileInformation = new ExamFileInformation(exam.EventFile);
                        examInformationFiles.Add(eventFileInformation);
                    }
                    if (exam.AnalyserDataFile != null)
                    {
                        analyserData = new ExamFileInformation(exam.AnalyserDataFile);
                        examInformationFiles.Add(analyserData);
                    }

                    // Takes every video file of the exam, without checking eegFileIDs.
                    videoFileInformationList = exam.ExamFiles.Where(f => f.IsVideo).Select(f => new ExamFileInformation(f)).ToList();
                    examInformationFiles.AddRange(videoFileInformationList);
                    ExamRelatedFilesDictionary.Add(eegFileInformation, new Tuple<ExamFileInformation, ExamFileInformation, List<ExamFileInformation>>(eventFileInformation, analyserData, videoFileInformationList));
                }
            }
        }


        /// <summary>
        /// Each of these properties builds a new list on every access, in list order, so the
        /// results follow later updates, but editing a returned list changes nothing here.
        /// </summary>
        public List<string> EegFilePathList => examInformationFiles.Where(f => f.ExamFile.IsEeg).Select(e => e.ExamFile.FullPath).ToList();
        public List<ExamFileInformation> EegFileInformationList => examInformationFiles.Where( f => f.ExamFile.IsEeg).ToList();
        public List<ExamFileInformation> EventFileInformationList => examInformationFiles.Where( f => f.ExamFile.IsEventsFile).ToList();
        public List<ExamFileInformation> AnalyserDataFileInformationList => examInformationFiles.Where( f => f.ExamFile.IsAnalyserDataFile).ToList();
        public List<string> VideoFilePathList => examInformationFiles.Where( f => f.ExamFile.IsVideo).Select(e => e.ExamFile.FullPath).ToList();

        
        /// <summary>
        /// Compares TempFullPath exactly; a match must exist, because Find returns null otherwise
        /// and reading ExamFile then throws NullReferenceException.
        /// </summary>
        public ExamFile GetEventFileFromTempFullpath(string tempFullpath)
        {
            return examInformationFiles.Find(f => f.ExamFile.IsEventsFile && f.ExamFile.TempFullPath == tempFullpath).ExamFile;
        }

        public ExamFile GetAnalyserFileFromTempFullpath(string tempFullpath)
        {
            return examInformationFiles.Find(f => f.ExamFile.IsAnalyserDataFile && f.ExamFile.TempFullPath == tempFullpath).ExamFile;
        }

        public void UpdateTempExamFile(ExamFile examFile)
        {
            // Targets the first wrapper with the same exam ID and file type ID; one must exist,
            // since current.Begin is read without a null check.
            var current = examInformationFiles.FirstOrDefault(f => f.ExamFile.ExamID == examFile.ExamID && f.ExamFile.ExamFileTypeID == examFile.ExamFileTypeID);

            // Keeps the old interval but takes GlobalOpenMode instead of the old wrapper's mode.
            var newFileInformation = new ExamFileInformation(examFile)
            {
                Begin = current.Begin,
                End = current.End,
                OpenMode = GlobalOpenMode
            };
            // Removing and then appending moves the file to the end of the list, which changes the
            // order the list properties return.
            examInformationFiles.Remove(current);
            examInformationFiles.Add(newFileInformation);

            // Loops over a snapshot because entries are removed and re-added inside the loop;
            // changing the dictionary while enumerating it directly throws
            // InvalidOperationException.
            foreach (var entry in ExamRelatedFilesDictionary.ToList())
            {
                var related = entry.Value;
                if (entry.Key != current && related.Item1 != current && related.Item2 != current && !related.Item3.Contains(current))
                    continue;

                ExamRelatedFilesDictionary.Remove(entry.Key);
                // Replaces current wherever it appears; for example, E to (ev, null, [v1,
                // current]) becomes E to (ev, null, [v1, new]), with a freshly built video list.
                ExamRelatedFilesDictionary.Add(entry.Key == current ? newFileInformation : entry.Key,
                    new Tuple<ExamFileInformation, ExamFileInformation, List<ExamFileInformation>>(
                        related.Item1 == current ? newFileInformation : related.Item1,
                        related.Item2 == current ? newFileInformation : related.Item2,
                        related.Item3.Select(v => v == current ? newFileInformation : v).ToList()));
            }
        }

        /// <summary>
        /// Only stores the mode: wrappers already in the list keep their own, and the new mode
        /// reaches them only through UpdateTempExamFile.
        /// </summary>
        public void UpdateGlobalOpenMode(FileOpenMode fileOpenMode)
        {
            GlobalOpenMode = fileOpenMode;
        }

        public void UpdateFileInterval(string eegFilepath, DateTime begin, DateTime end)
        {
            // Searches all wrappers, not only EEG ones; a match must exist, or the next line
            // throws NullReferenceException.
            var eegFileInformationToUpdate = examInformationFiles.FirstOrDefault(f => f.ExamFile.FullPath == eegFilepath);
            // Every wrapper of that exam, including its event, analyser and video files, is
            // modified in place, so the dictionary shows the new interval too.
            var ejFilesToUpdate = examInformationFiles.FindAll(f => f.ExamFile.ExamID == eegFileInformationToUpdate.ExamFile.ExamID);

            foreach (var file in ejFilesToUpdate)
            {
                file.Begin = begin;
                file.End = end;
            }
        }
    }
}
