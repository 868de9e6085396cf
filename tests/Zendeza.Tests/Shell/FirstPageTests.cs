using System;
using System.Linq;
using Xunit;
using Zendeza.Domain.Types;
using Zendeza.Tests.Data.Eeg;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Shell
{
    [Collection("EegReviewX")]
    public class FirstPageTests
    {
        /// <summary>
        /// What the trace view loads on a first start: with no stored choice it takes the raw montage and the first
        /// matrix of the shipped settings, and the page is read with both (no matrix, no traces).
        /// </summary>
        [Fact]
        public void FreshSettingsGiveTheFirstPageAMontageAMatrixAndTraces()
        {
            using (var f = new ExamFixture())
            {
                f.Service.CreateMontageAndTraceDataService(1);
                var montage = f.Service.GetMontageService(1).GetAllMontages().First(m => m.MontageType == MontageType.Raw);
                var matrix = f.Service.SrcMatrixService.GetAllMatrixes().First();

                var page = f.Service.GetTraceDataService(1).GetFilteredMountedData(montage.ID, matrix.ID, TraceFixture.Start, TimeSpan.FromSeconds(1));

                Assert.Equal(2, page.Count);
                Assert.True(page[0].Length >= TraceFixture.Fs);
            }
        }
    }
}
