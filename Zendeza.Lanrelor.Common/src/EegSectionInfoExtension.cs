/*
 * Converts between real recording time and file time for an EEG stored in sections, where each
 * section has a real span (Begin–End), a file span (FileBegin–FileEnd) and a Source Uri. A time
 * keeps the same offset from the start of the section that contains it. The TimeSpan overloads
 * count file time from the earliest sorted section of the same Source. The other methods find
 * sections and summarise the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Services.Dto;

namespace Zendeza.Lanrelor.Common
{
    public static class EegSectionInfoExtension
    {
        /// <summary>
        /// Returns the first section in list order whose real span contains t, with both bounds
        /// inclusive, or null if none does.
        /// </summary>
        public static EegSectionInfo GetCurrentEEGFromDateTime(this List<EegSectionInfo> eegInfos, DateTime t)
        {
            if (eegInfos == null)
            {
                throw new ArgumentNullException("eegInfos");
            }
            return eegInfos.Find(v => (v.Begin <= t) && (t <= v.End));
        }

        /// <summary>
        /// Searches only sections of the given file, ordered by the element type's own comparison.
        /// Example: a section with FileBegin 00:10 and Begin 14:00 maps fdt 00:15 to rdt 14:05. On
        /// false, rdt is left unchanged.
        /// </summary>
        public static bool GetRealDateTime(this List<EegSectionInfo> eegInfos, ref DateTime rdt, DateTime fdt, Uri file)
        {
            var selectedEegInfos = eegInfos.Where(i => i.Source == file).ToList();
            selectedEegInfos.Sort();
            var currentSection = selectedEegInfos.GetCurrentEEGFromFileDateTime(fdt);
            if (currentSection == null)
            {
                return false;
            }
            var timeSpan = fdt - currentSection.FileBegin;
            rdt = currentSection.Begin + timeSpan;
            return true;
        }

        public static bool GetRealDateTime(this List<EegSectionInfo> eegInfos, ref DateTime rdt, TimeSpan fts, Uri file)
        {
            var selectedEegInfos = eegInfos.Where(i => i.Source == file).ToList();
            selectedEegInfos.Sort();
            // First() throws InvalidOperationException when no section belongs to file.
            var fdt = selectedEegInfos.First().FileBegin + fts;
            return eegInfos.GetRealDateTime(ref rdt, fdt, file);
        }

        public static bool GetFileDateTime(this List<EegSectionInfo> eegInfos, ref DateTime fdt, out EegSectionInfo section, DateTime rdt)
        {
            // Searches all sections whatever their Source, so the returned section tells the
            // caller which file holds the instant.
            section = eegInfos.GetCurrentEEGFromDateTime(rdt);
            if (section == null)
            {
                return false;
            }
            var timeSpan = rdt - section.Begin;
            fdt = section.FileBegin + timeSpan;
            return true;
        }

        public static bool GetFileDateTime(this List<EegSectionInfo> eegInfos, ref TimeSpan fts, out EegSectionInfo section, DateTime rdt)
        {
            var fdt = DateTime.MinValue;
            if (!eegInfos.GetFileDateTime(ref fdt, out section, rdt))
            {
                return false;
            }
            var sourcePath = section.Source;
            var selectedEegInfos = eegInfos.Where(i => i.Source == sourcePath).ToList();
            selectedEegInfos.Sort();
            // Example: fdt 00:15 with the earliest section of that file starting at 00:10 gives
            // fts of five minutes.
            fts = fdt - selectedEegInfos.First().FileBegin;
            return true;
        }

        public static EegSectionInfo GetCurrentEEGFromFileName(this List<EegSectionInfo> eegInfos, string f)
        {
            if (eegInfos == null)
            {
                throw new ArgumentNullException("eegInfos");
            }
            return eegInfos.Find(v => v.Source.LocalPath == f);
        }

        public static EegSectionInfo GetCurrentEEGFromFileDateTime(this List<EegSectionInfo> eegInfos, DateTime t)
        {
            if (eegInfos == null)
            {
                throw new ArgumentNullException("eegInfos");
            }
            return eegInfos.Find(v => (v.FileBegin <= t) && (t <= v.FileEnd));
        }

        public static DateTime GetEndDateTime(this List<EegSectionInfo> eegInfos)
        {
            if (eegInfos == null)
            {
                throw new ArgumentNullException("eegInfos");
            }
            // Max and Min throw InvalidOperationException on an empty list.
            return eegInfos.Max(v => v.End);
        }

        public static DateTime GetStartDateTime(this List<EegSectionInfo> eegInfos)
        {
            if (eegInfos == null)
            {
                throw new ArgumentNullException("eegInfos");
            }
            return eegInfos.Min(v => v.Begin);
        }

        public static TimeSpan GetDuration(this List<EegSectionInfo> eegInfos)
        {
            if (eegInfos == null)
            {
                throw new ArgumentNullException("eegInfos");
            }
            // Gaps between sections are not counted, unlike in GetAbsoluteDuration, and an empty
            // list gives zero.
            return TimeSpan.FromMilliseconds(eegInfos.Sum(v => v.Duration.TotalMilliseconds));
        }

        public static TimeSpan GetAbsoluteDuration(this List<EegSectionInfo> eegInfos)
        {
            if (eegInfos == null)
            {
                throw new ArgumentNullException("eegInfos");
            }
            // Runs from the earliest Begin to the latest End, so gaps between sections are
            // included.
            return eegInfos.GetEndDateTime() - eegInfos.GetStartDateTime();
        }
    }
}
