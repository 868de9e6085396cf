using Zendeza.Domain.Types;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// Drawing state of one trace line (how it is drawn: lines, numbers or both).
    /// </summary>
    public class PlotterLine
    {
        public GraphicLineType GraphicType { get; set; }
    }
}
