using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zendeza.Framework.Reduction;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// Vista del singolo EEG
    /// </summary>
    public partial class EegDocumentView
    {
        /// <summary>
        /// Identificativo
        /// </summary>
        public static readonly DependencyProperty ReductionPreviewRangesProperty = DependencyProperty.Register(
          "ReductionPreviewRanges", typeof(List<ReductionInterval>), typeof(EegDocumentView),
          new PropertyMetadata(new List<ReductionInterval>()));

        /// <summary>
        /// Valore associato
        /// </summary>
        [System.ComponentModel.Category("Reduction Preview")]
        public List<ReductionInterval> ReductionPreviewRanges
        {
            get { return (List<ReductionInterval>)GetValue(ReductionPreviewRangesProperty); }
            set { SetValue(ReductionPreviewRangesProperty, value); }
        }

        /// <summary>
        /// Identificativo
        /// </summary>
        public static readonly DependencyProperty ShowReductionPreviewProperty = DependencyProperty.Register(
            "ShowReductionPreview", typeof(bool), typeof(EegDocumentView),
            new PropertyMetadata(false));

        /// <summary>
        /// Valore associato
        /// </summary>
        [System.ComponentModel.Category("Reduction Preview")]
        public bool ShowReductionPreview
        {
            get { return (bool)GetValue(ShowReductionPreviewProperty); }
            set { SetValue(ShowReductionPreviewProperty, value); }
        }

        /// <summary>
        /// Identificativo
        /// </summary>
        public static readonly DependencyProperty ReductionPreviewBrushProperty = DependencyProperty.Register(
            "ReductionPreviewBrush", typeof(Brush), typeof(EegDocumentView),
            new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xC4, 0xD3, 0xD3, 0xD3))));

        /// <summary>
        /// Valore associato
        /// </summary>
        [System.ComponentModel.Category("Reduction Preview")]
        public Brush ReductionPreviewBrush
        {
            get { return (Brush)GetValue(ReductionPreviewBrushProperty); }
            set { SetValue(ReductionPreviewBrushProperty, value); }
        }

        /// <summary>
        /// Identificativo
        /// </summary>
        public static readonly DependencyProperty CommandHideReductionPreviewProperty =
            DependencyProperty.Register("CommandHideReductionPreview", typeof(System.Windows.Input.ICommand),
                typeof(EegDocumentView),
                new PropertyMetadata(null));

        /// <summary>
        /// Valore associato
        /// </summary>
        [System.ComponentModel.Category("Reduction Preview")]
        public System.Windows.Input.ICommand CommandHideReductionPreview
        {
            get { return (System.Windows.Input.ICommand)GetValue(CommandHideReductionPreviewProperty); }
            set { SetValue(CommandHideReductionPreviewProperty, value); }
        }




        /// <summary>
        /// Ctor
        /// </summary>
        public EegDocumentView()
        {
            InitializeComponent();
        }



        /// <summary>
        /// The trace view model loads the page only once it knows the width the page is drawn on.
        /// </summary>
        private void eegView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (DataContext as ViewModel.EegDocumentViewModel)?.CommandChangeWidth.Execute(e.NewSize.Width);
        }

        /// <summary>
        /// Intercetta e modifica il valore in modo da avere solo interi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void scrollZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ((ScrollBar)sender).Value = (int)e.NewValue;
        }
    }
}
