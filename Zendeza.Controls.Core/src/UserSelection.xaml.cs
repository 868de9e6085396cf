/*
 * Wraps a DevExpress checked combo box, comboUsers, in a border and exposes Users and
 * SelectedUsers as dependency properties for binding. Each change to the combo's edit value
 * re-runs validation. Validation paints the border red when the combo is enabled and nothing is
 * checked, and clears it otherwise.
 */
using Zendeza.Controls.Core.InternalHelpers;
using Zendeza.Services.Dto;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// Logica di interazione per UserSelection.xaml
    /// </summary>
    public partial class UserSelection : UserControl
    {
        /// <summary>
        /// Joins the checked items in the combo's text; it is applied in the constructor.
        /// </summary>
        private const string separatorString = "; ";

        public UserSelection()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because comboUsers only exists after the XAML has
            // loaded.
            comboUsers.SeparatorString = separatorString;
        }

        public static readonly DependencyProperty UsersProperty =
            DependencyProperty.Register("Users", typeof(List<string>), typeof(UserSelection), new PropertyMetadata(null));

        [System.ComponentModel.Category("Custom")]
        public List<string> Users
        {
            get => (List<string>)GetValue(UsersProperty);
            set => SetValue(UsersProperty, value);
        }

        /// <summary>
        /// Binds two-way by default, so bindings write changes back without setting Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedUsersProperty =
            DependencyProperty.Register("SelectedUsers", typeof(List<string>), typeof(UserSelection), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [System.ComponentModel.Category("Custom")]
        public List<string> SelectedUsers
        {
            get => (List<string>)GetValue(SelectedUsersProperty);
            set => SetValue(SelectedUsersProperty, value);
        }

        /// <summary>
        /// Semplice funzione che cambia il testo visualizzato in una Checked Combo, utilizzata nel filtro
        /// in modo da visualizzare "All users are selected" se sono selezionati tutti gli items della lista
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboUser_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            (sender as ComboBoxEdit).ManageCheckedComboCustomDisplayText(e, "All users are selected");
        }

        private void comboUser_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ValidateComboUsers();
        }

        private void ValidateComboUsers()
        {
            // comboUsers can still be null if the event fires while the XAML is loading.
            if (null == comboUsers)
            {
                return;
            }

            if (comboUsers.IsEnabled)
            {
                // Both a null edit value and an empty list count as no selection; the cast assumes
                // the edit value is a list.
                if (null == comboUsers.EditValue ||
                    0 == ((IList)comboUsers.EditValue).Count)
                {
                    this.borderComboUsers.BorderBrush = Brushes.Red;
                    return;
                }
            }

            // Reached when the combo is disabled or has at least one checked item, so a disabled
            // empty combo is not flagged.
            this.borderComboUsers.BorderBrush = null;
        }
    }
}
