/*
 * Pairs a report block file path with its block type; the constructor sets both and neither can
 * change later.
 */
using Zendeza.Services.Dto.Types;

namespace Zendeza.Services.Dto
{
    /// <summary>
    /// One report block file.
    /// </summary>
    public class ReportBlockElement
    {
        public ReportBlockElement(string filePath, ReportBlockType blockType)
        {
            FilePath = filePath;
            BlockType = blockType;
        }

        public string FilePath { get; private set; }

        public ReportBlockType BlockType { get; private set; }
    }
}
