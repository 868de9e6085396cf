using System;
using System.Windows.Input;
using DevExpress.Mvvm;

namespace Zendeza.Controls.Core.ViewModel
{
    /// <summary>
    /// A button item of a popup menu (e.g. one event definition); CommandSelected receives the ID.
    /// </summary>
    public class BarButtonItemViewModel : ViewModelBase
    {
        public Guid ID { get; set; }
        public string Name { get => GetProperty(() => Name); set => SetProperty(() => Name, value); }
        public bool IsEnabled { get => GetProperty(() => IsEnabled); set => SetProperty(() => IsEnabled, value); }
        public bool AllowGlyphTheming { get; set; }
        public string ImageResourceString { get; set; }
        public ICommand CommandSelected { get; set; }

        public BarButtonItemViewModel()
        {
            IsEnabled = true;
        }
    }
}
