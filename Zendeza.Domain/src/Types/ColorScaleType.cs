/*
 * Color scale choices; BCGYRM is zero and GrayScale is last.
 */
namespace Zendeza.Domain.Types
{
    public enum ColorScaleType
    {
        BCGYRM,
        BGR,
        KBGRW,
        KCMYW,
        CMY,
        GrayScale,
    }
}
