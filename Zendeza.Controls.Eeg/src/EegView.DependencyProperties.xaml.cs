/*
 * Declares the WPF dependency properties of the EegView control: their defaults, which ones bind
 * two-way by default, and which ones react when they change. Each inline change callback casts the
 * sender to EegView and calls an instance method on it, so a view model that sets a position, a
 * color or a collection starts the matching redraw. Color properties usually re-initialize their
 * graphics first and then update or draw them. WPF runs a change callback only when the value
 * really changes, so a default value on its own never starts a redraw. Properties without a
 * callback, and the ICommand slots that default to null, only hold values.
 */
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Services.Eeg.ComplexType;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Marker = Zendeza.Controls.Core.Objects.Marker;

namespace Zendeza.Controls.Eeg
{
    /// <summary>
    /// Logica di interazione per EegView.xaml
    /// </summary>
    public partial class EegView : System.Windows.Controls.UserControl
    {
        #region Public Property

        /// <summary>
        /// There is no change callback, so setting this value starts no redraw from this
        /// registration.
        /// </summary>
        public static readonly DependencyProperty PixelPerCmProperty =
            DependencyProperty.Register("PixelPerCm", typeof(double), typeof(EegView), new PropertyMetadata(37.795275590551178d));

        /// <summary>
        /// The callback only acts while ShowRuler is true. It redraws the ruler at the pointer's
        /// current location, taken from Mouse.GetPosition relative to this control, so a gain
        /// change updates the ruler even when the mouse has not moved.
        /// </summary>
        public static readonly DependencyProperty MasterGainProperty =
            DependencyProperty.Register("MasterGain", typeof(Gain), typeof(EegView), new PropertyMetadata(new Gain(), (d, e) =>
            {
                //Se sto spostando il righello eseguo il disegno degli indicatori di amplittuide quando cambio il master gain.
                if ((d as EegView).ShowRuler)
                {
                    (d as EegView).DrawRuler(Mouse.GetPosition(d as EegView));
                }
            }));

        /// <summary>
        /// Both recording bounds default to DateTime.MinValue and have no callback; changing them
        /// redraws nothing here.
        /// </summary>
        public static readonly DependencyProperty RecordingBeginProperty =
           DependencyProperty.Register("RecordingBegin", typeof(DateTime), typeof(EegView), new PropertyMetadata(default(DateTime)));

        public static readonly DependencyProperty RecordingEndProperty =
          DependencyProperty.Register("RecordingEnd", typeof(DateTime), typeof(EegView), new PropertyMetadata(default(DateTime)));

        /// <summary>
        /// Defaults to null. Nothing here reacts to a new list being assigned.
        /// </summary>
        public static readonly DependencyProperty EegBlocksProperty =
  DependencyProperty.Register("EegBlocks", typeof(List<IdentifiedInterval>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// BindsTwoWayByDefault lets a plain binding push page changes made inside the control back
        /// to the source without Mode=TwoWay. Each real change calls OnChangedPageBegin.
        /// </summary>
        public static readonly DependencyProperty PageBeginProperty =
            DependencyProperty.Register("PageBegin", typeof(DateTime), typeof(EegView), new FrameworkPropertyMetadata(default(DateTime), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as EegView).OnChangedPageBegin()));

        /// <summary>
        /// Unlike PageBegin, this property binds one-way unless the binding asks for more. A change
        /// calls OnChangedPageLength.
        /// </summary>
        public static readonly DependencyProperty PageLengthProperty =
            DependencyProperty.Register("PageLength", typeof(TimeSpan), typeof(EegView), new PropertyMetadata(default(TimeSpan), (d, e) => (d as EegView).OnChangedPageLength()));

        /// <summary>
        /// Plain int storage, default 0, with no callback.
        /// </summary>
        public static readonly DependencyProperty PageSamplesProperty =
            DependencyProperty.Register("PageSamples", typeof(int), typeof(EegView), new PropertyMetadata(0));

        /// <summary>
        /// Binds two-way by default. Every new cursor time calls DrawTimeCursor.
        /// </summary>
        public static readonly DependencyProperty CursorPositionProperty =
            DependencyProperty.Register("CursorPosition", typeof(DateTime), typeof(EegView), new FrameworkPropertyMetadata(default(DateTime), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as EegView).DrawTimeCursor()));

