using System;
using System.Windows.Input;
using DevExpress.Mvvm;

namespace Zendeza.Controls.Core.ViewModel
{
    /// <summary>
    /// A check item of a bar or gallery (e.g. one event definition to insert); CommandChecked receives the ID.
    /// </summary>
    public class BarCheckItemViewModel : ViewModelBase
    {
        public Guid ID { get; set; }
        public string Name { get => GetProperty(() => Name); set => SetProperty(() => Name, value); }
        public bool IsChecked { get => GetProperty(() => IsChecked); set => SetProperty(() => IsChecked, value); }
        public bool IsEnabled { get => GetProperty(() => IsEnabled); set => SetProperty(() => IsEnabled, value); }
        public bool AllowGlyphTheming { get; set; }
        public bool IsSmallGlyph { get; set; }
        public string ImageSmallResourceString { get; set; }
        public string ImageLargeResourceString { get; set; }
        public ICommand CommandChecked { get; set; }

        public BarCheckItemViewModel()
        {
            IsEnabled = true;
        }
    }
}
