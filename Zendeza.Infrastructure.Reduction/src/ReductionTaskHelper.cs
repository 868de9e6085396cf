using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Reduction;

namespace Zendeza.Infrastructure.Reduction
{
    /// <summary>
    /// Turns reduction protocols into the intervals to keep of an open EEG and into a reduction task.
    /// </summary>
    public static class ReductionTaskHelper
    {
        /// <summary>
        /// The regular expression of a simple pattern where "*" stands for any text and "?" for one character,
        /// matched against the whole text, ignoring case as the exact match does.
        /// </summary>
        public static string WildCardRegexRule(string pattern)
        {
            return "(?i)^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
        }

        /// <summary>
        /// The intervals every condition of the protocol selects, in time order; none without a protocol.
        /// </summary>
        public static List<ReductionInterval> MakeSelections(EegService eegService, ReductionProtocol protocol)
        {
            var result = new List<ReductionInterval>();
            if (protocol == null || eegService == null)
            {
                return result;
            }
            foreach (var condition in protocol.Conditions)
            {
                foreach (var selection in condition.MakeSelections(eegService))
                {
                    result.Add(new ReductionInterval(selection.Range, condition.DataType)
                    {
                        Trigger = selection.Trigger,
                        StartNote = protocol.StartNote,
                        EndNote = protocol.EndNote
                    });
                }
            }
            result.Sort();
            return result;
        }

        /// <summary>
        /// A draft task with one interval group per protocol over the EEG files of the visit and their event and video files.
        /// </summary>
        public static ReductionTask CreateReductionTask(string username, EegService eegService, List<ReductionProtocol> protocols)
        {
            var trace = eegService.GetMultiExamInfoTrace();
            var task = new ReductionTask(username)
            {
                FirstName = eegService.VisitContext.PatientFirstName,
                LastName = eegService.VisitContext.PatientLastName,
                RecordingStart = trace.RecordingBegin,
                RecordingEnd = trace.RecordingEnd,
                Status = ReductionStatus.Draft,
                Groups = protocols.Where(p => p != null).Select(p => new ReductionIntervalGroup
                {
                    ProtocolName = p.Name,
                    ExamCommentMode = p.ExamCommentMode,
                    ExamDateTimeMode = p.ExamDateTimeMode,
                    Combine = p.Combine,
                    Intervals = MakeSelections(eegService, p).ToArray()
                }).ToArray()
            };
            // Each trace file is followed by its event file (once written) and its videos, which the service reduces with it.
            foreach (var exam in eegService.VisitContext.ExamFiles)
            {
                task.Files.Add(exam.PathFileEeg);
                if (File.Exists(exam.PathFileEvents))
                    task.Files.Add(exam.PathFileEvents);
                task.Files.AddRange(exam.ListPathFileVideo ?? new List<string>());
            }
            return task;
        }
    }
}
