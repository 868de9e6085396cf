/*
 * Checks the system settings files in one settings directory at startup, and keeps a ".bak" copy
 * of each file beside it. The constructor only builds the full paths. Each Check method first
 * tries to open its file. If that works, the method copies the file over its backup. If it fails,
 * the method copies the backup back over the file and tries once more. The methods differ in what
 * they do when the restore fails: some log it, some throw, and one returns false.
 * UpgradeSystemEventDefinitions reloads the event definitions and merges in the predefined markers
 * when the stored version is "1.00".
 */
using Zendeza.Data.Exam;
using Zendeza.Domain;
using Zendeza.Services.Eeg;
using Zendeza.Services.Eeg.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Logging;
using System.IO;

namespace Zendeza.EegReviewX.Services
{
    /// <summary>
    /// Provides methods to initialize the EEG review environment.
    /// </summary>
    public class InitializationService
    {
        #region Fields

        /// <summary>
        /// One static logger, named "filelogger", is shared by all instances, and every check and
        /// restore step writes to it.
        /// </summary>
        private static readonly Common.Logging.ILog log = Common.Logging.LogManager.GetLogger("filelogger");

        #endregion

        #region Members

        private string pathSettings;
        private string eventDefinitionFilePath;
        private string montagePath;
        private string analyserSetupPath;
        private string srcMatrixPath;
        private string electrodeConfigPath;

        /// <summary>
        /// The constructor only combines the directory with each settings file name. No file is
        /// read here, so it succeeds even if the directory or the files are missing.
        /// </summary>
        public InitializationService(string pathSettings)
        {
            this.pathSettings = pathSettings;

            // set default path
            eventDefinitionFilePath = Path.Combine(pathSettings, Infrastructure.EegCommon.SettingsFiles.SystemEventDefinitions);
            montagePath = Path.Combine(pathSettings, Infrastructure.EegCommon.SettingsFiles.SystemMontages);
            analyserSetupPath = Path.Combine(pathSettings, Infrastructure.EegCommon.SettingsFiles.AnalyserSetup);
            srcMatrixPath = Path.Combine(pathSettings, Infrastructure.EegCommon.SettingsFiles.SystemSrcMatrixes);
            electrodeConfigPath = Path.Combine(pathSettings, Infrastructure.EegCommon.SettingsFiles.ElectrodePositionConfigurations);
        }

        /// <summary>
        /// This method returns true or throws; it never returns false. File.Copy at the backup step
        /// can also throw.
        /// </summary>
        public bool CheckSystemMontages()
        {
            log.DebugFormat("CheckSystemMontages: {0}", montagePath);

            Domain.Repositories.IExternalMontageUnitOfWork montageUnitOfWork = null;
            try
            {
                // The constructor is used as the validity test. The object it builds serves only
                // the null check below.
                montageUnitOfWork = new ExternalMontageUnitOfWork(montagePath);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("ExternalMontageUnitOfWork ctor error {0}", exc.ToString());
            }

            // The variable is non-null only when the constructor returned. The backup is written
            // only after a successful open, so a corrupt file never replaces the last good backup.
            if (montageUnitOfWork != null)
            {
                // Path.ChangeExtension replaces the existing extension, so for example "a.xml" is
                // backed up to "a.bak" in the same folder.
                log.DebugFormat("Open montage OK. Backup '{0}' to '{1}'", montagePath, Path.ChangeExtension(montagePath, "bak"));
                File.Copy(montagePath, Path.ChangeExtension(montagePath, "bak"), true);
                return true;
            }

            // restore backup
            log.InfoFormat("Restore backup: {0}", montagePath);
            try
            {
                // If this copy fails, the error is only logged. The reopen below then decides the
                // outcome, and it usually fails on the same broken file.
                File.Copy(Path.ChangeExtension(montagePath, "bak"), montagePath, true);
            }
            catch (Exception)
            {
                log.ErrorFormat("Error restoring (File.Copy) montage backup file: {0}", Path.ChangeExtension(montagePath, "bak"));
            }

            log.DebugFormat("open restored file: {0}", montagePath);
            try
            {
                montageUnitOfWork = new ExternalMontageUnitOfWork(montagePath);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("ExternalMontageUnitOfWork ctor error {0}", exc.ToString());
                // The constructor's exception is passed on as the inner exception, so the caller
                // sees the original cause.
                throw new FileLoadException("Open restored montage failed!", exc);
            }
            log.DebugFormat("Open restored montage OK");
            return true;
        }

