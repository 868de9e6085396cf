/*
 * Holds fixed drawing sizes in device-independent units for electrodes, drag pins and lines, and
 * gives the line thickness as a Thickness value too. ElectrodeRadius is half of ElectrodeDiameter,
 * so changing one means changing the other.
 */
namespace Zendeza.Controls.ElectrodePosition.Common
{
    using System.Windows;

    /// <summary>
    /// Constants class
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Electrode width and height
        /// </summary>
        public const double ElectrodeDiameter = 10.00;

        /// <summary>
        /// Electrode radious
        /// </summary>
        public const double ElectrodeRadius = 5.00;

        /// <summary>
        /// Drag pin width and height
        /// </summary>
        public const double DragPinDiameter = 12;

        /// <summary>
        /// Line width
        /// </summary>
        public const double LineThickness = 2.00;

        /// <summary>
        /// Electrode thickness
        /// </summary>
        public const double ElectrodeThickness = 1.00;

        /// <summary>
        /// Backind const is LineThickness in struct Thickness format
        /// </summary>
        public static Thickness LineThicknessStruct
        {
            get
            {
                // This is a property and not a const because Thickness is a struct that cannot be
                // a compile-time constant. Each read builds a new uniform Thickness of 2 on all
                // four sides.
                return new Thickness(LineThickness);
            }
        }
    }
}
