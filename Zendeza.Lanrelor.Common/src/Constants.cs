using Zendeza.Services.Dto;
using System;
using System.Collections.Generic;

namespace Zendeza.Lanrelor.Common
{
    /// <summary>
    /// Costanti
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Lista dei Guid validi
        /// </summary>
        public static readonly List<Guid> ValidLanrelorGuids = new List<Guid> { new Guid("8249466C-2BF9-402F-9721-011ABD57128C") };

        /// <summary>
        /// Nome del file contenente il path dell'installazione di LanrelorW
        /// </summary>
        public static readonly string LanrelorSettingFileName = "lanrelorSetting.xml";
    }
}
