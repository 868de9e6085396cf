using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Data.Exam
{
    public class ExamUnitOfWorkTests
    {
        private static VisitContext Visit(params string[] traces) =>
            new VisitContext { ExamFiles = traces.Select(t => new ExamContext { PathFileEeg = t, ListPathFileVideo = new List<string>() }).ToList() };

        private static T Use<T>(VisitContext visit, FileOpenMode mode, Func<MultiExamEegUnitOfWork, T> job)
        {
            var unitOfWork = new MultiExamEegUnitOfWork(visit, mode);
            try { return job(unitOfWork); }
            finally { unitOfWork.Dispose(); }
        }

        [Fact]
        public void ArchivedMontageIsSavedUpdatedAndRemovedInTheTrace()
        {
            var visit = Visit(TraceFixture.Create(TraceFixture.NewDir()));
            var montage = new Zendeza.Domain.Entities.Montage { Name = "Bipolar", BaseTime = new BaseTime(TimeSpan.FromSeconds(10)), MasterGain = 70m };
            montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(2L, 1L), Gain = 50m, HighPassCutoffFrequency = 0.5m, LowPassCutoffFrequency = 30m });
            Use(visit, FileOpenMode.Edit, u => { u.ArchivedMontageRepository.Add(montage); u.Commit(); return 0; });

            Use(visit, FileOpenMode.Edit, u =>
            {
                var loaded = u.ArchivedMontageRepository.GetAll().Single();
                var line = loaded.MontageLines.Single();
                Assert.Equal(("Bipolar", 70m, 2L, 1L, 50m, 0.5m, 30m), (loaded.Name, loaded.MasterGain, line.InvNotInvElectrodeIDs.Item1, line.InvNotInvElectrodeIDs.Item2, line.Gain, line.HighPassCutoffFrequency, line.LowPassCutoffFrequency));
                loaded.Name = "Transverse";
                u.ArchivedMontageRepository.Update(loaded);
                u.Commit();
                return 0;
            });

            Use(visit, FileOpenMode.Edit, u =>
            {
                var loaded = u.ArchivedMontageRepository.GetAll().Single();
                Assert.Equal("Transverse", loaded.Name);
                u.ArchivedMontageRepository.Remove(loaded);
                u.Commit();
                return 0;
            });

            Assert.Empty(Use(visit, FileOpenMode.ReadOnly, u => u.ArchivedMontageRepository.GetAll()));
        }
    }
}