        public bool CheckElectrodeConfigurations()
        {
            log.DebugFormat("CheckElectrodeConfigurations: {0}", electrodeConfigPath);

            // Validity comes from a static check here, not from building a unit of work. The
            // backup and restore pattern is the same.
            if (ElectrodePositionConfigurationService.IsConfigurationFileValid(electrodeConfigPath))
            {
                log.DebugFormat("Open configurations OK. Backup '{0}' to '{1}'", electrodeConfigPath, Path.ChangeExtension(electrodeConfigPath, "bak"));
                File.Copy(electrodeConfigPath, Path.ChangeExtension(electrodeConfigPath, "bak"), true);
                return true;
            }

            // restore backup
            log.InfoFormat("Restore backup: {0}", electrodeConfigPath);
            try
            {
                // The bare catch swallows any copy failure, including a missing backup. The
                // validity check below then reports the failure.
                File.Copy(Path.ChangeExtension(electrodeConfigPath, "bak"), electrodeConfigPath, true);
            }
            catch
            {
                log.ErrorFormat("Error restoring (File.Copy) electrodeConfigurations backup file: {0}", Path.ChangeExtension(electrodeConfigPath, "bak"));
            }

            log.DebugFormat("open restored file: {0}", electrodeConfigPath);
            // Unlike the other checks, this one reports a failed restore by returning false
            // instead of throwing.
            if (!ElectrodePositionConfigurationService.IsConfigurationFileValid(electrodeConfigPath))
            {
                log.ErrorFormat("Error restoring bak file electrodeConfigurations");
                return false;
            }

            return true;
        }

        public bool CheckSystemMatrixes()
        {
            log.DebugFormat("CheckSystemMatrixes: {0}", srcMatrixPath);

            Domain.Repositories.IExternalSrcMatrixUnitOfWork srcMatrixUnitOfWork = null;
            try
            {
                srcMatrixUnitOfWork = new ExternalSrcMatrixUnitOfWork(srcMatrixPath);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("ExternalSrcMatrixUnitOfWork ctor error {0}", exc.ToString());
            }

            if (srcMatrixUnitOfWork != null)
            {
                log.DebugFormat("Open SrcMatrix OK. Backup '{0}' to '{1}'", srcMatrixPath, Path.ChangeExtension(srcMatrixPath, "bak"));
                File.Copy(srcMatrixPath, Path.ChangeExtension(srcMatrixPath, "bak"), true);
                return true;
            }

            // restore backup
            log.InfoFormat("Restore backup: {0}", srcMatrixPath);
            try
            {
                // Here a failed restore copy throws at once, so no reopen is attempted.
                // CheckSystemEventDefinitions does the same.
                File.Copy(Path.ChangeExtension(srcMatrixPath, "bak"), srcMatrixPath, true);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("Error restoring (File.Copy) SrcMatrix backup file: {0}", Path.ChangeExtension(srcMatrixPath, "bak"));
                throw new InvalidOperationException("Error restoring (File.Copy) file: " + Path.ChangeExtension(srcMatrixPath, "bak"), exc);
            }

            log.DebugFormat("open restored file: {0}", srcMatrixPath);
            try
            {
                srcMatrixUnitOfWork = new ExternalSrcMatrixUnitOfWork(srcMatrixPath);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("ExternalSrcMatrixUnitOfWork ctor error {0}", exc.ToString());
                throw new FileLoadException("Open restored SrcMatrix failed!", exc);
            }
            log.DebugFormat("Open restored SrcMatrix OK");
            return true;
        }

        /// <summary>
        /// No validation is done. The file is copied over its backup without any condition, so a
        /// missing file surfaces as a File.Copy exception; otherwise the method returns true.
        /// </summary>
        public bool CheckSystemAnalyserSetup()
        {
            // backup
            File.Copy(analyserSetupPath, Path.ChangeExtension(analyserSetupPath, "bak"), true);

            return true;
        }

