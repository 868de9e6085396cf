/*
 * Builds one merged, ordered section list from all EEG data contexts; SetAll is not supported.
 * GetAll sorts every context's sections by StartTime, trims overlaps, numbers the sections from a
 * counter kept in the manager, and chains their relative times.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiSectionManager : IMultiEntityArrayManager<Section, IEegDataContext>
    {
        /// <summary>
        /// The counter is never reset, so IDs keep rising across GetAll calls: three sections get
        /// 1–3, and the next call gives 4–6.
        /// </summary>
        private int lastSessionID = 0;
        private MultiEegContext eegFileContextList;

        public MultiSectionManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public List<Section> GetAll()
        {
            var sections = new List<Section>();
            foreach (var eegFileContext in eegFileContextList.EegDataContexts)
            {
                sections.AddRange(eegFileContext.Sections);
            }

            // Working on new Section objects keeps the EndTime trims below off the contexts' own
            // sections.
            sections = sections.OrderBy(v => v.StartTime).Select(v => new Section(v)).ToList();

            for (int i = 0; i < (sections.Count - 1); i++)
            {
                if (sections[i].EndTime > sections[i + 1].StartTime)
                {
                    // An overlap is cut one tick before the next start: a section from 10:00 to
                    // 10:30 followed by one starting at 10:20 ends at 10:19:59.9999999.
                    sections[i].EndTime = sections[i + 1].StartTime - new TimeSpan(1);
                }
            }

            var sectionArray = new Section[sections.Count];
            for (int i = 0; i < sections.Count; i++)
            {
                sectionArray[i] = new Section(sections[i]) { ID = GetNewID() };
            }

            for (int j = 1; j < sectionArray.Length; j++)
            {
                // The loop runs in ascending order, so each section is offset by its predecessor's
                // already shifted EndTimeRelative.
                sectionArray[j].OffsetRelative(sectionArray[j-1].EndTimeRelative);
            }

            return sectionArray.ToList();
        }

        public bool SetAll(List<Section> sections, List<IEegDataContext> changedEegFileContext4s)
        {
            throw new NotSupportedException();
        }

        private long GetNewID()
        {
            return ++lastSessionID;
        }
    }
}
