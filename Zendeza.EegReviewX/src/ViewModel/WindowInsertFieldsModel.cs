using System;
using DevExpress.Mvvm;

namespace Zendeza.EegReviewX.ViewModel
{
    /// <summary>
    /// Model of the insert-fields window; the window closes when RequestClose is raised.
    /// </summary>
    public sealed class WindowInsertFieldsModel : ViewModelBase
    {
        public event EventHandler RequestClose;
    }
}
