/*
 * Dialog content that collects a new category or subcategory name and rejects names already
 * present in lists the host supplies. The host fills the name lists and sets the mode. The two
 * editors bind two-way to the name properties and raise Validate when edited. Validation looks up
 * the trimmed text in the matching list. The mode decides whether category validation runs and
 * which warning text is shown.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.EventManagement
{
    public partial class AddCategoryView : UserControl
    {
        /// <summary>
        /// Binds two-way by default, so text typed in the editor flows back to whatever the host
        /// binds here.
        /// </summary>
        public static readonly DependencyProperty NewCategoryNameProperty =
        DependencyProperty.Register("NewCategoryName", typeof(string), typeof(AddCategoryView), new FrameworkPropertyMetadata(string.Empty,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty NewSubCategoryNameProperty =
            DependencyProperty.Register("NewSubCategoryName", typeof(string), typeof(AddCategoryView), new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Null by default; while this list is null or empty, validation accepts any category name.
        /// </summary>
        public static readonly DependencyProperty AllDefinedCategoryNamesProperty =
            DependencyProperty.Register("AllDefinedCategoryNames", typeof(List<string>), typeof(AddCategoryView), new PropertyMetadata(null));

        public static readonly DependencyProperty AllDefinedSubCategoryNamesProperty =
            DependencyProperty.Register("AllDefinedSubCategoryNames", typeof(List<string>), typeof(AddCategoryView), new PropertyMetadata(null));

        /// <summary>
        /// The four option flags bind two-way by default; only this one starts true, the other
        /// three start false.
        /// </summary>
        public static readonly DependencyProperty IsOptionAllLineZeroDurationProperty =
             DependencyProperty.Register("IsOptionAllLineZeroDuration", typeof(bool), typeof(AddCategoryView), new FrameworkPropertyMetadata(true,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsOptionAllLineIntervalProperty =
            DependencyProperty.Register("IsOptionAllLineInterval", typeof(bool), typeof(AddCategoryView), new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsOptionSingleLineZeroDurationProperty =
            DependencyProperty.Register("IsOptionSingleLineZeroDuration", typeof(bool), typeof(AddCategoryView), new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
 
        public static readonly DependencyProperty IsOptionSingleLineIntervalProperty =
            DependencyProperty.Register("IsOptionSingleLineInterval", typeof(bool), typeof(AddCategoryView), new FrameworkPropertyMetadata(false,
               FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The change callback refreshes the warning text. It runs only when the value changes, not
        /// for the default, so the constructor also sets the text.
        /// </summary>
        public static readonly DependencyProperty IsAddSubCategoryModeProperty =
            DependencyProperty.Register("IsAddSubCategoryMode", typeof(bool), typeof(AddCategoryView), new PropertyMetadata(false,
                (d, e) =>
                {
                    // The property is registered only on AddCategoryView, so d is always an
                    // instance of it here.
                    var obj = d as AddCategoryView;
                    obj.SetTextMessage();
                }));

        [System.ComponentModel.Category("Custom")]
        public string NewCategoryName
        {
            get { return (string)GetValue(NewCategoryNameProperty); }
            set { SetValue(NewCategoryNameProperty, value); }
        }

        [System.ComponentModel.Category("Custom")]
        public string NewSubCategoryName
        {
            get { return (string)GetValue(NewSubCategoryNameProperty); }
            set { SetValue(NewSubCategoryNameProperty, value); }
        }
        [System.ComponentModel.Category("Custom")]
        public List<string> AllDefinedCategoryNames
        {
            get { return (List<string>)GetValue(AllDefinedCategoryNamesProperty); }
            set { SetValue(AllDefinedCategoryNamesProperty, value); }
        }
        [System.ComponentModel.Category("Custom")]
        public List<string> AllDefinedSubCategoryNames
        {
            get { return (List<string>)GetValue(AllDefinedSubCategoryNamesProperty); }
            set { SetValue(AllDefinedSubCategoryNamesProperty, value); }
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionAllLineZeroDuration
        {
            get { return (bool)GetValue(IsOptionAllLineZeroDurationProperty); }
            set { SetValue(IsOptionAllLineZeroDurationProperty, value); }
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionAllLineInterval
        {
            get { return (bool)GetValue(IsOptionAllLineIntervalProperty); }
            set { SetValue(IsOptionAllLineIntervalProperty, value); }
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionSingleLineZeroDuration
        {
            get { return (bool)GetValue(IsOptionSingleLineZeroDurationProperty); }
            set { SetValue(IsOptionSingleLineZeroDurationProperty, value); }
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsOptionSingleLineInterval
        {
            get { return (bool)GetValue(IsOptionSingleLineIntervalProperty); }
            set { SetValue(IsOptionSingleLineIntervalProperty, value); }
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsAddSubCategoryMode
        {
            get { return (bool)GetValue(IsAddSubCategoryModeProperty); }
            set { SetValue(IsAddSubCategoryModeProperty, value); }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the manager is ready when the
        /// constructor calls SetTextMessage.
        /// </summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public AddCategoryView()
        {
            InitializeComponent();
            // Shows the category-mode warning at startup, because the mode callback does not fire
            // for the default false value.
            SetTextMessage();
        }

        /// <summary>
        /// Handles the category editor's Validate event and leaves e valid unless a duplicate is
        /// found.
        /// </summary>
        private void textNewCategory_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // In subcategory mode the category name is not checked, so any category text passes.
            if (IsAddSubCategoryMode)
            {
                return;
            }
            if (AllDefinedCategoryNames != null && AllDefinedCategoryNames.Count > 0)
            {
                // Category text is trimmed and lowercased before the case-sensitive Contains, so "
                // Alarm " becomes "alarm" and matches only a list entry written "alarm".
                var value = ((string)e.Value).Trim().ToLower();
                if (AllDefinedCategoryNames.Contains(value))
                {
                    // Marking the args invalid makes the editor show ErrorContent as a critical
                    // error.
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString("StrMessageNameAlreadyPresent");
                }
            }
        }

        private void textNewSubCategory_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Runs in both modes; a null or empty list accepts any subcategory name.
            if (AllDefinedSubCategoryNames != null && AllDefinedSubCategoryNames.Count > 0)
            {
                // Only trimmed, not lowercased, so "  Alarm " becomes "Alarm" and matches only an
                // entry written exactly "Alarm".
                var value = ((string)e.Value).Trim();
                if (AllDefinedSubCategoryNames.Contains(value))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString("StrMessageNameAlreadyPresent");
                }
            }
        }

        /// <summary>
        /// Chooses the warning shown above the editors from the mode and reads the localized string
        /// from the resource manager.
        /// </summary>
        private void SetTextMessage()
        {
            if (IsAddSubCategoryMode)
            {
                textMessage.Text = resMgr.GetString("StrAddSubCategoryWarning");
                return;
            }
            textMessage.Text = resMgr.GetString("StrAddCategoryWarning");
        }
    }
}