        /// <summary>
        /// There is no callback, so toggling ShowTimeCursor by itself does not call DrawTimeCursor.
        /// Only CursorPosition, IsTimeCursorVisible and TimeCursorColor do that here.
        /// </summary>
        public static readonly DependencyProperty ShowTimeCursorProperty =
            DependencyProperty.Register("ShowTimeCursor", typeof(bool), typeof(EegView), new PropertyMetadata(true));

        /// <summary>
        /// Shares the DrawTimeCursor callback with CursorPosition, and binds two-way so visibility
        /// changes made by the control flow back to the source.
        /// </summary>
        public static readonly DependencyProperty IsTimeCursorVisibleProperty =
            DependencyProperty.Register("IsTimeCursorVisible", typeof(bool), typeof(EegView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as EegView).DrawTimeCursor()));

        /// <summary>
        /// The cursor graphics are re-initialized before DrawTimeCursor runs, so the redraw comes
        /// after the color-dependent setup. Swapping the two calls would draw before that setup.
        /// </summary>
        public static readonly DependencyProperty TimeCursorColorProperty =
            DependencyProperty.Register("TimeCursorColor", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.Red, (d, e) =>
            {
                (d as EegView).InitializeTimeCursorGraphics();
                (d as EegView).DrawTimeCursor();
            }));

        /// <summary>
        /// Holds a color only. Changing it runs no initialize or draw step, unlike TimeCursorColor.
        /// </summary>
        public static readonly DependencyProperty TimeMeasurementCursorColorProperty =
            DependencyProperty.Register("TimeMeasurementCursorColor", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.Tomato));

        /// <summary>
        /// Both wheel commands default to null. They have no change callback, so binding a command
        /// does nothing until it is used.
        /// </summary>
        public static readonly DependencyProperty CommandWheelDownProperty =
         DependencyProperty.Register("CommandWheelDown", typeof(ICommand), typeof(EegView), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Mirror of CommandWheelDown for the opposite wheel direction.
        /// </summary>
        public static readonly DependencyProperty CommandWheelUpProperty =
          DependencyProperty.Register("CommandWheelUp", typeof(ICommand), typeof(EegView), new FrameworkPropertyMetadata(null));

        #endregion "Public Property"

        # region Private Static Member

        /// <summary>
        /// The eight event-list properties below are private fields, but the names passed to
        /// Register are still recorded for EegView in the property system. Each holds an
        /// ObservableCollection of BarButtonItemViewModel, defaults to null and has no change
        /// callback.
        /// </summary>
        private static readonly DependencyProperty GeneralEventsProperty =
           DependencyProperty.Register("GeneralEvents", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Same shape as GeneralEvents, registered under the name ObservationEvents.
        /// </summary>
        private static readonly DependencyProperty ObservationEventsProperty =
            DependencyProperty.Register("ObservationEvents", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Same shape as GeneralEvents, registered under the name HfoEvents.
        /// </summary>
        private static readonly DependencyProperty HfoEventsProperty =
            DependencyProperty.Register("HfoEvents", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Same shape as GeneralEvents, registered under the name SleepRespirationEvents.
        /// </summary>
        private static readonly DependencyProperty SleepRespirationEventsProperty =
            DependencyProperty.Register("SleepRespirationEvents", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Same shape as GeneralEvents, registered under the name SleepScoringEvents.
        /// </summary>
        private static readonly DependencyProperty SleepScoringEventsProperty =
           DependencyProperty.Register("SleepScoringEvents", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Same shape as GeneralEvents, registered under the name CustomEvents.
        /// </summary>
        private static readonly DependencyProperty CustomEventsProperty =
          DependencyProperty.Register("CustomEvents", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Same collection type as the event lists, registered under the name
        /// ReassignableAllLineIntervalPredefined.
        /// </summary>
        private static readonly DependencyProperty ReassignableAllLineIntervalPredefinedProperty =
          DependencyProperty.Register("ReassignableAllLineIntervalPredefined", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Companion of the predefined list, registered under the name
        /// ReassignableAllLineIntervalCustom.
        /// </summary>
        private static readonly DependencyProperty ReassignableAllLineIntervalCustomProperty =
          DependencyProperty.Register("ReassignableAllLineIntervalCustom", typeof(System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>), typeof(EegView), new PropertyMetadata(null));

        # endregion Private Static Member

        #region Public

        /// <summary>
        /// Uses the named static handler OnPropertyChangedDisableCursor instead of an inline
        /// lambda. MasterGain's callback also reads this flag to decide whether to redraw the
        /// ruler.
        /// </summary>
        public static readonly DependencyProperty ShowRulerProperty =
           DependencyProperty.Register("ShowRuler", typeof(bool), typeof(EegView), new PropertyMetadata(false, OnPropertyChangedDisableCursor));

        /// <summary>
        /// The callback branches on the new value. Going to true first calls
        /// SetMeasureCursorAtCentralPlace and then UpdateAllMeasureCursorGraphics. Going to false
        /// skips the centering and only updates the graphics.
        /// </summary>
        public static readonly DependencyProperty IsEnabledMeasureCursorProperty =
           DependencyProperty.Register("IsEnabledMeasureCursor", typeof(bool), typeof(EegView), new PropertyMetadata(false, (d, e) =>
           {
               // The cast is sound because the property is registered as bool, so e.NewValue is
               // always a boxed bool.
               if ((bool)e.NewValue)
                   (d as EegView).SetMeasureCursorAtCentralPlace();
               (d as EegView).UpdateAllMeasureCursorGraphics();
           }));

        /// <summary>
        /// Updates all measure-cursor graphics and then calls HandleMarkerInsertionMessage.
        /// InsertionMarker's callback also calls that handler, so a change to either property
        /// re-runs it.
        /// </summary>
        public static readonly DependencyProperty IsEnabledMeasureCursorAdvancedProperty =
           DependencyProperty.Register("IsEnabledMeasureCursorAdvanced", typeof(bool), typeof(EegView), new PropertyMetadata(false, (d, e) =>
           {
               (d as EegView).UpdateAllMeasureCursorGraphics();
               (d as EegView).HandleMarkerInsertionMessage();
           }));

        /// <summary>
        /// Replacing the measures object calls UpdateAllMeasureCursorGraphics. Changes inside the
        /// same PageData instance do not start this callback.
        /// </summary>
        public static readonly DependencyProperty MeasureCursorMeasuresProperty =
           DependencyProperty.Register("MeasureCursorMeasures", typeof(PageData<MeasureInfo>), typeof(EegView), new PropertyMetadata((PageData<MeasureInfo>)null, (d, e) => (d as EegView).UpdateAllMeasureCursorGraphics()));

        /// <summary>
        /// The left and right measure-cursor times bind two-way by default and have no callback, so
        /// setting them here does not call UpdateAllMeasureCursorGraphics.
        /// </summary>
        public static readonly DependencyProperty MeasureCursorLeftCursorPositionProperty =
           DependencyProperty.Register("MeasureCursorLeftCursorPosition", typeof(DateTime), typeof(EegView), new FrameworkPropertyMetadata(default(DateTime), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Right-hand counterpart of MeasureCursorLeftCursorPosition, with the same two-way default
        /// and no callback.
        /// </summary>
        public static readonly DependencyProperty MeasureCursorRightCursorPositionProperty =
           DependencyProperty.Register("MeasureCursorRightCursorPosition", typeof(DateTime), typeof(EegView), new FrameworkPropertyMetadata(default(DateTime), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// WPF compares List&lt;int&gt; values by reference, so UpdateMeasureCursorSelectedTrace
        /// runs only when a different list instance is assigned. Adding an index to the current
        /// list, for example going from [0] to [0, 3] in place, does not call it.
        /// </summary>
        public static readonly DependencyProperty MeasureCursorSelectedLinesIndexesProperty =
           DependencyProperty.Register("MeasureCursorSelectedLinesIndexes", typeof(List<int>), typeof(EegView), new FrameworkPropertyMetadata(new List<int>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as EegView).UpdateMeasureCursorSelectedTrace()));

        /// <summary>
        /// Re-initializes the measure-cursor graphics and then refreshes only the vertical
        /// graphics. The text-color property refreshes the time and data panels instead.
        /// </summary>
        public static readonly DependencyProperty MeasureCursorColorProperty =
           DependencyProperty.Register("MeasureCursorColor", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.Red, (d, e) =>
           {
               (d as EegView).InitializeMeasureCursorGraphics();
               (d as EegView).UpdateMeasureCursorVerticalGraphics();
           }));

        /// <summary>
        /// After re-initializing, this updates the time panel and the data panel, the two places
        /// where text appears. It does not call the vertical update.
        /// </summary>
        public static readonly DependencyProperty MeasureCursorTextColorProperty =
          DependencyProperty.Register("MeasureCursorTextColor", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.White, (d, e) =>
          {
              (d as EegView).InitializeMeasureCursorGraphics();
              (d as EegView).UpdateMeasureCursorTimePanel();
              (d as EegView).UpdateMeasureCursorDataPanel();
          }));

        /// <summary>
        /// Follows the same initialize-then-vertical-update order as MeasureCursorColor.
        /// </summary>
        public static readonly DependencyProperty MeasureCursorBackgroundColorProperty =
         DependencyProperty.Register("MeasureCursorBackgroundColor", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.Black, (d, e) =>
         {
             (d as EegView).InitializeMeasureCursorGraphics();
             (d as EegView).UpdateMeasureCursorVerticalGraphics();
         }));

        /// <summary>
        /// Command slot with a null default and no change callback.
        /// </summary>
        public static readonly DependencyProperty CommandUpdateAmplitudeMapCursorPositionsProperty =
           DependencyProperty.Register("CommandUpdateAmplitudeMapCursorPositions", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// The default is an opaque color, with alpha 255. Graphics are re-initialized before
        /// UpdateAmplitudeMapCursorGraphics, the same order as the other color properties.
        /// </summary>
        public static readonly DependencyProperty AmplitudeMapCursorColorProperty =
          DependencyProperty.Register("AmplitudeMapCursorColor", typeof(Color), typeof(EegView), new PropertyMetadata(Color.FromArgb(255, 0, 128, 255), (d, e) =>
          {
              (d as EegView).InitializeAmplitudeMapCursorGraphics();
              (d as EegView).UpdateAmplitudeMapCursorGraphics();
          }));

        /// <summary>
        /// Defaults to 4. There is no validation or coercion here, so any int, including 0 or a
        /// negative value, reaches UpdateNumberOfAmplitudeMapCursors.
        /// </summary>
        public static readonly DependencyProperty NumberOfAmplitudeMapCursorsProperty =
         DependencyProperty.Register("NumberOfAmplitudeMapCursors", typeof(int), typeof(EegView), new PropertyMetadata(4, (d, e) => (d as EegView).UpdateNumberOfAmplitudeMapCursors()));

        /// <summary>
        /// Defaults to false, so UpdateAmplitudeMapCursorsVisibility is first called when the flag
        /// is explicitly set to true.
        /// </summary>
        public static readonly DependencyProperty ShowAmplitudeMapCursorsProperty =
         DependencyProperty.Register("ShowAmplitudeMapCursors", typeof(bool), typeof(EegView), new PropertyMetadata(false, (d, e) => (d as EegView).UpdateAmplitudeMapCursorsVisibility()));


        /// <summary>
        /// Proprieta' del colore delle griglie
        /// </summary>
        public static readonly DependencyProperty ColorGridProperty =
            DependencyProperty.Register("ColorGrid", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.Gray));

        /// <summary>
        /// ShowGrid and ShowSubGrid default to true and have no callback. Toggling them starts no
        /// redraw from here.
        /// </summary>
        public static readonly DependencyProperty ShowGridProperty =
            DependencyProperty.Register("ShowGrid", typeof(bool), typeof(EegView), new PropertyMetadata(true));

        /// <summary>
        /// Separate from ShowGrid, so the sub-grid flag can be set on its own.
        /// </summary>
        public static readonly DependencyProperty ShowSubGridProperty =
            DependencyProperty.Register("ShowSubGrid", typeof(bool), typeof(EegView), new PropertyMetadata(true));

        /// <summary>
        /// Proprieta' della durata del cursore del video. Determina l'incertezza riguardo all'istante associato alla posizione del cursore (+- video cursor duration)
        /// </summary>
        public static readonly DependencyProperty VideoCursorDurationProperty =
            DependencyProperty.Register("VideoCursorDuration", typeof(TimeSpan), typeof(EegView), new PropertyMetadata(default(TimeSpan), (d, e) => (d as EegView).UpdateVideoCursorGraphics()));

        /// <summary>
        /// Proprieta' del colore della tracci del cursore del video
        /// </summary>
        public static readonly DependencyProperty VideoCursorColorProperty =
            DependencyProperty.Register("VideoCursorColor", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.Tomato, (d, e) =>
            {
                (d as EegView).InitializeVideoCursorGraphics();
                (d as EegView).UpdateVideoCursorGraphics();
            }));

        /// <summary>
        /// Binds two-way by default. A new position calls UpdateVideoCursorGraphics, the same
        /// method that VideoCursorDuration and ShowVideoCursor call.
        /// </summary>
        public static readonly DependencyProperty VideoCursorPositionProperty =
        DependencyProperty.Register("VideoCursorPosition", typeof(DateTime), typeof(EegView), new FrameworkPropertyMetadata(default(DateTime), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as EegView).UpdateVideoCursorGraphics()));

        /// <summary>
        /// The field name and the registered name differ. The property system records this one as
        /// CommandChangeVideoCursorPosition.
        /// </summary>
        public static readonly DependencyProperty CommandChangeCursorPositionProperty =
            DependencyProperty.Register("CommandChangeVideoCursorPosition", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false, so the first UpdateVideoCursorGraphics call from this property
        /// happens when it becomes true.
        /// </summary>
        public static readonly DependencyProperty ShowVideoCursorProperty =
            DependencyProperty.Register("ShowVideoCursor", typeof(bool), typeof(EegView), new PropertyMetadata(false, (d, e) => (d as EegView).UpdateVideoCursorGraphics()));

        /// <summary>
        /// Has no callback, so assigning new trace data starts nothing from this registration.
        /// </summary>
        public static readonly DependencyProperty TracesProperty =
        DependencyProperty.Register("Traces", typeof(PageData<LineData>), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// The montage selection commands are null by default and have no callback.
        /// </summary>
        public static readonly DependencyProperty CommandSelectSystemMontageProperty =
          DependencyProperty.Register("CommandSelectSystemMontage", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Counterpart of CommandSelectSystemMontage for archived montages.
        /// </summary>
        public static readonly DependencyProperty CommandSelectArchivedMontageProperty =
         DependencyProperty.Register("CommandSelectArchivedMontage", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Proprieta' del colore della baseline selezionata
        /// </summary>
        public static readonly DependencyProperty BaselineColorProperty =
            DependencyProperty.Register("BaselineColor", typeof(Color), typeof(EegView), new PropertyMetadata(Colors.Red, (d, e) => (d as EegView).InitializeBaselineGraphics()));

        /// <summary>
        /// Font size for the ruler, default 11. There is no callback, so a change does not redraw
        /// the ruler by itself.
        /// </summary>
        public static readonly DependencyProperty RulerFontSizeProperty =
           DependencyProperty.Register("RulerFontSize", typeof(double), typeof(EegView), new PropertyMetadata(11d));

        /// <summary>
        /// Proprieta' del toggle page aligment
        /// </summary>
        public static readonly DependencyProperty ShowMiddlePageProperty =
            DependencyProperty.Register("ShowMiddlePage", typeof(bool), typeof(EegView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// A new derivation set updates the not-present graphics first and then calls
        /// RefreshBaseline.
        /// </summary>
        public static readonly DependencyProperty DerivationsProperty =
            DependencyProperty.Register("Derivations", typeof(PageData<MontageLine>), typeof(EegView), new PropertyMetadata(null, (d, e) =>
            {
                (d as EegView).UpdateNotPresentGraphics();
                (d as EegView).RefreshBaseline();
            }));

        /// <summary>
        /// This property and the four after it all call UpdateNotPresentGraphics, so any change to
        /// the label's text or style rebuilds it.
        /// </summary>
        public static readonly DependencyProperty NotPresentLabelProperty =
            DependencyProperty.Register("NotPresentLabel", typeof(string), typeof(EegView), new PropertyMetadata("not present", (d, e) => (d as EegView).UpdateNotPresentGraphics()));

        /// <summary>
        /// The default is red with alpha 200 of 255, so the label is slightly transparent.
        /// </summary>
        public static readonly DependencyProperty NotPresentLabelColorProperty =
            DependencyProperty.Register("NotPresentLabelColor", typeof(Color), typeof(EegView), new PropertyMetadata(Color.FromArgb(200, 255, 0, 0), (d, e) => (d as EegView).UpdateNotPresentGraphics()));

        /// <summary>
        /// Default size 16.0. Like the others in this group, a new value calls
        /// UpdateNotPresentGraphics.
        /// </summary>
        public static readonly DependencyProperty NotPresentLabelFontSizeProperty =
            DependencyProperty.Register("NotPresentLabelFontSize", typeof(double), typeof(EegView), new PropertyMetadata(16.0, (d, e) => (d as EegView).UpdateNotPresentGraphics()));

        /// <summary>
        /// Defaults to italic. Changing it calls UpdateNotPresentGraphics.
        /// </summary>
        public static readonly DependencyProperty NotPresentLabelFontStyleProperty =
            DependencyProperty.Register("NotPresentLabelFontStyle", typeof(FontStyle), typeof(EegView), new PropertyMetadata(FontStyles.Italic, (d, e) => (d as EegView).UpdateNotPresentGraphics()));

        /// <summary>
        /// The font is stored as a family name string, default "Segoe UI", whereas
        /// SessionLabelsFontFamily stores a FontFamily object.
        /// </summary>
        public static readonly DependencyProperty NotPresentLabelFontProperty =
            DependencyProperty.Register("NotPresentLabelFont", typeof(string), typeof(EegView), new PropertyMetadata("Segoe UI", (d, e) => (d as EegView).UpdateNotPresentGraphics()));


        /// <summary>
        /// Proprieta' degli eventi
        /// </summary>
        public static readonly DependencyProperty MarkersProperty =
            DependencyProperty.Register("Markers", typeof(PageData<Marker>), typeof(EegView), new PropertyMetadata(null, (d, e) => (d as EegView).UpdateMarkerGraphics()));




        /// <summary>
        /// Integer limit, default 40, with no callback or validation.
        /// </summary>
        public static readonly DependencyProperty MaxLengthNoteProperty =
            DependencyProperty.Register("MaxLengthNote", typeof(int), typeof(EegView), new PropertyMetadata(40));


        /// <summary>
        /// The two editing flags have opposite defaults, locked false and enabled true, and neither
        /// has a callback.
        /// </summary>
        public static readonly DependencyProperty IsLockedEditingProperty =
          DependencyProperty.Register("IsLockedEditing", typeof(bool), typeof(EegView), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true and has no callback.
        /// </summary>
        public static readonly DependencyProperty IsEnabledEditingProperty =
          DependencyProperty.Register("IsEnabledEditing", typeof(bool), typeof(EegView), new PropertyMetadata(true));


        /// <summary>
        /// The new value is written straight to the popupContainerHfo element. Because callbacks do
        /// not run for the default, the element keeps its own initial visibility until IsHfoEnabled
        /// is first changed.
        /// </summary>
        public static readonly DependencyProperty IsHfoEnabledProperty =
           DependencyProperty.Register("IsHfoEnabled", typeof(bool), typeof(EegView), new PropertyMetadata(false, (d, e) =>
           {
               (d as EegView).popupContainerHfo.IsVisible = ((bool)e.NewValue);
           }));


        /// <summary>
        /// The marker commands for update, delete, insert and info are all null by default and have
        /// no callback.
        /// </summary>
        public static readonly DependencyProperty CommandMarkerUpdateProperty =
           DependencyProperty.Register("CommandMarkerUpdate", typeof(ICommand), typeof(EegView), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Same pattern as CommandMarkerUpdate, for deletion.
        /// </summary>
        public static readonly DependencyProperty CommandMarkerDeleteProperty =
            DependencyProperty.Register("CommandMarkerDelete", typeof(ICommand), typeof(EegView), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Same pattern as CommandMarkerUpdate, for insertion.
        /// </summary>
        public static readonly DependencyProperty CommandMarkerInsertProperty =
            DependencyProperty.Register("CommandMarkerInsert", typeof(ICommand), typeof(EegView), new FrameworkPropertyMetadata(null));



        /// <summary>
        /// Same pattern as CommandMarkerUpdate, for info.
        /// </summary>
        public static readonly DependencyProperty CommandMarkerInfoProperty =
            DependencyProperty.Register("CommandMarkerInfo", typeof(ICommand), typeof(EegView), new FrameworkPropertyMetadata(null));


        /// <summary>
        /// Binds two-way by default with a default of true, so the expanded state is pushed back to
        /// a bound source.
        /// </summary>
        public static readonly DependencyProperty IsMemoExpandedProperty =
            DependencyProperty.Register("IsMemoExpanded", typeof(bool), typeof(EegView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Defaults to one millisecond and has no callback.
        /// </summary>
        public static readonly DependencyProperty MinimumMarkerDurationProperty =
            DependencyProperty.Register("MinimumMarkerDuration", typeof(TimeSpan), typeof(EegView), new PropertyMetadata(TimeSpan.FromMilliseconds(1)));

        /// <summary>
        /// Binds two-way by default. A new marker calls OnInsertionMarkerChanged and then
        /// HandleMarkerInsertionMessage, and IsEnabledMeasureCursorAdvanced also calls that
        /// handler.
        /// </summary>
        public static readonly DependencyProperty InsertionMarkerProperty =
            DependencyProperty.Register("InsertionMarker", typeof(Marker), typeof(EegView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                (d as EegView).OnInsertionMarkerChanged();
                (d as EegView).HandleMarkerInsertionMessage();
            }));

        /// <summary>
        /// The callback passes e.NewValue through an as-cast. Setting the property back to null
        /// therefore calls InitializePopupMenuForTemporaryInsertion with null.
        /// </summary>
        public static readonly DependencyProperty EventMarkerDefinitionsProperty =
            DependencyProperty.Register("EventMarkerDefinitions", typeof(List<EventMarkerDefinition>), typeof(EegView), new PropertyMetadata(null, (d, e) => (d as EegView).InitializePopupMenuForTemporaryInsertion(e.NewValue as List<EventMarkerDefinition>)));


        /// <summary>
        /// Default empty list with no callback, so changes to the selection start nothing here.
        /// </summary>
        public static readonly DependencyProperty SelectedLinesIndexesProperty =
            DependencyProperty.Register("SelectedLinesIndexes", typeof(List<int>), typeof(EegView), new PropertyMetadata(new List<int>()));

        /// <summary>
        /// Registered as CurrentBaselineIndex despite the field name. The default -1 never reaches
        /// UpdateHilitedLinesFromCurrentBaselineIndex by itself. Setting 2 and then -1 calls it
        /// first with 2 and then with -1.
        /// </summary>
        public static readonly DependencyProperty CurrentLineIndexProperty = DependencyProperty.Register("CurrentBaselineIndex",
            typeof(int), typeof(EegView), new PropertyMetadata(-1, (d, e) => (d as EegView).UpdateHilitedLinesFromCurrentBaselineIndex((int)e.NewValue)));

        /// <summary>
        /// Binds two-way by default, starts as null and has no callback.
        /// </summary>
        public static readonly DependencyProperty CurrentHilitedLinesProperty = DependencyProperty.Register("CurrentHilitedLines",
           typeof(List<int>), typeof(EegView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Reassigning the range list calls DrawReductionPreview. As with other List properties,
        /// changes inside the same list instance do not start the callback.
        /// </summary>
        public static readonly DependencyProperty ReductionPreviewRangesProperty =
           DependencyProperty.Register("ReductionPreviewRanges", typeof(List<Framework.Reduction.ReductionInterval>), typeof(EegView), new PropertyMetadata(new List<Framework.Reduction.ReductionInterval>(), (d, o) =>
           {
               (d as EegView).DrawReductionPreview();
           }));

        /// <summary>
        /// This flag, the ranges and the brush all call DrawReductionPreview, so a change to any of
        /// them redraws the preview.
        /// </summary>
        public static readonly DependencyProperty ShowReductionPreviewProperty =
           DependencyProperty.Register("ShowReductionPreview", typeof(bool), typeof(EegView), new PropertyMetadata(true, (d, e) =>
           {
               (d as EegView).DrawReductionPreview();
           }));

        /// <summary>
        /// The default brush is light gray with alpha 196 of 255, so the preview is partly
        /// transparent.
        /// </summary>
        public static readonly DependencyProperty ReductionPreviewBrushProperty =
           DependencyProperty.Register("ReductionPreviewBrush", typeof(Brush), typeof(EegView), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(196, 211, 211, 211)), (d, o) =>
           {
               (d as EegView).DrawReductionPreview();
           }));

        /// <summary>
        /// Command slot with a null default and no callback.
        /// </summary>
        public static readonly DependencyProperty CommandHideReductionPreviewProperty =
           DependencyProperty.Register("CommandHideReductionPreview", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));

        #endregion

        #region Sessions

        /// <summary>
        /// Uses the named static handler SessionViewModelsPropertyChanged. WPF calls it when a
        /// different collection instance is assigned, not when items inside the current collection
        /// change.
        /// </summary>
        public static readonly DependencyProperty SessionViewModelsProperty =
            DependencyProperty.Register("SessionViewModels", typeof(FullyObservableCollection<SessionFileViewModel>), typeof(EegView), new PropertyMetadata(new FullyObservableCollection<SessionFileViewModel>(), SessionViewModelsPropertyChanged));

        /// <summary>
        /// ShowSessions and each session label font property below call DrawSessions, so toggling
        /// visibility or any font setting redraws the sessions.
        /// </summary>
        public static readonly DependencyProperty ShowSessionsProperty =
           DependencyProperty.Register("ShowSessions", typeof(bool), typeof(EegView), new PropertyMetadata(true, (d, e) =>
           {
               (d as EegView).DrawSessions();
           }));

        /// <summary>
        /// The default family is a FontFamily object built from "Segoe UI".
        /// </summary>
        public static readonly DependencyProperty SessionLabelsFontFamilyProperty =
           DependencyProperty.Register("SessionLabelsFontFamily", typeof(FontFamily), typeof(EegView), new PropertyMetadata(new FontFamily("Segoe UI"), (d, e) =>
           {
               (d as EegView).DrawSessions();
           }));

        /// <summary>
        /// Default Normal. A change calls DrawSessions.
        /// </summary>
        public static readonly DependencyProperty SessionLabelsFontStyleProperty =
           DependencyProperty.Register("SessionLabelsFontStyle", typeof(FontStyle), typeof(EegView), new PropertyMetadata(FontStyles.Normal, (d, e) =>
           {
               (d as EegView).DrawSessions();
           }));

        /// <summary>
        /// Default Normal. A change calls DrawSessions.
        /// </summary>
        public static readonly DependencyProperty SessionLabelsFontStretchProperty =
           DependencyProperty.Register("SessionLabelsFontStretch", typeof(FontStretch), typeof(EegView), new PropertyMetadata(FontStretches.Normal, (d, e) =>
           {
               (d as EegView).DrawSessions();
           }));

        /// <summary>
        /// Default Normal. A change calls DrawSessions.
        /// </summary>
        public static readonly DependencyProperty SessionLabelsFontWeightProperty =
           DependencyProperty.Register("SessionLabelsFontWeight", typeof(FontWeight), typeof(EegView), new PropertyMetadata(FontWeights.Normal, (d, e) =>
           {
               (d as EegView).DrawSessions();
           }));

        /// <summary>
        /// Default 12.0. A change calls DrawSessions.
        /// </summary>
        public static readonly DependencyProperty SessionLabelsFontSizeProperty =
           DependencyProperty.Register("SessionLabelsFontSize", typeof(double), typeof(EegView), new PropertyMetadata(12.0, (d, e) =>
           {
               (d as EegView).DrawSessions();
           }));

        /// <summary>
        /// The gain commands are null by default and have no callback.
        /// </summary>
        public static readonly DependencyProperty CommandIncrementGainProperty =
           DependencyProperty.Register("CommandIncrementGain", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Decrement counterpart of CommandIncrementGain.
        /// </summary>
        public static readonly DependencyProperty CommandDecrementGainProperty =
           DependencyProperty.Register("CommandDecrementGain", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));
        #endregion "Sessions"

        #region Autoscroll
        /// <summary>
        /// The auto-scroll speed commands are null by default and have no callback.
        /// </summary>
        public static readonly DependencyProperty CommandIncreaseAutoScrollSpeedProperty =
        DependencyProperty.Register("CommandIncreaseAutoScrollSpeed", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));

        /// <summary>
        /// Decrease counterpart of CommandIncreaseAutoScrollSpeed.
        /// </summary>
        public static readonly DependencyProperty CommandDecreaseAutoScrollSpeedProperty =
        DependencyProperty.Register("CommandDecreaseAutoScrollSpeed", typeof(ICommand), typeof(EegView), new PropertyMetadata(null));
        #endregion "Autoscroll"
    }
}
