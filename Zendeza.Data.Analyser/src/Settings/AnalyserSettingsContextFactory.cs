/*
 * Creates the version 4 analyser settings context for a file path, rejecting a null or empty path
 * with ArgumentNullException before anything else is built.
 */
using System;

namespace Zendeza.Data.Analyser.Settings
{
    /// <summary>
    /// Factory for analyser settings version 4.x
    /// </summary>
    public class AnalyserSettingsContextFactory
    {
        public static Common.IAnalyserSettingsContext GetAnalyserSettingsContext(string analyserSettingsFullPath)
        {
            if (string.IsNullOrEmpty(analyserSettingsFullPath)) throw new ArgumentNullException("Analyser Settings path is null!");
            return new AnalyserSettingsContext4(analyserSettingsFullPath);
        }
    }
}
