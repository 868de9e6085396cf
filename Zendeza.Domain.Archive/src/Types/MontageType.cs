using System;

namespace Zendeza.Domain.Archive.Types
{
    /// <summary>
    /// NOT USED
    /// </summary>
    [Obsolete]
    public enum MontageType
    {
        Unknown = 0,
        Montage4 = 1,
    }
}
