/*
 * Vertical alignments; Top is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum VerticalAlignmentType
    {
        Top,
        Center,
        Bottom,
    }
}
