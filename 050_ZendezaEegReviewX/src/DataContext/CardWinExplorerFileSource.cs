using System.IO;
using Zendeza.Services.Dto.Types;

namespace Zendeza.EegReviewX.DataContext
{
    /// <summary>
    /// Icon sizes of the report model cards.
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
    /// One card of the report model window: a model file, its kind and how it is drawn.
    /// </summary>
    public sealed class CardWinExplorerFileSource
    {
        public enum TypeElement
        {
            File,
            Folder
        }

        public CardWinExplorerFileSource(string path, TypeElement element, ReportModelType modelType, CardWinExplorerIconManager.SizeIcon sizeIcon, int cardWidth)
        {
            FullPath = path;
            Name = Path.GetFileNameWithoutExtension(path);
            Element = element;
            TypeModel = modelType;
            TypeBlock = modelType;
            SizeIcon = sizeIcon;
            CardWidth = cardWidth;
        }

        public string FullPath { get; private set; }

        public string Name { get; private set; }

        public TypeElement Element { get; private set; }

        /// <summary>
        /// The column the model cards are grouped by.
        /// </summary>
        public ReportModelType TypeModel { get; private set; }

        public ReportModelType TypeBlock { get; private set; }

        public CardWinExplorerIconManager.SizeIcon SizeIcon { get; private set; }

        public int CardWidth { get; private set; }
    }
}
