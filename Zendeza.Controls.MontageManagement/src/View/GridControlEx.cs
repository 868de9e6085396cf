/*
 * Intercepts left mouse presses on DevExpress grid group rows before the base grid sees them. A
 * press on the expand button toggles that group open or closed, and a press elsewhere in the group
 * row moves focus to a data row.
 */
using System.Linq;
using System.Windows.Input;

using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;

using Zendeza.Controls.MontageManagement;

namespace Zendeza.Controls.MontageManagement.View {
    public class GridControlEx : GridControl {
        protected override void OnPreviewMouseDown( MouseButtonEventArgs e ) {
            // The direct cast requires this grid's view to be a TableView.
            var tableView = ( TableView ) View;
            TableViewHitInfo hitInfo = tableView.CalcHitInfo( e.OriginalSource as System.Windows.DependencyObject );
            if ( e.LeftButton == MouseButtonState.Pressed && hitInfo.InRow && IsGroupRowHandle( hitInfo.RowHandle ) ) {
                // Walks up from the clicked element to this grid, so a click on any part inside
                // the expand button counts.
                if ( LayoutTreeHelper.GetVisualParents( e.OriginalSource as System.Windows.DependencyObject, this ).Any( x => x is GroupRowExpandButton ) ) {
                    if ( IsGroupRowExpanded( hitInfo.RowHandle ) )
                        CollapseGroupRow( hitInfo.RowHandle );
                    else
                        ExpandGroupRow( hitInfo.RowHandle );
                }
                else {
                    View.FocusedRowHandle = GetDataRowHandleByGroupRowHandle( hitInfo.RowHandle );
                }

                // Marks the press as handled and skips the base call, so the base grid does not
                // also process it.
                e.Handled = true;
                return;
            }

            base.OnPreviewMouseDown( e );
        }
    }
}
