/*
 * Draws an electrode map over a brain image. The Electrodes list becomes round buttons on one
 * canvas, grouped by shared map position. The MontageLines list becomes arrow buttons on a second
 * canvas drawn above it. Dependency properties drive everything: setting input data rebuilds the
 * buttons, while the highlight and selection lists only flip flags on buttons that already exist,
 * matching them by electrode ID or line index. Positions are recomputed whenever the electrode
 * canvas resizes, electrodes first, because each arrow is placed from the canvas coordinates of
 * its two electrode buttons.
 */
using Zendeza.Controls.MontageManagement.Helpers;
using Zendeza.Controls.MontageManagement.InternalControls;
using Zendeza.Controls.MontageManagement.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Graphics.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zendeza.Controls.MontageManagement.View
{
    /// <summary>
    /// Logica di interazione per montageview.xaml
    /// </summary>
    public partial class MontageView : UserControl
    {
        #region Properties

        /// <summary>
        /// Holds the command run when an electrode button is clicked; while it is null, clicks do
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty CommandSelectElectrodeProperty = DependencyProperty.Register("CommandSelectElectrode",
            typeof(ICommand), typeof(MontageView), new PropertyMetadata(null));

        [Category("Custom")]
        public ICommand CommandSelectElectrode
        {
            get { return (ICommand)GetValue(CommandSelectElectrodeProperty); }
            set { SetValue(CommandSelectElectrodeProperty, value); }
        }


        /// <summary>
        /// Each new list clears all electrode highlights and then lights the buttons matching its
        /// IDs; null or empty only clears. The callback runs only when a different value is set, so
        /// changing the same list instance in place does not refresh the map.
        /// </summary>
        public static readonly DependencyProperty CurrentHilitedElectrodesProperty = DependencyProperty.Register("CurrentHilitedElectrodes",
            typeof(List<long>), typeof(MontageView), new PropertyMetadata(null, (d, e) => { (d as MontageView).HiliteElectrodes(e.NewValue as List<long>); }));

        [Category("Custom Highliting Electrodes and Derivations")]
        public List<long> CurrentHilitedElectrodes
        {
            get { return (List<long>)GetValue(CurrentHilitedElectrodesProperty); }
            set { SetValue(CurrentHilitedElectrodesProperty, value); }
        }

        private void HiliteElectrodes(List<long> idList)
        {
            // Resetting first makes a button lit by the previous list go dark when its ID is
            // absent from the new one.
            foreach (ElectrodeButton el in canvasElectrodes.Children)
                el.IsHilited = false;

            if (idList != null && idList.Count > 0)
            {
                List<ElectrodeButton> electrodeButtons = canvasElectrodes.Children.OfType<ElectrodeButton>().ToList();

                foreach (long id in idList)
                {
                    // A button may stand for several electrodes sharing one position, so the
                    // search looks inside its IDs list. An ID with no button is skipped, and a
                    // duplicate ID just sets the same flag twice.
                    ElectrodeButton electrodeButton = electrodeButtons.Find(e => e.IDs.Contains(id));
                    if (electrodeButton != null)
                        electrodeButton.IsHilited = true;
                }
            }
        }


        /// <summary>
        /// Values are indexes into MontageLines and are matched against each arrow's LineIndex.
        /// </summary>
        public static readonly DependencyProperty CurrentHilitedLinesProperty = DependencyProperty.Register("CurrentHilitedLines", typeof(List<int>),
            typeof(MontageView), new PropertyMetadata(null, (d, e) => { (d as MontageView).HiliteDerivations(e.NewValue as List<int>); }));

        [Category("Custom Highliting Electrodes and Derivations")]
        public List<int> CurrentHilitedLines
        {
            get { return (List<int>)GetValue(CurrentHilitedLinesProperty); }
            set { SetValue(CurrentHilitedLinesProperty, value); }
        }

        private void HiliteDerivations(List<int> indexList)
        {
            if (indexList == null || indexList.Count == 0 || MontageLines == null)
            {
                foreach (ArrowButton arrow in canvasDerivations.Children)
                    arrow.IsHilited = false;

                foreach (ElectrodeButton el in canvasElectrodes.Children)
                    el.IsHilited = false;
            }
            else
            {
                foreach (ArrowButton arrow in canvasDerivations.Children)
                    arrow.IsHilited = indexList.Contains(arrow.LineIndex);

                List<long> electrodeIDs = new List<long>();
                foreach (int index in indexList)
                {
                    // Negative indexes and those at or past the end of MontageLines are skipped,
                    // so no selection (-1) or a list left over after the lines shrink does not throw here.
                    if (index >= 0 && index < MontageLines.Count)
                    {
                        // An ID of zero means that side of the line has no electrode, so nothing
                        // is collected for it.
                        if (MontageLines[index].InvNotInvElectrodeIDs.Item1 != 0)
                            electrodeIDs.Add(MontageLines[index].InvNotInvElectrodeIDs.Item1);

                        if (MontageLines[index].InvNotInvElectrodeIDs.Item2 != 0)
                            electrodeIDs.Add(MontageLines[index].InvNotInvElectrodeIDs.Item2);
                    }
                }

                // This assigns rather than adds: an electrode used by none of the listed lines is
                // turned off.
                foreach (ElectrodeButton electrode in canvasElectrodes.Children)
                    electrode.IsHilited = electrodeIDs.Any(x => electrode.IDs.Contains(x));
            }
        }


        /// <summary>
        /// The default is yellow at alpha 0xCC, about 80% opaque. It is copied onto each button
        /// when that button is created, so a later change reaches only buttons built afterwards.
        /// </summary>
        public static readonly DependencyProperty HiliteBrushProperty = DependencyProperty.Register("HiliteBrush", typeof(Brush),
            typeof(MontageView), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(0xCC, 0xFF, 0xFF, 0x00))));

        [Category("Custom Highliting Electrodes and Derivations")]
        public Brush HiliteBrush
        {
            get { return (Brush)GetValue(HiliteBrushProperty); }
            set { SetValue(HiliteBrushProperty, value); }
        }


        /// <summary>
        /// Follows the same pattern as highlighting but drives IsSelected, a flag separate from
        /// IsHilited.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectedElectrodesProperty = DependencyProperty.Register("CurrentSelectedElectrodes",
            typeof(List<long>), typeof(MontageView), new PropertyMetadata(null, (d, e) => { (d as MontageView).SelectElectrodes(e.NewValue as List<long>); }));

        [Category("Custom Selection Electrodes and Derivations")]
        public List<long> CurrentSelectedElectrodes
        {
            get { return (List<long>)GetValue(CurrentSelectedElectrodesProperty); }
            set { SetValue(CurrentSelectedElectrodesProperty, value); }
        }

        private void SelectElectrodes(List<long> idList)
        {
            foreach (ElectrodeButton el in canvasElectrodes.Children)
                el.IsSelected = false;

            if (idList != null && idList.Count > 0)
            {
                List<ElectrodeButton> electrodeButtons = canvasElectrodes.Children.OfType<ElectrodeButton>().ToList();

                foreach (long id in idList)
                {
                    ElectrodeButton electrodeButton = electrodeButtons.Find(e => e.IDs.Contains(id));
                    if (electrodeButton != null)
                        electrodeButton.IsSelected = true;
                }
            }
        }


        public static readonly DependencyProperty CurrentSelectedLinesProperty = DependencyProperty.Register("CurrentSelectedLines",
            typeof(List<int>), typeof(MontageView), new PropertyMetadata(null, (d, e) => { (d as MontageView).SelectDerivations(e.NewValue as List<int>); }));

        [Category("Custom Selection Electrodes and Derivations")]
        public List<int> CurrentSelectedLines
        {
            get { return (List<int>)GetValue(CurrentSelectedLinesProperty); }
            set { SetValue(CurrentSelectedLinesProperty, value); }
        }

        /// <summary>
        /// Mirrors HiliteDerivations for selection, except that indexes below zero are skipped as
        /// well.
        /// </summary>
        private void SelectDerivations(List<int> indexList)
        {
            if (indexList == null || indexList.Count == 0 || MontageLines == null)
            {
                foreach (ArrowButton arrow in canvasDerivations.Children)
                    arrow.IsSelected = false;

                foreach (ElectrodeButton el in canvasElectrodes.Children)
                    el.IsSelected = false;
            }
            else
            {
                foreach (ArrowButton arrow in canvasDerivations.Children)
                    arrow.IsSelected = indexList.Contains(arrow.LineIndex);

                List<long> electrodeIDs = new List<long>();
                foreach (int index in indexList)
                {
                    // Out-of-range indexes on either side are ignored instead of throwing.
                    if (index < 0 || index >= MontageLines.Count)
                        continue;

                    if (MontageLines[index].InvNotInvElectrodeIDs.Item1 != 0)
                        electrodeIDs.Add(MontageLines[index].InvNotInvElectrodeIDs.Item1);

                    if (MontageLines[index].InvNotInvElectrodeIDs.Item2 != 0)
                        electrodeIDs.Add(MontageLines[index].InvNotInvElectrodeIDs.Item2);
                }

                foreach (ElectrodeButton electrode in canvasElectrodes.Children)
                    electrode.IsSelected = electrodeIDs.Any(x => electrode.IDs.Contains(x));
            }
        }


        /// <summary>
        /// The default is red at the same 0xCC alpha as the highlight brush.
        /// </summary>
        public static readonly DependencyProperty SelectionBrushProperty = DependencyProperty.Register("SelectionBrush", typeof(Brush),
            typeof(MontageView), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(0xCC, 0xFF, 0x00, 0x00))));

        [Category("Custom Selection Electrodes and Derivations")]
        public Brush SelectionBrush
        {
            get { return (Brush)GetValue(SelectionBrushProperty); }
            set { SetValue(SelectionBrushProperty, value); }
        }


        /// <summary>
        /// The property binds two-way by default, so a binding receives values written back. Any
        /// change rebuilds both canvases.
        /// </summary>
        public static readonly DependencyProperty ShowLabelsProperty = DependencyProperty.Register("ShowLabels", typeof(bool), typeof(MontageView),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => { (d as MontageView).OnChangedShowLabelsProperty(); }));

        [Category("Custom Electrodes Properties")]
        public bool ShowLabels
        {
            get { return (bool)GetValue(ShowLabelsProperty); }
            set { SetValue(ShowLabelsProperty, value); }
        }


        /// <summary>
        /// Coerced so it never drops below ElectrodeSizeSmall: with Small at 10, setting Large to 8
        /// yields 10. It is the button diameter while labels are shown.
        /// </summary>
        public static readonly DependencyProperty ElectrodeSizeLargeProperty = DependencyProperty.Register("ElectrodeSizeLarge", typeof(double), typeof(MontageView),
            new PropertyMetadata(35.0, null, (d, baseValue) => { return ((double)baseValue < (d as MontageView).ElectrodeSizeSmall) ? (d as MontageView).ElectrodeSizeSmall : baseValue; }));

        [Category("Custom Electrodes Properties")]
        public double ElectrodeSizeLarge
        {
            get { return (double)GetValue(ElectrodeSizeLargeProperty); }
            set { SetValue(ElectrodeSizeLargeProperty, value); }
        }


        /// <summary>
        /// Coerced into the range from 10 up to ElectrodeSizeLarge: 4 becomes 10, 50 with Large at
        /// 35 becomes 35, and 20 stays 20. It is the button diameter while labels are hidden.
        /// </summary>
        public static readonly DependencyProperty ElectrodeSizeSmallProperty = DependencyProperty.Register("ElectrodeSizeSmall", typeof(double), typeof(MontageView),
            new PropertyMetadata(10.0, null, (d, baseValue) => { double curValue = (double)baseValue; if (curValue < 10) return 10.0; return (curValue > (d as MontageView).ElectrodeSizeLarge) ? (d as MontageView).ElectrodeSizeLarge : baseValue; }));

        [Category("Custom Electrodes Properties")]
        public double ElectrodeSizeSmall
        {
            get { return (double)GetValue(ElectrodeSizeSmallProperty); }
            set { SetValue(ElectrodeSizeSmallProperty, value); }
        }


        /// <summary>
        /// A new list replaces all electrode buttons; only active EEG entries that are neither A1
        /// nor A2 appear.
        /// </summary>
        public static readonly DependencyProperty ElectrodesProperty = DependencyProperty.Register("Electrodes", typeof(List<Electrode>), typeof(MontageView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => { (d as MontageView).InitializeElectrodes(e.NewValue as List<Electrode>); }));

        [Category("Custom Input Data")]
        public List<Electrode> Electrodes
        {
            get { return (List<Electrode>)GetValue(ElectrodesProperty); }
            set { SetValue(ElectrodesProperty, value); }
        }


        /// <summary>
        /// A new list replaces every arrow. Arrows resolve their electrode IDs through Electrodes,
        /// which is read at build time.
        /// </summary>
        public static readonly DependencyProperty MontageLinesProperty = DependencyProperty.Register("MontageLines", typeof(List<MontageLine>), typeof(MontageView),
            new PropertyMetadata(null, (d, e) => { (d as MontageView).InitializeDerivations(e.NewValue as List<MontageLine>); }));

        [Category("Custom Input Data")]
        public List<MontageLine> MontageLines
        {
            get { return (List<MontageLine>)GetValue(MontageLinesProperty); }
            set { SetValue(MontageLinesProperty, value); }
        }


        public static readonly DependencyProperty BrainImageProperty = DependencyProperty.Register("BrainImage", typeof(BrainImage), typeof(MontageView),
            new PropertyMetadata(null, (d, e) => { (d as MontageView).SetBrainImage(e.NewValue as BrainImage); }));

        [Category("Custom Input Data")]
        public BrainImage BrainImage
        {
            get { return (BrainImage)GetValue(BrainImageProperty); }
            set { SetValue(BrainImageProperty, value); }
        }

        /// <summary>
        /// Decodes ImageData with System.Drawing, re-encodes it as JPEG into memory and hands that
        /// stream to a WPF BitmapImage. A null image leaves the previous picture and background
        /// unchanged.
        /// </summary>
        private void SetBrainImage(BrainImage brainImage)
        {
            if (brainImage != null)
            {
                System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(brainImage.ImageData));
                MemoryStream ms = new MemoryStream();
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // After Save the stream sits at its end; rewinding lets the BitmapImage read it
                // from the start during EndInit.
                ms.Seek(0, SeekOrigin.Begin);
                bitmap.StreamSource = ms;
                bitmap.EndInit();

                this.image1.Source = bitmap;
                this.image1.Opacity = 1d;


                // Only the top-left pixel is copied. The buffer is sized to one full row's stride,
                // which is enough for a 1x1 rectangle. Example: 400 px wide at 32 bits per pixel
                // gives stride (12800 + 7) / 8 = 1600 bytes.
                Int32Rect rect = new Int32Rect(0, 0, 1, 1);
                int stride = (bitmap.PixelWidth * bitmap.Format.BitsPerPixel + 7) / 8;
                byte[] pixels = new byte[stride];
                bitmap.CopyPixels(rect, pixels, stride, 0);
                // The pixel's first three bytes become an opaque color, which is painted as the
                // control background through a frozen brush.
                Color color = Color.FromArgb(0xFF, pixels[0], pixels[1], pixels[2]);
                this.Background = (Brush)new SolidColorBrush(color).GetAsFrozen();
            }
        }

        #endregion Properties

        public MontageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Electrodes must be placed before derivations, because PlaceDerivations reads the
        /// electrode buttons' Canvas.Left and Top to anchor and size the arrows.
        /// </summary>
        private void canvasElectrodes_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PlaceElectrodes(e.NewSize);
            PlaceDerivations(e.NewSize);
        }

        /// <summary>
        /// The sender is a button wired in InitializeElectrodes, so its Tag is the InputChannel
        /// built there for the first electrode of its group.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            if (CommandSelectElectrode != null)
                CommandSelectElectrode.Execute((sender as ElectrodeButton).Tag);
        }

        /// <summary>
        /// Clears and rebuilds the electrode buttons. Electrodes with identical latitude and
        /// longitude become one button that records all their IDs, while the label, Tag and click
        /// channel come from the first of the group. Buttons get their size here but no position.
        /// </summary>
        private void InitializeElectrodes(List<Electrode> monopolarActiveElectrodes)
        {
            canvasElectrodes.Children.Clear();
            textMessage.Visibility = Visibility.Collapsed;

            if (monopolarActiveElectrodes != null && monopolarActiveElectrodes.Count > 0)
            {
                // Keeps only active EEG electrodes that are not A1 or A2; if none remain, the
                // canvas stays empty.
                monopolarActiveElectrodes = monopolarActiveElectrodes.FindAll(e => e.Type == ElectrodeType.Monopolar && e.Active && !e.IsA1 && !e.IsA2);

                if (monopolarActiveElectrodes.Count > 0)
                {
                    // A position of zero on both coordinates counts as unmapped. The message
                    // appears only when every remaining electrode is unmapped.
                    List<Electrode> notmappedElectrodes = monopolarActiveElectrodes.FindAll(e => e.MapLatitude == 0 && e.MapLongitude == 0);
                    textMessage.Visibility = notmappedElectrodes.Count == monopolarActiveElectrodes.Count ? Visibility.Visible : Visibility.Collapsed;

                    // The grouping key is the exact coordinate pair: two electrodes both at (45,
                    // 90) share one button, while (45, 90) and (45, 90.1) give two.
                    foreach (var electrodeGroup in monopolarActiveElectrodes.GroupBy(e => new Tuple<double, double>(e.MapLatitude, e.MapLongitude)).ToList())
                    {
                        List<Electrode> groupedElectrodes = electrodeGroup.ToList();
                        Electrode electrode = groupedElectrodes.First();

                        // The tooltip lists every grouped label, then the coordinates with at most
                        // one decimal; latitude 12.34 and longitude 30 show as "12.3°; 30°".
                        // Content and size follow ShowLabels.
                        ElectrodeButton button = new ElectrodeButton()
                        {
                            IDs = groupedElectrodes.Select(e => e.ID).ToList(),
                            MapPosition = new Polar(electrode.MapLatitude, electrode.MapLongitude),
                            Content = ShowLabels ? electrode.NotInvertingInputLabel : String.Empty,
                            ToolTip = String.Format("{0}\n{1:0.#}°; {2:0.#}°", String.Join(", ", groupedElectrodes.Select(e => e.NotInvertingInputLabel)), electrode.MapLatitude, electrode.MapLongitude),
                            HiliteBrush = this.HiliteBrush,
                            Width = ShowLabels ? ElectrodeSizeLarge : ElectrodeSizeSmall,
                            Height = ShowLabels ? ElectrodeSizeLarge : ElectrodeSizeSmall,
                            Tag = new InputChannel()
                            {
                                ID = electrode.ID,
                                Active = electrode.Active,
                                Type = electrode.Type,
                                IsInverting = false,
                                Label = electrode.NotInvertingInputLabel,
                            },
                        };

                        // Each new button gets the click handler; the old buttons were dropped by
                        // Clear above.
                        button.Click += button_Click;
                        canvasElectrodes.Children.Add(button);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one ArrowButton for each EEG montage line that is present, has two nonzero
        /// electrode IDs, avoids the A1 and A2 reference electrodes and joins two electrodes of Electrodes at
        /// different map positions.
        /// </summary>
        private void InitializeDerivations(List<MontageLine> montageLines)
        {
            canvasDerivations.Children.Clear();

            if (montageLines != null && montageLines.Count > 0)
            {
                // -1 is kept for a reference that Electrodes does not contain.
                long idA1 = -1, idA2 = -1;
                if (Electrodes != null)
                {
                    Electrode electrodeA1 = Electrodes.FirstOrDefault(e => e.IsA1);
                    if (electrodeA1 != null)
                        idA1 = electrodeA1.ID;

                    Electrode electrodeA2 = Electrodes.FirstOrDefault(e => e.IsA2);
                    if (electrodeA2 != null)
                        idA2 = electrodeA2.ID;
                }

                foreach (MontageLine derivation in montageLines.FindAll(d => !d.IsNotPresent && d.ChannelType == ChannelType.Eeg &&
                    d.InvNotInvElectrodeIDs.Item1 != 0 && d.InvNotInvElectrodeIDs.Item2 != 0 &&
                    d.InvNotInvElectrodeIDs.Item1 != idA1 && d.InvNotInvElectrodeIDs.Item2 != idA1 && d.InvNotInvElectrodeIDs.Item1 != idA2 && d.InvNotInvElectrodeIDs.Item2 != idA2))
                {
                    Electrode electrodeIN = Electrodes?.Find(e => e.ID == derivation.InvNotInvElectrodeIDs.Item1);
                    Electrode electrodeNIN = Electrodes?.Find(e => e.ID == derivation.InvNotInvElectrodeIDs.Item2);

                    // A line whose electrodes are not both in Electrodes gets no arrow, nor do two
                    // electrodes at the same map position, which would give a zero-length arrow.
                    if (electrodeIN != null && electrodeNIN != null && (electrodeIN.MapLatitude != electrodeNIN.MapLatitude || electrodeIN.MapLongitude != electrodeNIN.MapLongitude))
                    {
                        // LineIndex comes from the unfiltered list, so it matches the MontageLines
                        // positions used by the highlight and selection lists. Threshold is half
                        // the current electrode diameter, for example 35 / 2 = 17.5 with labels
                        // shown.
                        ArrowButton button = new ArrowButton()
                        {
                            LineIndex = montageLines.IndexOf(derivation),
                            InvertingId = derivation.InvNotInvElectrodeIDs.Item1,
                            NotInvertingId = derivation.InvNotInvElectrodeIDs.Item2,
                            Foreground = (Brush)new SolidColorBrush(derivation.ArgbColor.ToWpfColor()).GetAsFrozen(),
                            Threshold = ((ShowLabels ? ElectrodeSizeLarge : ElectrodeSizeSmall) / 2),
                            HiliteBrush = HiliteBrush,
                            ToolTip = derivation.LabelDerivation,
                        };
                        canvasDerivations.Children.Add(button);
                    }
                }
                // Positions the new arrows against the current canvas size at once. Before the
                // first layout that size is zero, so placement waits for SizeChanged.
                PlaceDerivations(canvasElectrodes.RenderSize);
            }
        }

        /// <summary>
        /// Maps each electrode's polar map position into the image frame. With a BrainImage set,
        /// the frame is FrameRatio of the canvas, shifted by FrameOffset. Example: width 400,
        /// FrameRatioX 0.8 and FrameOffsetX 0 give originX = 400 * (1 + 0 - 0.8) / 2 = 40 and w =
        /// 320, a centered frame 40 px in from each side.
        /// </summary>
        private void PlaceElectrodes(Size renderSize)
        {
            // A zero size occurs before the first layout; placing buttons then would stack them
            // all at the origin.
            if (renderSize.Width == 0 || renderSize.Height == 0)
                return;

            double w = renderSize.Width;
            double h = renderSize.Height;
            double originX = 0;
            double originY = 0;

            if (BrainImage != null)
            {
                originX = renderSize.Width * (1 + BrainImage.FrameOffsetX - BrainImage.FrameRatioX) / 2;
                originY = renderSize.Height * (1 + BrainImage.FrameOffsetY - BrainImage.FrameRatioY) / 2;

                w *= BrainImage.FrameRatioX;
                h *= BrainImage.FrameRatioY;
            }

            foreach (ElectrodeButton button in canvasElectrodes.Children)
            {
                // Half the frame's width and height go to ToPoint. The returned point is shifted
                // by the frame origin and then back by half the button's size, so the button's
                // center, not its corner, lands on the mapped point.
                Point p = button.MapPosition.ToPoint(w / 2, h / 2);
                Canvas.SetLeft(button, originX + p.X - (button.Width / 2));
                Canvas.SetTop(button, originY + p.Y - (button.Height / 2));
            }
        }

        /// <summary>
        /// Anchors each arrow at the center of its inverting electrode's button, then stretches and
        /// rotates it toward the non-inverting electrode's button. An arrow whose electrodes have
        /// no button keeps its previous position.
        /// </summary>
        private void PlaceDerivations(Size renderSize)
        {
            if (renderSize.Width == 0 || renderSize.Height == 0)
                return;

            List<ElectrodeButton> electrodeButtons = canvasElectrodes.Children.OfType<ElectrodeButton>().ToList();

            foreach (ArrowButton derivation in canvasDerivations.Children)
            {
                ElectrodeButton electrodeCenter = electrodeButtons.Find(e => e.IDs.Contains(derivation.InvertingId));
                if (electrodeCenter != null)
                {
                    ElectrodeButton electrodeExternal = electrodeButtons.Find(e => e.IDs.Contains(derivation.NotInvertingId));
                    if (electrodeExternal != null)
                    {
                        // These are top-left corners. Every button gets the same width and height,
                        // so the distance and angle between corners equal those between centers.
                        Point pCenter = new Point(Canvas.GetLeft(electrodeCenter), Canvas.GetTop(electrodeCenter));
                        Point pExternal = new Point(Canvas.GetLeft(electrodeExternal), Canvas.GetTop(electrodeExternal));

                        Canvas.SetLeft(derivation, pCenter.X + electrodeCenter.Width / 2);
                        Canvas.SetTop(derivation, pCenter.Y + electrodeCenter.Height / 2);

                        // Example: corners at (100, 100) and (130, 140) give an arrow width of 50.
                        derivation.Width = PointExtensions.Distance(pCenter, pExternal);
                        derivation.Angle = PointExtensions.Angle(pCenter, pExternal);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilding replaces every button, which discards their IsSelected and IsHilited flags,
        /// and the new buttons take the new size. Both layers are then placed against the current
        /// size, and the selection from CurrentSelectedLines is applied again.
        /// </summary>
        private void OnChangedShowLabelsProperty()
        {
            InitializeElectrodes(Electrodes);
            InitializeDerivations(MontageLines);

            PlaceElectrodes(canvasElectrodes.RenderSize);
            PlaceDerivations(canvasElectrodes.RenderSize);

            SelectDerivations(CurrentSelectedLines);
        }
    }
}
