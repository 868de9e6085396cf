/*
 * Edits eight frequency bands (visibility, name, start and stop) held in the MapFrequencySettings
 * object bound through the Settings dependency property. When Settings changes, SetSettings copies
 * the array values into fixed, numbered controls while disableEvents is raised, so the handlers
 * don't write those values straight back. After that, each editor's handler parses the control's
 * Tag as a zero-based index and writes the edited value into that slot of the same Settings
 * arrays. The validation handlers pair bandStartN with bandStopN by control name, and two command
 * properties let the host react to restore requests and to whether any band is visible.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Zendeza.Services.Settings.Objects;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;

namespace Zendeza.Controls.Map.View
{
	public partial class FrequencyBandSetup : UserControl
	{
		/// <summary>
		/// Raised only while SetSettings fills the controls, so that every change and Validate
		/// handler except the button click returns early instead of writing or checking half-loaded
		/// values.
		/// </summary>
		private bool disableEvents;

		#region DependencyProperty

		[Category("Custom")]
		public MapFrequencySettings Settings
		{
			get { return (MapFrequencySettings)GetValue(SettingsProperty); }
			set { SetValue(SettingsProperty, value); }
		}
		/// <summary>
		/// The change callback forwards the new value to SetSettings, which ignores null, so
		/// clearing Settings leaves the controls showing the previous values.
		/// </summary>
		public static readonly DependencyProperty SettingsProperty =
			DependencyProperty.Register("Settings", typeof(MapFrequencySettings), typeof(FrequencyBandSetup), new PropertyMetadata(null, (d, e) =>
			{
				(d as FrequencyBandSetup)
					.SetSettings(e.NewValue as MapFrequencySettings);
			}));

		/// <summary>
		/// Reads indices 0 to 7 of all four arrays, so each must hold at least eight entries or the
		/// indexer throws; the finally block lowers disableEvents even in that case.
		/// </summary>
		private void SetSettings(MapFrequencySettings mapFrequencySettings)
		{
			if (mapFrequencySettings != null)
			{
				try
				{
					disableEvents = true;

					checkVisible1.IsChecked = mapFrequencySettings.BandVisible[0];
					checkVisible2.IsChecked = mapFrequencySettings.BandVisible[1];
					checkVisible3.IsChecked = mapFrequencySettings.BandVisible[2];
					checkVisible4.IsChecked = mapFrequencySettings.BandVisible[3];
					checkVisible5.IsChecked = mapFrequencySettings.BandVisible[4];
					checkVisible6.IsChecked = mapFrequencySettings.BandVisible[5];
					checkVisible7.IsChecked = mapFrequencySettings.BandVisible[6];
					checkVisible8.IsChecked = mapFrequencySettings.BandVisible[7];

					textName1.Text = mapFrequencySettings.BandName[0];
					textName2.Text = mapFrequencySettings.BandName[1];
					textName3.Text = mapFrequencySettings.BandName[2];
					textName4.Text = mapFrequencySettings.BandName[3];
					textName5.Text = mapFrequencySettings.BandName[4];
					textName6.Text = mapFrequencySettings.BandName[5];
					textName7.Text = mapFrequencySettings.BandName[6];
					textName8.Text = mapFrequencySettings.BandName[7];

					bandStart1.Value = mapFrequencySettings.BandStart[0];
					bandStart2.Value = mapFrequencySettings.BandStart[1];
					bandStart3.Value = mapFrequencySettings.BandStart[2];
					bandStart4.Value = mapFrequencySettings.BandStart[3];
					bandStart5.Value = mapFrequencySettings.BandStart[4];
					bandStart6.Value = mapFrequencySettings.BandStart[5];
					bandStart7.Value = mapFrequencySettings.BandStart[6];
					bandStart8.Value = mapFrequencySettings.BandStart[7];

					bandStop1.Value = mapFrequencySettings.BandStop[0];
					bandStop2.Value = mapFrequencySettings.BandStop[1];
					bandStop3.Value = mapFrequencySettings.BandStop[2];
					bandStop4.Value = mapFrequencySettings.BandStop[3];
					bandStop5.Value = mapFrequencySettings.BandStop[4];
					bandStop6.Value = mapFrequencySettings.BandStop[5];
					bandStop7.Value = mapFrequencySettings.BandStop[6];
					bandStop8.Value = mapFrequencySettings.BandStop[7];
				}
				finally
				{
					disableEvents = false;
				}
			}
		}

		/*************************************************************
		* COMMAND RESTORE DEFAULT VALUE 
		*************************************************************/
		[Category("Custom")]
		public ICommand CommandRestoreDefaultValues
		{
			get
			{
				return (ICommand)GetValue(CommandRestoreDefaultValuesProperty);
			}
			set
			{
				SetValue(CommandRestoreDefaultValuesProperty, value);
			}
		}
		/// <summary>
		/// Executed with a null parameter by buttonRestoreDefaults_Click; nothing here reloads the
		/// controls, so any refresh has to arrive through a new Settings value.
		/// </summary>
		public static readonly DependencyProperty CommandRestoreDefaultValuesProperty =
			 DependencyProperty.Register("CommandRestoreDefaultValues", typeof(ICommand), typeof(FrequencyBandSetup),
				 new PropertyMetadata(null));

		/*************************************************************
		* COMMAND ENABLE COMMIT
		*************************************************************/
		[Category("Custom")]
		public ICommand CommandEnableCommit
		{
			get
			{
				return (ICommand)GetValue(CommandEnableCommitProperty);
			}
			set
			{
				SetValue(CommandEnableCommitProperty, value);
			}
		}
		/// <summary>
		/// Receives a bool parameter: true while at least one band is visible, false when none are.
		/// </summary>
		public static readonly DependencyProperty CommandEnableCommitProperty =
			 DependencyProperty.Register("CommandEnableCommit", typeof(ICommand), typeof(FrequencyBandSetup),
		 new PropertyMetadata(null));

		#endregion

		/// <summary>
		/// Supplies the localized validation messages by key.
		/// </summary>
		readonly System.Resources.ResourceManager resMgr = Zendeza.Framework.Utility.ResourceHelper.GetResourceManagerFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());

		public FrequencyBandSetup()
		{
			InitializeComponent();
			// The warning stays hidden until checkVisible_EditValueChanged finds no visible band.
			textMessage.Visibility = Visibility.Hidden;
		}

		private void checkVisible_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (disableEvents)
				return;
			var control = (sender as Control);
			// Tag holds the zero-based band index as text, so "0" selects the first band.
			var index = int.Parse((string)control.Tag);

			Settings.BandVisible[index] = (bool)e.NewValue;

			// Example: if only the third band is visible and the user unchecks it, all eight flags
			// are false, the command receives false and the warning is shown.
			bool atleaseOneBand = Settings.BandVisible.Any(v => v == true);

			// Notify Map user control regarding visibility of Bands.
			if (CommandEnableCommit != null)
				CommandEnableCommit.Execute(atleaseOneBand);

			// Show a message that atlease one bands visiblity needs to be true
			if (atleaseOneBand == false)
				textMessage.Visibility = Visibility.Visible;
			else
				textMessage.Visibility = Visibility.Hidden;
		}

		private void textName_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (disableEvents)
				return;

			// Only a null value is rejected by textName_Validate, so an empty name is still stored
			// here.
			var control = (sender as Control);
			var index = int.Parse((string)control.Tag);

			Settings.BandName[index] = (string)e.NewValue;
		}

		private void textName_Validate(object sender, ValidationEventArgs e)
		{
			if (disableEvents)
				return;

			var control = (sender as Control);
			var index = int.Parse((string)control.Tag);

			if (e.Value == null)
			{
				e.IsValid = false;
				e.ErrorType = ErrorType.Critical;
				e.ErrorContent = resMgr.GetString("StrEnterName");
			}

		}
		private void bandStart_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (disableEvents)
				return;

			var control = (sender as Control);
			var index = int.Parse((string)control.Tag);

			// The cast expects the spin editor to report a decimal value.
			Settings.BandStart[index] = (decimal)e.NewValue;
		}

		private void bandStop_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (disableEvents)
				return;

			var control = (sender as Control);
			var index = int.Parse((string)control.Tag);

			Settings.BandStop[index] = (decimal)e.NewValue;
		}

		private void buttonRestoreDefaults_Click(object sender, RoutedEventArgs e)
		{
			// Runs even while disableEvents is raised, since it has no guard.
			if (CommandRestoreDefaultValues != null)
				CommandRestoreDefaultValues.Execute(null);
		}

		private void bandStart_Validate(object sender, ValidationEventArgs e)
		{
			if (disableEvents)
				return;

			var control = (sender as Control);
			var index = int.Parse((string)control.Tag);

			// Despite its name, the variable holds the stop editor of the same band: Tag "2" gives
			// index 2, and control names are one-based, so the lookup is "bandStop3". Only direct
			// children of gridFrequencyBands are searched, and when no match is found the value
			// passes unchecked.
			var bandStartEdit = gridFrequencyBands.Children.OfType<Control>()
															.ToList()
															.Find(c => c.Name == $"bandStop{index + 1}") as SpinEdit;


			// Do validation 
			// Band Start value for particular band should always be less BandEnd
			if (bandStartEdit != null)
			{
				// Only a start strictly above the stop is rejected: start 5 with stop 3 fails,
				// while start 3 with stop 3 passes.
				if ((decimal)e.Value > bandStartEdit.Value)
				{
					e.IsValid = false;
					e.ErrorType = ErrorType.Critical;
					e.ErrorContent = resMgr.GetString("StrBandStartConstrain");
				}
			}
		}

		private void bandStop_Validate(object sender, ValidationEventArgs e)
		{
			if (disableEvents)
				return;

			var control = (sender as Control);
			var index = int.Parse((string)control.Tag);

			// Mirrors bandStart_Validate: index 2 finds "bandStart3", the start editor paired with
			// this stop.
			var bandStopEdit = gridFrequencyBands.Children.OfType<Control>()
															.ToList()
															.Find(c => c.Name == $"bandStart{index + 1}") as SpinEdit;


			//Do validation
			if (bandStopEdit != null)
			{
				// Band End value for particular band should always be greater that Band Start.
				if ((decimal)e.Value < bandStopEdit.Value)
				{
					// A stop equal to its start passes; stop 2 with start 4 is rejected.
					e.IsValid = false;
					e.ErrorType = ErrorType.Critical;
					e.ErrorContent = resMgr.GetString("StrBandStopConstrain");
				}
			}
		}

		private void comboBoxFrequencyResoultion_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			// Logged before the guard, so it also prints while settings are loading.
			Console.WriteLine("comboBoxFrequencyResoultion_EditValueChanged");

			if (disableEvents)
				return;

			// Any selected text containing "0.1" maps to 0.1m, and every other text maps to 0.5m.
			Settings.FrequencyResolution = ((string)e.NewValue).Contains("0.1") ? 0.1m : 0.5m;
		}
	}
}
