/*
 * Draws one flat scalp map. The first values of the stored data, one per electrode, are
 * interpolated onto a MatrixSize by MatrixSize grid, which MapGenerator turns into an image that
 * is clipped to the head circle. An electrode canvas sits on top, and a legend and min/max text
 * boxes sit below. The data setters only store their inputs and call Redraw, which does nothing
 * until both electrodes and enough data are present. The colour range comes from the manual scale,
 * from the caller's amplitude bounds or from the grid itself, depending on AutoFit and
 * IsEnabledLocalFit. Typing a scale value commits it through the MaxScaleValue/MinScaleValue
 * setters, which raise their events and redraw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Map.InternalControls
{
    /// <summary>
    /// Flat scalp map: the values at the electrodes interpolated over a MatrixSize grid (Interpolation), coloured by
    /// MapGenerator and clipped to the head circle, with the electrodes on top and the scale bounds below.
    /// </summary>
    public class Map2D : UserControl, IMapControl
    {
        private readonly MapHelper mapHelper = new MapHelper();
        private readonly Interpolation interpolation = new Interpolation();
        private readonly MapGenerator mapGenerator = new MapGenerator();
        private readonly Image image = new Image { Width = Globals.MapDiameter, Height = Globals.MapDiameter, Stretch = Stretch.Fill };
        private readonly Canvas electrodesCanvas = new Canvas { Width = Globals.MapDiameter, Height = Globals.MapDiameter };
        private readonly TextBlock legend = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
        private readonly TextBox minBox = new TextBox { MinWidth = 40 };
        private readonly TextBox maxBox = new TextBox { MinWidth = 40 };
        private List<Electrode> electrodes;
        /// <summary>
        /// Last array passed to SetAmplitudeMapData or SetFrequencyMapData, kept so that Redraw can
        /// repaint when the scale or AutoFit changes; null means there is nothing to draw.
        /// </summary>
        private float[] lastData;
        /// <summary>
        /// Bounds passed with amplitude data; they are used only when AutoFit is on and
        /// IsEnabledLocalFit is off.
        /// </summary>
        private float lastMax, lastMin;
        private bool lastIsAmplitude;
        private decimal maxScaleValue, minScaleValue;
        private bool autoFit, showElectrodes = true;
        private string unit, legendInformation;

        public Map2D()
        {
            // The clip is a circle of radius MapRadius centred in the MapDiameter square, so the
            // corners of the square grid image outside the head are hidden.
            image.Clip = new EllipseGeometry(new Point(Globals.MapRadius, Globals.MapRadius), Globals.MapRadius, Globals.MapRadius);
            image.Source = mapHelper.CreateEmptyMapImage().ImageSource;
            var head = new Grid { Width = Globals.MapDiameter, Height = Globals.MapDiameter };
            head.Children.Add(image);
            head.Children.Add(new System.Windows.Shapes.Ellipse { Stroke = Brushes.Black, StrokeThickness = 1 });
            head.Children.Add(electrodesCanvas);

            // Pressing Enter and losing focus both commit the typed value; text that does not
            // parse is ignored and stays in the box.
            minBox.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitScale(minBox, false); };
            minBox.LostFocus += (s, e) => CommitScale(minBox, false);
            maxBox.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitScale(maxBox, true); };
            maxBox.LostFocus += (s, e) => CommitScale(maxBox, true);
            var scale = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            scale.Children.Add(minBox);
            scale.Children.Add(new TextBlock { Text = " .. ", VerticalAlignment = VerticalAlignment.Center });
            scale.Children.Add(maxBox);

            var panel = new StackPanel { Margin = new Thickness(4) };
            panel.Children.Add(new Viewbox { Child = head, Width = Globals.MapDiameter, Height = Globals.MapDiameter });
            panel.Children.Add(legend);
            panel.Children.Add(scale);
            Content = panel;
            // Defaults set once the parts exist; because AutoFit starts off, UpdateScaleBoxes then
            // fills the boxes with the initial zero scale values.
            MatrixSize = 64;
            InterpolationOrderM = 4;
            UpdateScaleBoxes();
        }

        public event RoutedEventHandler MaxScaleValueChanged;

        public event RoutedEventHandler MinScaleValueChanged;

        public List<Electrode> Electrodes
        {
            get { return electrodes; }
            set
            {
                electrodes = value;
                // Old data belongs to the previous electrode set, so it is dropped and only the
                // markers are redrawn; the map stays as it was until new data arrives.
                lastData = null;
                DrawElectrodes();
            }
        }

        public bool IsEnabledLocalFit { get; set; }

        public bool AutoFit
        {
            get { return autoFit; }
            // Switching AutoFit enables or disables the scale boxes and repaints using the other
            // source for the range.
            set { autoFit = value; UpdateScaleBoxes(); Redraw(); }
        }

        public decimal MaxScaleValue
        {
            get { return maxScaleValue; }
            set
            {
                // Equal values return early, so MaxScaleValueChanged and the redraw happen only on
                // a real change.
                if (maxScaleValue == value)
                    return;
                maxScaleValue = value;
                UpdateScaleBoxes();
                MaxScaleValueChanged?.Invoke(this, new RoutedEventArgs());
                Redraw();
            }
        }

        public decimal MinScaleValue
        {
            get { return minScaleValue; }
            set
            {
                if (minScaleValue == value)
                    return;
                minScaleValue = value;
                UpdateScaleBoxes();
                MinScaleValueChanged?.Invoke(this, new RoutedEventArgs());
                Redraw();
            }
        }

        public bool ShowElectrodes
        {
            get { return showElectrodes; }
            // Only hides the canvas; the markers are kept and reappear unchanged.
            set { showElectrodes = value; electrodesCanvas.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public MapInterpolationType InterpolationType { get; set; }

        public int InterpolationOrderM { get; set; }

        public int MatrixSize { get; set; }

        public string Unit
        {
            get { return unit; }
            set { unit = value; UpdateLegend(); }
        }

        public string LegendInformation
        {
            get { return legendInformation; }
            set { legendInformation = value; UpdateLegend(); }
        }

        /// <summary>
        /// Amplitude data comes with bounds chosen by the caller, stored so that several maps can
        /// share one range while AutoFit is on.
        /// </summary>
        public void SetAmplitudeMapData(float[] rawData, float maxValue, float minValue)
        {
            lastData = rawData;
            lastMax = maxValue;
            lastMin = minValue;
            lastIsAmplitude = true;
            Redraw();
        }

        /// <summary>
        /// Frequency data carries no bounds, so with AutoFit on each map scales to its own grid.
        /// </summary>
        public void SetFrequencyMapData(float[] rawData)
        {
            lastData = rawData;
            lastIsAmplitude = false;
            Redraw();
        }

        private void Redraw()
        {
            // Nothing is drawn without data, electrodes or a positive MatrixSize, or when there
            // are fewer values than electrodes; extra values are cut off to the electrode count
            // below.
            if (lastData == null || electrodes == null || electrodes.Count == 0 || lastData.Length < electrodes.Count || MatrixSize <= 0)
                return;

            float max, min;
            // The manual scale wins whenever AutoFit is off. With AutoFit on, amplitude data
            // without local fit uses the stored bounds (e.g. SetAmplitudeMapData(d, 50, -30) gives
            // -30..50), and every other case falls to the zero pair.
            if (!AutoFit)
            {
                max = (float)MaxScaleValue;
                min = (float)MinScaleValue;
            }
            else if (lastIsAmplitude && !IsEnabledLocalFit)
            {
                max = lastMax;
                min = lastMin;
            }
            else
            {
                // Both zero: MapGenerator takes the range of the map itself.
                max = min = 0;
            }

            var values = lastData.Take(electrodes.Count).ToArray();
            float[] grid;
            // Knn and PlanarSpline work on 2D electrode positions; any other type uses the
            // spherical spline over 3D positions.
            switch (InterpolationType)
            {
                case MapInterpolationType.Knn:
                    grid = interpolation.NearestNeighboors(MatrixSize, mapHelper.CalculateElectrodesCoordinates2D(electrodes), values, InterpolationOrderM, 4);
                    break;
                case MapInterpolationType.PlanarSpline:
                    grid = interpolation.PlanarSpline(MatrixSize, mapHelper.CalculateElectrodesCoordinates2D(electrodes), values, InterpolationOrderM);
                    break;
                default:
                    grid = interpolation.SphericalSpline(MatrixSize, mapHelper.CalculateElectrodesCoordinates3D(electrodes), values, InterpolationOrderM);
                    break;
            }
            image.Source = mapGenerator.CreateMap(grid, MatrixSize, MatrixSize, max, min);
            // In AutoFit mode the disabled boxes show the range in use: the grid's own max and min
            // when both bounds are zero, otherwise the bounds. For example, a grid spanning
            // -12.5..8.25 shows "8.25" and "-12.5".
            if (AutoFit)
            {
                maxBox.Text = (max == 0 && min == 0 ? grid.Max() : max).ToString("0.##", CultureInfo.CurrentCulture);
                minBox.Text = (max == 0 && min == 0 ? grid.Min() : min).ToString("0.##", CultureInfo.CurrentCulture);
            }
        }

        private void DrawElectrodes()
        {
            electrodesCanvas.Children.Clear();
            if (electrodes == null)
                return;
            var coordinates = mapHelper.CalculateElectrodesCoordinates2D(electrodes);
            for (int i = 0; i < electrodes.Count; i++)
            {
                // Each marker is placed at the 2D coordinates with the same index and takes Unit
                // as it is at this moment; setting Unit later updates only the legend.
                var electrode = new Electrode2D(electrodes[i].NotInvertingInputLabel, electrodes[i].MapLatitude, electrodes[i].MapLongitude, Unit);
                Canvas.SetLeft(electrode, coordinates.Item1[i]);
                Canvas.SetTop(electrode, coordinates.Item2[i]);
                electrodesCanvas.Children.Add(electrode);
            }
        }

        private void UpdateLegend()
        {
            // The legend is the information text, followed by the unit in brackets when one is
            // set, e.g. "12:00:01.250 [µV]".
            legend.Text = string.IsNullOrEmpty(Unit) ? LegendInformation : LegendInformation + " [" + Unit + "]";
        }

        private void UpdateScaleBoxes()
        {
            // The boxes are editable only when AutoFit is off; in AutoFit mode Redraw writes the
            // range into them instead.
            minBox.IsEnabled = maxBox.IsEnabled = !AutoFit;
            if (!AutoFit)
            {
                maxBox.Text = MaxScaleValue.ToString(CultureInfo.CurrentCulture);
                minBox.Text = MinScaleValue.ToString(CultureInfo.CurrentCulture);
            }
        }

        private void CommitScale(TextBox box, bool isMax)
        {
            // Ignored in AutoFit mode and when the text does not parse in the current culture; a
            // parsed value goes through the property setter, which skips values equal to the
            // current one.
            if (AutoFit || !decimal.TryParse(box.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal value))
                return;
            if (isMax)
                MaxScaleValue = value;
            else
                MinScaleValue = value;
        }
    }
}
