/*
 * Reads, writes and resets analysed trend data that is spread over several data contexts, each
 * covering a span from StartDate to EndDate. GetAnalysedData picks the contexts that overlap the
 * requested window, sorts them by start, asks each one for its slice and joins the slices series
 * by series. Append sends new data to the context whose span holds the timestamp. ResetAllData
 * goes to every context, and GetAlreadyAnalysedTime asks only the last context in list order.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Data.Analyser.MultiManagers
{
    internal class MultiDataManager
    {
        private IMultiAnalyserContext multiAnalyserContext;

        public MultiDataManager(IMultiAnalyserContext multiAnalyserContext)
        {
            this.multiAnalyserContext = multiAnalyserContext;
        }

        internal List<AnalyserTrendData> GetAnalysedData(DateTime begin, TimeSpan duration)
        {
            // A context overlaps the window when it ends after `begin` and starts before `begin +
            // duration`.
            List<IAnalyserDataContext> contexts = multiAnalyserContext.Contexts.FindAll(e => e.EndDate > begin && e.StartDate < (begin + duration));

            // With no overlap, the whole request goes to the first context in list order.
            // `First()` throws InvalidOperationException if Contexts is empty.
            if (contexts.Count == 0)
                return multiAnalyserContext.Contexts.First().GetAnalysedData(begin, duration);

            contexts.Sort((e1, e2) => e1.StartDate.CompareTo(e2.StartDate));
            List<AnalyserTrendData> result = new List<AnalyserTrendData>();
            DateTime currDateTime = begin;
            for (int i = 0; i < contexts.Count; i++)
            {
                DateTime endDateTime;

                // Each slice runs up to the next context's start, and the last slice runs to the
                // window end. Example: begin 10:00, duration 3h, contexts starting 09:00 and 11:30
                // give 10:00–11:30 from the first and 11:30–13:00 from the second.
                if (i == contexts.Count - 1)
                    endDateTime = begin + duration;
                else
                    endDateTime = contexts[i + 1].StartDate;

                List<AnalyserTrendData> partialResult = contexts[i].GetAnalysedData(currDateTime, endDateTime - currDateTime);
                result = ConcatenateListOfArray(result, partialResult);

                currDateTime = endDateTime;
            }

            return result;
        }

        internal void Append(DateTime currDateTime, List<AnalyserTrendData> t)
        {
            // Matches the half-open span StartDate <= time < EndDate. With no match, the data is
            // not appended anywhere.
            IAnalyserDataContext analyserDataContext = multiAnalyserContext.Contexts.FirstOrDefault(e => e.EndDate > currDateTime && e.StartDate <= currDateTime);
            if (analyserDataContext == null)
                return;

            analyserDataContext.Append(currDateTime, t);
        }

        internal void ResetAllData()
        {
            foreach (IAnalyserDataContext analyserDataContext in multiAnalyserContext.Contexts)
            {
                analyserDataContext.ResetAllData();
            }
        }

        /// <summary>
        /// The first call returns `appendList` itself. Later calls pair entries by index, so
        /// `appendList` needs at least `inputList.Count` entries. The Values of each `inputList`
        /// entry are replaced in place by the joined arrays.
        /// </summary>
        public List<AnalyserTrendData> ConcatenateListOfArray(List<AnalyserTrendData> inputList, List<AnalyserTrendData> appendList)
        {
            if (inputList.Count == 0)
                return appendList;

            for (int i = 0; i < inputList.Count; i++)
                inputList[i].Values = inputList[i].Values.ConcatenateArrayOfArrays(appendList[i].Values);

            return inputList;
        }

        internal DateTime GetAlreadyAnalysedTime()
        {
            // Uses the last context in list order, not the latest by date. Throws if Contexts is
            // empty.
            return multiAnalyserContext.Contexts.Last().GetAlreadyAnalysedTime();
        }
    }
}
