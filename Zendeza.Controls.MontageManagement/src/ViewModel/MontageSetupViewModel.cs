/*
 * Edits the window's montages in a dialog and passes them back to the MontageService when the user
 * saves or archives. The constructor loads the editable montages as clones and selects one by ID.
 * Every command then works on the list and on the montage that SelectedMontageID resolves to. Line
 * editing is a two-click sequence kept in pendingInvertingInput, and after each edit the montage
 * is marked Modified and the grid is refreshed through SelectedMontageLines. Save, save all and
 * archive first hand the whole list to the service with SetMontages and then call the service
 * action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.Win32;
using Zendeza.Controls.MontageManagement.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Utility;
using EntityStatus = Zendeza.Domain.Core.Common.Types.EntityStatus;

namespace Zendeza.Controls.MontageManagement.ViewModel
{
    /// <summary>
    /// Montage editor of the EEG window: edits copies of the window's montages (name, lines drawn between two
    /// clicked electrodes, deleted lines) and hands them to the MontageService on save, save all and archive;
    /// reload takes a montage back from its source; import and export go through the host's actions.
    /// Locked montages and montages of a read-only exam are not changed.
    /// </summary>
    public class MontageSetupViewModel : ViewModelBase
    {
        /// <summary>
        /// Open/save dialog filter in "description|pattern" form, shared by import and export.
        /// </summary>
        private const string montageFileFilter = "Montage (*.xml)|*.xml";

        private readonly MontageService montageService;
        private readonly EegService eegService;
        private readonly bool isExamReadOnly;
        /// <summary>
        /// First click of an electrode pair. It is cleared when a line is added and whenever the
        /// selected montage changes.
        /// </summary>
        private InputChannel pendingInvertingInput;

        public MontageSetupViewModel(int serviceId, int windowId, Guid montageId)
        {
            eegService = IocServiceContainer.GetService<EegService>(serviceId);
            montageService = eegService.GetMontageService(windowId);
            isExamReadOnly = eegService.GetMultiExamInfoTrace().IsReadOnly;

            // AsRecorded montages are left out, and each entry is the result of Clone. Edits reach
            // the service only through SetMontages in the save and archive commands.
            MontageList = montageService.GetAllMontages().Where(IsEditable).Select(m => (Montage)m.Clone()).ToList();
            // Null when GetConnect returns null.
            Electrodes = eegService.ConnectService.GetConnect()?.Electrodes;
            BrainImage = eegService.BrainImageService.GetImage();
            SelectedMontageID = montageId;
        }

        public double MontageColumnWidth { get => GetProperty(() => MontageColumnWidth); set => SetProperty(() => MontageColumnWidth, value); }

        public double BrainColumnWidth { get => GetProperty(() => BrainColumnWidth); set => SetProperty(() => BrainColumnWidth, value); }

        public double BrainRowHeight { get => GetProperty(() => BrainRowHeight); set => SetProperty(() => BrainRowHeight, value); }

        /// <summary>Writes one montage to a file (host: MontageImportExportService).</summary>
        public Action<string, Montage> ExportMontageAction { get; set; }

        /// <summary>Reads a montage file and appends it to MontageList (host: MontageImportExportService).</summary>
        public Action<string> ImportMontageAction { get; set; }

        /// <summary>True once the montages of the window were saved or archived.</summary>
        public bool HasChanged { get => GetProperty(() => HasChanged); private set => SetProperty(() => HasChanged, value); }

        public List<Montage> MontageList
        {
            get => GetProperty(() => MontageList);
            // A new list may hold a different object for the same ID, so SelectedMontage is
            // re-raised.
            set => SetProperty(() => MontageList, value, () => RaisePropertyChanged(() => SelectedMontage));
        }

        public Guid SelectedMontageID
        {
            get => GetProperty(() => SelectedMontageID);
            set => SetProperty(() => SelectedMontageID, value, () =>
            {
                // Clears a half-picked pair so a first click on one montage cannot pair with a
                // click on another.
                pendingInvertingInput = null;
                RaisePropertyChanged(() => SelectedMontage);
                RaisePropertyChanged(() => SelectedMontageLines);
            });
        }

        public Montage SelectedMontage
        {
            // Resolved by ID on every read. It is null when the list is null or holds no montage
            // with that ID.
            get => MontageList?.FirstOrDefault(m => m.ID == SelectedMontageID);
            set { if (value != null) SelectedMontageID = value.ID; }
        }

        /// <summary>
        /// A new list on every read, so a grid bound to it gets a new instance and refreshes after
        /// PropertyChanged. The positions match SelectedMontage.MontageLines, which
        /// SelectedLineIndexes relies on.
        /// </summary>
        public List<MontageLine> SelectedMontageLines => SelectedMontage?.MontageLines == null ? null : new List<MontageLine>(SelectedMontage.MontageLines);

        public List<int> SelectedLineIndexes { get => GetProperty(() => SelectedLineIndexes); set => SetProperty(() => SelectedLineIndexes, value); }

        public List<Electrode> Electrodes { get => GetProperty(() => Electrodes); private set => SetProperty(() => Electrodes, value); }

        public BrainImage BrainImage { get => GetProperty(() => BrainImage); private set => SetProperty(() => BrainImage, value); }

        /// <summary>The selected montage can be edited: it is not locked, and an archived one belongs to a writable exam.</summary>
        public bool CanEditSelectedMontage =>
            SelectedMontage != null && !SelectedMontage.IsLocked && !(SelectedMontage.MontageType == MontageType.Archived && isExamReadOnly);

        /// <summary>
        /// SetMontages gives the service the whole edited list before the selected montage is saved
        /// by ID.
        /// </summary>
        public DelegateCommand CommandSave => new DelegateCommand(() =>
        {
            montageService.SetMontages(MontageList);
            montageService.SaveMontage(SelectedMontageID);
            HasChanged = true;
        }, () => CanEditSelectedMontage);

        public DelegateCommand CommandSaveAll => new DelegateCommand(() =>
        {
            montageService.SetMontages(MontageList);
            montageService.SaveAllMontages();
            // Needs only a non-empty list and does not check editability or locks.
            HasChanged = true;
        }, () => MontageList != null && MontageList.Count > 0);

        public DelegateCommand CommandArchive => new DelegateCommand(() =>
        {
            montageService.SetMontages(MontageList);
            // The returned montage is cloned, appended and selected. For example, a list of 3
            // becomes 4, with the archived copy selected.
            Montage archived = montageService.ArchiveMontage(SelectedMontageID);
            MontageList = MontageList.Concat(new[] { (Montage)archived.Clone() }).ToList();
            SelectedMontageID = archived.ID;
            HasChanged = true;
        }, () => SelectedMontage != null && !isExamReadOnly && montageService.CanArchiveMontages());

        public DelegateCommand CommandReload => new DelegateCommand(() =>
        {
            Montage reloaded = montageService.ReloadMontage(SelectedMontageID);
            if (reloaded != null)
            {
                // Only the entry with the reloaded ID is replaced. A null result leaves the list
                // unchanged.
                MontageList = MontageList.Select(m => m.ID == reloaded.ID ? (Montage)reloaded.Clone() : m).ToList();
                // SelectedMontageID is unchanged and the MontageList setter raises only
                // SelectedMontage, so the lines grid is refreshed here.
                RaisePropertyChanged(() => SelectedMontageLines);
            }
        }, () => SelectedMontage != null);

        public DelegateCommand CommandImport => new DelegateCommand(() =>
        {
            var dialog = new OpenFileDialog { Filter = montageFileFilter };
            // ShowDialog returns bool?, and only true means the user confirmed. If no action was
            // provided by the host, nothing happens.
            if (dialog.ShowDialog() == true)
            {
                ImportMontageAction?.Invoke(dialog.FileName);
            }
        });

        public DelegateCommand CommandExport => new DelegateCommand(() =>
        {
            // The montage name is offered as the file name.
            var dialog = new SaveFileDialog { Filter = montageFileFilter, FileName = SelectedMontage.Name };
            if (dialog.ShowDialog() == true)
            {
                ExportMontageAction?.Invoke(dialog.FileName, SelectedMontage);
            }
        }, () => SelectedMontage != null);

        public DelegateCommand CommandDeleteLines => new DelegateCommand(() =>
        {
            // Indexes outside the line list are dropped, and the rest are removed highest first so
            // earlier removals do not shift them. For example, with {1, 3} on 5 lines, removing
            // index 3 and then 1 removes the intended lines. Removing 1 first would make index 3
            // point at the original fifth line.
            foreach (int index in SelectedLineIndexes.Where(i => i >= 0 && i < SelectedMontage.MontageLines.Count).OrderByDescending(i => i))
            {
                SelectedMontage.MontageLines.RemoveAt(index);
            }
            MarkSelectedMontageModified();
        }, () => CanEditSelectedMontage && SelectedLineIndexes != null && SelectedLineIndexes.Count > 0);

        /// <summary>
        /// A click on the brain picture picks the inverting electrode of a new derivation; the next click picks its
        /// non-inverting electrode and appends the line to the selected montage.
        /// </summary>
        public DelegateCommand<InputChannel> CommandSelectElectrode => new DelegateCommand<InputChannel>(channel =>
        {
            // The first click is only stored. Nothing changes until the second click.
            if (pendingInvertingInput == null)
            {
                pendingInvertingInput = channel;
                return;
            }

            // The tuple is (inverting, non-inverting). The line copies the montage's master gain,
            // filters and reference type and is linked to the masters. Clicking the same electrode
            // twice gives a line with both IDs equal.
            SelectedMontage.MontageLines.Add(new MontageLine
            {
                InvNotInvElectrodeIDs = Tuple.Create(pendingInvertingInput.ID, channel.ID),
                Gain = SelectedMontage.MasterGain,
                HighPassCutoffFrequency = SelectedMontage.MasterHighPass,
                LowPassCutoffFrequency = SelectedMontage.MasterLowPass,
                IsLinkedToMasterGain = true,
                IsLinkedToMasterHighPass = true,
                IsLinkedToMasterLowPass = true,
                IsLinkedToMasterNotch = true,
                Visible = true,
                ReferenceType = SelectedMontage.ReferenceType
            });
            pendingInvertingInput = null;
            // Runs after Add so the new line is included when the montage is connected again.
            SelectedMontage.Connect(eegService.ConnectService.GetConnect());
            MarkSelectedMontageModified();
        }, channel => channel != null && CanEditSelectedMontage);

        private void MarkSelectedMontageModified()
        {
            // Used after every line edit: flags the montage as Modified and raises
            // SelectedMontageLines so the grid shows the new lines.
            SelectedMontage.EntityStatus = EntityStatus.Modified;
            RaisePropertyChanged(() => SelectedMontageLines);
        }

        /// <summary>The montages the editor shows: not the ones made from the recording itself.</summary>
        private static bool IsEditable(Montage montage)
        {
            return montage.MontageType != MontageType.AsRecorded;
        }
    }
}
