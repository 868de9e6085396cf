/*
 * Gathers five settings categories into one options dialog, shown as a fixed-size tool window
 * sized to its content. Load and Save pass through to every category in the order of Options, so a
 * host only needs to call this container.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Framework.Settings.Abstractions;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Settings.ViewModel
{
	public class BackstageOptionsViewModel : ViewModelBase, ISettingsContainer, IDialogOption
	{
		public WindowState WindowState => WindowState.Normal;

		public ResizeMode ResizeMode => ResizeMode.NoResize;

		public WindowStyle WindowStyle => WindowStyle.ToolWindow;

		public SizeToContent SizeToContent => SizeToContent.WidthAndHeight;

		public double Width { get; set; }

		public double Height { get; set; }

		readonly ResourceManager resMgr =
			ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

		public BackstageOptionsViewModel(OptionsEegPreferencesViewModel optionsEegPreferencesViewModel,
			OptionsCalibrationViewModel optionsCalibrationViewModel, OptionsPreferencesViewModel optionsPreferencesViewModel,
			OptionsScreenCaptureViewModel optionsScreenCaptureViewModel, OptionsSystemPreferencesViewModel optionsSystemPreferencesViewModel)
		{
			// The array order, not the constructor parameter order, sets the category order:
			// calibration, preferences, EEG preferences, screen capture, system preferences.
			Options = new ISettingsCategory[]
			{
				optionsCalibrationViewModel,
				optionsPreferencesViewModel,
				optionsEegPreferencesViewModel,
				optionsScreenCaptureViewModel,
				optionsSystemPreferencesViewModel
			};

		}
		public IEnumerable<ISettingsCategory> Options { get; }

		public void Load()
		{
			// Each category must also implement ISettingsContainer; one that does not makes this
			// cast throw InvalidCastException and ends the loop.
			foreach (var item in Options)
			{
				((ISettingsContainer)item).Load();
			}
		}

		public void Save()
		{
			foreach (var item in Options)
			{
				((ISettingsContainer)item).Save();
			}
		}
		/// <summary>
		/// Stored through ViewModelBase's GetProperty/SetProperty, which raise change notification
		/// for bindings; nothing in this class sets it.
		/// </summary>
		public bool CanModifySettings
		{
			get => GetProperty(() => CanModifySettings);
			set => SetProperty(() => CanModifySettings, value);
		}

		public bool IsBrainQuickLight
		{
			get => GetProperty(()=>IsBrainQuickLight);
			set => SetProperty(()=>IsBrainQuickLight, value);
		}

		public bool IsBrainQuick
		{
			get => GetProperty(()=>IsBrainQuick);
			set => SetProperty(()=>IsBrainQuick, value);
		}
	}
}
