/*
 * Turns event marker definitions into bar check item view models for the document's insertion
 * menus, handles gain and wheel commands, and checks whether a base time can be shown. Predefined
 * events are split by subcategory into general, observation, HFO, respiration and scoring lists.
 * Non-predefined events feed a gallery grouped by subcategory and a quick-insertion list ordered
 * by button number. Each item gets image strings prefixed with eventsUriPathPrefix and a checked
 * command. The gain, wheel and base-time members read and write shared state such as SelectedGain,
 * PageBegin and ZoomScrollbarValue.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Common.Logging;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.ServiceContracts;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
 #endregion

namespace Zendeza.EegReviewX.ViewModel
{
    #region Classes

    internal sealed partial class EegDocumentViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger, ISupportParentViewModel, IBackgroundProcessContainer
    {
        #region Public - Methods

        public void InitializePredefinedInsertionEvents(List<EventMarkerDefinition> eventDefinitions)
        {
            #region GENERAL

            // General takes predefined events of the General category except those in the
            // Observation and Detection subcategories. Items are appended without clearing
            // GeneralInsertionEvents, so each call adds to what is already there.
            foreach (var ev in eventDefinitions.FindAll(ev =>
                        ev.IsPredefined &&
                        ev.SubCategoryDefinition.CategoryDefinition.ID == Guid.Parse(EventCategoryDefinitionGuids.General) &&
                        ev.SubCategoryDefinition.ID != Guid.Parse(EventSubCategoryDefinitionGuids.Observation) &&
                        ev.SubCategoryDefinition.ID != Guid.Parse(EventSubCategoryDefinitionGuids.Detection)))
            {
                // Only the general items turn off glyph theming. Every item in this file starts
                // unchecked.
                GeneralInsertionEvents.Add(new BarCheckItemViewModel()
                    {
                        ID = ev.ID,
                        Name = ev.UserSetting.Description,
                        IsChecked = false,
                        AllowGlyphTheming = false,
                        ImageSmallResourceString = eventsUriPathPrefix + ev.GetImageResourceString(false),
                        ImageLargeResourceString = eventsUriPathPrefix + ev.GetImageResourceString(true),
                        CommandChecked = commandSelectedInsertionEvent
                    });
            }

            #endregion

            #region OBSERVATION
            // Observation is matched on subcategory ID alone, with no category check. As with
            // General, this appends without clearing the collection.
            foreach (var ev in eventDefinitions.FindAll(ev =>
                         ev.IsPredefined &&
                         ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.Observation)))
            {
                // IsSmallGlyph is set only for observation items.
                ObservationInsertionEvents.Add(new BarCheckItemViewModel()
                    {
                        ID = ev.ID,
                        Name = ev.UserSetting.Description,
                        IsChecked = false,
                        AllowGlyphTheming = true,
                        IsSmallGlyph = true,
                        ImageSmallResourceString = eventsUriPathPrefix + ev.GetImageResourceString(false),
                        ImageLargeResourceString = eventsUriPathPrefix + ev.GetImageResourceString(true),
                        CommandChecked = commandSelectedInsertionEvent
                    });
            }

            #endregion
        }

        /// <summary>
        /// Builds the HFO insertion list from predefined events in the DefaultHfo subcategory. It
        /// appends to HfoInsertionEvents without clearing it first.
        /// </summary>
        private void InitializeHfoInsertionEvents(List<EventMarkerDefinition> eventDefinitions)
        {
            #region HFO

            foreach (var ev in eventDefinitions.FindAll(ev =>
                        ev.IsPredefined &&
                        ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.DefaultHfo)))
            {
                HfoInsertionEvents.Add(new BarCheckItemViewModel()
                    {
                        ID = ev.ID,
                        Name = ev.UserSetting.Description,
                        IsChecked = false,
                        AllowGlyphTheming = true,
                        ImageSmallResourceString = eventsUriPathPrefix + ev.GetImageResourceString(false),
                        ImageLargeResourceString = eventsUriPathPrefix + ev.GetImageResourceString(true),
                        CommandChecked = commandSelectedInsertionEvent
                    });
            }
            #endregion
        }

        /// <summary>
        /// Builds a second list from the same DefaultHfo events, used to toggle visibility rather
        /// than to insert. Its items are bound to commandHfoVisibility instead of the insertion
        /// command.
        /// </summary>
        private void InitializeHfoVisibilityEvents(List<EventMarkerDefinition> eventDefinitions)
        {
            #region HFO

            foreach (var ev in eventDefinitions.FindAll(ev =>
                         ev.IsPredefined &&
                         ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.DefaultHfo)))
            {
                // Substring(0, Length - 4) drops the last four characters, a three-letter
                // extension and its dot, before "Visibility.png" is appended. For example,
                // "Spike.png" becomes "SpikeVisibility.png". A resource string shorter than four
                // characters makes Substring throw ArgumentOutOfRangeException.
                var imageResourceStringSmall = ev.GetImageResourceString(false);
                var imageResourceStringLarge = ev.GetImageResourceString(true);
                HfoVisibilityEvents.Add(new BarCheckItemViewModel()
                {
                    ID = ev.ID,
                    Name = ev.UserSetting.Description,
                    IsChecked = false,
                    AllowGlyphTheming = true,
                    ImageSmallResourceString = eventsUriPathPrefix + imageResourceStringSmall.Substring(0, imageResourceStringSmall.Length - 4) + "Visibility.png",
                    ImageLargeResourceString = eventsUriPathPrefix + imageResourceStringLarge.Substring(0, imageResourceStringLarge.Length - 4) + "Visibility.png",
                    CommandChecked = commandHfoVisibility
                });
            }
            #endregion
        }

        /// <summary>
        /// Builds the respiration list from predefined events in the Respiration subcategory,
        /// matched on ID only. It appends without clearing.
        /// </summary>
        private void InitializeSleepRespirationInsertionEvents(List<EventMarkerDefinition> eventDefinitions)
        {
            #region Sleep Respiration
            foreach (var ev in eventDefinitions.FindAll(ev =>
                        ev.IsPredefined &&
                        ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.Respiration)))
            {
                SleepRespirationInsertionEvents.Add(new BarCheckItemViewModel()
                    {
                        ID = ev.ID,
                        Name = ev.UserSetting.Description,
                        IsChecked = false,
                        AllowGlyphTheming = true,
                        ImageSmallResourceString = eventsUriPathPrefix + ev.GetImageResourceString(false),
                        ImageLargeResourceString = eventsUriPathPrefix + ev.GetImageResourceString(true),
                        CommandChecked = commandSelectedInsertionEvent
                    });
            }
            #endregion
        }

        /// <summary>
        /// Builds the scoring list from predefined events in the Scoring subcategory, matched on ID
        /// only. It appends without clearing.
        /// </summary>
        private void InitializeSleepScoringInsertionEvents(List<EventMarkerDefinition> eventDefinitions)
        {
            #region Sleep Scoring
            foreach (var ev in eventDefinitions.FindAll(ev =>
                        ev.IsPredefined &&
                        ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.Scoring)))
            {
                SleepScoringInsertionEvents.Add(new BarCheckItemViewModel()
                    {
                        ID = ev.ID,
                        Name = ev.UserSetting.Description,
                        IsChecked = false,
                        AllowGlyphTheming = true,
                        ImageSmallResourceString = eventsUriPathPrefix + ev.GetImageResourceString(false),
                        ImageLargeResourceString = eventsUriPathPrefix + ev.GetImageResourceString(true),
                        CommandChecked = commandSelectedInsertionEvent
                    });
            }
            #endregion
        }

        public void InitializeGalleryEvents(List<EventMarkerDefinition> eventDefinitions)
        {
            #region Gallery

            // The gallery uses only non-predefined events, so it never overlaps the predefined
            // lists above.
            var nonPredefinedEvents = eventDefinitions.FindAll(ev => ev.IsPredefined == false);

            // Grouping by subcategory ID and taking the first event's definition gives one
            // representative per subcategory. GroupBy keeps the order in which each ID first
            // appears.
            var eventSubCategories = nonPredefinedEvents.GroupBy(e => e.SubCategoryDefinition.ID)
                                                        .Select(g => g.First().SubCategoryDefinition)
                                                        .ToList();

            // Clearing first makes each call rebuild the gallery instead of adding to it.
            EventGalleryGroups.Clear();
            foreach (var subCategory in eventSubCategories)
            {
                // Initialize Group
                var group = nonPredefinedEvents.FindAll(ev => ev.SubCategoryDefinition == subCategory);

                // Initialize BarCheckItems
                var checkItems = new ObservableCollection<BarCheckItemViewModel>();
                
                foreach (var e in group)
                {
                    // IsEnabled follows CanInsert, so events that cannot be inserted appear greyed
                    // out instead of being hidden.
                    checkItems.Add(new BarCheckItemViewModel()
                                                    {
                                                        ID = e.ID,
                                                        Name = e.UserSetting.Description,
                                                        IsEnabled = e.CanInsert,
                                                        IsChecked = false,
                                                        AllowGlyphTheming = true,
                                                        ImageSmallResourceString = eventsUriPathPrefix + e.GetImageResourceString(false),
                                                        ImageLargeResourceString = eventsUriPathPrefix + e.GetImageResourceString(true),
                                                        CommandChecked = commandSelectedInsertionEvent
                                                    });
                }

                // Initialize GalleryGroup
                EventGalleryGroups.Add(new GalleryItemGroupViewModel()
                                       {
                                            Name = $"{subCategory.CategoryDefinition.Description} - {subCategory.Description}",
                                            GalleryItems = checkItems
                                       }
                                      );
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds the quick-insertion list from non-predefined events that have a button number.
        /// </summary>
        public void InitializeRapidInsertionEvents(List<EventMarkerDefinition> eventDefinitions)
        {
            // A QuickInsertionButtonNumber of zero or less excludes the event.
            var nonPredefinedEvents = eventDefinitions.FindAll(ev => ev.IsPredefined == false && ev.QuickInsertionButtonNumber > 0);
            // OrderBy is stable. For example, button numbers 3, 1, 2 produce items in the order 1,
            // 2, 3, and events that share a number keep their input order.
            var quickEvents = nonPredefinedEvents.OrderBy(ev => ev.QuickInsertionButtonNumber);
            
            #region RAPID EVENTS

            // Clearing first keeps repeated calls from duplicating buttons.
            this.RapidInsertionEvents.Clear();
            foreach (var ev in quickEvents)
            {
                RapidInsertionEvents.Add(new BarCheckItemViewModel()
                                         {
                                             ID = ev.ID,
                                             Name = ev.UserSetting.Description,
                                             IsEnabled = ev.CanInsert,
                                             IsChecked = false,
                                             AllowGlyphTheming = true,
                                             ImageSmallResourceString = eventsUriPathPrefix + ev.GetImageResourceString(false),
                                             ImageLargeResourceString = eventsUriPathPrefix + ev.GetImageResourceString(true),
                                             CommandChecked = commandSelectedInsertionEvent
                                         });
            }

            #endregion

        }
        #endregion

        #region Private - Methods

        /// <summary>
        /// Steps to the previous entry in MasterGains. If SelectedGain is at index 0 or is not
        /// found (IndexOf returns -1), nothing changes.
        /// </summary>
        private void ExecuteCommandIncrementGain()
        {
            var i = MasterGains.IndexOf(SelectedGain);
            if (i > 0)
            {
                SelectedGain = MasterGains[i - 1];
                // Changing the gain alters the montage, so the save command must re-evaluate
                // whether it can run.
                CommandMontageSave.RaiseCanExecuteChanged();
            }
        }
        
        /// <summary>
        /// Steps to the next entry in MasterGains. If SelectedGain is not in the list, i is -1,
        /// which passes the check, so the selection jumps to MasterGains[0].
        /// </summary>
        private void ExecuteCommandDecrementGain()
        {
            var i = MasterGains.IndexOf(SelectedGain);
            if (i < MasterGains.Count - 1)
            {
                SelectedGain = MasterGains[i + 1];
                CommandMontageSave.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The action depends on the exact modifier. Combinations such as Control|Shift match no
        /// case and do nothing.
        /// </summary>
        private void ExecuteCommandWheelUp(ModifierKeys modifier)
        {
            switch (modifier)
            {
                case ModifierKeys.Control:
                    // Control repeats the logic of ExecuteCommandIncrementGain, moving to the
                    // previous gain entry.
                    int i = MasterGains.IndexOf(this.SelectedGain);
                    if (i > 0)
                    {
                        SelectedGain = MasterGains[i - 1];
                        CommandMontageSave.RaiseCanExecuteChanged();
                    }
                    break;
                case ModifierKeys.None:
                    // With no modifier, the view pages back by one page length. The bounds passed
                    // to CoerceValue are RecordingBegin and RecordingEnd − PageLength, so the
                    // whole page should stay inside the recording. For example, with
                    // RecordingBegin 0, PageBegin 5 and PageLength 10, the raw value is -5.
                    PageBegin = (PageBegin - PageLength).CoerceValue(RecordingBegin, RecordingEnd - PageLength);
                    break;
                case ModifierKeys.Shift:
                    if (IsActiveZoom)
                    {
                        // Shift lowers the zoom scrollbar only while zoom is active, and never
                        // takes it below 1.
                        if (ZoomScrollbarValue > 1)
                            ZoomScrollbarValue--;
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors ExecuteCommandWheelUp in the opposite direction.
        /// </summary>
        private void ExecuteCommandWheelDown(ModifierKeys modifier)
        {
            switch (modifier)
            {
                case ModifierKeys.Control:
                    // Control moves to the next gain entry. As in ExecuteCommandDecrementGain, a
                    // SelectedGain that is not found selects index 0.
                    int i = MasterGains.IndexOf(SelectedGain);
                    if (i < MasterGains.Count - 1)
                    {
                        SelectedGain = MasterGains[i + 1];
                        CommandMontageSave.RaiseCanExecuteChanged();
                    }
                    break;
                case ModifierKeys.None:
                    // Pages forward by one page length, within the same bounds as paging back.
                    PageBegin = (PageBegin + PageLength).CoerceValue(RecordingBegin,RecordingEnd - PageLength);
                    break;
                case ModifierKeys.Shift:
                    if (IsActiveZoom)
                    {
                        // Shift raises the zoom scrollbar while zoom is active, stopping at
                        // MaxZoomScrollbarValue.
                        if (ZoomScrollbarValue < MaxZoomScrollbarValue)
                            ZoomScrollbarValue++;
                    }
                    break;
            }
        }

        /// <summary>
        /// The checks run in order and the first match decides. A null base time returns false. A
        /// page-speed base time, or an interval under 120 seconds, returns true. Otherwise the base
        /// time is allowed only when the sampling frequency is at most 256 and the montage has at
        /// most 72 lines.
        /// </summary>
        public bool CanDisplayBaseTime(BaseTime baseTime)
        {
            if (baseTime == null)
            {
                return false;
            }

            if (baseTime.IsPageSpeed)
            {
                return true;
            }

            if (baseTime.TimeInterval < TimeSpan.FromSeconds(120))
            {
                return true;
            }

            // For example, a 300-second interval at 512 Hz fails this test, shows the warning and
            // returns false. Count() enumerates MontageLines on every call.
            if (SamplingFrequency <= 256 && SelectedMontage.MontageLines.Count() <= 72)
            {
                return true;
            }

            // Only the refusal path produces a message. It is shown in blue for five seconds.
            SetInWindowMessage(resMgr.GetString("StrWarningDisplayBasetime"), Colors.Blue, TimeSpan.FromSeconds(5));

            return false;
        }

        private void SetInWindowMessage(string message, Color color, TimeSpan duration, SystemSoundType systemSoundType = SystemSoundType.Asterisk)
        {
            var messageService = GetService<IInWindowMessageService>();
            // GetService can return null, and the null-conditional then skips the message
            // silently. The sound defaults to Asterisk.
            messageService?.Show(message, color, TimeSpan.Zero, duration, TimeSpan.FromSeconds(0.3), systemSoundType);
        }

        #endregion

        /// <summary>
        /// A single static logger, shared by all instances, is obtained by name through
        /// Common.Logging.
        /// </summary>
        private static readonly  ILog log = LogManager.GetLogger("filelogger");
    }

    #endregion
}
