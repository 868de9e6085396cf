/*
 * Graphic line display kinds; Lines is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum GraphicLineType
    {
        Lines,
        Numbers,
        LinesAndNumbers,
        LFF,
        HFF,
    }
}
