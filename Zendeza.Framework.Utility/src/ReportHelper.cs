/*
 * Classifies report editor names, reads a per-user registry flag that controls PDF security, and
 * probes once, when the type is first used, whether a supported Word version is installed. The
 * static constructor caches the probe result in a static field and falls back to false if the
 * probe throws.
 */
namespace Zendeza.Framework.Utility
{
    using System;
    using System.Security.Permissions;
    using System.Runtime.CompilerServices;

    using Common.Logging;
    using Microsoft.Win32;

    public static class ReportHelper
    {
        private static readonly ILog log;
        private const string stringEditorEmbedded = "BrainQuick Editor";
        private const string stringEditorWord = "Word Editor";
        private static bool isWordInstalled;

        static ReportHelper()
        {
            // Assigned before the Word probe runs, because the probe's catch block writes to this
            // logger.
            log = LogManager.GetLogger("filelogger");
            try
            {
                isWordInstalled = TestIfWordInstalled();
            }
            catch (Exception)
            {
                isWordInstalled = false;
            }
        }

        public static bool IsEditorEmbedded(string editor)
        {
            // Null, empty or whitespace-only names count as the embedded editor, making it the
            // default.
            return editor == stringEditorEmbedded || StringUtility.IsNullOrWhiteSpace(editor);
        }

        public static bool IsEditorWord(string editor)
        {
            return editor == stringEditorWord;
        }

        public static bool GetPdfSecurity()
        {
            string name = @"Software\VB and VBA Program Settings\Brain Quick - System 98\" + @"GEN_Settings\";
            using (RegistryKey ccUserKey = Registry.CurrentUser.OpenSubKey(name))
            {
                if (ccUserKey == null)
                {
                    return true;
                }

                // Security defaults to on when the key or value is absent; a present value enables
                // it only as "1" or "true" in any letter case, so "0" returns false.
                if (ccUserKey.GetValue("PDFSecurity") != null)
                {
                    String securityValue = ccUserKey.GetValue("PDFSecurity").ToString();
                    if (((securityValue == "1") || (securityValue.ToUpper() == "true".ToUpper())))
                    {
                        return true;
                    }

                    return false;
                }

                return true;
            }
        }

        public static bool IsPdfSecurity()
        {
            return GetPdfSecurity();
        }

        private static bool TestIfWordInstalled()
        {
            try
            {
                int versionSeparator, buildSeparator, minorVersion, productVer;
                // If Word's ProgID is not registered, the type is null and creation throws; the
                // catch below turns that into false.
                dynamic applicationObject = Activator.CreateInstance(Type.GetTypeFromProgID("Word.Application"));
                versionSeparator = applicationObject.Version.IndexOf(".");
                buildSeparator = applicationObject.Build.LastIndexOf(".");
                // Takes the part before the first dot, so Version "15.0" gives 15.
                minorVersion = Convert.ToInt32(applicationObject.Version.Substring(0, versionSeparator));
                // Takes the last dot-separated segment, so Build "12.0.6211" gives 6211.
                productVer = Convert.ToInt32(applicationObject.Build.Substring(buildSeparator + 1));
                applicationObject.Quit(false);
                // Accepts 12 with a build above 6211, and 14, 15 and 16; 10, 11 and 13 fall
                // through to the final comparison and return false.
                if (minorVersion < 10 || minorVersion > 16)
                {
                    return false;
                }

                if ((minorVersion == 12) && (productVer <= 6211))
                {
                    return false;
                }

                if (minorVersion == 14)
                {
                    // 2010
                    return true;

                }

                if (minorVersion == 15)
                {
                    // 2013
                    return true;
                }

                // 2016
                return (minorVersion == 16);
            }
            catch (Exception exception)
            {
                log.ErrorFormat("TestIfWordInstalled failed: {0}", exception.Message);
                return false;
            }
        }
    }
}
