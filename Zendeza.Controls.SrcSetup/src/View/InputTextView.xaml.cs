/*
 * Holds one string dependency property, and the CLR property only forwards to the WPF property
 * store.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.SrcSetup.View
{    
    public partial class InputTextView : UserControl
    {       
        [Category("Custom")]
        public string MatrixName
        {
            // Bindings and XAML reach the value through the property system and skip this wrapper,
            // so logic added to get or set would not run for them.
            get { return (string)GetValue(MatrixNameProperty); }
            set { SetValue(MatrixNameProperty, value); }
        }

        public static readonly DependencyProperty MatrixNameProperty =
            DependencyProperty.Register("MatrixName",
            typeof(string),
            typeof(InputTextView),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public InputTextView()
            {
                // Loads the control's XAML markup.
                InitializeComponent(); 
            }
    }

}
