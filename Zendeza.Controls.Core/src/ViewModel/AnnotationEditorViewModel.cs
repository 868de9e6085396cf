using DevExpress.Mvvm;

namespace Zendeza.Controls.Core.ViewModel
{
    /// <summary>
    /// Memo (annotation) editor dialog: the text, and whether memos are shown expanded on the traces.
    /// </summary>
    public class AnnotationEditorViewModel : ViewModelBase
    {
        public string Text { get => GetProperty(() => Text); set => SetProperty(() => Text, value); }
        public bool IsExpanded { get => GetProperty(() => IsExpanded); set => SetProperty(() => IsExpanded, value); }
        public bool ShowExpandedState { get => GetProperty(() => ShowExpandedState); set => SetProperty(() => ShowExpandedState, value); }
    }
}
