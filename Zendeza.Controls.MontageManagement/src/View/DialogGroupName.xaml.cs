/*
 * Code-behind for a dialog that edits a montage group name. It rejects blank names, and names
 * already in GroupNames, by disabling OK and showing a warning. The caller must set GroupNames
 * before validation runs; while it is null, any text, blank included, leaves OK in its current
 * state. Confirming sets DialogResult to true, which in WPF closes a modal dialog.
 */
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.MontageManagement.View
{
    /// <summary>
    /// Dialog to create/rename a montage group
    /// </summary>
    public partial class DialogGroupName : DXWindow
    {
        /// <summary>
        /// List of the montage group names
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// New montage group name
        /// </summary>
        public string NewGroupName
        {
            get
            {
                // The text is trimmed, so an all-space entry counts as empty and a name with extra
                // surrounding spaces counts as a duplicate.
                return textGroupName.Text.Trim();
            }
            set
            {
                textGroupName.Text = value;
            }
        }

        /// <summary>
        /// Initialize the dialog. Call from derived class
        /// </summary>
        public DialogGroupName()
        {
            InitializeComponent();

            textMessage.Text = "this name is already used";
            textMessage.Visibility = Visibility.Hidden;
        }

        private void textGroupName_TextChanged(object sender, TextChangedEventArgs e)
        {          
            if (GroupNames != null)
            {
                // List.Contains compares ordinally, so "Group" and "group" are treated as
                // different names.
                if (NewGroupName == string.Empty || GroupNames.Contains(NewGroupName))
                {
                    this.buttonOk.IsEnabled = false;
                    this.textMessage.Visibility = Visibility.Visible;
                }
                else
                {
                    this.buttonOk.IsEnabled = true;
                    this.textMessage.Visibility = Visibility.Hidden;
                }
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {                  
            this.DialogResult = true;
        }

        private void textGroupName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything lets typing replace a preset name instead of appending to it.
            textGroupName.SelectAll();
        }
    }
}
