/*
 * Obsolete event graphic styles; Nothing is zero, so it is the default.
 */
using System;

namespace Zendeza.Domain.Types
{
    [Obsolete]
    public enum EventGraphicType
    {
        Nothing,
        FillRectangle,
        EmptyRectangle,
        Underline,
        VerticalLine,
        VerticalDotLine
    }
}
