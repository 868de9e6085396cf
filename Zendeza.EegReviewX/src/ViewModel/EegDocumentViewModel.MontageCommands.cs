/*
 * Holds the montage commands for the review window: peak-to-peak measures between the cursors,
 * line selection, and cut, copy, paste, keep, delete and move of lines. It also covers montage
 * selection from the keyboard, the setup, electrode position, external calculation and HFO
 * dialogs, and saving, archiving and reloading montages. Line edits go to montageService, which
 * returns the updated montage; LoadMontage then applies it. Cut and copy store lines in
 * montageLinesEditingCache, which paste later reads, and most line commands are disabled while
 * zoom is active. Each command property creates its DelegateCommand the first time it is read and
 * reuses it afterwards.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Ribbon;
using Zendeza.ArchiveHelper;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.Export.View;
using Zendeza.Controls.Export.ViewModel;
using Zendeza.Controls.Hfo.ViewModel;
using Zendeza.Controls.MontageManagement.ViewModel;
using Zendeza.Controls.PluginsManagement.ViewModel;
using Zendeza.Controls.Printing.ViewModel;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Objects;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Calculations;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Common;
using Zendeza.Services.Print;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using d2 = DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Controls;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Domain.Core.Entities;

#endregion

namespace Zendeza.EegReviewX.ViewModel
{
    internal sealed partial class EegDocumentViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger, ISupportParentViewModel, IBackgroundProcessContainer
    {
        /// <summary>
        /// For each line, converts the cursor offsets from the page start into sample indexes at
        /// that line's sampling frequency and takes the peak-to-peak value over the range, cursors
        /// included. Lines flagged not present, and ranges that run past the line's data, report 0.
        /// Example: indexes 256 and 512 give count 512 + 1 - 256 = 257 samples.
        /// </summary>
        private void CalculatePeakToPeak()
        {
            var measureInfoList = new List<MeasureInfo>(this.pageLineDataCache.Count);

            // The loop follows pageLineDataCache but reads montageLinesCache at the same index, so
            // the two caches must stay aligned.
            for (int montLineNum = 0; montLineNum < this.pageLineDataCache.Count; montLineNum++)
            {
                var peakToPeak = 0.0;

                if (!this.montageLinesCache[montLineNum].IsNotPresent)
                {
                    int startIndex = (int)(this.LeftCursorPosition - this.PageBegin).ToSamples((long)this.montageLinesCache[montLineNum].SamplingFrequency);
                    int count = (int)(this.RightCursorPosition - this.PageBegin).ToSamples((long)this.montageLinesCache[montLineNum].SamplingFrequency) + 1 - startIndex;

                    // Only the end of the range is checked against the data length.
                    if (startIndex + count <= this.pageLineDataCache[montLineNum].Length)
                    {
                        peakToPeak = this.pageLineDataCache[montLineNum].PeakToPeak(startIndex, count);
                    }
                }

                measureInfoList.Add(new MeasureInfo
                {
                    Derivation = new DerivationLabel(
                            this.montageLinesCache[montLineNum].LabelInverting,
                            this.montageLinesCache[montLineNum].LabelNotInverting
                    ),
                    PeakToPeakValue = peakToPeak,
                    UnitOfMeasure = this.montageLinesCache[montLineNum].UnitOfMeasure
                });
            }

            // The measures reuse the current line groups, so each value lines up with its trace
            // row.
            this.Measures = new PageData<MeasureInfo>
            {
                DataObjects = measureInfoList,
                Groups = this.lineGroupsCache
            };
        }


        /// <summary>
        /// Clears the edit cache, then captures the selected lines by ID from montageLinesCache.
        /// IDs that no longer match a cached line are skipped.
        /// </summary>
        private void SetMontageLinesEditingCache()
        {
            this.montageLinesEditingCache.Clear();
            foreach (var item in this.MontageSelectedLines)
            {
                var montageLine = this.montageLinesCache.Find(delegate (MontageLine l)
                {
                    return l.ID == item;
                });

                if (montageLine != null)
                {
                    this.montageLinesEditingCache.Add(montageLine);
                }
            }
        }


        private List<int> InvertSelection(List<int> selected)
        {
            var allMontageLines = this.montageLinesCache.Select(l => (int)l.ID).ToList();
            foreach (var item in selected)
            {
                allMontageLines.Remove(item);
            }

            return allMontageLines;
        }

        public List<int> MontageSelectedLines
        {
            get => GetProperty<List<int>>(() => MontageSelectedLines);
            // Every change of selection recomputes the current measures.
            set => SetProperty(() => MontageSelectedLines, value, MeasureCurrentData);

        }


        public DelegateCommand CommandSelectAllLines
        {
            get
            {
                if (this.commandSelectAllLines == null)
                {
                    this.commandSelectAllLines = new DelegateCommand(
                        () =>
                        {
                            // After selecting every line, the new selection is broadcast on this
                            // window's messenger token, so other views in the same window can
                            // follow it.
                            this.MontageSelectedLines = this.montageLinesCache.Select(l => (int)l.ID).ToList();
                            Messenger.Default.Send(new MontageMessage { MessageType = MontageMessageType.MontageSelectionChanged, CurrentSelectedLines = this.MontageSelectedLines }, this.windowId);
                        },
                        () => !this.IsActiveZoom);
                }

                return this.commandSelectAllLines;
            }
        }

        public DelegateCommand CommandDeselectAllLines
        {
            get
            {
                if (this.commandDeselectAllLines == null)
                {
                    this.commandDeselectAllLines = new DelegateCommand(
                        () =>
                        {
                            // Deselecting sends the same selection-changed message, carrying an
                            // empty list.
                            this.MontageSelectedLines = new List<int>();
                            Messenger.Default.Send(new MontageMessage { MessageType = MontageMessageType.MontageSelectionChanged, CurrentSelectedLines = this.MontageSelectedLines }, this.windowId);
                        },
                        () => !this.IsActiveZoom && this.MontageSelectedLines != null && this.MontageSelectedLines.Count > 0);
                }

                return this.commandDeselectAllLines;
            }
        }

        public DelegateCommand CommandCutLines
        {
            get
            {
                if (this.commandCutLines == null)
                {
                    // Cut first copies the selected lines into the edit cache, then deletes them
                    // from the montage. It is enabled only when at least one line, but not every
                    // line, is selected, so the montage is never emptied.
                    this.commandCutLines = new DelegateCommand(
                        () =>
                        {
                            this.SetMontageLinesEditingCache();

                            var montage = this.montageService.DeleteLines(this.SelectedMontage.ID, this.MontageSelectedLines);
                            this.LoadMontage(montage);
                        },
                        () => !this.IsActiveZoom && this.MontageSelectedLines != null && this.MontageSelectedLines.Count > 0
                                                 && this.MontageSelectedLines.Count < this.montageLinesCache.Count);
                }

                return this.commandCutLines;
            }
        }

        public DelegateCommand CommandCopyLines
        {
            get
            {
                if (this.commandCopyLines == null)
                {
                    // Copy only fills the edit cache; the montage is unchanged until a paste.
                    this.commandCopyLines = new DelegateCommand(
                        () => this.SetMontageLinesEditingCache(),
                        () => !this.IsActiveZoom && this.MontageSelectedLines != null
                                                 && this.MontageSelectedLines.Count > 0);
                }

                return this.commandCopyLines;
            }
        }

        public DelegateCommand CommandPasteLines
        {
            get
            {
                if (this.commandPasteLines == null)
                {
                    this.commandPasteLines = new DelegateCommand(
                        () =>
                        {
                            // The service gets the cached lines together with the current
                            // selection. The cache is not cleared afterwards, so the same lines
                            // can be pasted again. The base-time display is checked again after
                            // the montage changes.
                            var montage = this.montageService.PasteLines(this.SelectedMontage.ID, this.montageLinesEditingCache, this.MontageSelectedLines);
                            this.LoadMontage(montage);
                            this.CanDisplayBaseTime(this.SelectedBaseTime);
                        },
                        () => !this.IsActiveZoom && this.montageLinesEditingCache.Count > 0);
                }

                return this.commandPasteLines;
            }
        }

        public DelegateCommand CommandKeepLines
        {
            get
            {
                if (this.commandKeepLines == null)
                {
                    this.commandKeepLines = new DelegateCommand(
                        () =>
                        {
                            // When every line is selected there is nothing to remove, so keep
                            // returns at once.
                            if (this.MontageSelectedLines.Count == this.montageLinesCache.Count)
                            {
                                return;
                            }

                            // Keep is a delete of the inverse selection.
                            var lineNumbersToRemove = this.InvertSelection(this.MontageSelectedLines);
                            var montage = this.montageService.DeleteLines(this.SelectedMontage.ID, lineNumbersToRemove);
                            this.LoadMontage(montage);

                        },
                        () => !this.IsActiveZoom && this.MontageSelectedLines != null && this.MontageSelectedLines.Count > 0
                                                 && this.MontageSelectedLines.Count < this.montageLinesCache.Count);
                }

                return this.commandKeepLines;
            }
        }

        public DelegateCommand CommandDeleteLines
        {
            get
            {
                if (this.commandDeleteLines == null)
                {
                    this.commandDeleteLines = new DelegateCommand(
                        () =>
                        {
                            // Delete removes the selected lines and then checks the base-time
                            // display again; like cut, it cannot remove every line.
                            var montage = this.montageService.DeleteLines(this.SelectedMontage.ID, this.MontageSelectedLines);
                            this.LoadMontage(montage);
                            this.CanDisplayBaseTime(this.SelectedBaseTime);
                        },
                        () => !this.IsActiveZoom && this.MontageSelectedLines.Count > 0
                                                 && this.MontageSelectedLines.Count < this.montageLinesCache.Count);
                }

                return this.commandDeleteLines;
            }
        }

        public DelegateCommand<int> CommandMoveLines
        {
            get
            {
                if (this.commandMoveLines == null)
                {
                    // Moving has no enable condition. The selected lines and the target index go
                    // to the service, and the montage it returns is loaded.
                    this.commandMoveLines = new DelegateCommand<int>(
                        targetIndex =>
                        {
                            var montage = this.montageService.MoveLines(this.SelectedMontage.ID, this.MontageSelectedLines, targetIndex);
                            this.LoadMontage(montage);
                        }
                     );
                }

                return this.commandMoveLines;
            }
        }

        public DelegateCommand<int> CommandSelectSystemMontage
        {
            get
            {
                if (this.commandSelectSystemMontage == null)
                {
                    this.commandSelectSystemMontage = new DelegateCommand<int>(
                        montageNumber =>
                        {
                            // The number is a zero-based position among the system montages, in
                            // the order of Montages.
                            this.SelectMontageByKeyboard(montageNumber, false);
                        }
                    );
                }

                return this.commandSelectSystemMontage;
            }
        }

        public DelegateCommand<int> CommandSelectArchivedMontage
        {
            get
            {
                if (this.commandSelectArchivedMontage == null)
                {
                    this.commandSelectArchivedMontage = new DelegateCommand<int>(
                        montageNumber =>
                        {
                            this.SelectMontageByKeyboard(montageNumber, true);
                        }
                    );
                }

                return this.commandSelectArchivedMontage;
            }
        }

        /// <summary>
        /// An as-recorded document locks montage selection. With the Zendeza BrainQuick type,
        /// system shortcuts are silently ignored; in every other case a two-second locked message
        /// is shown. A number past the end of the filtered list only beeps, e.g. number 3 with
        /// three archived montages.
        /// </summary>
        private void SelectMontageByKeyboard(int montageNumber, bool selectArchived)
        {
            if (this.AsRecorded)
            {
                if (EegReviewer.BrainQuickType == BrainQuickType.Zendeza && !selectArchived)
                {
                    return;
                }

                this.SetInWindowMessage(this.resMgr.GetString("StrMontageSelectionLockedByAsRecorded"), Colors.Red, TimeSpan.FromSeconds(2), SystemSoundType.None);
                return;
            }

            var montageType = selectArchived ? Domain.Types.MontageType.Archived : Domain.Types.MontageType.System;
            var montages = this.Montages.Where(m => m.MontageType == montageType).ToArray();
            if (montageNumber < montages.Length)
            {
                this.SelectedMontage = montages[montageNumber];
                this.SetInWindowMessage(
                    ResourceHelper.GetFormattedString(this.resMgr, "StrSelectedMontage", this.SelectedMontage.Name,
                        selectArchived ? this.resMgr.GetString("StrSelectedMontageArchived") : this.resMgr.GetString("StrSelectedMontageSystem")),
                    Colors.Blue,
                    TimeSpan.FromSeconds(1),
                    SystemSoundType.None
                );
            }
            else
            {
                this.systemSoundService.PlayBeep();
            }
        }


        public DelegateCommand<Montage> CommandMontageSetup
        {
            get
            {
                if (this.commandMontageSetup == null)
                {
                    this.commandMontageSetup = new DelegateCommand<Montage>(
                        this.ExecuteCommandMontageSetup,
                        this.CanExecuteCommandMontageSetup);
                }

                return this.commandMontageSetup;
            }
        }

        /// <summary>
        /// Opens the setup dialog with the saved column and row sizes and with import and export
        /// callbacks. After the dialog closes, the montage list is reloaded and the montage
        /// reselected when something changed or a different montage was picked. The base-time
        /// display is always checked again, and the sizes from the dialog are always saved back.
        /// </summary>
        private void ExecuteCommandMontageSetup(Montage montage)
        {
            var montageSetting = this.settingsService.GetSetting<MontageSetupLayoutSetting>();
            var montageViewModel = new MontageSetupViewModel(this.serviceId, this.windowId, montage.ID)
            {
                MontageColumnWidth = montageSetting.MontageColumnWidth,
                BrainColumnWidth = montageSetting.BrainColumnWidth,
                BrainRowHeight = montageSetting.BrainRowHeight,
                ExportMontageAction = (filePath, expMontage) => this.ExportMontage(filePath, expMontage)
            };

            // The import action is set after construction because it needs the view model instance
            // it belongs to.
            montageViewModel.ImportMontageAction = (filePath) => this.ImportMontage(filePath, montageViewModel);

            ((ISupportParentViewModel)montageViewModel).ParentViewModel = this;
            this.dialogService.ShowDialog(null, this.resMgr.GetString("StrCaptionMontageSetup"), montageViewModel);
            if (montageViewModel.HasChanged || montageViewModel.SelectedMontageID != montage.ID)
            {
                this.Montages = this.SortMontages(this.montageService.GetAllMontages());
                this.SetCurrentMontage(montageViewModel.SelectedMontageID);
            }

            this.CanDisplayBaseTime(this.SelectedBaseTime);

            montageSetting.MontageColumnWidth = montageViewModel.MontageColumnWidth;
            montageSetting.BrainColumnWidth = montageViewModel.BrainColumnWidth;
            montageSetting.BrainRowHeight = montageViewModel.BrainRowHeight;
            this.settingsService.SetSetting(montageSetting);
        }



        /// <summary>
        /// Setup is refused for null and for both as-recorded montage types.
        /// </summary>
        private bool CanExecuteCommandMontageSetup(Montage montage)
        {
            return montage != null && montage.MontageType != Domain.Types.MontageType.AsRecorded &&
                   montage.MontageType != Domain.Types.MontageType.PolygraphistAsRecorded;
        }

        /// <summary>
        /// Appends an imported montage with an order number one past the last entry. MontageList is
        /// replaced with a new list rather than changed in place, and must not be empty. When the
        /// import returns null, the list is left unchanged.
        /// </summary>
        private void ImportMontage(string filePath, MontageSetupViewModel montageViewModel)
        {
            var updatedMontageList = new ObservableCollection<Montage>();
            montageViewModel.MontageList.ForEach(m => updatedMontageList.Add(m));
            var service = new MontageImportExportService();
            var importedMontage = service.ImportMontage(filePath);
            if (importedMontage != null)
            {
                importedMontage.OrderNumber = montageViewModel.MontageList.Last().OrderNumber + 1;
                updatedMontageList.Add(importedMontage);
                montageViewModel.MontageList = updatedMontageList.ToList();
            }
        }

        private void ExportMontage(string filePath, Montage exportedMontage)
        {
            var service = new MontageImportExportService();
            service.ExportMontage(filePath, exportedMontage);
        }

        public DelegateCommand<Montage> CommandMontageSave
        {
            get
            {
                if (this.commandMontageSave == null)
                {
                    this.commandMontageSave = new DelegateCommand<Montage>(
                        this.ExecuteCommandMontageSave,
                        this.CanExecuteCommandMontageSave,
                        true);
                }

                return this.commandMontageSave;
            }
        }

        private void ExecuteCommandMontageSave(Montage montage)
        {
            this.montageService.SaveMontage(montage.ID);

        }

        /// <summary>
        /// Archived montages need to be unlocked, have editing enabled and have unsaved changes;
        /// system montages need only to be unlocked and changed; every other type can never be
        /// saved.
        /// </summary>
        private bool CanExecuteCommandMontageSave(Montage montage)
        {
            if (montage == null)
            {
                return false;
            }

            switch (montage.MontageType)
            {
                case Domain.Types.MontageType.Archived:
                    return !montage.IsLocked && this.IsEnabledEditing && this.montageService.IsMontageChanged(montage.ID);
                case Domain.Types.MontageType.System:
                    return !montage.IsLocked && this.montageService.IsMontageChanged(montage.ID);
                case Domain.Types.MontageType.AsRecorded:
                    return false;
                case Domain.Types.MontageType.PolygraphistAsRecorded:
                    return false;
                default:
                    return false;
            }
        }

        public DelegateCommand CommandMontageSaveAll
        {
            get
            {
                if (this.commandMontageSaveAll == null)
                {
                    this.commandMontageSaveAll = new DelegateCommand(
                        this.ExecuteCommandMontageSaveAll,
                        this.CanExecuteCommandMontageSaveAll,
                        true);
                }

                return this.commandMontageSaveAll;
            }
        }

        private void ExecuteCommandMontageSaveAll()
        {
            this.montageService.SaveAllMontages();
        }

        private bool CanExecuteCommandMontageSaveAll()
        {
            // Save-all is enabled only while the service reports a change in any montage.
            return this.montageService.IsMontageChangedAll();
        }

        public DelegateCommand<Montage> CommandMontageArchive
        {
            get
            {
                if (this.commandMontageArchive == null)
                {
                    this.commandMontageArchive = new DelegateCommand<Montage>(
                        this.ExecuteCommandMontageArchive,
                        this.CanExecuteCommandMontageArchive);
                }

                return this.commandMontageArchive;
            }
        }

        /// <summary>
        /// The service returns the montage to select after archiving; the sorted list is reloaded
        /// first so that montage can be found in it.
        /// </summary>
        private void ExecuteCommandMontageArchive(Montage montage)
        {
            var sysMontage = this.montageService.ArchiveMontage(montage.ID);

            this.Montages = this.SortMontages(this.montageService.GetAllMontages());
            this.SetCurrentMontage(sysMontage.ID);
        }

        /// <summary>
        /// Editing must be enabled for any archive. System montages also need to be unlocked and to
        /// be allowed by the service; as-recorded montages can always be archived; archived
        /// montages cannot be archived again.
        /// </summary>
        private bool CanExecuteCommandMontageArchive(Montage montage)
        {
            if (montage == null)
            {
                return false;
            }

            if (!this.IsEnabledEditing)
            {
                return false;
            }

            switch (montage.MontageType)
            {
                case Domain.Types.MontageType.System:
                    return !montage.IsLocked && this.IsEnabledEditing && this.montageService.CanArchiveMontages();
                case Domain.Types.MontageType.Archived:
                    return false;
                case Domain.Types.MontageType.AsRecorded:
                    return true;
                case Domain.Types.MontageType.PolygraphistAsRecorded:
                    return true;
                default:
                    return false;
            }
        }

        private DelegateCommand commandOpenElectrodePosition { get; set; }

        public DelegateCommand CommandOpenElectrodePosition
        {
            get
            {
                if (this.commandOpenElectrodePosition == null)
                {
                    this.commandOpenElectrodePosition = new DelegateCommand(this.ExecuteCommandOpenElectrodePosition);
                }

                return this.commandOpenElectrodePosition;
            }
        }

        /// <summary>
        /// Loads the named electrode configurations from the per-user, per-computer settings
        /// folder. It opens the dialog with the active electrodes, the document's brain image and
        /// callbacks for saving positions and managing configurations. Configurations are written
        /// back only if the service reports a change once the dialog closes.
        /// </summary>
        private void ExecuteCommandOpenElectrodePosition()
        {
            var configurationDirectory = Path.Combine(this.settingsService.CurrentUserPathUnitsComputerNameSettings, SettingsFiles.ElectrodePositionConfigurations);
            var electrodConfigService = new ElectrodePositionConfigurationService();
            electrodConfigService.LoadAllConfigurations(configurationDirectory);

            var connectService = this.eegService.ConnectService;
            var brainImageDefault = new BrainImageDefault();
            var eegBrainImage = this.eegService.BrainImageService.GetImage();
            var electrodePositionSetupVM = new Zendeza.Controls.ElectrodePosition.ViewModel.ElectrodePositionSetupViewModel
            {
                DefaultBrainImage = brainImageDefault,
                BrainImage = eegBrainImage,
                IsReadOnly = this.eegService.BrainImageService.IsReadOnly(),
                IsImageReadOnly = !this.eegService.BrainImageService.IsBrainImageSettable(),
                PlainElectrodes = connectService.GetConnect().Electrodes.Where(e => e.Active),
                SaveAction = electrConfig => this.SaveElectrodePosition(electrConfig.Electrodes.ToList(), electrConfig.Image),
                Configurations = electrodConfigService.GetConfigurationNames(),
                SaveConfigurationAction = (configName, electrodeList) => electrodConfigService.AddConfiguration(configName, electrodeList.ToList()),
                DeleteConfigurationAction = configName => electrodConfigService.DeleteConfiguration(configName),
                LoadConfigurationAction = electrodeList => electrodConfigService.GetElectrodeList(electrodeList)
            };

            this.dialogService.ShowDialog(null, this.resMgr.GetString("MenuToolsElectrodePosition"), electrodePositionSetupVM);

            if (electrodConfigService.NeedSave)
            {
                electrodConfigService.SaveConfigurations(configurationDirectory);
            }
        }

        /// <summary>
        /// A supplied image replaces the document's image. When none is supplied but the document
        /// has one, a default image is stored instead. When neither exists, the image is not
        /// touched. Electrode coordinates are always updated and the connection saved.
        /// </summary>
        private void SaveElectrodePosition(List<Electrode> electrodeList, BrainImage image)
        {
            var eegImage = this.eegService.BrainImageService.GetImage();
            if (image != null || eegImage != null && image == null)
            {
                if (image == null)
                {
                    var imageDefault = new BrainImageDefault();

                    // clear image
                    imageDefault.ImageData[0] = 0;
                    imageDefault.ImageData[1] = 0;
                    imageDefault.ImageData[2] = 0;

                    this.eegService.BrainImageService.ModifyBrainImage(imageDefault);
                }
                else
                {
                    this.eegService.BrainImageService.ModifyBrainImage(image);
                }
            }

            this.eegService.ConnectService.ModifyElectrodeCoordinates(electrodeList);
            this.eegService.ConnectService.SaveConnect();
        }

        public DelegateCommand<Montage> CommandMontageReload
        {
            get
            {
                if (this.commandMontageReload == null)
                {
                    this.commandMontageReload = new DelegateCommand<Montage>(
                        this.ExecuteCommandMontageReload,
                        this.CanExecuteCommandMontageReload);
                }

                return this.commandMontageReload;
            }
        }

        private void ExecuteCommandMontageReload(Montage montage)
        {
            // Reloads the selected montage, then reloads the sorted list and reselects the montage
            // by ID, so the view picks up the reloaded lines.
            this.montageService.ReloadMontage(this.SelectedMontage.ID);
            this.Montages = this.SortMontages(this.montageService.GetAllMontages());
            this.SetCurrentMontage(this.SelectedMontage.ID);
            this.CanDisplayBaseTime(this.SelectedBaseTime);
        }

        private bool CanExecuteCommandMontageReload(Montage montage)
        {
            if (montage == null)
            {
                return false;
            }

            // Reload is enabled only while the montage has unsaved changes.
            return this.montageService.IsMontageChanged(montage.ID);
        }

        public DelegateCommand<Montage> CommandExternalCalculation
        {
            get
            {
                if (this.commandExternalCalculation == null)
                {
                    this.commandExternalCalculation = new DelegateCommand<Montage>(
                        this.ExecuteCommandExternalCalculation, this.CanExecuteCommandExternalCalculation);
                }

                return this.commandExternalCalculation;
            }
        }

        private bool CanExecuteCommandExternalCalculation(Montage montageInfo)
        {
            return true;
        }

        /// <summary>
        /// Opens the external calculation dialog for the montage and the current source matrix,
        /// with start, stop, cancel and OK buttons. After it closes, EndMarking is sent on the
        /// service token rather than the window token.
        /// </summary>
        private void ExecuteCommandExternalCalculation(Montage montageInfo)
        {
            var extCalcViewModel = new Zendeza.Controls.PluginsManagement.ViewModel.ExternalCalculationViewModel(
                this.serviceId, this.windowId, montageInfo.ID, this.SelectedSrcMatrix.ID);
            this.dialogService.ShowDialog(
                new List<DevExpress.Mvvm.UICommand> {
                    extCalcViewModel.CommandStart,
                    extCalcViewModel.CommandStop,
                    extCalcViewModel.CommandCancel,
                    extCalcViewModel.CommandOk
                },
                this.resMgr.GetString("StrCaptionExternalCalculation"),
                extCalcViewModel);

            Messenger.Default.Send(MarkingMessageType.EndMarking, this.serviceId);
        }

        public DelegateCommand CommandHfoStatisticsSetup
        {
            get
            {
                if (this.commandHfoStatisticsSetup == null)
                {
                    this.commandHfoStatisticsSetup = new DelegateCommand(
                        this.ExecuteCommandHfoStatisticsSetup,
                        this.CanExecuteCommandHfoStatisticsSetup);
                }
                return this.commandHfoStatisticsSetup;
            }
        }

        private bool CanExecuteCommandHfoStatisticsSetup()
        {
            return true;
        }

        /// <summary>
        /// Opens the HFO statistics setup dialog with OK and cancel buttons.
        /// </summary>
        private void ExecuteCommandHfoStatisticsSetup()
        {
            var viewModel = new HfoStatisticsSetupViewModel(this.serviceId);

            this.dialogService.ShowDialog(new List<DevExpress.Mvvm.UICommand>{
                viewModel.CommandOk,
                viewModel.CommandCancel},
            this.resMgr.GetString("StrCaptionHfoStatisticSetup"),
            viewModel);
        }

        public DelegateCommand CommandHfoStatisticsProcess
        {
            get
            {
                if (this.commandHfoStatisticsProcess == null)
                {
                    this.commandHfoStatisticsProcess = new DelegateCommand(
                        this.ExecuteCommandHfoStatisticsProcess,
                        this.CanExecuteCommandHfoStatisticsProcess);
                }
                return this.commandHfoStatisticsProcess;
            }
        }

        /// <summary>
        /// Always enabled.
        /// </summary>
        private bool CanExecuteCommandHfoStatisticsProcess()
        {
            return true;
        }
    }
}
