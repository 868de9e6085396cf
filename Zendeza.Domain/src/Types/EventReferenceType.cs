/*
 * Obsolete marker reference scope; SingleLine is zero, AllLines is one.
 */
using System;

namespace Zendeza.Domain.Types
{
    [Obsolete]
    public enum EventReferenceType
    {
        SingleLine,
        AllLines,
    }
}
