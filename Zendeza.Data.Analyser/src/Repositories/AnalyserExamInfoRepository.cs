/*
 * Builds an exam timing summary from the start and end dates the IMultiAnalyserContext holds at
 * the time of the call. Each Get creates a new object, so later context changes need another Get,
 * and Update only marks a passed-in summary as Modified.
 */
namespace Zendeza.Data.Analyser.Repositories
{
    using Zendeza.Data.Common;
    using Zendeza.Domain.ComplexTypes;
    using Zendeza.Domain.Core.Common.Types;
    using Zendeza.Domain.Core.Repositories;

    public class AnalyserExamInfoRepository : ISingleRepository<AnalyserExamInfo>
    {
        private IMultiAnalyserContext multiAnalyserContext;

        public AnalyserExamInfoRepository(IMultiAnalyserContext analyserDataContext)
        {
            multiAnalyserContext = analyserDataContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public AnalyserExamInfo Get()
        {
            // Example: a start of 10:00 and an end of 10:45 give an actual duration of 45 minutes,
            // computed as EndAnalyseDate minus the context's StartDate.
            var analyserExamInfo = new AnalyserExamInfo()
            {
                StartAnalyseDate = multiAnalyserContext.StartDate,
                EndAnalyseDate = multiAnalyserContext.EndDate
            };

            // Get it in one place only.
            analyserExamInfo.ActualAnalyseDuration = analyserExamInfo.EndAnalyseDate - multiAnalyserContext.StartDate;

            return analyserExamInfo;
        }

        public void Update(AnalyserExamInfo t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }
    }
}
