using System.Collections.ObjectModel;

namespace Zendeza.Controls.Core.ViewModel
{
    /// <summary>
    /// A named group of gallery check items.
    /// </summary>
    public class GalleryItemGroupViewModel
    {
        public string Name { get; set; }
        public ObservableCollection<BarCheckItemViewModel> GalleryItems { get; set; }
    }
}
