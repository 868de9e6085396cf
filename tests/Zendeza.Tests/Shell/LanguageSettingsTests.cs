/*
 * Checks the static language helpers of EegReviewer against a random temporary folder: with
 * nothing stored they read "en", and a language written is read back. The finally block removes
 * the folder even when an assertion fails.
 */
using System.IO;
using Xunit;
using Zendeza.EegReviewX;

namespace Zendeza.Tests.Shell
{
    public class LanguageSettingsTests
    {
        [Fact]
        public void LanguageWrittenIsReadBackAndMissingFileGivesEnglish()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Equal("en", EegReviewer.GetLanguageFromSettings(folder));
                EegReviewer.SetLanguageInSettings(folder, "it");
                Assert.Equal("it", EegReviewer.GetLanguageFromSettings(folder));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
