/*
 * Dialog view model that loads the print setting from the shared settings service when created and
 * saves it back when the OK command runs. The window properties fix a non-resizable dialog sized
 * to its content, which is why Width and Height are zero.
 */
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Core.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;
using System.Printing;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Mvvm;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Controls.Printing.ViewModel {
	public sealed class PrinterSetupViewModel : ViewModelBase, IDialogOption {
		private EegPrintSetting eegPrintSetting;

		public WindowState WindowState { get { return WindowState.Normal; } }
		public ResizeMode ResizeMode { get { return ResizeMode.NoResize; } }
		public WindowStyle WindowStyle { get { return WindowStyle.SingleBorderWindow; } }
		public SizeToContent SizeToContent { get { return SizeToContent.WidthAndHeight; } }
		public double Width { get { return 0; } }
		public double Height { get { return 0; } }

		/// <summary>
		/// Resolved in the field initializer, which runs before the constructor body reads the
		/// setting.
		/// </summary>
		private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

		public EegPrintSetting PrinterSetting {
			get { return GetProperty( () => PrinterSetting ); }
			set { SetProperty( () => PrinterSetting, value ); }
		}

		public UICommand CommandOk { get; private set; }

		public PrinterSetupViewModel () {

			PrinterSetting = settingsService.GetSetting<EegPrintSetting>();
			

			CommandOk = new UICommand {
				Caption = "OK",
				IsCancel = false,
				IsDefault = true,
				Command = new DelegateCommand( () => {
					// Stores whatever PrinterSetting holds at the moment OK is run.
					settingsService.SetSetting( PrinterSetting );
				} )
			};
		}
	}
}
