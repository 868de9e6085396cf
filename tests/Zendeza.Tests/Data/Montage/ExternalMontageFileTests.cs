/*
 * Checks ExternalMontageUnitOfWork and ExternalMontageContext5 against montage files in a per-test
 * temporary folder. Montages are written to a minimal XML file and read back field by field. A
 * legacy binary file is loaded while another handle keeps it open, and an unsaved montage survives
 * ReloadMontage. A file with a malformed attribute must raise FormatException instead of loading
 * as empty. The tests that commit first register a UserManagerService with logon disabled in the
 * shared container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Exam;
using Zendeza.Data.ExternalMontage5;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;

namespace Zendeza.Tests.Data.ExternalMontages
{
    public class ExternalMontageFileTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mtg" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void ExternalMontagesAreWrittenAndReadAsXml()
        {
            // The container outlives each test, so the service is registered only once across the
            // tests that need it.
            if (!IocServiceContainer.HasService<UserManagerService>())
            {
                IocServiceContainer.RegisterService(UserManagerService.DisableLogon());
            }
            var path = Path.Combine(dir, "systemMontages.xml");
            // The file starts as an empty Montages root carrying a version and Guid, so the first
            // unit of work has nothing to load.
            File.WriteAllText(path, "<Montages Version=\"1.00\" Guid=\"" + Guid.NewGuid() + "\" />");
            var montage = new Zendeza.Domain.Entities.Montage { Name = "Longitudinal", BaseTime = new BaseTime(TimeSpan.FromSeconds(10)), MasterGain = 70m, GroupNames = new List<string> { "Left" } };
            montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(2L, 1L), Gain = 50m, ArgbColor = 0xFF0000FF, DerivationComment = "Fp1-F3" });

            using (var unitOfWork = new ExternalMontageUnitOfWork(path))
            {
                // CommitTemporary hands over the montage list and Commit writes it; the second
                // unit of work then reads the file from scratch.
                unitOfWork.CommitTemporary(new List<Zendeza.Domain.Entities.Montage> { montage });
                unitOfWork.Commit();
            }

            using (var unitOfWork = new ExternalMontageUnitOfWork(path))
            {
                var loaded = unitOfWork.ExternalMontageRepository.GetAll().Single();
                // The ID must survive the round trip, so the reader keeps the saved identity
                // rather than assigning a new one.
                Assert.Equal((montage.ID, "Longitudinal", 70m, "Left"), (loaded.ID, loaded.Name, loaded.MasterGain, loaded.GroupNames.Single()));
                var line = loaded.MontageLines.Single();
                Assert.Equal((2L, 1L, 50m, 0xFF0000FFu, "Fp1-F3"), (line.InvNotInvElectrodeIDs.Item1, line.InvNotInvElectrodeIDs.Item2, line.Gain, line.ArgbColor, line.DerivationComment));
                Assert.Equal(TimeSpan.FromSeconds(10), loaded.BaseTime.TimeInterval);
            }
        }

        [Fact]
        public void LegacyMontageFileOpenForReadingElsewhereIsLoaded()
        {
            var path = Path.Combine(dir, "EEG_ViewMontage.S98");
            // The buffer holds 30 Montage4 records, the same size TraceFixture gives its MONTAGE
            // area. Only the first record's name is set, and every other byte is zero.
            var bytes = new byte[30 * Marshal.SizeOf(typeof(Montage4))];
            Encoding.ASCII.GetBytes("Longitudinal").CopyTo(bytes, 0);
            File.WriteAllBytes(path, bytes);

            // This handle lets others read but not write, so the load succeeds only if the unit of
            // work opens the file without asking for write access.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var unitOfWork = new ExternalMontageUnitOfWork(path))
            {
                Assert.Equal("Longitudinal", unitOfWork.ExternalMontageRepository.GetAll().Single().Name);
            }
        }

        [Fact]
        public void ReloadingAMontageNotYetInTheFileKeepsIt()
        {
            var path = Path.Combine(dir, "systemMontages.xml");
            File.WriteAllText(path, "<Montages Version=\"1.00\" Guid=\"" + Guid.NewGuid() + "\" />");
            // The montage is added in memory only and never saved, so the file has no entry for
            // its ID when ReloadMontage runs.
            var context = new ExternalMontageContext5(path);
            var montage = new Zendeza.Domain.Entities.Montage { ID = Guid.NewGuid(), Name = "New" };
            context.Montages.Add(montage);

            context.ReloadMontage(montage.ID);

            // Assert.Same requires the very instance that was added to remain, not a copy and not
            // an empty list.
            Assert.Same(montage, context.Montages.Single());
        }

        [Fact]
        public void MontageFileWithABadValueIsNotReadAsEmpty()
        {
            if (!IocServiceContainer.HasService<UserManagerService>())
            {
                IocServiceContainer.RegisterService(UserManagerService.DisableLogon());
            }
            var path = Path.Combine(dir, "systemMontages.xml");
            File.WriteAllText(path, "<Montages Version=\"1.00\" Guid=\"" + Guid.NewGuid() + "\" />");
            using (var unitOfWork = new ExternalMontageUnitOfWork(path))
            {
                unitOfWork.CommitTemporary(new List<Zendeza.Domain.Entities.Montage> { new Zendeza.Domain.Entities.Montage { Name = "Longitudinal", BaseTime = new BaseTime(TimeSpan.FromSeconds(10)) } });
                unitOfWork.Commit();
            }
            // The replacement needs the saved file to contain IsPageSpeed="false". If that exact
            // text were absent, the file would stay unchanged and the Throws assertion below would
            // fail.
            File.WriteAllText(path, File.ReadAllText(path).Replace("IsPageSpeed=\"false\"", "IsPageSpeed=\"no\""));

            using (var unitOfWork = new ExternalMontageUnitOfWork(path))
            {
                // The malformed value must surface as FormatException from GetAll rather than as
                // an empty montage list.
                Assert.Throws<FormatException>(() => unitOfWork.ExternalMontageRepository.GetAll());
            }
        }
    }
}
