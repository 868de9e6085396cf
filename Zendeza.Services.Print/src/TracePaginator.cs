/*
 * Splits a list of EEG time intervals into printed pages and renders each page as a WPF
 * DocumentPage. CalculatePageCount lays the intervals out left to right at a paper speed in cm per
 * second. An interval that does not fit is broken across sheets, and a following interval shares
 * the sheet behind a guard strip when the remainder plus a guard takes under 80% of the space
 * left. The resulting layout is cached in pages, and GetPage redraws one of those pages with grid,
 * traces, markers, channel labels, header and footer. Layout-changing setters reset the cached
 * count to -1 so PageCount recomputes; LoadServices fills the montage fields lazily, and GetPage
 * reuses the paper speed that CalculatePageCount stores.
 */
using Common.Logging;

using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Drawing;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Graphics;
using Zendeza.Services.Common;
using Zendeza.Services.Print.Helpers;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Settings.Types;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zendeza.Services.Print
{
    /// <summary>
    ///     Class (inherit from System.Windows.Documents.DocumentPaginator) kezeli a Page Content generalast a megadott
    ///     beallitasokhoz
    /// </summary>
    public class TracePaginator : DocumentPaginator
    {
        #region Fields

        /// <summary>
        /// Logger used for Begin/End tracing and for the errors swallowed by LoadServices and
        /// GetPage.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// WPF device-independent pixels per inch; every px/cm/inch conversion in this class goes
        /// through this value.
        /// </summary>
        private const double PPI = 96d;
        private const double CM_PER_INCH = 2.54;
        /// <summary>
        /// Pixels to inches; the cm conversions multiply by CM_PER_INCH afterwards, so 96 px gives
        /// 1 inch, or 2.54 cm.
        /// </summary>
        private const double PX_CM_RATIO = 1d / PPI;
        private const double PX_INCH_RATIO = 1d / PPI;

        /// <summary>
        /// Page layout built by CalculatePageCount: one inner list per printed sheet, holding the
        /// interval pieces placed on it in left-to-right order.
        /// </summary>
        private List<List<Interval>> pages = new List<List<Interval>>();
        /// <summary>
        /// Loaded by LoadServices; a null value also marks the montage fields as not yet loaded,
        /// which is how CalculatePageCount and GetPage decide whether to call LoadServices.
        /// </summary>
        private MultiExamInfoTrace traceInfo;

        #region Services

        private MontageService montageService;
        private Montage montage;

        #region Montage

        /// <summary>
        /// Channel lines of the loaded montage; they are used to measure and draw the label column
        /// and are passed to the trace and marker drawers.
        /// </summary>
        private List<MontageLine> montageLines;
        /// <summary>
        /// One entry per montage line, built in the same order, carrying only the line's graphic
        /// type for TracesDrawer.
        /// </summary>
        private List<PlotterLine> plotterLines;

        #endregion

        #endregion

        #region PaperSpeedCm

        /// <summary>
        /// Resolution of the trace bitmaps; traces are rendered at this density and then scaled
        /// into the 96-PPI page rectangle.
        /// </summary>
        private double _tracePPI = 150;
        /// <summary>
        /// Paper speed in centimetres of page per second of signal. It is set only by
        /// CalculatePageCount, and GetPage reads it back, so a page cannot be drawn correctly
        /// before the count has been computed.
        /// </summary>
        private double _pageSpeedCm;

        #endregion

        #region Paging

        private double _PPI = 90;
        private EegPrintSetting _printSettings;
        private Thickness _pageMargin = new Thickness(0);
        /// <summary>
        /// Default page of 816 x 1056 px, which at 96 PPI is 8.5 x 11 inches.
        /// </summary>
        private Size _pageSize = new Size(816, 1056);
        private Size _imageSize = new Size(5100, 6600);

        #endregion

        #region Headed Pages

        private int _windowID;

        #endregion

        #region Guard

        /// <summary>
        /// Width in pixels of the gap drawn between two intervals on the same sheet; the gap holds
        /// the rotated start time of the interval that follows.
        /// </summary>
        private double _guardWidth = 20;
        private string _guardDateTimeFormat = "dd MMMM yyyy HH:mm:ss";

        #endregion

        #region Intervals

        private List<Interval> _intervals = new List<Interval>();
        private Guid _montageID;
        private Guid _matrixID;

        private EegService _service;

        #endregion

        #region Montage

        private double _labelFontSize = 14;
        private Color _labelColor = Colors.Red;
        private FontFamily _labelFontFamily = new FontFamily("Arial");

        #endregion

        #region Plotter

        private Color _headerColor = Colors.Black;
        private FontFamily _headerFontFamily = new FontFamily("Arial");
        private double _headerFontSize = 16;

        #endregion

        #region Counter

        /// <summary>
        /// Cached result of CalculatePageCount; -1 means invalid, and the layout-changing setters
        /// write -1 to force a recount.
        /// </summary>
        private int _pageCount = -1;

        #endregion

        #region Draw Visuals

        /// <summary>
        /// Draws the grid into each interval's background bitmap.
        /// </summary>
        readonly BackgroundDrawer2 backgroundDrawer2 = new BackgroundDrawer2();
        /// <summary>
        /// Used only to measure the label column width, both during layout and when drawing.
        /// </summary>
        readonly DerivationsDrawer derivationsDrawer = new DerivationsDrawer();
        /// <summary>
        /// Draws the channel names, or names with properties, into the label column.
        /// </summary>
        readonly DerivationsDrawer2 derivationsDrawer2 = new DerivationsDrawer2();
        /// <summary>
        /// Draws event markers straight into the page's drawing context.
        /// </summary>
        readonly MarkersDrawer2 markersDrawer2 = new MarkersDrawer2();

        #endregion

        #endregion

        #region Public Properties

        /// <summary>
        ///     Get/Set Print Settings for pagination
        /// </summary>
        public EegPrintSetting PrintSettings
        {
            get => _printSettings;
            set
            {
                // Margins and heading settings come from here, so the page layout must be
                // recomputed.
                _pageCount = -1;
                _printSettings = value;
            }
        }

        /// <summary>
        /// Window id passed to the services to obtain the montage and trace-data services; changing
        /// it does not invalidate the page count or reload the cached montage.
        /// </summary>
        public int WindowID
        {
            get => _windowID;
            set => _windowID = value;
        }

        /// <summary>
        ///     package of user-specified page margins to use in this page
        /// </summary>
        public Thickness PageMargin
        {
            get => _pageMargin;
            set
            {
                // Margins shrink the usable width, so the cached layout is discarded.
                _pageCount = -1;
                _pageMargin = value;
            }
        }


        /// <summary>
        ///     Gets or sets the page size.
        /// </summary>
        public override Size PageSize
        {
            get => _pageSize;
            set
            {
                // A new page size changes how many seconds fit on a sheet, so the count is reset.
                _pageCount = -1;
                _pageSize = value;
            }
        }
        
        /// <summary>
        /// Changes only the bitmap resolution of the drawn traces, not the layout, so the page
        /// count is left valid.
        /// </summary>
        public double TracePPI
        {
            get => _tracePPI;
            set
            {
                _tracePPI = value;
            }
        }

        #region Guard

        /// <summary>
        ///     Nyomatban szereplo guardok szelessege
        /// </summary>
        public double GuardWidth
        {
            get => _guardWidth;
            set
            {
                // The guard width takes part in packing intervals and in the truncation test,
                // hence the reset.
                _guardWidth = value;
                _pageCount = -1;
            }
        }

        /// <summary>
        ///     Nyomatban szereplo guardok ideje szoveges formatumban
        /// </summary>
        public string GuardDateTimeFormat
        {
            get => _guardDateTimeFormat;
            set
            {
                // Invalidates the count although the format is used only for the guard text drawn
                // by GetPage.
                _guardDateTimeFormat = value;
                _pageCount = -1;
            }
        }

        #endregion

        #region PageSize

        /// <summary>
        ///     Gets or sets the page size.
        /// </summary>
        public Size PageSizeInCm
        {
            // Converts centimetres to pixels through the PageSize setter, which also invalidates
            // the count; 21.59 cm / 2.54 * 96 = 816 px.
            set => PageSize = new Size(value.Width / CM_PER_INCH * PPI, value.Height / CM_PER_INCH * PPI);

            // Reverse of the setter: 816 px * (1/96) * 2.54 = 21.59 cm.
            get => new Size(_pageSize.Width * PX_CM_RATIO * CM_PER_INCH, _pageSize.Height * PX_CM_RATIO * CM_PER_INCH);
        }

        /// <summary>
        ///     Gets or sets the page size.
        /// </summary>
        public Size PageSizeInInch
        {
            // Inches times 96 through PageSize, so 8.5 x 11 in becomes 816 x 1056 px.
            set => PageSize = new Size(value.Width * PPI, value.Height * PPI);

            get => new Size(_pageSize.Width * PX_INCH_RATIO, _pageSize.Height * PX_INCH_RATIO);
        }

        #endregion

        #region Montage

        /// <summary>
        ///     Montage unique id
        /// </summary>
        public Guid MontageID
        {
            get => _montageID;
            set
            {
                // Only the id is stored here; the montage itself is fetched in LoadServices, which
                // does not run again until traceInfo is cleared.
                _montageID = value;
                _pageCount = -1;
            }
        }

        #endregion

        #region Intervals

        /// <summary>
        ///     Nyomatban szereplo ido intervallumok
        /// </summary>
        public List<Interval> Intervals
        {
            get => _intervals;
            set
            {
                // The list is kept by reference, so later changes to it are not seen unless the
                // property is set again.
                _intervals = value;
                _pageCount = -1;
            }
        }

        #endregion

        #region Services

        /// <summary>
        /// Get/Set EEG service
        /// </summary>
        public EegService visitService
        {
            get => _service;
            set
            {
                // Clearing traceInfo makes the next CalculatePageCount or GetPage call
                // LoadServices again against this service.
                _service = value;
                traceInfo = null;
                _pageCount = -1;
            }
        }

        #endregion

        #region Labels

        public double LabelFontSize
        {
            get => _labelFontSize;
            set
            {
                // Font size changes the measured label column width, which reduces the width
                // available for traces.
                _labelFontSize = value;
                _pageCount = -1;
            }
        }

        /// <summary>
        /// Get/Set label colors
        /// </summary>
        public Color LabelColor
        {
            get => _labelColor;
            // Colour only affects drawing, so the layout stays valid.
            set => _labelColor = value;
        }

        public FontFamily LabelFontFamily
        {
            get => _labelFontFamily;
            set
            {
                // The font family also affects the measured label width, so the count is reset.
                _labelFontFamily = value;
                _pageCount = -1;
            }
        }

        #endregion

        #region Headers

        /// <summary>
        /// Get/Set header colors
        /// </summary>
        public Color HeaderColor
        {
            get => _headerColor;
            // Header colour, font family and size are used only by GetPage for the header, footer
            // and guard text, so these setters leave the page count alone.
            set => _headerColor = value;
        }

        /// <summary>
        /// Get/Set header font family
        /// </summary>
        public FontFamily HeaderFontFamily
        {
            get => _headerFontFamily;
            set => _headerFontFamily = value;
        }

        /// <summary>
        /// Get/Set header font size
        /// </summary>
        public double HeaderFontSize
        {
            get => _headerFontSize;
            set => _headerFontSize = value;
        }

        #endregion
        #region DocumentPaginator

        /// <summary>
        /// Valid whenever the cached count is not the -1 sentinel.
        /// </summary>
        public override bool IsPageCountValid => _pageCount != -1;

        /// <summary>
        /// Computes the layout lazily on first access after any invalidating setter; GetPage's
        /// footer reads this property as well.
        /// </summary>
        public override int PageCount
        {
            get
            {
                if (!IsPageCountValid)
                {
                    _pageCount = CalculatePageCount();
                }

                return _pageCount;
            }
        }

        /// <summary>
        /// No backing document source; the paginator stands alone.
        /// </summary>
        public override IDocumentPaginatorSource Source => null;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// pageMargin defaults to a zero Thickness; the effective margin on each side is still
        /// raised to the print setting's margin during layout.
        /// </summary>
        public TracePaginator(int windowID, EegService eegService, Guid montageGuid, Guid matrixID,
                              EegPrintSetting printSettings, Size pageSize,
                              Thickness pageMargin = default(Thickness))
        {
            log.Trace(m => m("Begin"));

            // Properties are assigned through their setters, so the page count ends up -1 and
            // traceInfo null; nothing is loaded until PageCount or GetPage is called.
            WindowID = windowID;
            visitService = eegService;
            MontageID = montageGuid;
            // The matrix id has no property and is passed straight to the trace-data service in
            // GetPage.
            _matrixID = matrixID;

            PrintSettings = printSettings;
            PageSize = pageSize;
            PageMargin = pageMargin;

            log.Trace(m => m("End"));
        }

        #endregion

        #region Private Methods

        private double ConvertPxToCm(double input) => input * PX_CM_RATIO * CM_PER_INCH;

        private double ConvertPxToInch(double input) => input * PX_INCH_RATIO;

        private double ConvertInchToPx(double input) => input * PPI;

        /// <summary>
        /// Pixels per centimetre is 96 / 2.54 ≈ 37.8, so 1 cm becomes about 37.8 px.
        /// </summary>
        private double ConvertCmToPx(double input) => input * (PPI / CM_PER_INCH);

        /// <summary>
        /// Turns a page size and margins into the content rectangle; 816 x 1056 with 48 px margins
        /// gives Rect(48, 48, 720, 960). Margins wider than the page give a negative size, which
        /// the Rect constructor rejects with an exception.
        /// </summary>
        private Rect CalculatePageSizeWithMargin(Size page, Thickness margin)
        {
            return new Rect(
                margin.Left,
                margin.Top,
                page.Width - margin.Left - margin.Right,
                page.Height - margin.Top - margin.Bottom);
        }

        /// <summary>
        /// Rebuilds pages from _intervals and returns the number of sheets. The steps are:
        /// effective margins, label column width, paper speed, sheet filling, then optional removal
        /// of nearly empty sheets. GetPage depends on both pages and _pageSpeedCm set here.
        /// </summary>
        private int CalculatePageCount()
        {
            // Start of the timing written to the console at the end.
            DateTime start = DateTime.Now;

            // The layout is rebuilt from scratch on every call.
            pages.Clear();

            if (traceInfo == null)
            {
                LoadServices();
            }

            // FROM PRINT Setting 
            Thickness margin = _pageMargin;

            // Each side takes the larger of the PageMargin value and the print setting's margin;
            // for example, left margins 20 and 40 give 40.
            if (_printSettings.MarginLeft > margin.Left)
            {
                margin.Left = _printSettings.MarginLeft;
            }

            if (_printSettings.MarginRight > margin.Right)
            {
                margin.Right = _printSettings.MarginRight;
            }

            if (_printSettings.MarginTop > margin.Top)
            {
                margin.Top = _printSettings.MarginTop;
            }

            if (_printSettings.MarginBottom > margin.Bottom)
            {
                margin.Bottom = _printSettings.MarginBottom;
            }


            // Two copies of the content rectangle; pageSizeWithMargin is then shrunk as sheets
            // fill up and so tracks the space left on the current sheet.
            var pageSizeWithMargin = CalculatePageSizeWithMargin(_pageSize, margin);
            Rect pageSizeWithMarginAndHeading = CalculatePageSizeWithMargin(_pageSize, margin);


            // Width of the channel label column, or zero when no heading is printed; it is
            // subtracted from the trace width of each sheet that carries the heading.
            Size headingSize = new Size(0, 0);
            if (_printSettings.Heading != PrintHeadingType.None)
            {
                // At this point pages is empty, so with HeadingOnFirstSheetOnly the first sheet
                // still gets the label column.
                if ((_printSettings.HeadingOnFirstSheetOnly && pages.Count == 0) ||
                    (!_printSettings.HeadingOnFirstSheetOnly))
                {
                    headingSize = derivationsDrawer.CalculateLabelSize(
                        montageLines,
                        _labelFontSize, _labelFontFamily,
                        _printSettings.Heading == PrintHeadingType.NamesWithProperties);
                }
            }

            // A PageSpeed of zero or less means the speed comes from the montage's base time
            // instead of the print settings.
            if (_printSettings.PageSpeed <= 0)
            {
                if (montage.BaseTime.IsPageSpeed)
                {
                    // The montage gives a fixed speed in cm per second.
                    _pageSpeedCm = (double)montage.BaseTime.PageSpeedCmSec;
                }
                else
                {
                    // PAGE SPEED = PageWidth / Time ==> TimeInterval = DurationInterval/PaperSpeedCm
                    _pageSpeedCm = ConvertPxToCm(pageSizeWithMargin.Width - headingSize.Width) /
                                   montage.BaseTime.TimeInterval.TotalSeconds;
                }
            }
            else
            {
                // The print setting is divided by ten to get cm per second; for example, 30
                // becomes 3.0.
                _pageSpeedCm = _printSettings.PageSpeed / 10.0;
            }


            // Initalize first page
            pages.Add(new List<Interval>());

            // Set when an interval ended mid-sheet and a guard was reserved, so the next interval
            // continues on the same sheet with the width that is left.
            bool isGuardDraw = false;

            foreach (Interval inter in _intervals)
            {
                #region Calculate Page Width

                // ha guardbol aruljuk at akkor nem kell felrobbantani es visszamerni
                if (isGuardDraw)
                {
                    isGuardDraw = false;
                }
                else
                {
                    pageSizeWithMargin = CalculatePageSizeWithMargin(_pageSize, margin);
                    // Heading only on account if is needed
                    pageSizeWithMarginAndHeading = CalculatePageSizeWithMargin(_pageSize, margin);

                    // If heading then reduced the page width, REMEMBER that FIRST INTERVAL also included guard
                    pageSizeWithMargin.Width -= headingSize.Width;
                    pageSizeWithMarginAndHeading.Width -= headingSize.Width;
                }

                #endregion

                #region One Interval across separated pages force to do it
                // Seconds of signal that fit in the current width. A full 816 px sheet is 21.59
                // cm, which at 3 cm/s gives about 7.197 s.
                TimeSpan oneSheetDuration = TimeSpan.FromSeconds(ConvertPxToCm(pageSizeWithMargin.Width) / _pageSpeedCm);
                DateTime tempStart = inter.Start;

                // Each pass places one piece of the interval: either its remainder or a full
                // sheet's worth.
                while (tempStart < inter.End)
                {
                    double concat = 0;

                    // The rest of the interval fits on the current sheet; its width plus a guard
                    // is measured to decide whether another interval can follow on the same sheet.
                    if (tempStart + oneSheetDuration > inter.End)
                    {
                        // Remainder width plus one guard. For a 10 s interval at 3 cm/s, 7.197 s
                        // fill the first sheet, and the remaining 2.803 s give 8.41 cm ≈ 317.8 px
                        // + 20 = 337.8 px.
                        concat = ConvertCmToPx((inter.End - tempStart).TotalSeconds * _pageSpeedCm) + _guardWidth;
                    }
                    else
                    {
                        concat = ConvertCmToPx(oneSheetDuration.TotalSeconds * _pageSpeedCm);
                    }
                    #endregion
                    #region Over than page end
                    // The same test as above picks the branch: either place the remainder, or
                    // place a full sheet and break.
                    if (tempStart + oneSheetDuration > inter.End)
                    {
                        // If the end of sheet then put the interval into last record
                        pages.Last().Add(new Interval(tempStart, inter.End));

                        // if the sheet end then put the guard if the space is in the page(width, height)
                        if (pageSizeWithMargin.Width >= _guardWidth && concat < (pageSizeWithMargin.Width * 0.80))
                        {
                            // The next interval is packed behind a guard on this sheet. With 816
                            // px, 337.8 < 652.8 (80%), so a guard is reserved.
                            isGuardDraw = true;

                            pageSizeWithMargin.Width -= _guardWidth;
                        }
                        else
                        {
                            // Too little room is left, so the next interval starts on a new sheet.
                            pages.Add(new List<Interval>());
                            isGuardDraw = false;
                        }

                        // calculate
                        pageSizeWithMargin.Width = pageSizeWithMargin.Width -
                                                   ConvertCmToPx((inter.End - tempStart).TotalSeconds*_pageSpeedCm);
                        // Moves tempStart to inter.End, which ends the while loop for this
                        // interval.
                        tempStart += inter.End - tempStart;
                    }
                    #endregion
                    #region Overt he duration
                    else
                    {
                        // put the interval into the to page
                        pages.Last().Add(new Interval(tempStart, oneSheetDuration));
                        // The sheet is full, so a new one starts. If this piece was the interval's
                        // last, the new sheet can stay empty; empty sheets are dropped after the
                        // loop.
                        pages.Add(new List<Interval>());

                        // calculatet he next start
                        tempStart += oneSheetDuration;

                        // calculate the new background
                        pageSizeWithMargin = CalculatePageSizeWithMargin(_pageSize, margin);

                        // Based on settings
                        if (_printSettings.HeadingOnFirstSheetOnly && pages.Count > 0)
                        {
                            headingSize = new Size(0, 0);
                        }

                        pageSizeWithMargin.Width -= headingSize.Width;

                        // Calculate Interval duration
                        oneSheetDuration =
                            TimeSpan.FromSeconds(ConvertPxToCm(pageSizeWithMargin.Width) / _pageSpeedCm);
                    }
                    #endregion
                }
            }

            // A pages verzit torli, ami nem rendelkezik tartalommal
            pages.RemoveAll(p => p.Count == 0);

            // Removing the almost empty pages
            if (_printSettings.TruncatePage && 1 < pages.Count)
            {
                // With TruncatePage and more than one sheet, any sheet whose content fills less
                // than half its trace width is dropped, together with its intervals.
                List<int> removePages = new List<int>();

                for (int i = 0; i < pages.Count; i++)
                {
                    // Each sheet's width is measured again with the label column as GetPage would
                    // draw it: on every sheet, or only on index 0.
                    pageSizeWithMargin = CalculatePageSizeWithMargin(_pageSize, margin);

                    if (_printSettings.Heading != PrintHeadingType.None)
                    {
                        if ((_printSettings.HeadingOnFirstSheetOnly && i == 0) ||
                            (!_printSettings.HeadingOnFirstSheetOnly))
                        {
                            pageSizeWithMargin.Width -= derivationsDrawer.CalculateLabelSize(
                                montageLines,
                                _labelFontSize, _labelFontFamily,
                                _printSettings.Heading == PrintHeadingType.NamesWithProperties).Width;
                        }
                    }


                    // Content width is the sum of the piece widths plus one guard between each
                    // pair. Two 4 s pieces at 3 cm/s give 12 cm ≈ 453.5 px each, so 907 + 20 = 927
                    // px.
                    double tWidth = 0;
                    pages[i].ForEach(
                        delegate(Interval i1)
                        {
                            double w = ConvertCmToPx((i1.Duration.TotalSeconds * _pageSpeedCm));
                            tWidth += w;
                        }
                    );

                    if (1 < pages[i].Count)
                    {
                        tWidth += _guardWidth * (pages[i].Count - 1);
                    }

                    // For example, on a 720 px trace area anything under 360 px is removed.
                    if (tWidth < (pageSizeWithMargin.Width * 0.5))
                    {
                        removePages.Add(i);
                    }
                }

                // Indices are removed from the highest down, so each RemoveAt leaves the indices
                // still to be removed unchanged.
                removePages.Reverse();
                removePages.ForEach(i => pages.RemoveAt(i));
            }

            DateTime end = DateTime.Now;

            // Diagnostic timing of the layout pass.
            System.Console.WriteLine("Page Count = {0,3:D3}, Calculate Pages = {1,8:###0.000}ms", pages.Count,
                                     (end - start).TotalMilliseconds);

            return pages.Count;
        }

        /// <summary>
        /// Loads trace info, the window's montage service and the montage named by _montageID, then
        /// builds plotterLines parallel to montageLines. Any exception is only logged, so on
        /// failure the fields keep whatever was assigned before the throw.
        /// </summary>
        private void LoadServices()
        {
            log.Trace(m => m("Begin"));

            try
            {
                traceInfo = _service.GetMultiExamInfoTrace();

                // load montage and partitions for paging
                montageService = _service.GetMontageService(WindowID);
                montage = montageService.GetMontage(_montageID);

                montageLines = montage.MontageLines;

                plotterLines = new List<PlotterLine>();

                // plotterLines[i] corresponds to montageLines[i]; the trace drawer gets both
                // lists.
                for (int i = 0; i < montageLines.Count; i++)
                {
                    PlotterLine line = new PlotterLine()
                    {
                        GraphicType = montageLines[i].GraphicLineType,
                    };

                    plotterLines.Add(line);
                }
            }
            catch (Exception e)
            {
                log.Error(m => m("Load Services failed. Message = " + e));
            }

            log.Trace(m => m("End"));
        }

        #endregion

        #region DocumentPaginator

        /// <summary>
        /// Draws sheet pageNumber of the cached layout. The page is built as a white background,
        /// then for each interval a guard, background grid bitmap, markers and trace bitmap,
        /// followed by the label column, header and footer. Returns null if drawing fails.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber)
        {
            log.Trace(m => m("Begin Page " + pageNumber));

            // The layout is built only when no pages exist yet; a layout left from an earlier call
            // is reused even if the count has since been invalidated.
            if (pages.Count <= 0)
            {
                CalculatePageCount();
            }

            // Loads the montage if the layout was already cached but services were cleared, for
            // example after visitService was set.
            if (traceInfo == null)
            {
                LoadServices();
            }

            DateTime endLoad = DateTime.Now;

            #region Page Size

            // FROM PRINT Setting 
            Thickness margin = _pageMargin;

            // The same effective-margin rule as in CalculatePageCount: each side takes the larger
            // of the two values, so the drawing matches the layout.
            if (_printSettings.MarginLeft > margin.Left)
            {
                margin.Left = _printSettings.MarginLeft;
            }

            if (_printSettings.MarginRight > margin.Right)
            {
                margin.Right = _printSettings.MarginRight;
            }

            if (_printSettings.MarginTop > margin.Top)
            {
                margin.Top = _printSettings.MarginTop;
            }

            if (_printSettings.MarginBottom > margin.Bottom)
            {
                margin.Bottom = _printSettings.MarginBottom;
            }

            Rect pageSizeWithMarginAndHeading = CalculatePageSizeWithMargin(_pageSize, margin);

            Size headingSize = new Size(0, 0);

            if (_printSettings.Heading != PrintHeadingType.None)
            {
                // Must match the layout rule, so the label column appears on page 0 only, or on
                // every page.
                if ((_printSettings.HeadingOnFirstSheetOnly && pageNumber == 0) ||
                    (!_printSettings.HeadingOnFirstSheetOnly))
                {
                    headingSize = derivationsDrawer.CalculateLabelSize(
                        montageLines,
                        _labelFontSize, _labelFontFamily,
                        _printSettings.Heading == PrintHeadingType.NamesWithProperties);
                }
            }

            TimeSpan pageLength = TimeSpan.Zero;
            pages[pageNumber].ForEach(p => { pageLength += p.Duration; });

            double pageWidth = pageSizeWithMarginAndHeading.Left + headingSize.Width;
            pages[pageNumber].ForEach(
                delegate(Interval p)
                {
                    double w = ConvertCmToPx((p.Duration.TotalSeconds * _pageSpeedCm));
                    pageWidth += w;
                }
                );

            if (1 < pages[pageNumber].Count)
            {
                pageWidth += (pages[pageNumber].Count - 1)*_guardWidth;
            }

            #endregion

            // Sort the list of intervals by DateTime
            pages[pageNumber].Sort(delegate(Interval x, Interval y) { return x.Start.CompareTo(y.Start); });

            // After sorting, the first piece gives the page's earliest start, which is printed in
            // the header.
            DateTime currentPageTimeStart = pages[pageNumber].First().Start;
            DateTime currentPageTimeEnd = pages[pageNumber].Last().End;

            DateTime startPageBegin = DateTime.Now;


            DocumentPage documentPage = null;

            try
            {
                #region DrawingVisual

                // All page content is recorded into this visual, which becomes the DocumentPage's
                // content.
                DrawingVisual dvPage = new DrawingVisual();
                DateTime StartCalcPageVisuals, endCalcPageVisuals, endLabel, endHeader;

                // Disposing the context at the end of the using block commits the drawing to
                // dvPage.
                using (DrawingContext ctx = dvPage.RenderOpen())
                {
                    // ----- Start Page -----
                    ctx.DrawRectangle(new SolidColorBrush(Colors.White), null, new Rect(new Point(0, 0), _pageSize));

                    // ----- Get page background as bitmap -----
                    WriteableBitmapExt bitmapPages = new WriteableBitmapExt();
                    // Start of the timing for the interval loop.
                    StartCalcPageVisuals = DateTime.Now;

                    // ----- Created -----
                    double currentOffsetX = pageSizeWithMarginAndHeading.Left;
                    // currentOffsetX walks left to right: guard (if any), then label column before
                    // the first piece, then each piece's width.
                    foreach (Interval pageInterval in pages[pageNumber])
                    {
                        #region Guard

                        // The offset has moved only if an interval was already drawn, so the first
                        // piece gets no guard in front of it.
                        if (currentOffsetX != pageSizeWithMarginAndHeading.Left)
                        {
                            // If this isn't a 1st interval on page
                            //   then need to draw a stard according to the settings
                            FormattedText guardTime = new FormattedText(
                                pageInterval.Start.ToString(_guardDateTimeFormat),
                                CultureInfo.CurrentCulture,
                                FlowDirection.LeftToRight,
                                new Typeface(_headerFontFamily, FontStyles.Normal, FontWeights.Bold,
                                             FontStretches.Normal), 10,
                                new SolidColorBrush(_headerColor));

                            // The start time is drawn rotated by the given -90 angle; its x
                            // subtracts the text height from the guard's right edge, and y is the
                            // bottom of the content area.
                            ctx.DrawText(guardTime, -90, new Point(
                                                            currentOffsetX + _guardWidth - guardTime.Height,
                                                            pageSizeWithMarginAndHeading.Bottom),
                                         VertAlignment.Bottom);

                            currentOffsetX += _guardWidth;
                        }

                        #endregion

                        #region Label Size

                        // Only before the first piece does the offset still equal the left margin,
                        // so the label column is reserved once per page.
                        if (currentOffsetX == pageSizeWithMarginAndHeading.Left)
                        {
                            if (_printSettings.Heading != PrintHeadingType.None)
                            {
                                if ((_printSettings.HeadingOnFirstSheetOnly && pageNumber == 0) ||
                                    (!_printSettings.HeadingOnFirstSheetOnly))
                                {
                                    currentOffsetX += headingSize.Width;
                                }
                            }
                        }

                        #endregion

                        #region Bitmap draw

                        WriteableBitmapExt bitmapInterval = new WriteableBitmapExt();
                        // Destination rectangle of this piece: its width is the duration at the
                        // page speed, its height is the full content height.
                        Rect source = new Rect(
                            currentOffsetX, pageSizeWithMarginAndHeading.Top,
                            ConvertCmToPx(pageInterval.Duration.TotalSeconds * _pageSpeedCm),
                            pageSizeWithMarginAndHeading.Height);

                        // Background bitmap sized in page pixels (96 PPI); the grid is drawn into
                        // it.
                        WriteableBitmap wtbBackGround = bitmapInterval.CreateOrResize(source.Size);

                        #region TracePPI (150)

                        // ----- Created Traces -----
                        WriteableBitmapExt bitmapTraces = new WriteableBitmapExt();
                        // Trace bitmap scaled to the trace resolution. A 300 x 900 px piece at 150
                        // PPI becomes 468.75 x 1406.25.
                        Size sizeTraces =
                            new Size(source.Width*(_tracePPI/PPI), source.Height*(_tracePPI/PPI));

                        WriteableBitmap wtbTraces = bitmapTraces.CreateOrResize(sizeTraces, _tracePPI);

                        #endregion

                        // Horizontal Border
                        switch (_printSettings.Grid)
                        {
                            // Thin draws the grid without sub-grid lines, Thick with them, and
                            // None or any other value draws no grid.
                            case PrintGridType.Thin:
                                backgroundDrawer2.DrawGrid(bitmapInterval, Colors.Black, pageInterval.Start,
                                                           pageInterval.Duration,
                                                           showSubGrid: false, showGridSeconds: true);
                                break;
                            case PrintGridType.Thick:
                                backgroundDrawer2.DrawGrid(bitmapInterval, Colors.Black, pageInterval.Start,
                                                           pageInterval.Duration,
                                                           showSubGrid: true, showGridSeconds: true);
                                break;
                            case PrintGridType.None:
                                break;
                        }

                        // Event markers that fall in this piece's time span.
                        List<EventMarker> markers =
                            visitService.EventService.GetEventsByInterval(pageInterval.Start, pageInterval.Duration);

                        // Filtered trace samples for the montage and matrix over this piece, one
                        // array per channel as the drawer consumes them.
                        List<double[]> traces =
                            visitService.GetTraceDataService(_windowID)
                                        .GetFilteredMountedData(montage.ID, _matrixID, pageInterval.Start,
                                                                pageInterval.Duration);

                        // DPI-val szamolunk, de a tavlat egyetlen cm-ben kell megadni
                        double ratio = _tracePPI/2.54;

                        // The ratio is trace pixels per centimetre, 150 / 2.54 ≈ 59.06, so trace
                        // scales in cm map onto the higher-resolution bitmap.
                        TracesDrawer.DrawTraces(bitmapTraces, ratio, plotterLines, montageLines, traces, 12,
                                                _labelFontFamily);

                        // Markers are converted against montageLines so each one can be placed on
                        // its channel row.
                        List<Controls.Core.Objects.Marker> mks = MarkerConverter.Convert(markers, montageLines);
                        // Markers are drawn directly into the page context in page coordinates,
                        // before the two bitmaps of this piece are drawn into the same rectangle.
                        markersDrawer2.Draw(ctx, source, mks, montageLines.Count, pageInterval.Start,
                                            pageInterval.Duration, false);


                        // Image to Page
                        ctx.DrawImage(wtbBackGround, source);

                        // Trace Image
                        ctx.DrawImage(wtbTraces, source);

                        #endregion

                        // -----
                        currentOffsetX += source.Width;
                    }

                    // End of the interval timing; the label timing starts here.
                    endCalcPageVisuals = DateTime.Now;

                    #region Labels Size

                    // Labels are drawn into the reserved column at the content area's left edge,
                    // with a height equal to the content area.
                    if (_printSettings.Heading != PrintHeadingType.None)
                    {
                        if ((_printSettings.HeadingOnFirstSheetOnly && pageNumber == 0) ||
                            (!_printSettings.HeadingOnFirstSheetOnly))
                        {
                            switch (_printSettings.Heading)
                            {
                                case PrintHeadingType.Names:
                                    derivationsDrawer2.DrawLabels(ctx,
                                                                  new Rect(pageSizeWithMarginAndHeading.Location,
                                                                           new Size(headingSize.Width,
                                                                                    pageSizeWithMarginAndHeading.Height)),
                                                                  montageLines, _labelColor, 10,
                                                                  _labelFontFamily);
                                    break;
                                case PrintHeadingType.NamesWithProperties:
                                    derivationsDrawer2.DrawLabelsAndProperties(ctx,
                                                                               new Rect(
                                                                                   pageSizeWithMarginAndHeading.
                                                                                       Location,
                                                                                   new Size(headingSize.Width,
                                                                                            pageSizeWithMarginAndHeading
                                                                                                .Height)),
                                                                               montageLines, _labelColor,
                                                                               10,
                                                                               _labelFontFamily);
                                    break;
                            }
                        }
                    }

                    #endregion

                    // Label timing ends here; the header timing starts.
                    endLabel = DateTime.Now;

                    // Header
                    FormattedText text =
                        new FormattedText(currentPageTimeStart.ToString("G") + ". " + visitService.VisitContext.PatientFullName + " (" + visitService.VisitContext.PatientBirthDate.ToString("d") + ")",
                                          CultureInfo.CurrentCulture,
                                          FlowDirection.LeftToRight,
                                          new Typeface(_headerFontFamily, FontStyles.Normal, FontWeights.Bold,
                                                       FontStretches.Normal), _headerFontSize,
                                          new SolidColorBrush(_headerColor));
                    // The header text starts 5 px right of the label column, at the top of the
                    // content area.
                    ctx.DrawText(text,
                                 new Point(pageSizeWithMarginAndHeading.Left + headingSize.Width + 5,
                                           pageSizeWithMarginAndHeading.Top));

                    // Header timing ends here; the footer timing starts.
                    endHeader = DateTime.Now;

                    // Footer
                    FormattedText footer = new FormattedText(
                        "Page" + " " + (pageNumber + 1) + " " + "of" + " " + PageCount,
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface(_headerFontFamily, FontStyles.Normal, FontWeights.Bold,
                                     FontStretches.Normal), 10,
                        Brushes.Black);
                    // The footer reads PageCount, which recomputes the layout if it has been
                    // invalidated. It sits at the left margin, with its bottom on the content
                    // area's bottom edge.
                    ctx.DrawText(footer, new Point(margin.Left, pageSizeWithMarginAndHeading.Bottom - footer.Height));

                    // ----- Draw Page -----
                    bitmapPages.PersistToDrawingContext(ctx, pageSizeWithMarginAndHeading);
                }

                #endregion

                DateTime deCreatePages = DateTime.Now;

                #region DocumentPage

                // The full page is used as the bleed box and the margin rectangle as the content
                // box.
                documentPage = new DocumentPage(dvPage, _pageSize, new Rect(_pageSize),
                                                CalculatePageSizeWithMargin(_pageSize, margin));

                #endregion

                DateTime end = DateTime.Now;
                // Per-page diagnostic timings written to the console.
                Console.WriteLine(
                    "Page {0,3:D3}, Overall = {1,8:###0.000}ms, Draw = {2,8:###0.000}ms, Traces = {3,8:###0.000}ms, Labels = {4,8:###0.000}ms, Header = {5,8:###0.000}ms, Footer = {6,8:###0.000}ms, Commit = {7,8:###0.000}ms",
                    pageNumber, (end - startPageBegin).TotalMilliseconds, (deCreatePages - startPageBegin).TotalMilliseconds,
                    (endCalcPageVisuals - StartCalcPageVisuals).TotalMilliseconds,
                    (endLabel - endCalcPageVisuals).TotalMilliseconds, (endHeader - endLabel).TotalMilliseconds,
                    (deCreatePages - endHeader).TotalMilliseconds, (end - deCreatePages).TotalMilliseconds);
            }
            catch (Exception e)
            {
                // Drawing errors are only logged; documentPage stays null unless it was already
                // built before the exception.
                log.Error("Error Drawing Page. Message = " + e);
            }

            log.Trace(m => m("End"));

            // Null is returned when the page could not be built.
            return documentPage ?? null;
        }

        #endregion
    }
}
