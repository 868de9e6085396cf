using System;

namespace Zendeza.Controls.Core.ViewModelContracts
{
    /// <summary>
    /// A panel of the dock layout with a caption that can be closed.
    /// </summary>
    public interface IDockedLayoutPanel
    {
        string Caption { get; set; }
        bool IsClosed { get; set; }
        event EventHandler Closed;
    }
}
