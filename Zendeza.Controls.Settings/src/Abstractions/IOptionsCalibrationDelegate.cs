using System;

namespace Zendeza.Controls.Settings.Abstractions
{
    /// <summary>
    /// The calibration page's view model as its view sees it: the view hands in how to resize its ruler, and
    /// Initialize reads the screen's metrics.
    /// </summary>
    public interface IOptionsCalibrationDelegate
    {
        Action<double, double> UpdateRulerDimensions { set; }

        void Initialize();
    }
}
