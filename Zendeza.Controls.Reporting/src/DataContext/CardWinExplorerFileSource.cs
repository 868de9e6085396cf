using System.IO;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Services.Dto.Types;

namespace Zendeza.Controls.Reporting.DataContext
{
    /// <summary>
    /// Icon sizes of the cards of the template and block browser.
    /// </summary>
    public static class CardWinExplorerIconManager
    {
        public enum SizeIcon
        {
            Small,
            Medium,
            Large
        }
    }

    /// <summary>
    /// One card of the template and block browser: a file, the folder kind it belongs to (grouped on
    /// TypeModel or TypeBlock) and the name shown and edited on the card. Two cards of the same file
    /// are equal.
    /// </summary>
    public class CardWinExplorerFileSource
    {
        public enum TypeElement
        {
            File
        }

        private CardWinExplorerFileSource(string fullPath, TypeElement type, CardWinExplorerIconManager.SizeIcon sizeIcon, int size)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(fullPath);
            Type = type;
            SizeIcon = sizeIcon;
            Size = size;
        }

        public CardWinExplorerFileSource(string fullPath, TypeElement type, RepModelType typeModel, CardWinExplorerIconManager.SizeIcon sizeIcon, int size)
            : this(fullPath, type, sizeIcon, size)
        {
            TypeModel = typeModel;
        }

        public CardWinExplorerFileSource(string fullPath, TypeElement type, RepBlockType typeBlock, CardWinExplorerIconManager.SizeIcon sizeIcon, int size)
            : this(fullPath, type, sizeIcon, size)
        {
            TypeBlock = typeBlock;
        }

        /// <summary>A template as the report services list it.</summary>
        public CardWinExplorerFileSource(string fullPath, TypeElement type, ReportModelType modelType, CardWinExplorerIconManager.SizeIcon sizeIcon, int size)
            : this(fullPath, type, modelType == ReportModelType.User ? RepModelType.User : RepModelType.WholeUsers, sizeIcon, size)
        {
        }

        public string FullPath { get; private set; }

        public string FileName { get; private set; }

        /// <summary>The name on the card; the rename command reads the new name from it.</summary>
        public string FileNameWithoutExtension { get; set; }

        public TypeElement Type { get; private set; }

        public RepModelType TypeModel { get; private set; }

        public RepBlockType TypeBlock { get; private set; }

        public CardWinExplorerIconManager.SizeIcon SizeIcon { get; private set; }

        public int Size { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as CardWinExplorerFileSource;
            return other != null && other.FullPath == FullPath;
        }

        public override int GetHashCode()
        {
            return FullPath == null ? 0 : FullPath.GetHashCode();
        }
    }
}
