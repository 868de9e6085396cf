/*
 * Chooses the montage context implementation from the file name alone, ignoring the directory: a
 * file named exactly EEG_ViewMontage.S98 gets ExternalMontageContext4, and every other name gets
 * ExternalMontageContext5.
 */
using Zendeza.Data.Common;
using Zendeza.Data.ExternalMontage4;
using Zendeza.Data.ExternalMontage5;
using System;
using System.IO;

namespace Zendeza.Data.ExternalMontage
{
    /// <summary>
    /// Factory class to localize the Montage file and return the right <see cref="IExternalMontageContext"/>
    /// </summary>
    public class ExternalMontageContextFactory
    {
        public static IExternalMontageContext GetExternalMontageContext(string externalMontageFullPath)
        {
            // An empty path is rejected here as well as a null one.
            if (string.IsNullOrEmpty(externalMontageFullPath))
            {
                throw new ArgumentNullException($"External Montage is null!");
            }

            // The comparison is case-sensitive, so a differently cased name such as
            // eeg_viewmontage.s98 falls through to ExternalMontageContext5.
            if (Path.GetFileName(externalMontageFullPath) == "EEG_ViewMontage.S98")
            {
                return new ExternalMontageContext4(externalMontageFullPath);
            }
            else
            {
                return new ExternalMontageContext5(externalMontageFullPath);
            }
        }
    }
}
