/*
 * Code-behind whose constructor builds the control from its markup, a single grid.
 */
namespace Zendeza.Controls.Shortcuts.View
{
  using System.Windows.Controls;
  
  /// <summary>
  /// Interaction logic for ShortcutsView.xaml
  /// </summary>
  public partial class ShortcutsView : UserControl
  {
    public ShortcutsView()
    {
      // Creates gridShortcuts from the markup; until then the field is null.
      InitializeComponent();
    }
  }
}
