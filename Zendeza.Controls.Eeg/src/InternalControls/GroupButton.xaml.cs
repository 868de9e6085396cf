/*
 * A Button subclass with two dependency properties, IsCollapsed and GroupIndex, listed under a
 * Custom category in the designer; the constructor loads the companion XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Eeg.InternalControls
{
    public partial class GroupButton : Button
    {
        /// <summary>
        /// Defaults to false; the plain PropertyMetadata has no change callback or render flag, so
        /// setting it only stores the value.
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty =
           DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(GroupButton),
               new PropertyMetadata(
                   false));

        [System.ComponentModel.Category("Custom")]
        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        /// <summary>
        /// Defaults to 0 and has no validation, so any int is accepted, negative values included.
        /// </summary>
        public static readonly DependencyProperty GroupIndexProperty =
          DependencyProperty.Register("GroupIndex", typeof(int), typeof(GroupButton),
              new PropertyMetadata(
                  0));

        [System.ComponentModel.Category("Custom")]
        public int GroupIndex
        {
            get { return (int)GetValue(GroupIndexProperty); }
            set { SetValue(GroupIndexProperty, value); }
        }

        public GroupButton()
        {
            InitializeComponent();
        }
    }
}
