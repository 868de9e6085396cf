/*
 * A WPF user control that lists EEG frequency bands in a DevExpress grid and lets the user add,
 * remove, rename and re-bound them, with at most 20 External bands. The owner supplies
 * FrequencyBands and TrendList through dependency properties, and edits change those band objects
 * in place. Limit changes and grid cell renames are also copied onto the FrequencyBand of each
 * External trend with the same ID. Grid editor events drive the edits: EditorActivated seeds an
 * editor from the current cell, Validate checks the entered value, and SelectedIndexChanged or
 * EditValueChanged applies it. After each applied change HasChangedFrequencyBandView is set to
 * true, and the control never sets it back to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Common.Logging;

using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors.DXErrorProvider;

using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.EegAnalyserSetup
{
	/// <summary>
	/// Logica di interazione per FrequencyBandView.xaml
	/// </summary>
	public partial class FrequencyBandView : UserControl
	{
		/// <summary>
		/// Upper bound enforced by nameBand_Validate: a 32-character name is accepted and a
		/// 33-character one is rejected.
		/// </summary>
		private const int MAX_FREQUENCYBAND_NAME_LENGTH = 32;

		private static readonly ILog log = LogManager.GetLogger("filelogger");

		/// <summary>
		/// Only ever set to true here, after each create, remove, rename or limit change, so it
		/// marks unsaved edits for whoever binds it.
		/// </summary>
		public static readonly DependencyProperty HasChangedFrequencyBandViewProperty = DependencyProperty.Register("HasChangedFrequencyBandView",
																													typeof(bool),
																													typeof(FrequencyBandView),
																													new PropertyMetadata(false));

		/// <summary>
		/// Trends checked before a band can be removed and updated when a band is renamed or its
		/// limits change; only those with ArchivedStatusType.External are touched. FindAll is
		/// called on it without a null check, so it must be set before those paths run.
		/// </summary>
		public static readonly DependencyProperty TrendListProperty = DependencyProperty.Register("TrendList",
																									typeof(List<AnalyserTrendDefinition>),
																									typeof(FrequencyBandView),
																									new FrameworkPropertyMetadata(null) { DefaultValue = null  });

		/// <summary>
		/// Bands shown in the grid. It must hold at least one band when the control loads, because
		/// the Loaded handler calls First(), which throws on an empty list.
		/// </summary>
		public static readonly DependencyProperty FrequencyBandsProperty = DependencyProperty.Register("FrequencyBands",
																										typeof(List<FrequencyBand>),
																										typeof(FrequencyBandView),
																										new FrameworkPropertyMetadata(null) { DefaultValue = null });

		private bool disableSelectedIndexChangedEvent;
		/// <summary>
		/// Plain backing field with no change notification; ExecuteRemoveFrequencyBand and the
		/// Loaded handler write it and then push the same band into the grid selection.
		/// </summary>
		private object selectedFrequencyBandItem;
		private DelegateCommand commandCreateNewFrequencyBand;
		private DelegateCommand commandRemoveFrequencyBand;
		/// <summary>
		/// Source of localized text for new band names, the removal prompt, group captions and
		/// validation errors.
		/// </summary>
		private readonly System.Resources.ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

		public object SelectedFrequencyBandItem
		{
			get
			{
				return selectedFrequencyBandItem;
			}
			set
			{
				selectedFrequencyBandItem = value;
			}
		}
		public decimal infValue { get; set; }

		public decimal supValue { get; set; }


		public bool HasChangedFrequencyBandView
		{
			get
			{
				// Return the value of the property as stored in the base.    
				return (bool)GetValue(HasChangedFrequencyBandViewProperty);
			}
			set
			{
				SetValue(HasChangedFrequencyBandViewProperty, value);
			}
		}

		public List<AnalyserTrendDefinition> TrendList
		{
			get
			{
				// Return the value of the property as stored in the base.    
				return (List<AnalyserTrendDefinition>)GetValue(TrendListProperty);
			}
			set
			{
				SetValue(TrendListProperty, value);
			}
		}

		public List<FrequencyBand> FrequencyBands
		{
			get
			{
				// Return the value of the property as stored in the base.    
				return (List<FrequencyBand>)GetValue(FrequencyBandsProperty);
			}
			set
			{
				SetValue(FrequencyBandsProperty, value);
			}
		}

		/// <summary>
		/// Choice list for the Inf and Sup combo editors, filled once by the constructor.
		/// </summary>
		public List<decimal> FrequencyBandValues { get; set; }

		public FrequencyBandView()
		{
			this.InitializeComponent();
			this.FrequencyBandValues = new List<decimal>();
			// 5120 steps of 0.1M plus the starting 0 give 5121 entries, 0.0 through 512.0.
			int arrSize = 5120 * 1;
			decimal arrValue = 0;
			// Each value is added before it is incremented, so the first entry is 0 and the last
			// is 5120 × 0.1 = 512.0. Decimal arithmetic keeps every step exact, so equality
			// lookups with Find match values such as 3.5 exactly.
			for (int i = 0; i < (arrSize + 1); i++)
			{
				this.FrequencyBandValues.Add(arrValue);
				arrValue = arrValue + 0.1M;
			}
		}

		/// <summary>
		/// Created on first access and then reused, so bindings always see the same command
		/// instance.
		/// </summary>
		public DelegateCommand CommandCreateNewFrequencyBand
		{
			get
			{
				if (commandCreateNewFrequencyBand == null)
				{
					commandCreateNewFrequencyBand = new DelegateCommand(ExecuteCreateNewFrequencyBand, CanExecuteCreateNewFrequencyBand);
				}
				return commandCreateNewFrequencyBand;
			}
		}

		/// <summary>
		/// Returns false in the designer, where FrequencyBands keeps its null default.
		/// </summary>
		private bool CanExecuteCreateNewFrequencyBand()
		{
			if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
				return false;

			// Caps user bands: with 19 External bands creation is allowed, and with 20 it is
			// disabled. Archived bands are not counted.
			return FrequencyBands.FindAll(f => f.ArchivedStatusType == ArchivedStatusType.External).Count < 20;
		}

		/// <summary>
		/// Builds a non-predefined External band with a fresh Guid and default limits of 3.5 to
		/// 7.5, appends it, then rebinds the grid and moves focus to the last row.
		/// </summary>
		private void ExecuteCreateNewFrequencyBand()
		{
			log.Info   ("new  frequency band");
			log.Debug  ("new  frequency band started");

			//creazione banda di frequenza
			var freqBand = new FrequencyBand()
			{
				ID = Guid.NewGuid(),
				Name = resMgr.GetString("StrNewFrequencyBand"),
				Inf = 3.5M,
				Sup = 7.5M,
				IsPredefined = false,
				ArchivedStatusType = ArchivedStatusType.External
			};

			//aggiunta alla lista delle bande di frequenza.
			FrequencyBands.Add(freqBand);

			//refresh del datasource
			this.gridFrequencyBands.ItemsSource = FrequencyBands;
			// List<T> raises no collection-change notifications, so RefreshData makes the grid
			// re-read the list and show the appended band.
			this.gridFrequencyBands.RefreshData();
			this.tableViewFrequencyBands.MoveLastRow();

			//il master dei context verrà aggiornato.
			this.HasChangedFrequencyBandView = true;

			log.Debug  ("new  frequency band ended");
		}

		public DelegateCommand CommandRemoveFrequencyBand
		{ 
			get
			{
				if (commandRemoveFrequencyBand == null)
				{
					commandRemoveFrequencyBand = new DelegateCommand(ExecuteRemoveFrequencyBand, CanExecuteRemoveFrequencyBand);
				}
				return commandRemoveFrequencyBand;
			}
		}

		/// <summary>
		/// Removal needs all of the following: a selected band that is not predefined, at least two
		/// External bands so one always remains, and no External trend referring to the band's ID.
		/// Example: with External bands A and B and a trend using A, A cannot be removed but B can.
		/// </summary>
		private bool CanExecuteRemoveFrequencyBand()
		{
			bool  canExecute = false;
			var selectedBand = this.gridFrequencyBands.SelectedItem as FrequencyBand;
			if (selectedBand != null)
				canExecute = selectedBand.IsPredefined == false && FrequencyBands.FindAll( f => f.ArchivedStatusType == ArchivedStatusType.External).Count > 1 && TrendList.FindAll(t => t.CalculationParameters.FrequencyBand.ID == ((this.gridFrequencyBands.SelectedItem as FrequencyBand).ID) &&
																															  t.ArchivedStatusType == ArchivedStatusType.External).Count == 0;
			return canExecute;
		}

		private void ExecuteRemoveFrequencyBand()
		{
			// On No nothing changes.
			if (DXMessageBox.Show(this.resMgr.GetString("StrWantToRemoveFrequencyBand"), "",
									MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
			{
				log.Info    ("remove frequency band");
				log.Debug   ("remove frequency band started");

				//salvo l'indice della posizione da eliminare poi si reseleziona quella creata prima.
				int selectedIndex = FrequencyBands.IndexOf(this.gridFrequencyBands.SelectedItem as FrequencyBand);
				//eliminazione banda di frequenza
				FrequencyBands.Remove(FrequencyBands.Find(f => f.ID == (this.gridFrequencyBands.SelectedItem as FrequencyBand).ID));
				//refresh del datasource
				this.gridFrequencyBands.ItemsSource = FrequencyBands;
				this.gridFrequencyBands.RefreshData();

				// Reselects the band before the removed one, so removing index 3 selects index 2.
				// Removing index 0 gives index -1, the indexer throws ArgumentOutOfRangeException,
				// and the catch falls back to the first band. CanExecuteRemoveFrequencyBand leaves
				// at least one band, so First() has an item.
				try
				{
					//seleziono il precedente
					SelectedFrequencyBandItem = FrequencyBands[selectedIndex - 1];
				}
				catch
				{
					//altrimenti se non c'è niente selezionato prendo il primo
					SelectedFrequencyBandItem = FrequencyBands.First();
				}

				//setto il selezionato.
				this.gridFrequencyBands.SelectedItem = SelectedFrequencyBandItem;

				//il master dei context verrà aggiornato.
				this.HasChangedFrequencyBandView = true;

				log.Debug  ("remove frequency band ended");
			}
		}

		/// <summary>
		/// Handles in-grid cell edits. The rename runs only when the edited column's field name
		/// equals the localized StrName resource. It then updates the band with the selected ID and
		/// the band of every External trend with that ID. Any other column only raises the change
		/// flag.
		/// </summary>
		private void tableViewFrequencyBands_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			log.Info("renamed frequency band");
			try
			{
				// A null e.Value skips the rename, but the flag below is still set.
				if (e.Column.FieldName == resMgr.GetString("StrName") && e.Value != null)
				{
					FrequencyBands.Find(p => p.ID == ((this.gridFrequencyBands.SelectedItem) as FrequencyBand).ID).Name = e.Value.ToString();
					
					// Archived trends keep the old band name.
					foreach (var trend in TrendList.FindAll(t => t.CalculationParameters.FrequencyBand.ID == ((this.gridFrequencyBands.SelectedItem) as FrequencyBand).ID &&
								t.ArchivedStatusType == ArchivedStatusType.External).ToList())
					{
						trend.CalculationParameters.FrequencyBand.Name = e.Value.ToString();
					}
				}
				this.HasChangedFrequencyBandView = true;
			}
			catch (Exception ex)
			{
				// Exceptions are logged, and the change flag is then left unset. Examples are no
				// selected band (null reference on its ID) or a null TrendList.
				log.ErrorFormat("error while renaming frequency bands . {0}", ex.Message);
			}
		}

		/// <summary>
		/// The name column is read-only while a predefined band is selected and editable otherwise.
		/// A null selection leaves the setting as it was.
		/// </summary>
		private void gridFrequencyBands_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
		{
			log.Info("frequency band selection changed");
			var selectedBand = this.gridFrequencyBands.SelectedItem as FrequencyBand;
			if (selectedBand == null) return;
			
			if (selectedBand.IsPredefined == true)
				this.colonnaNome.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
			else
				this.colonnaNome.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
		}

		/// <summary>
		/// Selects the first band when the control is shown. This is skipped in design mode, where
		/// FrequencyBands is not set.
		/// </summary>
		private void frequencyBandViewUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
				return;

			this.gridFrequencyBands.SelectedItem = FrequencyBands.First();
			this.SelectedFrequencyBandItem = FrequencyBands.First();
		}

		private void frequencyBandViewUserControl_Unloaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Replaces group captions for the ArchivedStatusType column with localized text. Values
		/// other than Archived and External keep the grid's default caption.
		/// </summary>
		private void gridFrequencyBands_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
		{
			if (e.Column.FieldName == "ArchivedStatusType" && e.Value != null)
			{
				switch (e.Value.ToString())
				{
					case "Archived":
						e.DisplayText = this.resMgr.GetString("StrArchivedFrequencyBands");
						break;
					case "External":
						e.DisplayText = this.resMgr.GetString("StrExternalFrequencyBands");
						break;
				}
			}
		}

		/// <summary>
		/// Blocks every cell editor when nothing is selected or the selected band is Archived, so
		/// only External bands can be edited. Name editing is further limited for predefined bands.
		/// </summary>
		private void tableViewFrequencyBands_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			if (((FrequencyBand)this.gridFrequencyBands.SelectedItem) == null)
			{
				e.Cancel = true;
				return;
			}

			if (((FrequencyBand)this.gridFrequencyBands.SelectedItem).ArchivedStatusType == ArchivedStatusType.Archived)
				e.Cancel = true;
		}

		/// <summary>
		/// Seeds the Inf combo from the current cell: it stores the value in infValue and selects
		/// the matching FrequencyBandValues entry. A value off the 0.1 grid, such as 3.55, matches
		/// nothing, and List.Find then returns decimal's default, 0.
		/// </summary>
		private void comboFrequencyInf_EditorActivated(object sender, RoutedEventArgs e)
		{
			log.Debug("frequency inf editor activated started");
			ComboBoxEdit comboFrequencyInf = sender as ComboBoxEdit;
			decimal currentInput = (decimal)this.gridFrequencyBands.CurrentCellValue;
			infValue = currentInput;
			disableSelectedIndexChangedEvent = true;
			comboFrequencyInf.SelectedItem = this.FrequencyBandValues.Find(i => i == currentInput);
			disableSelectedIndexChangedEvent = false;
			log.Debug("frequency inf editor activated ended");
		}

		/// <summary>
		/// Applies a picked Inf value. It finds the band by the grid's current item ID, stores the
		/// value, and copies it to the band of every External trend with that ID. It returns
		/// without changes when nothing is picked or the ID is not in FrequencyBands.
		/// </summary>
		private void comboFrequencyInf_SelectedIndexChanged(object sender, RoutedEventArgs e)
		{
			log.Info("frequency band INF selection");
			ComboBoxEdit comboFrequencyInf = sender as ComboBoxEdit;
			if (comboFrequencyInf.SelectedItem == null)
				return;
			var currentBand = FrequencyBands.Find(c => c.ID == (this.gridFrequencyBands.CurrentItem as FrequencyBand).ID);
			if (currentBand == null)
				return;
			log.Debug("frequency band INF selection started");
			currentBand.Inf = ((decimal)comboFrequencyInf.SelectedItem);
			infValue = currentBand.Inf;
			foreach (var trend in TrendList.FindAll(t => t.CalculationParameters.FrequencyBand.ID == currentBand.ID &&
					t.ArchivedStatusType == ArchivedStatusType.External).ToList())
			{
				trend.CalculationParameters.FrequencyBand.Inf = ((decimal)comboFrequencyInf.SelectedItem);
			}
			this.HasChangedFrequencyBandView = true;
			log.Debug("frequency band INF selection ended");
		}

		/// <summary>
		/// Typed counterpart of the Inf selection handler. It makes the same update, but reads
		/// EditValue through Convert.ToDecimal, which parses strings using the current culture. It
		/// still exits when SelectedItem is null.
		/// </summary>
		private void comboFrequencyInf_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			log.Info("frequency band INF selection (typing)");
			ComboBoxEdit comboFrequencyInf = sender as ComboBoxEdit;
			if (comboFrequencyInf.SelectedItem == null)
				return;
			var currentBand = FrequencyBands.Find(c => c.ID == (this.gridFrequencyBands.CurrentItem as FrequencyBand).ID);
			if (currentBand == null)
				return;
			log.Trace("frequency band INF selection (typing) started");
			currentBand.Inf = Convert.ToDecimal(comboFrequencyInf.EditValue);
			infValue = currentBand.Inf;
			foreach (var trend in TrendList.FindAll(t => t.CalculationParameters.FrequencyBand.ID == currentBand.ID &&
					t.ArchivedStatusType == ArchivedStatusType.External).ToList())
			{
				trend.CalculationParameters.FrequencyBand.Inf = Convert.ToDecimal(comboFrequencyInf.EditValue);
			}
			this.HasChangedFrequencyBandView = true;
			log.Trace("frequency band INF selection (typing) ended");
		}

		/// <summary>
		/// Checks an entered Inf against the band's current Sup. Strings are rejected when empty or
		/// not convertible, and any value above Sup is rejected, while Inf equal to Sup passes.
		/// Example: with Sup 7.5, 8 fails and 7.5 is accepted. Nothing is checked when the combo
		/// has no selected item or the band is not found.
		/// </summary>
		private void comboFrequencyInf_Validate(object sender, ValidationEventArgs e)
		{
			ComboBoxEdit comboFrequencyInf = sender as ComboBoxEdit;
			if (comboFrequencyInf.SelectedItem == null)
				return;

			log.Debug("frequency inf validate started");
			var trendDefinition = this.FrequencyBands.Find(c => c.ID == (this.gridFrequencyBands.CurrentItem as FrequencyBand).ID);

			if (trendDefinition != null)
			{
				if (e.Value is string)
				{
					if ((e.Value as string) == string.Empty)
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = this.resMgr.GetString("StrFrequencyPleaseTypeInf");
						log.Warn("user specify an empty inf value for frequency band");
						return;
					}
					decimal valInt;
					try
					{
						// Trial conversion: a parse failure is reported as an invalid value and
						// does not propagate.
						valInt = Convert.ToDecimal(e.Value);
					}
					catch
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = this.resMgr.GetString("StrFrequencyInfInvalid");
						log.Warn("user specify an invalid inf value for frequency band");
						return;
					}
					if (Convert.ToDecimal(e.Value) > trendDefinition.Sup)
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = String.Format(this.resMgr.GetString("StrFrequencyInfValidate"));
						log.Warn("inf is higher than sup");
						return;
					}
				}
				else
				{
					// Non-string values, such as a decimal picked from the list, skip the empty
					// and parse checks and only get the range test.
					if (Convert.ToDecimal(e.Value) > trendDefinition.Sup)
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = String.Format(this.resMgr.GetString("StrFrequencyInfValidate"));
						log.Warn("inf is higher than sup");
						return;
					}
				}
			}
		}

		/// <summary>
		/// Mirror of the Inf selection handler for the upper limit. It updates Sup and supValue,
		/// and the Sup of matching External trends.
		/// </summary>
		private void comboFrequencySup_SelectedIndexChanged(object sender, RoutedEventArgs e)
		{
			log.Info("frequency band SUP selection");
			ComboBoxEdit comboFrequencySup = sender as ComboBoxEdit;
			if (comboFrequencySup.SelectedItem == null)
				return;
			var currentBand = FrequencyBands.Find(c => c.ID == (this.gridFrequencyBands.CurrentItem as FrequencyBand).ID);
			if (currentBand == null)
				return;
			log.Debug("frequency band SUP selection started");
			currentBand.Sup = (decimal)comboFrequencySup.SelectedItem;
			supValue = currentBand.Sup;
			foreach (var trend in TrendList.FindAll(t => t.CalculationParameters.FrequencyBand.ID == currentBand.ID &&
					t.ArchivedStatusType == ArchivedStatusType.External).ToList())
			{
				trend.CalculationParameters.FrequencyBand.Sup = (decimal)comboFrequencySup.SelectedItem;
			}
			this.HasChangedFrequencyBandView = true;
			log.Debug("frequency band SUP selection ended");
		}

		/// <summary>
		/// Same seeding as the Inf editor, with the current cell value stored in supValue.
		/// </summary>
		private void comboFrequencySup_EditorActivated(object sender, RoutedEventArgs e)
		{
			log.Debug("frequency sup editor activated started");
			ComboBoxEdit comboFrequencySup = sender as ComboBoxEdit;
			decimal currentInput = (decimal)this.gridFrequencyBands.CurrentCellValue;
			disableSelectedIndexChangedEvent = true;
			comboFrequencySup.SelectedItem = this.FrequencyBandValues.Find(i => i == currentInput);
			supValue = currentInput;
			disableSelectedIndexChangedEvent = false;
			log.Debug("frequency sup editor activated ended");
		}

		/// <summary>
		/// Typed Sup counterpart, with the same culture-dependent conversion and the same early
		/// exit when nothing is selected.
		/// </summary>
		private void comboFrequencySup_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			log.Info("frequency band SUP selection (typing)");
			ComboBoxEdit comboFrequencySup = sender as ComboBoxEdit;
			if (comboFrequencySup.SelectedItem == null)
				return;
			var currentBand = FrequencyBands.Find(c => c.ID == (this.gridFrequencyBands.CurrentItem as FrequencyBand).ID);
			if (currentBand == null)
				return;
			log.Trace("frequency band SUP selection (typing) started");
			currentBand.Sup = Convert.ToDecimal(comboFrequencySup.EditValue);
			supValue = currentBand.Sup;
			foreach (var trend in TrendList.FindAll(t => t.CalculationParameters.FrequencyBand.ID == currentBand.ID &&
					t.ArchivedStatusType == ArchivedStatusType.External).ToList())
			{
				trend.CalculationParameters.FrequencyBand.Sup = Convert.ToDecimal(comboFrequencySup.EditValue);
			}
			this.HasChangedFrequencyBandView = true;
			log.Trace("frequency band SUP selection (typing) ended");
		}

		/// <summary>
		/// Mirror of the Inf validation: a Sup below the band's Inf is rejected and an equal one
		/// passes. Example: with Inf 3.5, 3 fails and 3.5 passes.
		/// </summary>
		private void comboFrequencySup_Validate(object sender, ValidationEventArgs e)
		{
			ComboBoxEdit comboFrequencySup = sender as ComboBoxEdit;
			if (comboFrequencySup.SelectedItem == null)
				return;
			log.Debug("frequency sup validate started");
			var trendDefinition = this.FrequencyBands.Find(c => c.ID == (this.gridFrequencyBands.CurrentItem as FrequencyBand).ID);

			if (trendDefinition != null)
			{
				if (e.Value is string)
				{
					if ((e.Value as string) == string.Empty)
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = this.resMgr.GetString("StrFrequencyPleaseTypeSup");
						log.Warn("user specify an empty sup value for frequency band");
						return;
					}
					decimal valInt;
					try
					{
						valInt = Convert.ToDecimal(e.Value);
					}
					catch
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = this.resMgr.GetString("StrFrequencySupInvalid");
						log.Warn("user specify an invalid sup value for frequency band");
						return;
					}
					if (Convert.ToDecimal(e.Value) < trendDefinition.Inf)
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = String.Format(this.resMgr.GetString("StrFrequencySupValidate"));
						log.Warn("sup is lower than inf");
						return;
					}
				}
				else
				{
					if (Convert.ToDecimal(e.Value) < trendDefinition.Inf)
					{
						e.IsValid = false;
						e.ErrorType = ErrorType.Critical;
						e.ErrorContent = String.Format(this.resMgr.GetString("StrFrequencySupValidate"));
						log.Warn("sup is lower than inf");
						return;
					}
				}
			}
		}

		/// <summary>
		/// Loads the selected band's name into the text editor when it opens. Nothing happens when
		/// no band is selected.
		/// </summary>
		private void nameBand_EditorActivated(object sender, RoutedEventArgs e)
		{
			TextEdit nameBandUI = sender as TextEdit;
			FrequencyBand frequencyBand = (FrequencyBand)this.gridFrequencyBands.SelectedItem;
			if (frequencyBand == null)
				return;
			nameBandUI.EditValue = frequencyBand.Name;
		}

		/// <summary>
		/// Writes each name change straight onto the selected band object. Unlike the cell-value
		/// handler, it does not rename the band copies held by trends.
		/// </summary>
		private void nameBand_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			FrequencyBand currentBand = (FrequencyBand)this.gridFrequencyBands.SelectedItem;
			if (currentBand == null)
				return;
			currentBand.Name = (string)e.NewValue;
			this.HasChangedFrequencyBandView = true;
		}

		/// <summary>
		/// Rejects a null, empty or over-32-character name with a critical error and marks the
		/// event handled. A non-string value becomes null through the as-cast and is rejected too.
		/// Exceptions are only logged at debug level.
		/// </summary>
		private void nameBand_Validate(object sender, ValidationEventArgs e)
		{
			try
			{
				string name = e.Value as string;
				if (name == null || name == string.Empty || name.Length > MAX_FREQUENCYBAND_NAME_LENGTH)
				{
					e.IsValid = false;
					e.Handled = true;
					e.ErrorType = ErrorType.Critical;
					e.ErrorContent = this.resMgr.GetString("StrInvalidName");
				}
			}
			catch (Exception ex)
			{
				log.DebugFormat("error in band name validation {0}", ex.Message);
			}
		}
	}
}
