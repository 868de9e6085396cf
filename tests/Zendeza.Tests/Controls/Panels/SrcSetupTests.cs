using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Domain.Entities;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Controls.Panels
{
    /// <summary>
    /// The SRC setup dialog (Zendeza.Controls.SrcSetup) saves its whole list through SrcMatrixService.SaveAllMatrixes; its view model
    /// (WPF window options) and grid validation do not load under Mono, so the save is driven as its command does.
    /// </summary>
    [Collection("EegReviewX")]
    public class SrcSetupTests : IDisposable
    {
        private readonly ExamFixture exam = new ExamFixture();

        public void Dispose()
        {
            exam.Dispose();
        }

        [Fact]
        public void EditedAddedAndDeletedMatrixesAreStoredForTheNextSession()
        {
            var shown = exam.Service.SrcMatrixService.GetAllMatrixes();
            var first = shown.First();

            // "Duplicate" twice, then a row edited (an electrode less its neighbour) and the first matrix deleted.
            var kept = (SrcMatrix)first.Clone();
            kept.ID = Guid.NewGuid();
            kept.Name = "Bipolar";
            kept.Lines[0].MatrixWeights[1].Weight = -1;
            var edited = new List<SrcMatrix> { kept };
            exam.Service.SrcMatrixService.SaveAllMatrixes(shown.Concat(edited).ToList());
            kept.Lines[0].MatrixWeights[1].Weight = -0.5f;
            exam.Service.SrcMatrixService.SaveAllMatrixes(edited);

            exam.Reopen();
            var stored = Assert.Single(exam.Service.SrcMatrixService.GetAllMatrixes());
            Assert.Equal(kept.ID, stored.ID);
            Assert.Equal("Bipolar", stored.Name);
            Assert.Equal(new[] { 1f, -0.5f }, stored.Lines[0].MatrixWeights.Take(2).Select(w => w.Weight));
        }
    }
}
