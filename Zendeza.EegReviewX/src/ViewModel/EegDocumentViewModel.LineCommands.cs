/*
 * Exposes the commands and bindable properties that edit montage lines, collapse or expand montage
 * groups, hold display preferences and place amplitude-map cursors for one EEG document window.
 * Nearly every line-editing command follows the same path. It writes the change through
 * montageService, re-reads the montage's lines into montageLinesCache, and rebuilds derivations
 * and trace lines from the shared caches. Commands that touch filtering or inversion also refresh
 * pageLineDataCache before rebuilding traces. Group commands rewrite groupStatusCollapsedCache,
 * recompute lineGroupsCache and reload derivations, traces and page markers. Messages go out on
 * the windowId token, so only listeners registered for this window receive them.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using DevExpress.XtraRichEdit;
using Zendeza.ArchiveHelper;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.EventManagement.ViewModel;
using Zendeza.Controls.Export.ViewModel;
using Zendeza.Controls.Hfo.ViewModel;
using Zendeza.Controls.MontageManagement.Helpers;
using Zendeza.Controls.Lanrelor.ViewModel;
using Zendeza.Controls.Printing.ViewModel;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Types;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Infrastructure.EegCommon.Helpers;
using Zendeza.Service.ScreenCapture;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using System.Windows.Controls;
using DevExpress.Mvvm.DataAnnotations;
using System.Windows.Threading;
using DevExpress.XtraRichEdit.API.Native;
using Zendeza.Framework.Calculations;
using DevExpress.Mvvm.POCO;
using System.Windows.Documents;
using WinColor = System.Windows.Media.Color;
using System.Windows.Media;
using System.Timers;
using DevExpress.Mvvm.UI;
using Zendeza.Controls.PluginsManagement;
using Zendeza.Controls.Video.Types;
using ReadOnlyAttribute = DevExpress.Mvvm.DataAnnotations.ReadOnlyAttribute;


namespace Zendeza.EegReviewX.ViewModel
{
    internal sealed partial class EegDocumentViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger, ISupportParentViewModel, IBackgroundProcessContainer
    {
        #region Commands

        #region Hfo Terrains

        /// <summary>
        /// Opens the HFO statistics dialog, but only when the recording contains at least one event
        /// whose definition ID passes IsZendezaHfo. If the recording has none, an error box is
        /// shown and no dialog is created.
        /// </summary>
        private void ExecuteCommandHfoStatisticsProcess()
        {
            // Scans every event returned by the event service; FindAll returns a new list of the
            // matches, so the Count test below checks HFO events only.
            var hfoEvents = eegService.EventService.GetAllEvents().FindAll(e => e.EventDefinition.ID.IsZendezaHfo());
            // With zero HFO events there is nothing to compute, so the method returns after the
            // message box and the view model below is never built.
            if (hfoEvents.Count == 0)
            {
                GetService<IMessageBoxService>().ShowMessage(resMgr.GetString("StrMessageHfoStatisticNoEvents"),
                  resMgr.GetString("StrCaptionHfoStatisticCalculation"), MessageButton.OK, MessageIcon.Error);
                return;
            }

            // The calculation view model is seeded with the selected montage and the current page
            // window (PageBegin, PageLength), so its scope is what is displayed when the command
            // runs; this view model is passed as its parent.
            var vm = new HfoStatisticsCalculationViewModel(serviceId, windowId, SelectedMontage.ID, PageBegin, PageLength, this);
            // The dialog buttons are the calculation view model's own OK and Cancel commands, so
            // that view model decides what each button does.
            dialogService.ShowDialog(new List<UICommand> { vm.CommandOk, vm.CommandCancel }, resMgr.GetString("StrCaptionHfoStatisticCalculation"), vm);
        }

        #endregion

        #region Commands montages

        /// <summary>
        /// Commande de reduire tous les groupes de l'arbre du montage
        /// </summary>
        public DelegateCommand CommandCollapseAllGroups
        {
            // The ?? assignment creates the command on first read and returns the same cached
            // instance afterwards, so bindings always see one object. The command can execute only
            // while IsActiveZoom is false.
            get
            {
                return commandCollapseAllGroups ?? (commandCollapseAllGroups = new DelegateCommand(() =>
                {
                    // Sets every collapse flag; the array's length is taken as the number of
                    // groups, so it must line up with the montage's GroupNames passed below.
                    for (int i = 0; i < groupStatusCollapsedCache.Length; i++)
                    {
                        groupStatusCollapsedCache[i] = true;
                    }
                    // Group names are re-read from the service on each run rather than cached, so
                    // renamed or added groups are picked up.
                    var groupNames = montageService.GetMontage(SelectedMontage.ID).GroupNames;
                    // lineGroupsCache must be reassigned before the three loaders, because each of
                    // them receives it and lays out lines by the new group offsets.
                    lineGroupsCache = montageLinesCache.InitializeNormalOffsetGroups(groupNames, groupStatusCollapsedCache);
                    // Only layout changes here: pageLineDataCache is passed as it stands and is
                    // not reloaded. Derivations, traces and page markers are rebuilt in that order
                    // from the same caches.
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                    LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
                }
                , () => !IsActiveZoom));
            }
        }

        /// <summary>
        /// Commande de développer tous les groupes de l'arbre du montage
        /// </summary>
        public DelegateCommand CommandExpandAllGroups
        {
            get
            {
                // Mirror of CommandCollapseAllGroups that clears every collapse flag; it is also
                // disabled while IsActiveZoom is true.
                return commandExpandAllGroups ?? (commandExpandAllGroups = new DelegateCommand(() =>
                {
                    // Clearing all flags expands every group. Example: flags [true, false, true]
                    // become [false, false, false] before the offsets are recomputed.
                    for (int i = 0; i < groupStatusCollapsedCache.Length; i++)
                    {
                        groupStatusCollapsedCache[i] = false;
                    }
                    var groupNames = montageService.GetMontage(SelectedMontage.ID).GroupNames;
                    lineGroupsCache = montageLinesCache.InitializeNormalOffsetGroups(groupNames, groupStatusCollapsedCache);
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                    LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
                }
                , () => !IsActiveZoom));
            }
        }

        /// <summary>
        /// Commande de changer le statut d'un groupe dans l'arbre de montage
        /// </summary>
        public DelegateCommand<int> CommandChangeGroupStatus
        {
            get
            {
                // Toggles the single group at index. Unlike the collapse-all and expand-all
                // commands, it has no can-execute condition, so zoom does not disable it. The
                // index must lie inside groupStatusCollapsedCache, or the array access throws
                // IndexOutOfRangeException.
                return commandChangeGroupStatus ?? (commandChangeGroupStatus = new DelegateCommand<int>(index =>
                {
                    // Example: with flags [false, true] and index 1, the flag becomes false and
                    // group 1 is expanded by the reload below.
                    groupStatusCollapsedCache[index] = !groupStatusCollapsedCache[index];
                    var groupNames = montageService.GetMontage(SelectedMontage.ID).GroupNames;
                    lineGroupsCache = montageLinesCache.InitializeNormalOffsetGroups(groupNames, groupStatusCollapsedCache);
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                    LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Derivations du montage séléctionné
        /// </summary>
        public PageData<MontageLine> Derivations
        {
            // Stored through the view model's property bag; the private setter means only code in
            // this class can replace the page of derivations.
            get { return GetProperty(() => Derivations); }
            private set
            {
                SetProperty(() => Derivations, value);
            }
        }

        /// <summary>
        /// Liste des couleurs standard de couleurs de trace
        /// </summary>
        public List<uint> TraceStandardColors
        {
            // Read-only to bindings; the palette offered for line colours is assigned inside this
            // class only.
            get { return GetProperty(() => TraceStandardColors); }
            private set
            {
                SetProperty(() => TraceStandardColors, value);
            }
        }

        /// <summary>
        /// Couleur par défaut utilisé pour les tracés dans le contrôle EEG
        /// </summary>
        public uint TraceDefaultColor
        {
            // Read-only to bindings, like TraceStandardColors.
            get { return GetProperty(() => TraceDefaultColor); }
            private set
            {
                SetProperty(() => TraceDefaultColor, value);
            }
        }

        /// <summary>
        /// Commande de changer la couleur d'une ligne du montage
        /// </summary>
        public DelegateCommand<Tuple<List<int>, uint>> CommandChangeLineColor
        {
            get
            {
                // param.Item1 lists montage line indexes and param.Item2 is the new colour. The
                // service is updated first, then the lines are re-read from it, so the cache
                // reflects the stored montage rather than a local edit.
                return commandChangeLineColor ?? (commandChangeLineColor = new DelegateCommand<Tuple<List<int>, uint>>(param =>
                {
                    montageService.ModifyMontageLinesColor(SelectedMontage.ID, param.Item1, param.Item2);
                    // Without this re-read, montageLinesCache would keep the old line objects and
                    // the reloads below would draw the previous colours.
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    // lineGroupsCache is reused unchanged, because a colour change does not alter
                    // grouping.
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                    // Among the line-edit commands here, only the colour change broadcasts
                    // ContentLoaded with the refreshed lines, so other listeners on this window's
                    // token receive the new line list.
                    Messenger.Default.Send(new MontageMessage() { MessageType = MontageMessageType.ContentLoaded, MontageLines = montageLinesCache }, windowId);
                }));
            }
        }

        /// <summary>
        /// Commande de changer le gain des lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, decimal>> CommandChangeLineGain
        {
            get
            {
                // param.Item1 holds the line indexes and param.Item2 the gain. The montage is
                // updated and traces are redrawn without reloading page data, and then the master
                // gain selector may be synchronised.
                return commandChangeLineGain ?? (commandChangeLineGain = new DelegateCommand<Tuple<List<int>, decimal>>(param =>
                {
                    var val = param.Item2;
                    montageService.ModifyMontageLinesGain(SelectedMontage.ID, param.Item1, val);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);

                    //Mise à jour du gain général, seulement si une seule ligne est liée au master et de gain différent
                    if (param.Item1.Count == 1 && montageLinesCache[param.Item1[0]].IsLinkedToMasterGain && param.Item2 != SelectedGain.Value)
                    {
                        // disableEvents is raised only for the assignment and lowered in finally,
                        // so it is cleared even if the setter throws; code that reads the flag can
                        // tell that this change mirrors a line edit.
                        disableEvents = true;
                        try
                        {
                            // Picks the first master gain whose Value equals the new gain; if no
                            // preset matches, FirstOrDefault yields the default for the element
                            // type.
                            SelectedGain = MasterGains.FirstOrDefault(g => g.Value == param.Item2);
                        }
                        finally
                        {
                            disableEvents = false;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Commande de changer la filtre de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, int>> CommandChangeLineFilterType
        {
            get
            {
                // The int parameter is cast to FilterType, so the sender must pass a value that
                // belongs to that enum.
                return commandChangeLineFilterType ?? (commandChangeLineFilterType = new DelegateCommand<Tuple<List<int>, int>>(param =>
                {
                    montageService.ModifyMontageLinerFilterType(SelectedMontage.ID, param.Item1, (FilterType)param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    // Filter changes alter the sample data, so pageLineDataCache is reloaded here,
                    // before LoadTraceLines receives it; reversing the two calls would draw traces
                    // from the old data.
                    LoadPageLineDataCache();
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande de changer le passe-haut de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, decimal>> CommandChangeLineHighPassFilter
        {
            get
            {
                // Same sequence as the filter-type command, including the page data reload, plus
                // master synchronisation like the gain command.
                return commandChangeLineHighPassFilter ?? (commandChangeLineHighPassFilter = new DelegateCommand<Tuple<List<int>, decimal>>(param =>
                {
                    montageService.ModifyMontageLinesHighPassFilter(SelectedMontage.ID, param.Item1, param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadPageLineDataCache();
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);

                    //Mise à jour du passe-haut général, seulement si une seule ligne est liée de passe-haut différent
                    if (param.Item1.Count == 1 && montageLinesCache[param.Item1[0]].IsLinkedToMasterHighPass && param.Item2 != SelectedHighPass)
                    {
                        // The flag brackets only the master assignment and is reset in finally,
                        // matching the gain command.
                        disableEvents = true;
                        try
                        {
                            // Selects the entry of HighPassFilters equal to the new cutoff; the
                            // comparison is exact equality on the value passed in.
                            SelectedHighPass = HighPassFilters.FirstOrDefault(g => g == param.Item2);
                        }
                        finally
                        {
                            disableEvents = false;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Commande de changer le passe-bas de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, decimal>> CommandChangeLineLowPassFilter
        {
            get
            {
                // Low-pass counterpart of the high-pass command; it also reloads page data before
                // redrawing traces.
                return commandChangeLineLowPassFilter ?? (commandChangeLineLowPassFilter = new DelegateCommand<Tuple<List<int>, decimal>>(param =>
                {
                    montageService.ModifyMontageLinesLowPassFilter(SelectedMontage.ID, param.Item1, param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadPageLineDataCache();
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);

                    //Mise à jour du passe-bas général, seulement si une seule ligne est liée de passe-bas différent
                    if (param.Item1.Count == 1 && montageLinesCache[param.Item1[0]].IsLinkedToMasterLowPass && param.Item2 != SelectedLowPass)
                    {
                        // Same guarded assignment as for gain and high-pass: the flag is cleared
                        // in finally whatever the setter does.
                        disableEvents = true;
                        try
                        {
                            SelectedLowPass = LowPassFilters.FirstOrDefault(g => g == param.Item2);
                        }
                        finally
                        {
                            disableEvents = false;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Commande de changer le lien master pour le gain de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, bool>> CommandChangeLineGainLinkToMaster
        {
            get
            {
                // Links or unlinks the listed lines to the master gain (param.Item2 true links).
                // Only derivations and traces are rebuilt; page data is not reloaded, unlike the
                // high-pass, low-pass and notch link commands.
                return commandChangeLineGainLinkToMaster ?? (commandChangeLineGainLinkToMaster = new DelegateCommand<Tuple<List<int>, bool>>(param =>
                {
                    montageService.ModifyMontageLinesLinkedToMasterGain(SelectedMontage.ID, param.Item1, param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande de changer le lien master pour le passe-haut de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, bool>> CommandChangeLineHighPassLinkToMaster
        {
            get
            {
                // Changing the high-pass link reloads pageLineDataCache before traces are rebuilt,
                // in the same order as the filter-value commands.
                return commandChangeLineHighPassLinkToMaster ?? (commandChangeLineHighPassLinkToMaster = new DelegateCommand<Tuple<List<int>, bool>>(param =>
                {
                    montageService.ModifyMontageLinesLinkedToMasterHighPass(SelectedMontage.ID, param.Item1, param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadPageLineDataCache();
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande de changer le lien master pour le passe-bas de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, bool>> CommandChangeLineLowPassLinkToMaster
        {
            get
            {
                // Low-pass link toggle; it uses the same reload order as the high-pass link
                // command.
                return commandChangeLineLowPassLinkToMaster ?? (commandChangeLineLowPassLinkToMaster = new DelegateCommand<Tuple<List<int>, bool>>(param =>
                {
                    montageService.ModifyMontageLinesLinkedToMasterLowPass(SelectedMontage.ID, param.Item1, param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadPageLineDataCache();
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande de changer le lien master pour le filtre coupe-bande de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, bool>> CommandChangeLineNotchLinkToMaster
        {
            get
            {
                // Notch link toggle; it also reloads page data before redrawing. This file has no
                // command for the notch value itself, only for its link.
                return commandChangeLineNotchLinkToMaster ?? (commandChangeLineNotchLinkToMaster = new DelegateCommand<Tuple<List<int>, bool>>(param =>
                {
                    montageService.ModifyMontageLinesLinkedToMasterNotch(SelectedMontage.ID, param.Item1, param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadPageLineDataCache();
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande de changer le type graphique de lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, int>> CommandChangeLineGraphicType
        {
            get
            {
                // The int is cast to GraphicLineType. Only drawing changes, so page data is reused
                // and only derivations and traces are rebuilt.
                return commandChangeLineGraphicType ?? (commandChangeLineGraphicType = new DelegateCommand<Tuple<List<int>, int>>(param =>
                {
                    montageService.ModifyMontageLinesGraphicType(SelectedMontage.ID, param.Item1, (GraphicLineType)param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande de changer le type d'échelle des lignes passé en paramètre
        /// </summary>
        public DelegateCommand<Tuple<List<int>, int>> CommandChangeLineClippingType
        {
            get
            {
                // The int is cast to ClippingType; as with the graphic type, page data is not
                // reloaded.
                return commandChangeLineClippingType ?? (commandChangeLineClippingType = new DelegateCommand<Tuple<List<int>, int>>(param =>
                {
                    montageService.ModifyMontageLinesClippingType(SelectedMontage.ID, param.Item1, (ClippingType)param.Item2);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande d'invertir les lignes passé en paramètre
        /// </summary>
        public DelegateCommand<List<int>> CommandInvertLines
        {
            get
            {
                // Inverts the listed lines in the stored montage and then reloads page data, so
                // the redrawn traces use the re-read data.
                return commandInvertLines ?? (commandInvertLines = new DelegateCommand<List<int>>(param =>
                {
                    montageService.InvertMontageLines(SelectedMontage.ID, param);
                    montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
                    LoadDerivations(montageLinesCache, lineGroupsCache);
                    LoadPageLineDataCache();
                    LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                }));
            }
        }

        /// <summary>
        /// Commande de changer les lignes sélectionnées
        /// </summary>
        public DelegateCommand<List<int>> CommandChangeSelectedLines
        {
            get
            {
                // Selection is not stored in this view model; the list is only broadcast on the
                // window token for other components to act on.
                return commandChangeSelectedLines ?? (commandChangeSelectedLines = new DelegateCommand<List<int>>(param =>
                {
                    Messenger.Default.Send(new MontageMessage() { MessageType = MontageMessageType.SelectedLines, CurrentSelectedLines = param }, windowId);
                }));
            }
        }

        /// <summary>
        /// Liste des indexes des lignes mises en évidence
        /// </summary>

        public List<int> CurrentHilitedLines
        {
            get
            {
                return GetProperty(() => CurrentHilitedLines);
            }
            set
            {
                // The HilitedLines message is sent from the change callback, so it goes out only
                // when SetProperty records a new value, not when the same value is assigned again.
                SetProperty(() => CurrentHilitedLines, value, () =>
                {
                    Messenger.Default.Send(new MontageMessage() { MessageType = MontageMessageType.HilitedLines, CurrentHilitedLines = value }, windowId);
                });
            }
        }



        #endregion

        #region Préférences utilisateur
        /// <summary>
        /// Couleur de fond
        /// </summary>
        public uint ColorBackground
        {
            get
            {
                return GetProperty(() => ColorBackground);
            }
            set
            {
                // The callback runs only when the value actually changes, so assigning the current
                // colour does not trigger a save. The same pattern holds for every preference
                // property in this region.
                SetProperty(() => ColorBackground, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }
        /// <summary>
        /// Couleur des grilles
        /// </summary>
        public uint ColorGrid
        {
            get
            {
                return GetProperty(() => ColorGrid);
            }
            set
            {
                // Persists the grid colour through SaveUserPreferences on change, like the other
                // preferences.
                SetProperty(() => ColorGrid, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }
        /// <summary>
        /// Couleur des labels
        /// </summary>
        public uint ColorLabels
        {
            get
            {
                return GetProperty(() => ColorLabels);
            }
            set
            {
                SetProperty(() => ColorLabels, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }
        /// <summary>
        /// Police pour les dérivations
        /// </summary>
        public string DerivationFont
        {
            get
            {
                return GetProperty(() => DerivationFont);
            }
            set
            {
                // Font name changes are saved immediately, so the stored preferences stay in step
                // with the view.
                SetProperty(() => DerivationFont, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }
        /// <summary>
        /// Taille de la police pour les dérivations
        /// </summary>
        public double DerivationFontSize
        {
            get
            {
                return GetProperty(() => DerivationFontSize);
            }
            set
            {
                // Saved on change; the allowed sizes come from DerivationFontSizes, which is not
                // saved.
                SetProperty(() => DerivationFontSize, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }

        /// <summary>
        /// Liste des tailles de police pour les dérivations
        /// </summary>
        public List<double> DerivationFontSizes
        {
            // Unlike DerivationFontSize, this list has a private setter and no save callback; it
            // holds the choices rather than a preference.
            get { return GetProperty(() => DerivationFontSizes); }
            private set
            {
                SetProperty(() => DerivationFontSizes, value);
            }
        }
        /// <summary>
        /// Permet de gérer l'affichage du curseur de temps
        /// </summary>
        public bool ShowTimeCursor
        {
            get
            {
                return GetProperty(() => ShowTimeCursor);
            }
            set
            {
                // Toggling the time cursor is saved at once through the same change-only callback.
                SetProperty(() => ShowTimeCursor, value, () => { SaveUserPreferences(); });
            }
        }
        /// <summary>
        /// Couleur du curseur
        /// </summary>
        public uint ColorCursor
        {
            get
            {
                return GetProperty(() => ColorCursor);
            }
            set
            {
                SetProperty(() => ColorCursor, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }
        /// <summary>
        /// Couleur du curseur vidéo
        /// </summary>
        public uint ColorCursorVideo
        {
            get
            {
                return GetProperty(() => ColorCursorVideo);
            }
            set
            {
                // Uses an expression lambda instead of a block, with the same effect: save on
                // change.
                SetProperty(() => ColorCursorVideo, value, () => SaveUserPreferences());
            }
        }
        /// <summary>
        /// Permet d'afficher ou non la grille
        /// </summary>
        public bool ShowGrid
        {
            get
            {
                return GetProperty(() => ShowGrid);
            }
            set
            {
                // Grid visibility is saved on change; ShowSubGrid below is stored separately.
                SetProperty(() => ShowGrid, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }

        /// <summary>
        /// Permet d'afficher ou non la sous-grille
        /// </summary>
        public bool ShowSubGrid
        {
            get
            {
                return GetProperty(() => ShowSubGrid);
            }
            set
            {
                SetProperty(() => ShowSubGrid, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }

        /// <summary>
        /// Permet de renseigner si modifier le moteur de rendu de la vidéo en WPF
        /// </summary>
        public bool UseWpfRenderEngine
        {
            get { return GetProperty(() => UseWpfRenderEngine); }
            set
            {
                // On change, the preference is saved first and then the render engine is announced
                // to this window: true sends WpfMediaElement and false sends DvPlayControl.
                SetProperty(() => UseWpfRenderEngine, value, () =>
                {
                    SaveUserPreferences();
                    Messenger.Default.Send(value ? VideoRenderEngineType.WpfMediaElement : VideoRenderEngineType.DvPlayControl, windowId);
                });
            }
        }

        /// <summary>
        /// Permet de retenir si on doit être inscrit comme reviewer
        /// </summary>
        public bool AutoInsertReviewedByEvent
        {
            get { return GetProperty(() => AutoInsertReviewedByEvent); }
            set
            {
                // Saved on change like the other preferences; this property only stores the flag.
                SetProperty(() => AutoInsertReviewedByEvent, value, () =>
                {
                    SaveUserPreferences();
                });
            }
        }
        #endregion

        #region Map Timing
        /// <summary>
        /// Indique si on montre les curseurs de sélection sur la carte
        /// </summary>
        public bool ShowAmplitudeMapCursors
        {
            get
            {
                return GetProperty(() => ShowAmplitudeMapCursors);
            }

            set
            {
                // A plain bindable flag: it triggers no save and sends no message.
                SetProperty(() => ShowAmplitudeMapCursors, value);
            }
        }

        /// <summary>
        /// Commande de mettre à jour la position des curseurs de la carte
        /// </summary>
        public DelegateCommand<DateTime[]> CommandUpdateAmplitudeMapCursorPositions
        {
            get
            {
                // The command wraps the private method below as a method group, created once and
                // cached like the other commands.
                return commandUpdateAmplitudeMapCursorPositions ?? (commandUpdateAmplitudeMapCursorPositions = new DelegateCommand<DateTime[]>(ExecuteCommandUpdateAmplitudeMapCursorPositions));
            }
        }

        private void ExecuteCommandUpdateAmplitudeMapCursorPositions(DateTime[] positions)
        {
            // The array is converted with ToList before being handed to MapMessage for this
            // window; a null array would make ToList throw ArgumentNullException.
            MapMessage.SetAmplitudeMapCursors(windowId, positions.ToList());
        }

        /// <summary>
        /// Nombre de curseurs pour la sélection
        /// </summary>
        public int NumberOfAmplitudeMapCursors
        {
            get
            {
                return GetProperty(() => NumberOfAmplitudeMapCursors);
            }
            set
            {
                // Stored only: nothing is saved or broadcast when the cursor count changes.
                SetProperty(() => NumberOfAmplitudeMapCursors, value);
            }
        }

        #endregion

        #endregion

    }
}
