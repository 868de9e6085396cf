using System;

namespace Zendeza.Controls.Core.ViewModelContracts
{
    /// <summary>
    /// A docked panel with a caption that can be closed.
    /// </summary>
    public interface IDockedPanel
    {
        string Caption { get; set; }
        bool IsClosed { get; set; }
        event EventHandler Closed;
    }
}
