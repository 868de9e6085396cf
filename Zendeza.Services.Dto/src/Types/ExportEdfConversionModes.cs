namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// How the physical range of an exported EDF/BDF signal is chosen.
    /// </summary>
    public enum ExportEdfConversionModes
    {
        /// <summary>Keep the physical range of the recorded signal.</summary>
        EmpericalEegRange,
        /// <summary>Keep the recorded resolution; the range grows to the export's digital range.</summary>
        MaximumEegRange,
        /// <summary>A range chosen by the user.</summary>
        CustomRange
    }
}
