/*
 * Forwards a move thumb's Loaded event to subscribers of MoveLoaded.
 */
namespace Zendeza.Controls.ElectrodePosition.Controls
{
    using System.Runtime.CompilerServices;


    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ElectrodeItem.xaml
    /// </summary>
    public partial class ElectrodeItem : UserControl
    {
        public event RoutedEventHandler MoveLoaded;
        public ElectrodeItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the thumb on as sender, so handlers receive the thumb rather than this control.
        /// </summary>
        void MoveThumb_Loaded(object sender, RoutedEventArgs e)
        {
            MoveLoaded?.Invoke(sender, e);
        }
    }
}