        public bool CheckSystemEventDefinitions()
        {
            log.DebugFormat("CheckSystemEventDefinitions: {0}", eventDefinitionFilePath);

            EventDefinitionSetupService eventDefinitionService = null;
            try
            {
                // The service is a shared singleton. Init loads the given file, and Init
                // succeeding is what counts as the file opening.
                eventDefinitionService = EventDefinitionSetupService.Instance;
                eventDefinitionService.Init(eventDefinitionFilePath);
            }
            catch (Exception exc)
            {
                // Instance may already be assigned when Init throws, so resetting it to null keeps
                // the check below tied to whether Init succeeded.
                eventDefinitionService = null;
                log.ErrorFormat("EventDefinitionSetupService.Instance error {0}", exc.ToString());
            }

            if (eventDefinitionService != null)
            {
                log.DebugFormat("Open eventDefinition OK. Backup '{0}' to '{1}'", eventDefinitionFilePath, Path.ChangeExtension(eventDefinitionFilePath, "bak"));
                File.Copy(eventDefinitionFilePath, Path.ChangeExtension(eventDefinitionFilePath, "bak"), true);
                return true;
            }

            // restore backup
            log.InfoFormat("Restore backup: {0}", eventDefinitionFilePath);
            try
            {
                File.Copy(Path.ChangeExtension(eventDefinitionFilePath, "bak"), eventDefinitionFilePath, true);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("Error restoring (File.Copy) backup file: {0}", Path.ChangeExtension(eventDefinitionFilePath, "bak"));
                throw new InvalidOperationException("Error restoring (File.Copy) backup file: " + Path.ChangeExtension(eventDefinitionFilePath, "bak"), exc);
            }

            log.DebugFormat("open restored file: {0}", eventDefinitionFilePath);
            try
            {
                eventDefinitionService = EventDefinitionSetupService.Instance;
                eventDefinitionService.Init(eventDefinitionFilePath);
            }
            catch (Exception exc)
            {
                eventDefinitionService = null;
                log.ErrorFormat("EventDefinitionSetupService.Instance error {0}", exc.ToString());
                throw new FileLoadException("Open restored eventDefinition failed!", exc);
            }
            log.DebugFormat("Open restored eventDefinition OK");
            return true;
        }

        public void UpgradeSystemEventDefinitions()
        {
            // Init is called again so that the version is read from the current file on disk. Only
            // "1.00" triggers the upgrade; any other version is left unchanged.
            var eventDefinitionService = EventDefinitionSetupService.Instance;
            eventDefinitionService.Init(eventDefinitionFilePath);
            if (eventDefinitionService.GetVersion() == "1.00")
            {
                UpgradeSystemEventDefinitionsToVer_1_01();
            }
        }

        private void UpgradeSystemEventDefinitionsToVer_1_01()
        {
            log.Info("Upgrade SystemEventDefinitions To Ver 1.01");
            // This relies on the singleton having been initialised by the caller just before. It
            // works on that loaded state and does not load again.
            var eventDefinitionService = EventDefinitionSetupService.Instance;
            List<Domain.Entities.EventMarkerDefinition> currentDefinitions = eventDefinitionService.GetAllEventDefinitions();
            currentDefinitions.AddRange(Infrastructure.EegCommon.Events.EventMarkerDefinitionPredefined.AllEventMarkerDefinitionPredefined);
            // Stored definitions come before the predefined ones in the list, so First keeps the
            // stored entry when IDs clash. GroupBy keeps groups in the order each key first
            // appears. Example: stored IDs 1 and 2, predefined IDs 2 and 3, gives 1 and 2 (stored)
            // followed by 3.
            var newCurrentDefinitions = currentDefinitions.GroupBy(g => g.ID).Select(s => s.First()).ToList();
            eventDefinitionService.SetVersion("1.01");
            eventDefinitionService.SetAllEventDefinitions(newCurrentDefinitions);
        }

        #endregion
    }
}
