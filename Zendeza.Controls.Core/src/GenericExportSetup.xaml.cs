/*
 * Holds the choices of a generic export dialog as dependency properties that XAML binds to. One
 * group picks the montage lines, either all of them or a checked subset; another picks the range
 * through the WholeTrace, CurrentPage and SelectedInterval options. Beyond the bindings, the
 * code-behind does two things. It puts a red border on the line combo when it is enabled but
 * nothing is checked. Each time a new list of interval marker definitions is assigned,
 * CheckIntervalOption enables or disables the interval option and repairs the selected definition.
 * CheckedComboExtension formats the display text of both checked combos.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using Zendeza.Controls.Core.InternalHelpers;

namespace Zendeza.Controls.Core
{
	public partial class GenericExportSetup : UserControl
	{
		/// <summary>
		/// Same text as the separator given to both combos in the constructor.
		/// </summary>
		private const string separatorString = "; ";

		/// <summary>
		/// Lines offered for export, as pairs of a numeric id and a display name; null by default
		/// and, unlike most properties here, bound one-way by default.
		/// </summary>
		public static readonly DependencyProperty MontageLinesProperty = DependencyProperty.Register("MontageLines", typeof(List<Tuple<long, string>>), typeof(GenericExportSetup), new PropertyMetadata((PropertyChangedCallback)null));

		public static readonly DependencyProperty IsLineSelectionEnabledProperty = DependencyProperty.Register("IsLineSelectionEnabled", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// The line options start with all montage lines chosen and the subset option off.
		/// </summary>
		public static readonly DependencyProperty IsOptionAllMontageLinesProperty = DependencyProperty.Register("IsOptionAllMontageLines", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty IsOptionSelectedLinesProperty = DependencyProperty.Register("IsOptionSelectedLines", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Checked subset of the lines, null until set, written back to the source by two-way
		/// binding.
		/// </summary>
		public static readonly DependencyProperty SelectedLinesProperty = DependencyProperty.Register("SelectedLines", typeof(List<Tuple<long, string>>), typeof(GenericExportSetup), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// The callback runs only when a different list instance is assigned; adding to or removing
		/// from the current list does not re-run CheckIntervalOption.
		/// </summary>
		public static readonly DependencyProperty AllLineIntervalMarkerDefinitionsProperty = DependencyProperty.Register("AllLineIntervalMarkerDefinitions", typeof(List<Tuple<Guid, string>>), typeof(GenericExportSetup), new PropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as GenericExportSetup).CheckIntervalOption();
		}));

		public static readonly DependencyProperty IsIntervalSelectionEnabledProperty = DependencyProperty.Register("IsIntervalSelectionEnabled", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// The range options start on the whole trace.
		/// </summary>
		public static readonly DependencyProperty IsOptionWholeTraceProperty = DependencyProperty.Register("IsOptionWholeTrace", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty IsOptionCurrentPageProperty = DependencyProperty.Register("IsOptionCurrentPage", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty IsOptionSelectedIntervalProperty = DependencyProperty.Register("IsOptionSelectedInterval", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// CheckIntervalOption matches this against the definition list by its Guid, not by
		/// reference.
		/// </summary>
		public static readonly DependencyProperty SelectedMarkerDefinitionProperty = DependencyProperty.Register("SelectedMarkerDefinition", typeof(Tuple<Guid, string>), typeof(GenericExportSetup), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty IsErrorProperty = DependencyProperty.Register("IsError", typeof(bool), typeof(GenericExportSetup), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// As with every wrapper below, the accessor only forwards to GetValue or SetValue;
		/// bindings and XAML set the value directly, so logic placed here would not run for them.
		/// </summary>
		[Category("Custom")]
		public List<Tuple<long, string>> MontageLines
		{
			get
			{
				return (List<Tuple<long, string>>)GetValue(MontageLinesProperty);
			}
			set
			{
				SetValue(MontageLinesProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsLineSelectionEnabled
		{
			get
			{
				return (bool)GetValue(IsLineSelectionEnabledProperty);
			}
			set
			{
				SetValue(IsLineSelectionEnabledProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsOptionAllMontageLines
		{
			get
			{
				return (bool)GetValue(IsOptionAllMontageLinesProperty);
			}
			set
			{
				SetValue(IsOptionAllMontageLinesProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsOptionSelectedLines
		{
			get
			{
				return (bool)GetValue(IsOptionSelectedLinesProperty);
			}
			set
			{
				SetValue(IsOptionSelectedLinesProperty, value);
			}
		}

		[Category("Custom")]
		public List<Tuple<long, string>> SelectedLines
		{
			get
			{
				return (List<Tuple<long, string>>)GetValue(SelectedLinesProperty);
			}
			set
			{
				SetValue(SelectedLinesProperty, value);
			}
		}

		[Category("Custom")]
		public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
		{
			get
			{
				return (List<Tuple<Guid, string>>)GetValue(AllLineIntervalMarkerDefinitionsProperty);
			}
			set
			{
				SetValue(AllLineIntervalMarkerDefinitionsProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsIntervalSelectionEnabled
		{
			get
			{
				return (bool)GetValue(IsIntervalSelectionEnabledProperty);
			}
			set
			{
				SetValue(IsIntervalSelectionEnabledProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsOptionWholeTrace
		{
			get
			{
				return (bool)GetValue(IsOptionWholeTraceProperty);
			}
			set
			{
				SetValue(IsOptionWholeTraceProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsOptionCurrentPage
		{
			get
			{
				return (bool)GetValue(IsOptionCurrentPageProperty);
			}
			set
			{
				SetValue(IsOptionCurrentPageProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsOptionSelectedInterval
		{
			get
			{
				return (bool)GetValue(IsOptionSelectedIntervalProperty);
			}
			set
			{
				SetValue(IsOptionSelectedIntervalProperty, value);
			}
		}

		[Category("Custom")]
		public Tuple<Guid, string> SelectedMarkerDefinition
		{
			get
			{
				return (Tuple<Guid, string>)GetValue(SelectedMarkerDefinitionProperty);
			}
			set
			{
				SetValue(SelectedMarkerDefinitionProperty, value);
			}
		}

		[Category("Custom")]
		public bool IsError
		{
			get
			{
				return (bool)GetValue(IsErrorProperty);
			}
			set
			{
				SetValue(IsErrorProperty, value);
			}
		}

		public GenericExportSetup()
		{
			InitializeComponent();
			// Runs after InitializeComponent, which creates the named combos.
			comboMontageLines.SeparatorString = (comboEventMarkerDefinition.SeparatorString = "; ");
		}

		/// <summary>
		/// Formatting is left to CheckedComboExtension; this handler only supplies the phrase for
		/// lines, and the next one the phrase for intervals.
		/// </summary>
		private void comboMontageLines_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
		{
			CheckedComboExtension.ManageCheckedComboCustomDisplayText(sender as ComboBoxEdit, e, "All lines are selected");
		}

		private void comboIntervalSelection_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
		{
			CheckedComboExtension.ManageCheckedComboCustomDisplayText(sender as ComboBoxEdit, e, "All intervals are selected");
		}

		private void comboMontageLines_Validate(object sender, ValidationEventArgs e)
		{
		}

		private void comboEventMarkerDefinition_Validate(object sender, ValidationEventArgs e)
		{
		}

		/// <summary>
		/// The border check depends on whether comboMontageLines is enabled, so it is re-run
		/// whenever this option's status changes, as well as when the checked items change.
		/// </summary>
		private void selectedLines_StatusChanged(object sender, RoutedEventArgs e)
		{
			ValidateComboMontageLines();
		}

		private void comboMontageLines_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			ValidateComboMontageLines();
		}

		/// <summary>
		/// A red border means the combo is enabled yet has nothing checked (EditValue null or an
		/// empty IList); a disabled combo or any checked item clears it. A non-null EditValue must
		/// be an IList.
		/// </summary>
		private void ValidateComboMontageLines()
		{
			// Does nothing while the named combo has not been assigned.
			if (!(comboMontageLines == null))
			{
				if (comboMontageLines.IsEnabled && (comboMontageLines.EditValue == null || ((IList)comboMontageLines.EditValue).Count == 0))
				{
					borderComboSelectedLines.BorderBrush = Brushes.Red;
				}
				else
				{
					borderComboSelectedLines.BorderBrush = null;
				}
			}
		}

		/// <summary>
		/// With a null or empty list, the interval option is disabled and the whole trace is
		/// forced. Otherwise the option is enabled and a missing selection takes the first
		/// definition. A selection whose Guid is not in the new list is replaced by the first
		/// definition, with the whole trace forced, but only while the selected-interval option is
		/// on; with that option off, a selection absent from the list is kept as it is.
		/// </summary>
		private void CheckIntervalOption()
		{
			if (AllLineIntervalMarkerDefinitions == null || AllLineIntervalMarkerDefinitions.Count == 0)
			{
				optionSelectedInterval.IsEnabled = false;
				IsOptionWholeTrace = true;
				return;
			}
			optionSelectedInterval.IsEnabled = true;
			if (SelectedMarkerDefinition == null)
			{
				SelectedMarkerDefinition = AllLineIntervalMarkerDefinitions.First();
			}
			else if (IsOptionSelectedInterval && AllLineIntervalMarkerDefinitions.Find((Tuple<Guid, string> m) => m.Item1 == SelectedMarkerDefinition.Item1) == null)
			{
				IsOptionWholeTrace = true;
				SelectedMarkerDefinition = AllLineIntervalMarkerDefinitions.First();
			}
		}
	}
}
