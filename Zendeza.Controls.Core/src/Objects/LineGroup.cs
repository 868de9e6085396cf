using System.Collections.Generic;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// A group of trace lines; a collapsed group draws all its lines on one baseline.
    /// </summary>
    public class LineGroup
    {
        public string Name { get; set; }
        public List<LineProperty> LineProperties { get; set; }
        public bool IsCollapsed { get; set; }
        public bool IsExpandible { get; set; }
    }
}
