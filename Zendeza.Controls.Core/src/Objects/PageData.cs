using System.Collections.Generic;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// The rows of one displayed page (one per line, or one per marker) together with the layout of the line groups.
    /// </summary>
    public class PageData<T>
    {
        public List<T> DataObjects { get; set; }
        public List<LineGroup> Groups { get; set; }
    }
}
