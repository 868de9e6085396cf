/*
 * Declares what a scalp map control must expose: the electrodes to place, display switches, colour
 * scale bounds with change events, interpolation settings, labels, and two ways to pass in data.
 */
using Zendeza.Domain.Entities;
using System.Collections.Generic;
using System.Windows;

namespace Zendeza.Controls.Map.InternalControls
{
    /// <summary>
    /// Interface of the map to be display
    /// </summary>
    internal interface IMapControl
    {
        /// <summary>
        /// Getter and setter of the list of electrodes
        /// </summary>
        List<Electrode> Electrodes { get; set; }

        /// <summary>
        /// Getter and setter enabling the local fit
        /// </summary>
        bool IsEnabledLocalFit { get; set; }


        /// <summary>
        /// Getter and setter of the auto fit subject
        /// </summary>
        bool AutoFit { get; set; }

        /// <summary>
        /// Getter and setter of the max value for map (only for amplitude and frequency maps)
        /// </summary>
        decimal MaxScaleValue { get; set; }

        /// <summary>
        /// Getter and setter of the min value for map (only for amplitude and frequency maps)
        /// </summary>
        decimal MinScaleValue { get; set; }


        event RoutedEventHandler MaxScaleValueChanged;

        event RoutedEventHandler MinScaleValueChanged;


        /// <summary>
        /// Getter and setter to display the electrodes on the map
        /// </summary>
        bool ShowElectrodes { get; set; }

        Zendeza.Domain.Types.MapInterpolationType InterpolationType { get; set; }

        int InterpolationOrderM { get; set; }

        int MatrixSize { get; set; }

        string Unit { get; set; }

        string LegendInformation { get; set; }

        /// <summary>
        /// Takes the scale bounds together with the data, whereas SetFrequencyMapData takes only
        /// the values.
        /// </summary>
        void SetAmplitudeMapData(float[] rawData, float maxValue, float minValue);

        void SetFrequencyMapData(float[] rawData);
    }
}
