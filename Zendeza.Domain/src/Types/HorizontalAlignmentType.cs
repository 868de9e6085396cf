/*
 * Horizontal alignments; Left is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right,
    }
}
