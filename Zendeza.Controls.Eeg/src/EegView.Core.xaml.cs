/*
 * Holds the state, construction and amplitude-map cursors of a WPF user control that shows EEG
 * traces, along with the CLR wrappers of its dependency properties. The constructor gives each
 * instance its own collection defaults, builds the frozen pens and brushes, and sets up a timer
 * that scrolls the page while a drag runs past either edge. Overrides send mouse-wheel turns to
 * host commands and rebuild the layout when the size changes. The amplitude-map cursors are kept
 * as pixel x positions spread evenly over a band. They are drawn into their own drawing layer and,
 * turned into positions on the page, handed to the host through a command. Drag state is shared
 * through userInteractionStatus, dragDelta and the mouse capture: a Start* method sets them, and
 * the rest of the drag code reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using Zendeza.Controls.Core.Drawing;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Services.Eeg.ComplexType;
using Marker = Zendeza.Controls.Core.Objects.Marker;

namespace Zendeza.Controls.Eeg
{
    /// <summary>
    /// The EEG trace view: its state, the CLR wrappers of its dependency properties, its construction and the
    /// amplitude-map cursors. Drawing of the traces is done by the Plotter layer; the other parts of this class
    /// draw the overlays and handle the mouse.
    /// </summary>
    public partial class EegView : UserControl
    {
        #region Fields

        /// <summary>
        /// Resource manager of the executing assembly; it supplies the localized strings used here
        /// (the frequency label and the inserting and measuring notes).
        /// </summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        private readonly string eventsUriPathPrefix = "pack://application:,,,/Zendeza.EegReviewX;component/Images/Events/";
        /// <summary>
        /// Read once in the constructor, so a change of UI culture after construction does not
        /// reach this label.
        /// </summary>
        private readonly string strFrequency;

        /// <summary>
        /// Which drag or edit is in progress; Idle means none. StartMovingAmplitudeMap sets a
        /// moving state, and OnInsertionMarkerChanged can force it back to Idle.
        /// </summary>
        private UserInteractionStatus userInteractionStatus = UserInteractionStatus.Idle;
        /// <summary>
        /// The marker being inserted or edited by the current drag; OnInsertionMarkerChanged clears
        /// it when the host arms a different event.
        /// </summary>
        private Marker editingMarker;
        private Point mouseDownPosition;
        private DateTime mouseDownDateTime;
        /// <summary>
        /// Index of the line under the mouse-down point; -1 means no line.
        /// </summary>
        private int mouseDownLineIndex = -1;
        private TimeSpan mouseDownDeltaTime;
        private Point firstFlagMouseDownPosition;
        private TimeSpan movingTraceTimeOffset;
        private double dragDelta;
        private bool isMouseInside;
        private Point cursorFixedPosition;
        /// <summary>
        /// Static, so one setting is shared by every EegView in the process, including two views
        /// shown side by side.
        /// </summary>
        private static bool EnableCursorMovement = true;
        private IdentifiedInterval startingSection;
        /// <summary>Time between two samples of the page (1 ms when the page has no samples).</summary>
        private TimeSpan oneSampleTimeInterval =>
            PageSamples > 1 ? TimeSpan.FromTicks(PageLength.Ticks / (PageSamples - 1)) : TimeSpan.FromMilliseconds(1);

        /// <summary>
        /// Created in the constructor at Input priority with a 50 ms interval. Its tick turns the
        /// timer off as soon as the mouse is back over the view.
        /// </summary>
        private readonly DispatcherTimer outOfPageBoudsMovingTimer;
        private DateTime outOfPageBoudsMovingTimerStart;
        /// <summary>
        /// Share of PageLength scrolled on each tick. At 0.001, a 10 s page moves 10 ms per tick,
        /// which is 200 ms per second at 20 ticks a second.
        /// </summary>
        private double outOfPageBoudsMovingTimerPageRatio = 0.001;

        private TimeSpan videoCursorActualLength;
        private Rect videoCursorRect;
        private readonly Cursor videoCursorDragIcon = Cursors.SizeWE;
        private Brush brushVideoCursor;
        private Pen penVideoCursor;
        private Pen penTimeCursor;
        private Pen penBaseline;
        private Pen penRuler;
        private Pen penRulerDottedMajor;
        private Pen penRulerDottedMinor;
        private Brush brushRuler;

        /// <summary>
        /// Opacity of the measure-cursor panel brush.
        /// </summary>
        private const double measureCursorBrushPanelOpacity = 0.75;
        private SolidColorBrush measureCursorBrushPanel;
        private SolidColorBrush measureCursorBrushText;
        private SolidColorBrush measureCursorBrushVerticalBand;
        private SolidColorBrush measureCursorBrushSelectedTrace;
        private SolidColorBrush measureCursorBrushHorizontalPosition;
        private Pen measureCursorPenVerticalBounds;
        private Pen measureCursorPenInternalFrequencySticks;
        /// <summary>
        /// Starting horizontal positions of the two measure cursors, 100 apart;
        /// CheckMeasureCursorPositionsAtWindowResize adjusts them when the width changes.
        /// </summary>
        private double measureCursorLeftCursor = 100;
        private double measureCursorRightCursor = 200;
        private int measureCursorDeltaSamples;
        /// <summary>
        /// Smallest distance allowed between the left and right measure cursors.
        /// </summary>
        private readonly double measureCursorMinDistanceCursors = 10;
        /// <summary>
        /// Line the measure cursor works on; -1 means none.
        /// </summary>
        private int measureCursorCurrentLineIndex = -1;
        private double measureCursorTimePanelWidth;

        /// <summary>
        /// Empty until the constructor calls UpdateNumberOfAmplitudeMapCursors, which sizes it to
        /// at least one entry.
        /// </summary>
        private double[] amplitudeMapCursors = new double[0];
        /// <summary>
        /// Width in pixels of the amplitude-map band. DisplaceUniformAmplitudeMapCursors overwrites
        /// it only when there are two or more cursors.
        /// </summary>
        private double amplitudeMapDelta = 100;
        private Pen penAmplitudeMapCursor;
        private Brush brushAmplitudeMapBand;

        /// <summary>
        /// DateTime.MinValue marks an unset begin or end of the time measurement.
        /// </summary>
        private DateTime timeMeasurementCursorBegin = DateTime.MinValue;
        private DateTime timeMeasurementCursorEnd = DateTime.MinValue;
        private Rect rectTimeMeasurement;
        private const double arrow_dx2 = 8;
        private const double arrow_dy1 = 2;
        private const double arrow_dy2 = 5;

        private DelegateCommand<Guid> commandSelectedPopupButton;
        private DelegateCommand<Guid> commandAssignToEvent;
        /// <summary>
        /// Graphics of the markers now drawn; UpdateMarkerGraphics rebuilds them, for example after
        /// an insertion is dropped.
        /// </summary>
        private List<MarkerGraphic> markerGraphics;
        private readonly MarkersDrawer markersDrawer = new MarkersDrawer();

        /// <summary>
        /// The event chosen from a popup menu that the next click (or drag) on the traces inserts.
        /// </summary>
        private Marker TemporaryInsertionMarker { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// InitializeComponent must run first so that the elements declared in markup exist before
        /// the Initialize* calls draw into them.
        /// </summary>
        public EegView()
        {
            InitializeComponent();

            // Looked up once here; a missing resource key gives whatever GetString returns for it.
            strFrequency = resMgr.GetString("MeasureCursorPanelStrFrequency");

            // Dependency-property defaults of reference type are per instance (two views are hosted side by side).
            SetCurrentValue(MeasureCursorSelectedLinesIndexesProperty, new List<int>());
            SetCurrentValue(SelectedLinesIndexesProperty, new List<int>());
            SetCurrentValue(ReductionPreviewRangesProperty, new List<Framework.Reduction.ReductionInterval>());
            SetCurrentValue(SessionViewModelsProperty, new FullyObservableCollection<SessionFileViewModel>());
            SetCurrentValue(GeneralEventsProperty, new ObservableCollection<BarButtonItemViewModel>());
            SetCurrentValue(ObservationEventsProperty, new ObservableCollection<BarButtonItemViewModel>());
            SetCurrentValue(HfoEventsProperty, new ObservableCollection<BarButtonItemViewModel>());
            SetCurrentValue(SleepRespirationEventsProperty, new ObservableCollection<BarButtonItemViewModel>());
            SetCurrentValue(SleepScoringEventsProperty, new ObservableCollection<BarButtonItemViewModel>());
            SetCurrentValue(CustomEventsProperty, new ObservableCollection<BarButtonItemViewModel>());
            SetCurrentValue(ReassignableAllLineIntervalPredefinedProperty, new ObservableCollection<BarButtonItemViewModel>());
            SetCurrentValue(ReassignableAllLineIntervalCustomProperty, new ObservableCollection<BarButtonItemViewModel>());

            // The graphics initializers follow the collection defaults, so anything they draw
            // already sees this instance's own lists.
            InitializeMarkersPopupMenus();
            InitializeBaselineGraphics();
            InitializeVideoCursorGraphics();
            InitializeMeasureCursorGraphics();
            InitializeTimeCursorGraphics();
            // Must come before UpdateNumberOfAmplitudeMapCursors, which draws with the pen and
            // band brush built here.
            InitializeAmplitudeMapCursorGraphics();
            // RenderSize.Width is still 0 here, so the cursors are centred on x = 0. With three
            // cursors they land at -50, 0 and 50. UpdateAmplitudeMapCursorsVisibility later
            // re-centres them once the view has a width, and UpdateAmplitudeMapCursorPositions
            // sends nothing while the width is 0.
            UpdateNumberOfAmplitudeMapCursors();

            // The timer is created stopped; the Tick handler is attached once here, so starting
            // and stopping it later adds no handlers.
            outOfPageBoudsMovingTimer = new DispatcherTimer(DispatcherPriority.Input) { Interval = TimeSpan.FromMilliseconds(50) };
            outOfPageBoudsMovingTimer.Tick += OutOfPageBoudsMovingTimerTick;
        }

        #endregion

        #region Overrides and handlers

        /// <summary>
        /// Called on every size change. Measure cursors are repositioned only when the width
        /// changed, but the page-length layout and the not-present graphics are rebuilt after
        /// height changes too.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (sizeInfo.WidthChanged)
                CheckMeasureCursorPositionsAtWindowResize(sizeInfo.PreviousSize.Width, sizeInfo.NewSize.Width);
            OnChangedPageLength();
            UpdateNotPresentGraphics();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // A negative Delta (wheel turned toward the user) picks CommandWheelDown. The current
            // Keyboard.Modifiers are passed as the parameter so the host can act differently with
            // Ctrl or Shift held.
            ICommand command = e.Delta < 0 ? CommandWheelDown : CommandWheelUp;
            if (command != null && command.CanExecute(Keyboard.Modifiers))
            {
                command.Execute(Keyboard.Modifiers);
                // Marked handled only when a command ran; otherwise the wheel event keeps bubbling
                // to the parents.
                e.Handled = true;
            }
        }

        private void editText_KeyDown(object sender, KeyEventArgs e)
        {
            BarItemEditTextKeyDown(e);
        }

        /// <summary>
        /// While a marker is dragged past the left or right edge, scrolls the page by a share of its length that
        /// grows the longer the mouse stays outside (see SetOutOfPageBoudsMovingTimer).
        /// </summary>
        private void OutOfPageBoudsMovingTimerTick(object sender, EventArgs e)
        {
            // The position is relative to this view, so x < 0 means left of the traces and x >
            // RenderSize.Width means right of them.
            double x = Mouse.GetPosition(this).X;
            if (x >= 0 && x <= RenderSize.Width)
            {
                // The mouse came back over the view, so the timer stops itself; the drag goes on
                // through the normal mouse-move handling.
                outOfPageBoudsMovingTimer.IsEnabled = false;
                return;
            }
            // The step is truncated to whole ticks. With a 20 s page and a ratio of 0.001, it is
            // 20 ms.
            TimeSpan step = TimeSpan.FromTicks((long)(PageLength.Ticks * outOfPageBoudsMovingTimerPageRatio));
            DateTime newBegin = x < 0 ? PageBegin - step : PageBegin + step;
            // Left of the view moves the page back and right moves it forward. The begin is
            // coerced between RecordingBegin and RecordingEnd - PageLength, so the page stays
            // inside the recording.
            PageBegin = newBegin.CoerceValue(RecordingBegin, RecordingEnd - PageLength);
            // Replays the drag at the outside x so the dragged item follows the page that just
            // scrolled.
            UpdateClickAndDrag(x);
        }

        #endregion

        #region Dependency-property callbacks

        private void InitializeTimeCursorGraphics()
        {
            // Freezing makes the pen read-only, so it can be shared in drawings without change
            // tracking. A new TimeCursorColor needs a new pen.
            penTimeCursor = new Pen(new SolidColorBrush(TimeCursorColor), 1.0);
            penTimeCursor.Freeze();
            DrawTimeCursor();
        }

        /// <summary>
        /// Keeps a note on the traces while an event is armed for insertion or the advanced measure cursor is on.
        /// </summary>
        private void HandleMarkerInsertionMessage()
        {
            // An armed insertion takes precedence: its note shows even when the advanced measure
            // cursor is also on.
            if (InsertionMarker != null)
                messageWarning.Show(resMgr.GetString("StrMarkerInserting") + ": " + InsertionMarker.Description, Colors.Blue,
                    TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero);
            else if (IsEnabledMeasureCursorAdvanced)
                messageWarning.Show(resMgr.GetString("StrMeasuring"), Colors.Blue, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero);
            else
                messageWarning.Hide(TimeSpan.FromMilliseconds(300));
        }

        /// <summary>
        /// The host armed another event (or none) for insertion: an insertion still in progress is dropped, and the
        /// cursor shows whether a click inserts.
        /// </summary>
        private void OnInsertionMarkerChanged()
        {
            // Only a drag that started from the host's InsertionMarker is dropped. A drag armed
            // from a popup (TemporaryInsertionMarker set) survives the change.
            if (userInteractionStatus != UserInteractionStatus.Idle && editingMarker != null && TemporaryInsertionMarker == null)
            {
                editingMarker = null;
                userInteractionStatus = UserInteractionStatus.Idle;
                // Releases the capture and the override cursor taken when the drag started;
                // otherwise the mouse would stay captured with no drag in progress.
                Mouse.Capture(null);
                Mouse.OverrideCursor = null;
                UpdateMarkerGraphics();
            }
            // A null Cursor lets the view take its cursor from its parent again.
            Cursor = InsertionMarker != null ? Cursors.Cross : null;
        }

        private void RefreshBaseline()
        {
            // Uses the live mouse position, so the baseline reappears where the pointer is after a
            // redraw. isMouseInside must be kept current by the mouse handlers.
            if (isMouseInside)
                DrawBaseline(Mouse.GetPosition(this));
            else
                HideBaseline();
        }

        /// <summary>
        /// Highlights the lines drawn on the given baseline index (all lines of a collapsed group).
        /// </summary>
        private void UpdateHilitedLinesFromCurrentBaselineIndex(int index)
        {
            var groups = Derivations?.Groups;
            // A negative index or no derivations clears the highlight and hides the baseline.
            if (index < 0 || groups == null)
            {
                CurrentHilitedLines = null;
                HideBaseline();
                return;
            }
            var group = groups.LineGroupFromLineIndex(index);
            var lineProperty = groups.LinePropertyFromLineIndex(index);
            // An index that maps to no group or line leaves the current highlight and baseline as
            // they are.
            if (group == null || lineProperty == null)
                return;
            CurrentHilitedLines = group.IsCollapsed ? group.LineProperties.Select(l => l.Index).ToList() : new List<int> { index };
            DrawBaseline(lineProperty);
        }

        private static void SessionViewModelsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (EegView)d;
            // Unhooks the old collection before hooking the new one, so a replaced collection no
            // longer triggers redraws of this view.
            if (e.OldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= view.SessionViewModelsCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += view.SessionViewModelsCollectionChanged;
            // Redraws at once, because a new collection gives no CollectionChanged event for the
            // items it already holds.
            view.DrawSessions();
        }

        /// <summary>
        /// Any change to the collection redraws all sessions, not only the changed items.
        /// </summary>
        private void SessionViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => DrawSessions();

        #endregion

        #region Amplitude-map cursors

        // amplitudeMapCursors holds the x positions (pixels) of the cursors, evenly spaced over a band of
        // amplitudeMapDelta pixels; the band and its two outer cursors can be dragged.

        private void InitializeAmplitudeMapCursorGraphics()
        {
            // Cursor lines use the opaque colour, and the band uses the same colour at 0.15
            // opacity so the traces show through it. Both brushes are frozen and must be rebuilt
            // if AmplitudeMapCursorColor changes.
            var brush = new SolidColorBrush(AmplitudeMapCursorColor);
            brush.Freeze();
            penAmplitudeMapCursor = new Pen(brush, 1.0);
            penAmplitudeMapCursor.Freeze();
            brushAmplitudeMapBand = new SolidColorBrush(AmplitudeMapCursorColor) { Opacity = 0.15 };
            brushAmplitudeMapBand.Freeze();
        }

        private void UpdateNumberOfAmplitudeMapCursors()
        {
            // A count of 0 or less is treated as 1.
            int n = Math.Max(1, NumberOfAmplitudeMapCursors);
            // Keeps the band where it was: the new cursors centre on the midpoint of the old first
            // and last. Without old cursors, the middle of the view is used.
            double center = amplitudeMapCursors.Length > 0 ? (amplitudeMapCursors.First() + amplitudeMapCursors.Last()) / 2 : RenderSize.Width / 2;
            amplitudeMapCursors = new double[n];
            // With one cursor the width passed is ignored, because
            // DisplaceUniformAmplitudeMapCursors leaves amplitudeMapDelta unchanged. The old band
            // width comes back when the count rises again. Example: cursors 100, 200, 300 (delta
            // 200) set to 5 become 100, 150, 200, 250, 300.
            DisplaceUniformAmplitudeMapCursors(center, n == 1 ? 0 : amplitudeMapDelta);
            UpdateAmplitudeMapCursorGraphics();
            UpdateAmplitudeMapCursorPositions();
        }

        private void UpdateAmplitudeMapCursorsVisibility()
        {
            // Re-centres the band on the middle of the view only when the cursors are shown, the
            // view has a width and a cursor lies off either edge, as after a shrink or the
            // placement around x = 0 in the constructor.
            if (ShowAmplitudeMapCursors && amplitudeMapCursors.Length > 0 && RenderSize.Width > 0
                && (amplitudeMapCursors.Last() > RenderSize.Width || amplitudeMapCursors.First() < 0))
                DisplaceUniformAmplitudeMapCursors(RenderSize.Width / 2, amplitudeMapDelta);
            // Redrawn even when hidden, so the layer is cleared.
            UpdateAmplitudeMapCursorGraphics();
            // Times go to the host only while the cursors are shown.
            if (ShowAmplitudeMapCursors)
                UpdateAmplitudeMapCursorPositions();
        }

        /// <summary>
        /// Places the cursors evenly over a band of the given width centred on the given x.
        /// </summary>
        private void DisplaceUniformAmplitudeMapCursors(double center, double width)
        {
            // With no cursors nothing moves, and with one cursor it sits at the centre and the
            // band width is not stored.
            int n = amplitudeMapCursors.Length;
            if (n == 0)
                return;
            if (n == 1)
            {
                amplitudeMapCursors[0] = center;
                return;
            }
            // Stored only here, for two or more cursors, so later moves and count changes reuse
            // this width.
            amplitudeMapDelta = width;
            // Example: centre 400, width 100, 5 cursors. First is 350, step 100 / 4 = 25, giving
            // 350, 375, 400, 425, 450; the last cursor lands exactly on centre + width / 2.
            double first = center - width / 2;
            for (int i = 0; i < n; i++)
                amplitudeMapCursors[i] = first + i * width / (n - 1);
        }

        private void UpdateAmplitudeMapCursorGraphics()
        {
            // RenderOpen replaces the layer's content, so returning early inside the using block
            // leaves it empty, which is how hidden cursors get cleared.
            using (var dc = lwDrawerAmplitudeMapCursors.RenderOpen())
            {
                if (!ShowAmplitudeMapCursors || amplitudeMapCursors.Length == 0)
                    return;
                double height = RenderSize.Height;
                // The band needs a first and a last cursor; a single cursor is drawn as a line
                // only.
                if (amplitudeMapCursors.Length > 1)
                    dc.DrawRectangle(brushAmplitudeMapBand, null,
                        new Rect(amplitudeMapCursors.First(), 0, amplitudeMapCursors.Last() - amplitudeMapCursors.First(), height));
                // x is truncated and shifted half a pixel so each 1-pixel line falls on one device
                // pixel and stays sharp; 120.7 is drawn at 120.5.
                foreach (double x in amplitudeMapCursors)
                    dc.DrawLine(penAmplitudeMapCursor, new Point((int)x + 0.5, 0), new Point((int)x + 0.5, height));
            }
        }

        /// <summary>
        /// Hands the cursors' times to the host (which sends them to the amplitude maps).
        /// </summary>
        private void UpdateAmplitudeMapCursorPositions()
        {
            // Nothing is sent while hidden, with no cursors, or before layout gives the view a
            // width.
            if (!ShowAmplitudeMapCursors || amplitudeMapCursors.Length == 0 || RenderSize.Width <= 0)
                return;
            // Each pixel x is turned into a position on the page from PageBegin, PageLength, the
            // view width and PageSamples. The array keeps the cursors' left-to-right order.
            var positions = amplitudeMapCursors
                .Select(x => x.CalculateCursorPosition(PageBegin, PageLength, RenderSize.Width, PageSamples))
                .ToArray();
            // The host command may be unset or may refuse; then the positions are silently
            // dropped.
            if (CommandUpdateAmplitudeMapCursorPositions != null && CommandUpdateAmplitudeMapCursorPositions.CanExecute(positions))
                CommandUpdateAmplitudeMapCursorPositions.Execute(positions);
        }

        private bool IsMouseInsideAmplitudeMapCursorBand(Point p)
        {
            // Strictly inside the band, with a CapturePixels margin at both ends, so a click near
            // an outer cursor hits the edge tests instead. It needs two or more cursors.
            return ShowAmplitudeMapCursors && amplitudeMapCursors.Length > 1
                   && p.X > amplitudeMapCursors.First() + Core.StaticData.Constants.CapturePixels
                   && p.X < amplitudeMapCursors.Last() - Core.StaticData.Constants.CapturePixels;
        }

        private bool IsMouseInsideAmplitudeMapLeftCursor(Point p)
        {
            // Works with a single cursor, so a lone cursor is grabbed and dragged as the left
            // cursor.
            return ShowAmplitudeMapCursors && amplitudeMapCursors.Length > 0
                   && Math.Abs(p.X - amplitudeMapCursors.First()) <= Core.StaticData.Constants.CapturePixels;
        }

        private bool IsMouseInsideAmplitudeMapRightCursor(Point p)
        {
            // Needs two or more cursors, so a single cursor never counts as the right one.
            return ShowAmplitudeMapCursors && amplitudeMapCursors.Length > 1
                   && Math.Abs(p.X - amplitudeMapCursors.Last()) <= Core.StaticData.Constants.CapturePixels;
        }

        private void StartMovingAmplitudeMapCursorBand(Point p)
        {
            // Offset between the grab point and the first cursor, so the band moves by the mouse's
            // travel and does not jump to put its first cursor under the pointer.
            dragDelta = p.X - amplitudeMapCursors[0];
            StartMovingAmplitudeMap(UserInteractionStatus.MovingAmplitudeMapBand, Cursors.SizeAll);
        }

        private void StartMovingAmplitudeMapLeftCursor(Point p)
        {
            dragDelta = p.X - amplitudeMapCursors[0];
            StartMovingAmplitudeMap(UserInteractionStatus.MovingAmplitudeMapLeftMargin, Cursors.SizeWE);
        }

        private void StartMovingAmplitudeMapRightCursor(Point p)
        {
            // Measured from the last cursor, the one the right-edge drag moves.
            dragDelta = p.X - amplitudeMapCursors[amplitudeMapCursors.Length - 1];
            StartMovingAmplitudeMap(UserInteractionStatus.MovingAmplitudeMapRightMargin, Cursors.SizeWE);
        }

        private void StartMovingAmplitudeMap(UserInteractionStatus status, Cursor cursor)
        {
            // Hides the time cursor during the drag so it does not draw over the amplitude-map
            // cursors.
            IsTimeCursorVisible = false;
            Mouse.OverrideCursor = cursor;
            // Capturing the mouse lets moves and the button release outside the view still reach
            // this view; the capture has to be released when the drag ends.
            Mouse.Capture(this);
            // Set last; the mouse-move handling reads this status to decide what the drag moves.
            userInteractionStatus = status;
        }

        #endregion

        #region Dependency-property wrappers

        /// <summary>
        /// Each wrapper only calls GetValue or SetValue. Bindings, styles and SetCurrentValue
        /// bypass the wrappers, so reactions to a change belong in the property callbacks, not in
        /// these setters.
        /// </summary>
        public double PixelPerCm
        {
            get { return (double)GetValue(PixelPerCmProperty); }
            set { SetValue(PixelPerCmProperty, value); }
        }

        public Gain MasterGain
        {
            get { return (Gain)GetValue(MasterGainProperty); }
            set { SetValue(MasterGainProperty, value); }
        }

        public DateTime RecordingBegin
        {
            get { return (DateTime)GetValue(RecordingBeginProperty); }
            set { SetValue(RecordingBeginProperty, value); }
        }

        public DateTime RecordingEnd
        {
            get { return (DateTime)GetValue(RecordingEndProperty); }
            set { SetValue(RecordingEndProperty, value); }
        }

        public List<IdentifiedInterval> EegBlocks
        {
            get { return (List<IdentifiedInterval>)GetValue(EegBlocksProperty); }
            set { SetValue(EegBlocksProperty, value); }
        }

        /// <summary>
        /// Also written by the out-of-bounds timer tick, which coerces it inside the recording
        /// first.
        /// </summary>
        public DateTime PageBegin
        {
            get { return (DateTime)GetValue(PageBeginProperty); }
            set { SetValue(PageBeginProperty, value); }
        }

        public TimeSpan PageLength
        {
            get { return (TimeSpan)GetValue(PageLengthProperty); }
            set { SetValue(PageLengthProperty, value); }
        }

        /// <summary>
        /// Number of samples on the page. Used for the time between two samples and in converting
        /// amplitude-map cursor x positions.
        /// </summary>
        public int PageSamples
        {
            get { return (int)GetValue(PageSamplesProperty); }
            set { SetValue(PageSamplesProperty, value); }
        }

        public DateTime CursorPosition
        {
            get { return (DateTime)GetValue(CursorPositionProperty); }
            set { SetValue(CursorPositionProperty, value); }
        }

        public bool ShowTimeCursor
        {
            get { return (bool)GetValue(ShowTimeCursorProperty); }
            set { SetValue(ShowTimeCursorProperty, value); }
        }

        public bool IsTimeCursorVisible
        {
            get { return (bool)GetValue(IsTimeCursorVisibleProperty); }
            set { SetValue(IsTimeCursorVisibleProperty, value); }
        }

        public Color TimeCursorColor
        {
            get { return (Color)GetValue(TimeCursorColorProperty); }
            set { SetValue(TimeCursorColorProperty, value); }
        }

        public Color TimeMeasurementCursorColor
        {
            get { return (Color)GetValue(TimeMeasurementCursorColorProperty); }
            set { SetValue(TimeMeasurementCursorColorProperty, value); }
        }

        /// <summary>
        /// Receives Keyboard.Modifiers as its parameter, both in CanExecute and in Execute, when
        /// the wheel turns down.
        /// </summary>
        public ICommand CommandWheelDown
        {
            get { return (ICommand)GetValue(CommandWheelDownProperty); }
            set { SetValue(CommandWheelDownProperty, value); }
        }

        public ICommand CommandWheelUp
        {
            get { return (ICommand)GetValue(CommandWheelUpProperty); }
            set { SetValue(CommandWheelUpProperty, value); }
        }

        /// <summary>
        /// Private wrappers, but backed by dependency properties that the constructor seeds with a
        /// new collection for each instance.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> GeneralEvents
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(GeneralEventsProperty); }
            set { SetValue(GeneralEventsProperty, value); }
        }

        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> ObservationEvents
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(ObservationEventsProperty); }
            set { SetValue(ObservationEventsProperty, value); }
        }

        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> HfoEvents
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(HfoEventsProperty); }
            set { SetValue(HfoEventsProperty, value); }
        }

        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> SleepRespirationEvents
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(SleepRespirationEventsProperty); }
            set { SetValue(SleepRespirationEventsProperty, value); }
        }

        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> SleepScoringEvents
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(SleepScoringEventsProperty); }
            set { SetValue(SleepScoringEventsProperty, value); }
        }

        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> CustomEvents
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(CustomEventsProperty); }
            set { SetValue(CustomEventsProperty, value); }
        }

        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> ReassignableAllLineIntervalPredefined
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(ReassignableAllLineIntervalPredefinedProperty); }
            set { SetValue(ReassignableAllLineIntervalPredefinedProperty, value); }
        }

        private System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel> ReassignableAllLineIntervalCustom
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<BarButtonItemViewModel>)GetValue(ReassignableAllLineIntervalCustomProperty); }
            set { SetValue(ReassignableAllLineIntervalCustomProperty, value); }
        }

        public bool ShowRuler
        {
            get { return (bool)GetValue(ShowRulerProperty); }
            set { SetValue(ShowRulerProperty, value); }
        }

        public bool IsEnabledMeasureCursor
        {
            get { return (bool)GetValue(IsEnabledMeasureCursorProperty); }
            set { SetValue(IsEnabledMeasureCursorProperty, value); }
        }

        public bool IsEnabledMeasureCursorAdvanced
        {
            get { return (bool)GetValue(IsEnabledMeasureCursorAdvancedProperty); }
            set { SetValue(IsEnabledMeasureCursorAdvancedProperty, value); }
        }

        public PageData<MeasureInfo> MeasureCursorMeasures
        {
            get { return (PageData<MeasureInfo>)GetValue(MeasureCursorMeasuresProperty); }
            set { SetValue(MeasureCursorMeasuresProperty, value); }
        }

        public DateTime MeasureCursorLeftCursorPosition
        {
            get { return (DateTime)GetValue(MeasureCursorLeftCursorPositionProperty); }
            set { SetValue(MeasureCursorLeftCursorPositionProperty, value); }
        }

        public DateTime MeasureCursorRightCursorPosition
        {
            get { return (DateTime)GetValue(MeasureCursorRightCursorPositionProperty); }
            set { SetValue(MeasureCursorRightCursorPositionProperty, value); }
        }

        public List<int> MeasureCursorSelectedLinesIndexes
        {
            get { return (List<int>)GetValue(MeasureCursorSelectedLinesIndexesProperty); }
            set { SetValue(MeasureCursorSelectedLinesIndexesProperty, value); }
        }

        public Color MeasureCursorColor
        {
            get { return (Color)GetValue(MeasureCursorColorProperty); }
            set { SetValue(MeasureCursorColorProperty, value); }
        }

        public Color MeasureCursorTextColor
        {
            get { return (Color)GetValue(MeasureCursorTextColorProperty); }
            set { SetValue(MeasureCursorTextColorProperty, value); }
        }

        public Color MeasureCursorBackgroundColor
        {
            get { return (Color)GetValue(MeasureCursorBackgroundColorProperty); }
            set { SetValue(MeasureCursorBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Receives an array with one converted position per amplitude-map cursor, left to right,
        /// when CanExecute accepts it.
        /// </summary>
        public ICommand CommandUpdateAmplitudeMapCursorPositions
        {
            get { return (ICommand)GetValue(CommandUpdateAmplitudeMapCursorPositionsProperty); }
            set { SetValue(CommandUpdateAmplitudeMapCursorPositionsProperty, value); }
        }

        public Color AmplitudeMapCursorColor
        {
            get { return (Color)GetValue(AmplitudeMapCursorColorProperty); }
            set { SetValue(AmplitudeMapCursorColorProperty, value); }
        }

        /// <summary>
        /// Values below 1 act as 1 in UpdateNumberOfAmplitudeMapCursors.
        /// </summary>
        public int NumberOfAmplitudeMapCursors
        {
            get { return (int)GetValue(NumberOfAmplitudeMapCursorsProperty); }
            set { SetValue(NumberOfAmplitudeMapCursorsProperty, value); }
        }

        /// <summary>
        /// When false, amplitude-map cursors are not drawn, not hit-tested and not sent to the
        /// host.
        /// </summary>
        public bool ShowAmplitudeMapCursors
        {
            get { return (bool)GetValue(ShowAmplitudeMapCursorsProperty); }
            set { SetValue(ShowAmplitudeMapCursorsProperty, value); }
        }

        public Color ColorGrid
        {
            get { return (Color)GetValue(ColorGridProperty); }
            set { SetValue(ColorGridProperty, value); }
        }

        public bool ShowGrid
        {
            get { return (bool)GetValue(ShowGridProperty); }
            set { SetValue(ShowGridProperty, value); }
        }

        public bool ShowSubGrid
        {
            get { return (bool)GetValue(ShowSubGridProperty); }
            set { SetValue(ShowSubGridProperty, value); }
        }

        public TimeSpan VideoCursorDuration
        {
            get { return (TimeSpan)GetValue(VideoCursorDurationProperty); }
            set { SetValue(VideoCursorDurationProperty, value); }
        }

        public Color VideoCursorColor
        {
            get { return (Color)GetValue(VideoCursorColorProperty); }
            set { SetValue(VideoCursorColorProperty, value); }
        }

        public DateTime VideoCursorPosition
        {
            get { return (DateTime)GetValue(VideoCursorPositionProperty); }
            set { SetValue(VideoCursorPositionProperty, value); }
        }

        /// <summary>
        /// Backed by CommandChangeCursorPositionProperty, not a field named after this property, so
        /// code and bindings must use that field.
        /// </summary>
        public ICommand CommandChangeVideoCursorPosition
        {
            get { return (ICommand)GetValue(CommandChangeCursorPositionProperty); }
            set { SetValue(CommandChangeCursorPositionProperty, value); }
        }

        public bool ShowVideoCursor
        {
            get { return (bool)GetValue(ShowVideoCursorProperty); }
            set { SetValue(ShowVideoCursorProperty, value); }
        }

        public PageData<LineData> Traces
        {
            get { return (PageData<LineData>)GetValue(TracesProperty); }
            set { SetValue(TracesProperty, value); }
        }

        public ICommand CommandSelectSystemMontage
        {
            get { return (ICommand)GetValue(CommandSelectSystemMontageProperty); }
            set { SetValue(CommandSelectSystemMontageProperty, value); }
        }

        public ICommand CommandSelectArchivedMontage
        {
            get { return (ICommand)GetValue(CommandSelectArchivedMontageProperty); }
            set { SetValue(CommandSelectArchivedMontageProperty, value); }
        }

        public Color BaselineColor
        {
            get { return (Color)GetValue(BaselineColorProperty); }
            set { SetValue(BaselineColorProperty, value); }
        }

        public double RulerFontSize
        {
            get { return (double)GetValue(RulerFontSizeProperty); }
            set { SetValue(RulerFontSizeProperty, value); }
        }

        public bool ShowMiddlePage
        {
            get { return (bool)GetValue(ShowMiddlePageProperty); }
            set { SetValue(ShowMiddlePageProperty, value); }
        }

        public PageData<MontageLine> Derivations
        {
            get { return (PageData<MontageLine>)GetValue(DerivationsProperty); }
            set { SetValue(DerivationsProperty, value); }
        }

        public string NotPresentLabel
        {
            get { return (string)GetValue(NotPresentLabelProperty); }
            set { SetValue(NotPresentLabelProperty, value); }
        }

        public Color NotPresentLabelColor
        {
            get { return (Color)GetValue(NotPresentLabelColorProperty); }
            set { SetValue(NotPresentLabelColorProperty, value); }
        }

        public double NotPresentLabelFontSize
        {
            get { return (double)GetValue(NotPresentLabelFontSizeProperty); }
            set { SetValue(NotPresentLabelFontSizeProperty, value); }
        }

        public FontStyle NotPresentLabelFontStyle
        {
            get { return (FontStyle)GetValue(NotPresentLabelFontStyleProperty); }
            set { SetValue(NotPresentLabelFontStyleProperty, value); }
        }

        public string NotPresentLabelFont
        {
            get { return (string)GetValue(NotPresentLabelFontProperty); }
            set { SetValue(NotPresentLabelFontProperty, value); }
        }

        public PageData<Marker> Markers
        {
            get { return (PageData<Marker>)GetValue(MarkersProperty); }
            set { SetValue(MarkersProperty, value); }
        }

        public int MaxLengthNote
        {
            get { return (int)GetValue(MaxLengthNoteProperty); }
            set { SetValue(MaxLengthNoteProperty, value); }
        }

        public bool IsLockedEditing
        {
            get { return (bool)GetValue(IsLockedEditingProperty); }
            set { SetValue(IsLockedEditingProperty, value); }
        }

        public bool IsEnabledEditing
        {
            get { return (bool)GetValue(IsEnabledEditingProperty); }
            set { SetValue(IsEnabledEditingProperty, value); }
        }

        public bool IsHfoEnabled
        {
            get { return (bool)GetValue(IsHfoEnabledProperty); }
            set { SetValue(IsHfoEnabledProperty, value); }
        }

        public ICommand CommandMarkerUpdate
        {
            get { return (ICommand)GetValue(CommandMarkerUpdateProperty); }
            set { SetValue(CommandMarkerUpdateProperty, value); }
        }

        public ICommand CommandMarkerDelete
        {
            get { return (ICommand)GetValue(CommandMarkerDeleteProperty); }
            set { SetValue(CommandMarkerDeleteProperty, value); }
        }

        public ICommand CommandMarkerInsert
        {
            get { return (ICommand)GetValue(CommandMarkerInsertProperty); }
            set { SetValue(CommandMarkerInsertProperty, value); }
        }

        public ICommand CommandMarkerInfo
        {
            get { return (ICommand)GetValue(CommandMarkerInfoProperty); }
            set { SetValue(CommandMarkerInfoProperty, value); }
        }

        public bool IsMemoExpanded
        {
            get { return (bool)GetValue(IsMemoExpandedProperty); }
            set { SetValue(IsMemoExpandedProperty, value); }
        }

        public TimeSpan MinimumMarkerDuration
        {
            get { return (TimeSpan)GetValue(MinimumMarkerDurationProperty); }
            set { SetValue(MinimumMarkerDurationProperty, value); }
        }

        /// <summary>
        /// The armed event a click inserts; a change drops a drag still running from it and
        /// switches the cursor to a cross.
        /// </summary>
        public Marker InsertionMarker
        {
            get { return (Marker)GetValue(InsertionMarkerProperty); }
            set { SetValue(InsertionMarkerProperty, value); }
        }

        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get { return (List<EventMarkerDefinition>)GetValue(EventMarkerDefinitionsProperty); }
            set { SetValue(EventMarkerDefinitionsProperty, value); }
        }

        public List<int> SelectedLinesIndexes
        {
            get { return (List<int>)GetValue(SelectedLinesIndexesProperty); }
            set { SetValue(SelectedLinesIndexesProperty, value); }
        }

        /// <summary>
        /// Backed by CurrentLineIndexProperty. Indexes follow
        /// UpdateHilitedLinesFromCurrentBaselineIndex, where a negative value clears the highlight.
        /// </summary>
        public int CurrentBaselineIndex
        {
            get { return (int)GetValue(CurrentLineIndexProperty); }
            set { SetValue(CurrentLineIndexProperty, value); }
        }

        /// <summary>
        /// Null when nothing is highlighted; otherwise the indexes of the lines drawn on the
        /// current baseline.
        /// </summary>
        public List<int> CurrentHilitedLines
        {
            get { return (List<int>)GetValue(CurrentHilitedLinesProperty); }
            set { SetValue(CurrentHilitedLinesProperty, value); }
        }

        /// <summary>
        /// Seeded by the constructor with an empty list per instance, so two views never share one
        /// list.
        /// </summary>
        public List<Framework.Reduction.ReductionInterval> ReductionPreviewRanges
        {
            get { return (List<Framework.Reduction.ReductionInterval>)GetValue(ReductionPreviewRangesProperty); }
            set { SetValue(ReductionPreviewRangesProperty, value); }
        }

        public bool ShowReductionPreview
        {
            get { return (bool)GetValue(ShowReductionPreviewProperty); }
            set { SetValue(ShowReductionPreviewProperty, value); }
        }

        public Brush ReductionPreviewBrush
        {
            get { return (Brush)GetValue(ReductionPreviewBrushProperty); }
            set { SetValue(ReductionPreviewBrushProperty, value); }
        }

        public ICommand CommandHideReductionPreview
        {
            get { return (ICommand)GetValue(CommandHideReductionPreviewProperty); }
            set { SetValue(CommandHideReductionPreviewProperty, value); }
        }

        /// <summary>
        /// Replacing the collection moves the CollectionChanged handler to the new one and redraws
        /// the sessions.
        /// </summary>
        public FullyObservableCollection<SessionFileViewModel> SessionViewModels
        {
            get { return (FullyObservableCollection<SessionFileViewModel>)GetValue(SessionViewModelsProperty); }
            set { SetValue(SessionViewModelsProperty, value); }
        }

        public bool ShowSessions
        {
            get { return (bool)GetValue(ShowSessionsProperty); }
            set { SetValue(ShowSessionsProperty, value); }
        }

        public FontFamily SessionLabelsFontFamily
        {
            get { return (FontFamily)GetValue(SessionLabelsFontFamilyProperty); }
            set { SetValue(SessionLabelsFontFamilyProperty, value); }
        }

        public FontStyle SessionLabelsFontStyle
        {
            get { return (FontStyle)GetValue(SessionLabelsFontStyleProperty); }
            set { SetValue(SessionLabelsFontStyleProperty, value); }
        }

        public FontStretch SessionLabelsFontStretch
        {
            get { return (FontStretch)GetValue(SessionLabelsFontStretchProperty); }
            set { SetValue(SessionLabelsFontStretchProperty, value); }
        }

        public FontWeight SessionLabelsFontWeight
        {
            get { return (FontWeight)GetValue(SessionLabelsFontWeightProperty); }
            set { SetValue(SessionLabelsFontWeightProperty, value); }
        }

        public double SessionLabelsFontSize
        {
            get { return (double)GetValue(SessionLabelsFontSizeProperty); }
            set { SetValue(SessionLabelsFontSizeProperty, value); }
        }

        public ICommand CommandIncrementGain
        {
            get { return (ICommand)GetValue(CommandIncrementGainProperty); }
            set { SetValue(CommandIncrementGainProperty, value); }
        }

        public ICommand CommandDecrementGain
        {
            get { return (ICommand)GetValue(CommandDecrementGainProperty); }
            set { SetValue(CommandDecrementGainProperty, value); }
        }

        public ICommand CommandIncreaseAutoScrollSpeed
        {
            get { return (ICommand)GetValue(CommandIncreaseAutoScrollSpeedProperty); }
            set { SetValue(CommandIncreaseAutoScrollSpeedProperty, value); }
        }

        public ICommand CommandDecreaseAutoScrollSpeed
        {
            get { return (ICommand)GetValue(CommandDecreaseAutoScrollSpeedProperty); }
            set { SetValue(CommandDecreaseAutoScrollSpeedProperty, value); }
        }
        #endregion
    }
}
