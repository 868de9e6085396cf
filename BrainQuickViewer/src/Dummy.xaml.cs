/*
 * An empty window whose constructor only loads its markup and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrainQuickViewer
{
    /// <summary>
    /// Interaction logic for Dummy.xaml
    /// </summary>
    public partial class Dummy : Window
    {
        public Dummy()
        {
            InitializeComponent();
        }
    }
}
