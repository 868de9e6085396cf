using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Services.Settings
{
    /// <summary>
    /// Report models and blocks: the files of the "Whole" (shared) and "Users" folders inside the installation's
    /// "Models" and "Blocks" folders, the layout the report editor duplicates and renames in.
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
            return GetFiles(path, "Whole").Select(f => new ReportModelSetting { Filepath = f, ModelType = ReportModelType.Whole })
                .Concat(GetFiles(path, "Users").Select(f => new ReportModelSetting { Filepath = f, ModelType = ReportModelType.User })).ToList();
        }

        public List<ReportBlockSetting> GetReportBlocks(string path)
        {
            return GetFiles(path, "Whole").Select(f => new ReportBlockSetting { Filepath = f, BlockType = ReportBlockType.WholeUsers })
                .Concat(GetFiles(path, "Users").Select(f => new ReportBlockSetting { Filepath = f, BlockType = ReportBlockType.User })).ToList();
        }

        /// <summary>
        /// The first model of the folder (by default the one last listed); a setting without a file when there is none.
        /// </summary>
        public ReportModelSetting GetSelectedReportModel(string path = null)
        {
            return GetReportModels(path ?? lastModelsPath).FirstOrDefault()
                ?? new ReportModelSetting { ModelType = ReportModelType.Whole };
        }

        private static IEnumerable<string> GetFiles(string path, string folder)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path = Path.Combine(path, folder))
                ? Directory.GetFiles(path).OrderBy(f => f)
                : Enumerable.Empty<string>();
        }
    }
}
