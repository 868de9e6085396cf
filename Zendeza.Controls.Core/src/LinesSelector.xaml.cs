/*
 * Code-behind for a WPF export-lines control that exposes four dependency properties for host code
 * to bind, with Mode, ShowRawOption and SelectedLines binding two-way by default. The checked
 * combo box gets its items from MontageLines and shows each tuple's string part (Item2). The radio
 * button's Checked and Unchecked events and the combo's edit-value changes all lead into
 * ValidateComboMontageLines. That method gives the surrounding border a red outline when the combo
 * is enabled and nothing is ticked, and removes it otherwise. The combo's display text is handed
 * to a helper along with a localized summary string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zendeza.Controls.Core.InternalHelpers;
using Zendeza.Framework.Utility;
using Zendeza.Services.Dto.Types;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// Control representing a control with checkbox for specifying selected lines
    /// </summary>
    public partial class LinesSelector : UserControl
    {
        /// <summary>
        /// Resource manager for this assembly, used here only to fetch the all-lines-selected
        /// summary text.
        /// </summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        /// <summary>
        /// Text put between ticked line names in the combo's display text, for example "Line A;
        /// Line B".
        /// </summary>
        const string separatorString = "; ";

        /// <summary>The definition of MontageLines dependency property</summary>
        public static readonly DependencyProperty MontageLinesProperty =
            DependencyProperty.Register("MontageLines", typeof(List<Tuple<long, string>>), typeof(LinesSelector), new PropertyMetadata(null));

        /// <summary>
        /// MontageLines property
        /// This property allow to bind MontageLines setting value
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public List<Tuple<long, string>> MontageLines
        {
            // Defaults to null until a host binds or sets a list, so the combo has no items until
            // then.
            get { return (List<Tuple<long, string>>)GetValue(MontageLinesProperty); }
            set { SetValue(MontageLinesProperty, value); }
        }

        /// <summary>The definition of Mode dependency property</summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(ExportDataModes), typeof(LinesSelector), new FrameworkPropertyMetadata(ExportDataModes.SummaryAndAll, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Mode property
        /// This property allow to bind export mode setting value
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public ExportDataModes Mode
        {
            // Defaults to ExportDataModes.SummaryAndAll when nothing is bound.
            get { return (ExportDataModes)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>The definition of ShowRawOption dependency property</summary>
        public static readonly DependencyProperty ShowRawOptionProperty =
            DependencyProperty.Register("ShowRawOption", typeof(bool), typeof(LinesSelector), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// ShowRawOption property
        /// If set to false the raw option will be hided
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public bool ShowRawOption
        {
            get { return (bool)GetValue(ShowRawOptionProperty); }
            set { SetValue(ShowRawOptionProperty, value); }
        }


        /// <summary>The definition of SelectedLines dependency property</summary>
        public static readonly DependencyProperty SelectedLinesProperty =
            DependencyProperty.Register("SelectedLines", typeof(List<Tuple<long, string>>), typeof(LinesSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// SelectedLines property
        /// This property allow to bind SelectedLines setting value
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public List<Tuple<long, string>> SelectedLines
        {
            get { return (List<Tuple<long, string>>)GetValue(SelectedLinesProperty); }
            set { SetValue(SelectedLinesProperty, value); }
        }

        /// <summary>
        /// Main control constructor
        /// </summary>
        public LinesSelector()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because comboMontageLines does not exist before the
            // XAML is loaded.
            comboMontageLines.SeparatorString = separatorString;
        }

        /// <summary>
        /// Manage the rendering of the content of comboBoxEdit control
        /// </summary>
        /// <param name="sender">The checkedComboBox</param>
        /// <param name="e">Check combobox event argument</param>
        private void comboMontageLines_CustomDisplayText(object sender, DevExpress.Xpf.Editors.CustomDisplayTextEventArgs e)
        {
            (sender as DevExpress.Xpf.Editors.ComboBoxEdit).ManageCheckedComboCustomDisplayText(e, resMgr.GetString("StrAllLinesAreSelected"));
        }

        /// <summary>
        /// Custom State Changed on the Range Element (radio selection)
        /// </summary>
        private void selectedLines_StatusChanged(object sender, RoutedEventArgs e)
        {
            // Runs on both check and uncheck, so the outline is recomputed whichever way the radio
            // moves.
            ValidateComboMontageLines();
        }

        private void comboMontageLines_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Re-validates after every tick change; for example, unticking the last ticked line
            // leaves an empty list and turns the border red.
            ValidateComboMontageLines();
        }

        /// <summary>
        /// Validate combomontage lines ensuring that there is a value selected otherwise highlight erros
        /// </summary>
        private void ValidateComboMontageLines()
        {
            // Returns without touching the border if the combo field has not been assigned yet.
            if (this.comboMontageLines == null)
            {
                return;
            }
            // Treats a null EditValue and an empty list alike, and reads a non-null value as an
            // IList. A disabled combo never gets the red outline, whatever is ticked.
            if (this.comboMontageLines.IsEnabled && (this.comboMontageLines.EditValue == null || ((System.Collections.IList)this.comboMontageLines.EditValue).Count == 0))
            {
                this.borderComboSelectedLines.BorderBrush = Brushes.Red;
            }
            else
            {
                // A null brush removes the outline colour, while the BorderThickness of 1 set in
                // the XAML stays in place.
                this.borderComboSelectedLines.BorderBrush = null;
            }
        }
    }
}
