using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Services.Settings
{
    /// <summary>
    /// Report models and blocks: the files of the installation's "Models" and "Blocks" folders.
    /// </summary>
    public sealed class MockSettingsService
    {
        private string lastModelsPath;

        public static MockSettingsService Instance { get; } = new MockSettingsService();

        private MockSettingsService()
        {
        }

        public List<ReportModelSetting> GetReportModels(string path)
        {
            lastModelsPath = path;
            return GetFiles(path).Select(f => new ReportModelSetting { Filepath = f, ModelType = ReportModelType.Whole }).ToList();
        }

        public List<ReportBlockSetting> GetReportBlocks(string path)
        {
            return GetFiles(path).Select(f => new ReportBlockSetting { Filepath = f, BlockType = ReportBlockType.WholeUsers }).ToList();
        }

        /// <summary>
        /// The first model of the folder (by default the one last listed); a setting without a file when there is none.
        /// </summary>
        public ReportModelSetting GetSelectedReportModel(string path = null)
        {
            return GetReportModels(path ?? lastModelsPath).FirstOrDefault()
                ?? new ReportModelSetting { ModelType = ReportModelType.Whole };
        }

        private static IEnumerable<string> GetFiles(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path)
                ? Directory.GetFiles(path).OrderBy(f => f)
                : Enumerable.Empty<string>();
        }
    }
}
