/*
 * Builds the environment the EegReviewX tests run against: a fresh directory, a SettingsService
 * initialised from the "Default Settings" folder found above the test binaries, and that service
 * plus the result of UserManagerService.DisableLogon() registered in the IoC container. It then
 * writes a trace into the directory and opens an EegService in edit mode over a one-exam visit.
 * Tests reach the exam through Service, may call Reopen to rebuild it over the same visit and
 * settings folder, and must dispose the fixture, which disposes the service before deleting the
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Settings;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Services.EegReviewX
{
    /// <summary>
    /// The program's start as EegReviewer makes it: settings folder filled from the shipped "Default Settings",
    /// settings and user services registered, then an EegService over a trace written by the project's writers.
    /// </summary>
    internal sealed class ExamFixture : IDisposable
    {
        public ExamFixture()
        {
            Dir = TraceFixture.NewDir();
            var settings = new SettingsService(BrainQuickType.BrainQuickViewer);
            settings.Init(null, DefaultSettingsFolder(), Dir, "Zendeza", "BrainQuickViewer", "PC1", "user1", "1.0.0.0");
            IocServiceContainer.RegisterService<ISettingsService>(settings);
            IocServiceContainer.RegisterService(UserManagerService.DisableLogon());
            // The folder handed to every EegService is the one the settings service reports after
            // Init, not Dir itself.
            SettingsFolder = settings.CurrentUserPathUnitsComputerNameSettings;

            TracePath = TraceFixture.Create(Dir);
            Visit = new VisitContext
            {
                PatientFirstName = "Mario",
                PatientLastName = "Rossi",
                ExamFiles = new List<ExamContext> { new ExamContext
                {
                    // The events and analysis files take the trace's own path with the extension
                    // changed, so they sit beside it in Dir.
                    PathFileEeg = TracePath,
                    PathFileEvents = Path.ChangeExtension(TracePath, "evt"),
                    PathFileAnalysis = Path.ChangeExtension(TracePath, "fft"),
                    ListPathFileVideo = new List<string>()
                } }
            };
            Service = new EegService(1, Visit, FileOpenMode.Edit, SettingsFolder, BrainQuickType.BrainQuickViewer);
        }

        public string Dir { get; }
        public string SettingsFolder { get; }
        public string TracePath { get; }
        public VisitContext Visit { get; }
        public EegService Service { get; private set; }

        public static string DefaultSettingsFolder()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries' folder until one holds a "BrainQuickViewer"
            // subfolder; dir becomes null once the drive root has been passed.
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "BrainQuickViewer")))
            {
                dir = dir.Parent;
            }
            if (dir == null)
                throw new DirectoryNotFoundException("BrainQuickViewer not found above " + AppDomain.CurrentDomain.BaseDirectory);
            return Path.Combine(dir.FullName, "BrainQuickViewer", "Default Settings");
        }

        public void Reopen()
        {
            // The old service is disposed before its replacement is built over the same visit,
            // settings folder and open mode.
            Service.Dispose();
            Service = new EegService(1, Visit, FileOpenMode.Edit, SettingsFolder, BrainQuickType.BrainQuickViewer);
        }

        public void Dispose()
        {
            Service.Dispose();
            // An IOException during deletion is swallowed so cleanup cannot fail the test; the
            // directory may then remain on disk.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
