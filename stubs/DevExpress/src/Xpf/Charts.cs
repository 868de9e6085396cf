// Stand-in for DevExpress.Xpf.Charts (not served): chart, diagram, axes and series as plain WPF elements holding their data; they draw nothing of their own.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// In this stub the charts only hold the values set on them: nothing draws series, axes, labels
    /// or crosshair, and none of the events in this file is ever raised, unlike DevExpress, where
    /// the chart raises CustomDrawCrosshair while drawing its crosshair and the diagram raises Zoom
    /// and Scroll when the x axis is navigated.
    /// </summary>
    public delegate void CustomDrawCrosshairEventHandler(object sender, CustomDrawCrosshairEventArgs e);
    public delegate void XYDiagram2DZoomEventHandler(object sender, XYDiagram2DZoomEventArgs e);
    public delegate void XYDiagram2DScrollEventHandler(object sender, XYDiagram2DScrollEventArgs e);

    [ContentProperty("Diagram")]
    public class ChartControl : Control
    {
        public static readonly DependencyProperty DiagramProperty = DependencyProperty.Register(
            "Diagram", typeof(Diagram), typeof(ChartControl), new PropertyMetadata(null));

        public Diagram Diagram
        {
            get { return (Diagram)GetValue(DiagramProperty); }
            set { SetValue(DiagramProperty, value); }
        }

        public event CustomDrawCrosshairEventHandler CustomDrawCrosshair;
    }

    public abstract class Diagram : FrameworkElement
    {
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();
    }

    /// <summary>An x/y diagram; its zoom ratio on the x axis is kept.</summary>
    public class XYDiagram2D : Diagram
    {
        public AxisX2D AxisX { get; set; } = new AxisX2D();
        public AxisY2D AxisY { get; set; } = new AxisY2D();
        public bool EnableAxisXNavigation { get; set; }
        public double AxisXZoomRatio { get; private set; } = 1;

        public event XYDiagram2DZoomEventHandler Zoom;
        public event XYDiagram2DScrollEventHandler Scroll;

        public void SetAxisXZoomRatio(double ratio)
        {
            AxisXZoomRatio = ratio;
        }
    }

    public class Range
    {
        public double Min { get; set; }
        public double Max { get; set; }
    }

    public class XYDiagram2DZoomEventArgs : EventArgs
    {
        public Range NewXRange { get; set; }
    }

    public class XYDiagram2DScrollEventArgs : EventArgs
    {
        public Range NewXRange { get; set; }
    }

    /// <summary>The shown range of an axis: automatic, or the given minimum and maximum.</summary>
    public class VisualRange
    {
        public bool Auto { get; private set; } = true;
        public object MinValue { get; private set; }
        public object MaxValue { get; private set; }

        public void SetAuto()
        {
            Auto = true;
            MinValue = MaxValue = null;
        }

        public void SetMinMaxValues(object minValue, object maxValue)
        {
            Auto = false;
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }

    public abstract class Axis2D : FrameworkElement
    {
        public ObservableCollection<CustomAxisLabel> CustomLabels { get; } = new ObservableCollection<CustomAxisLabel>();
        public ObservableCollection<ConstantLine> ConstantLinesInFront { get; } = new ObservableCollection<ConstantLine>();
        /// <summary>
        /// Nothing in this stub fills this range from the data, so it stays automatic with no
        /// limits until SetMinMaxValues is called, whereas in DevExpress it reports the range the
        /// chart actually shows.
        /// </summary>
        public VisualRange ActualVisualRange { get; } = new VisualRange();
    }

    public class AxisX2D : Axis2D
    {
    }

    public class AxisY2D : Axis2D
    {
    }

    public class CustomAxisLabel : FrameworkElement
    {
        public CustomAxisLabel()
        {
        }

        public CustomAxisLabel(object value, object content)
        {
            Value = value;
            Content = content;
        }

        public object Value { get; set; }
        public object Content { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ConstantLine : FrameworkElement
    {
        public object Value { get; set; }
        public bool Visible { get; set; } = true;
        public Brush Brush { get; set; }
    }

    public class LineStyle
    {
        public double Thickness { get; set; } = 1;
        public PenLineJoin LineJoin { get; set; }
    }

    public enum ResolveOverlappingMode { None, Default, HideOverlapped }

    public class SeriesLabel : FrameworkElement
    {
        public ResolveOverlappingMode ResolveOverlappingMode { get; set; }
        public string TextPattern { get; set; }
    }

    public abstract class Series : FrameworkElement
    {
        public object DataSource { get; set; }
        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
        public bool? CrosshairEnabled { get; set; }
        public bool LabelsVisibility { get; set; }
        public SeriesLabel Label { get; set; }
    }

    public class LineSeries2D : Series
    {
        public LineStyle LineStyle { get; set; }
        public bool? MarkerVisible { get; set; }
    }

    public class PointSeries2D : Series
    {
        public string ColorDataMember { get; set; }
        public int MarkerSize { get; set; }
    }

    /// <summary>A point: its argument (as text and, when numeric, as a number) and its value.</summary>
    public class SeriesPoint
    {
        public SeriesPoint(object argument, double value)
        {
            Argument = Convert.ToString(argument, CultureInfo.InvariantCulture);
            double number;
            NumericalArgument = double.TryParse(Argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : double.NaN;
            Value = value;
        }

        public string Argument { get; private set; }
        public double NumericalArgument { get; private set; }
        public double Value { get; private set; }
    }

    public class CrosshairLabelElementBase
    {
        public string Text { get; set; }
        public FontFamily FontFamily { get; set; }
    }

    public class CrosshairTemplatedLabelElement : CrosshairLabelElementBase
    {
        public DataTemplate CrosshairLabelTemplate { get; set; }
    }

    public class CrosshairElement
    {
        public SeriesPoint SeriesPoint { get; set; }
        public CrosshairLabelElementBase LabelElement { get; set; }
    }

    public class CrosshairElementGroup
    {
        public CrosshairLabelElementBase HeaderElement { get; set; }
        public List<CrosshairElement> CrosshairElements { get; } = new List<CrosshairElement>();
    }

    public class CustomDrawCrosshairEventArgs : EventArgs
    {
        public List<CrosshairElementGroup> CrosshairElementGroups { get; } = new List<CrosshairElementGroup>();
    }
}
