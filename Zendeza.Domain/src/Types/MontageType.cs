/*
 * Montage kinds, nine members; Archived is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum MontageType
    {
        Archived,
        System,
        Central,
        Raw,
        AsRecorded,
        PolygraphistAsRecorded,
        Referenced,
        Bipolar,
        AverageApplied,
    }
}
