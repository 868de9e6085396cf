/*
 * Picks the data template for a setup-page dialog by testing the type of the bound view model.
 * There is one template property for each known dialog type.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.ElectrodePosition.ViewModel;

#endregion

namespace Zendeza.Controls.ElectrodePosition.Common
{
    /// <summary>
    /// Selects appropriate data template for popups in setup page
    /// </summary>
    public class ElectrodePositionSetupTemplateSelector : DataTemplateSelector
    {

        /// <summary>
        /// assign template for grid strip add popup
        /// </summary>
        public DataTemplate AddGridStripSetupTemplate { get; set; }

        /// <summary>
        /// assign template for saving setup 
        /// </summary>
        public DataTemplate ConfigurationsSetupTemplate { get; set; }

        /// <summary>
        /// return template selector
        /// </summary>
        /// <param name="item">Associated object</param>
        /// <param name="container">Container</param>
        /// <returns>Retuns template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Type tests run in this order, so an item that is both types gets the grid-strip
            // template.
            if (item is AddGridStripDialogViewModel)
            {
                return this.AddGridStripSetupTemplate;
            }
            else if (item is ConfigurationDialogViewModel)
            {
                return ConfigurationsSetupTemplate;
            }

            // Any other item, including null, gets no template, and so does a known type whose
            // property was left unset.
            return null;
        }
    }
}
