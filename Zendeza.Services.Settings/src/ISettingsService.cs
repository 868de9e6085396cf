/*
 * Declares the contract for the settings of one user on one computer. Init fixes where the
 * settings live. The generic methods store whole setting objects by their type, and the named
 * get/set pairs keep single values such as ids, layouts, flags, folders and the theme. Init must
 * run before any other member, because the shown implementation keeps everything in a document
 * that Init loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Services.Settings
{
    /// <summary>
    /// Settings of the current user on the current computer.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// The folder Init builds from the local area, company, application, user and computer
        /// names; it stays unset until Init runs.
        /// </summary>
        string CurrentUserPathUnitsComputerNameSettings { get; }

        void Init(string centralPath, string defaultSettingsPath, string localAreaSettingsPath, string companyName,
            string applicationName, string computerName, string userName, string settingsVersion);

        /// <summary>
        /// Returns the stored object of type T, or a fresh new T() when none is stored or it cannot
        /// be read back.
        /// </summary>
        T GetSetting<T>() where T : class, new();
        T GetDefaultSetting<T>() where T : class, new();
        void SetSetting<T>(T setting) where T : class, new();

        string GetApplicationName();

        Guid GetCurrentMontageId();
        void SetCurrentMontageId(Guid id);
        Guid GetCurrentSrcMatrixId();
        void SetCurrentSrcMatrixId(Guid id);
        Guid GetCurrentAnalyserProtocolId();
        void SetCurrentAnalyserProtocolId(Guid id);

        /// <summary>
        /// Layouts travel as whole streams; in the shown implementation a null stream clears the
        /// stored layout and a missing one reads back as null.
        /// </summary>
        MemoryStream GetEegRibbonLayout();
        void SetEegRibbonLayout(MemoryStream layout);
        MemoryStream GetControlLayout(string controlName);
        void SetControlLayout(MemoryStream layout, string controlName);

        bool GetMemoState();
        void SetMemoState(bool expanded);

        string GetFolderPathScreenshot();
        void SetFolderPathScreenshot(string folderPath);
        string GetFolderPathScreenRecord();
        void SetFolderPathScreenRecord(string folderPath);

        string GetTheme();
        void SetTheme(string theme);

        List<Tuple<Guid, int>> GetQuickInsertionEventToButtonAssociation();
        void SetQuickInsertionEventToButtonAssociation(List<Tuple<Guid, int>> associations);

        EegHfoStatisticsSetting GetEegHfoStatisticsSetting();
        void SetEegHfoStatisticsSetting(EegHfoStatisticsSetting setting);

        double GetNotchFilterFrequency();

        bool GetEegAnalyserCaptionVisibility();
        void SetEegAnalyserCaptionVisibility(bool visible);
        bool GetEegAnalyserEmptyCursor();
        void SetEegAnalyserEmptyCursor(bool empty);
        bool GetEegAnalyserTimeEventControlVisibility();
        void SetEegAnalyserTimeEventControlVisibility(bool visible);

        void SetExportAnalyserDataDefaultExtension(string extension);
    }
}
