/*
 * A WPF user control that describes one electrode on a flat map. Its label, unit, amplitude and
 * angular position are held as dependency properties, so the control's markup and outside code can
 * bind to them. The constructor sets every one of them except amplitude from its arguments.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Map.InternalControls
{
    /// <summary>
    /// Logica di interazione per Electrode2D.xaml
    /// </summary>
    public partial class Electrode2D : UserControl
    {
        /// <summary>
        /// The default is an empty string, so an unset label reads as "" rather than null.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(Electrode2D), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The constructor never sets this, so it stays 0.0 until a caller or a binding assigns it.
        /// </summary>
        public static readonly DependencyProperty AmplitudeProperty = DependencyProperty.Register("Amplitude", typeof(double), typeof(Electrode2D), new PropertyMetadata(0.0));

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(Electrode2D), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty LatitudeProperty = DependencyProperty.Register("Latitude", typeof(double), typeof(Electrode2D), new PropertyMetadata(0.0));

        public static readonly DependencyProperty LongitudeProperty = DependencyProperty.Register("Longitude", typeof(double), typeof(Electrode2D), new PropertyMetadata(0.0));

        /// <summary>
        /// Reads and writes go through GetValue and SetValue, so bindings, styles and the
        /// registered default all apply to this wrapper.
        /// </summary>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public double Amplitude
        {
            get { return (double)GetValue(AmplitudeProperty); }
            set { SetValue(AmplitudeProperty, value); }
        }

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public double Latitude
        {
            get { return (double)GetValue(LatitudeProperty); }
            set { SetValue(LatitudeProperty, value); }
        }

        public double Longitude
        {
            get { return (double)GetValue(LongitudeProperty); }
            set { SetValue(LongitudeProperty, value); }
        }

        /// <summary>
        /// InitializeComponent loads the control's markup before the four values are stored;
        /// amplitude keeps its default.
        /// </summary>
        public Electrode2D(string label, double latitude, double longitude, string unit)
        {
            InitializeComponent();
            Label = label;
            Latitude = latitude;
            Longitude = longitude;
            Unit = unit;
        }
    }
}
