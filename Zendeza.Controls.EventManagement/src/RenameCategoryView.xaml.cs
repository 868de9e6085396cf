/*
 * Dialog content holding one new name for a category. Its single editor binds two-way to NewName
 * and updates it on every keystroke, with no duplicate check.
 */
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.EventManagement
{
    public partial class RenameCategoryView : UserControl
    {
        /// <summary>
        /// Starts as an empty string and binds two-way by default, so the host reads the edited
        /// name back through its binding.
        /// </summary>
        public static readonly DependencyProperty NewNameProperty =
            DependencyProperty.Register("NewName", typeof(string), typeof(RenameCategoryView), new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [System.ComponentModel.Category("Custom")]
        public string NewName
        {
            get { return (string)GetValue(NewNameProperty); }
            set { SetValue(NewNameProperty, value); }
        }
        
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public RenameCategoryView()
        {
           InitializeComponent();
       }
    }
}
