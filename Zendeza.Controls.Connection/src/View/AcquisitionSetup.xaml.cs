/*
 * Code-behind for a WPF user control whose content is defined entirely in its paired XAML.
 */
namespace Zendeza.Controls.Connection.View
{
    using System.Windows.Controls;
    public partial class AcquisitionSetup : UserControl
    {
        #region Constructors (1) 

        public AcquisitionSetup()
        {
            // Loads the XAML content; without this call the control shows nothing.
            this.InitializeComponent();
        }

        #endregion Constructors 
    }
}
