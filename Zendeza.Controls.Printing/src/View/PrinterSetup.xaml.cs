/*
 * Hosts the print-settings panel and runs the printer driver's own properties dialog. Assigning
 * Setting builds a fresh PrinterSettingViewModel that the XAML binds to. The driver button takes
 * the chosen printer, loads any DEVMODE bytes saved earlier into a PrinterSettings, shows the
 * driver dialog owned by this window, and reads the result back into DevModeArray, which the view
 * model stores in the setting. The bytes move through global memory handles that are locked,
 * copied and freed with the Win32 calls declared here.
 */
using Zendeza.Controls.Printing.ViewModel;
using Zendeza.Services.Settings.Objects;
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Zendeza.Controls.Printing.View {
	/// <summary>
	/// Interaction logic for PrinterSetup.xaml
	/// </summary>
	public partial class PrinterSetup : UserControl {
		[DllImport( "kernel32.dll" )]
		private static extern IntPtr GlobalLock ( IntPtr hMem );

		[DllImport( "kernel32.dll" )]
		private static extern bool GlobalUnlock ( IntPtr hMem );

		[DllImport( "kernel32.dll" )]
		private static extern bool GlobalFree ( IntPtr hMem );

		[DllImport( "kernel32.dll" )]
		private static extern IntPtr GlobalSize ( IntPtr hMem );
		private const int DM_OUT_BUFFER = 14;
		private const int IDOK = 1;

		[DllImport( "winspool.Drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall )]

		private static extern int DocumentProperties ( IntPtr hwnd, IntPtr hPrinter, [MarshalAs( UnmanagedType.LPWStr )] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode );

		[Category( "Custom" )]
		public EegPrintSetting Setting {
			get { return (EegPrintSetting)this.GetValue( SettingProperty ); }
			set { this.SetValue( SettingProperty, value ); }
		}
		/// <summary>
		/// Every new Setting value, null included, replaces the view model, so edits always go to
		/// the setting object currently assigned.
		/// </summary>
		public static readonly DependencyProperty SettingProperty = DependencyProperty.Register( "Setting", typeof( EegPrintSetting ), typeof( PrinterSetup ),
			new FrameworkPropertyMetadata( null, new PropertyChangedCallback( delegate ( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
				( d as PrinterSetup ).PrinterSettingViewModel = new PrinterSettingViewModel( e.NewValue as EegPrintSetting );
			} ) ) );

		private PrinterSettingViewModel PrinterSettingViewModel {
			get { return (PrinterSettingViewModel)GetValue( PrinterSettingViewModelProperty ); }
			set { SetValue( PrinterSettingViewModelProperty, value ); }
		}
		private static readonly DependencyProperty PrinterSettingViewModelProperty = DependencyProperty.Register( "PrinterSettingViewModel", typeof( PrinterSettingViewModel ), typeof( PrinterSetup ),
			new PropertyMetadata( null ) );

		public PrinterSetup () {
			InitializeComponent();
		}

		private void btn_PrinterSettings_Click ( object sender, RoutedEventArgs e ) {
			// There is nothing to configure without a view model and a chosen printer.
			if ( PrinterSettingViewModel == null )
				return;

			if ( string.IsNullOrEmpty( PrinterSettingViewModel.PrinterName ) )
				return;

			//Get Handle
			IntPtr handle = ( PresentationSource.FromVisual( this ) as HwndSource ).Handle;

			//First, try this
			PrinterSettings printerSettings = new PrinterSettings {
				PrinterName = PrinterSettingViewModel.PrinterName
			};
			// Stored bytes are applied first so the dialog opens on the previous driver choices
			// rather than the printer defaults.
			if ( PrinterSettingViewModel.DevModeArray != null )
				SetDevmode( printerSettings, PrinterSettingViewModel.DevModeArray, handle );

			printerSettings = OpenPrinterPropertiesDialog( printerSettings, handle );

			PrinterSettingViewModel.DevModeArray = GetDevmode( printerSettings, handle );
		}

		/// <summary>
		/// The first DocumentProperties call, with no output buffer and mode 0, returns the buffer
		/// size needed; the second fills that buffer with the dialog's result, starting from the
		/// current DEVMODE. When the dialog is confirmed, the buffer is loaded into both the printer
		/// and its default page settings before both memory blocks are freed, so the returned PrinterSettings no longer
		/// depends on them.
		/// </summary>
		public PrinterSettings OpenPrinterPropertiesDialog ( PrinterSettings printerSettings, IntPtr pHandle ) {
			IntPtr hDevMode = printerSettings.GetHdevmode();

			IntPtr pDevMode = GlobalLock( hDevMode );
			int fMode = 0;
			IntPtr ptrToDevMode = Marshal.AllocHGlobal( DocumentProperties( pHandle, IntPtr.Zero, printerSettings.PrinterName, IntPtr.Zero, pDevMode, fMode ) );
			fMode = DM_OUT_BUFFER;

			int result = DocumentProperties( pHandle, IntPtr.Zero, printerSettings.PrinterName, ptrToDevMode, pDevMode, fMode );
			GlobalUnlock( hDevMode );

			if ( result == IDOK ) {
				printerSettings.SetHdevmode( ptrToDevMode );
				printerSettings.DefaultPageSettings.SetHdevmode( ptrToDevMode );
			}

			GlobalFree( hDevMode );
			Marshal.FreeHGlobal( ptrToDevMode );

			return printerSettings;
		}
		/// <summary>
		/// Reads the DEVMODE of the default page settings into a byte array whose length is the
		/// size reported by DocumentProperties. On any exception the handle is released and the
		/// array assigned so far is returned, which is null if the failure came before it was
		/// created.
		/// </summary>
		private byte[] GetDevmode ( PrinterSettings printerSettings, IntPtr pHandle ) {
			IntPtr hDevMode = IntPtr.Zero;
			IntPtr pDevMode = IntPtr.Zero;
			IntPtr hPrinter = pHandle;
			byte[] devModeArray = null;
			try {
				hDevMode = printerSettings.GetHdevmode( printerSettings.DefaultPageSettings );
				pDevMode = GlobalLock( hDevMode );
				int iDevModeSize = DocumentProperties( hPrinter, IntPtr.Zero, printerSettings.PrinterName, IntPtr.Zero, pDevMode, 0 );
				devModeArray = new byte[iDevModeSize];

				for ( int i = 0; i < iDevModeSize; i++ )
					devModeArray[i] = Marshal.ReadByte( pDevMode, i );

				// Cleanup
				GlobalUnlock( hDevMode );
				GlobalFree( hDevMode );

				hDevMode = IntPtr.Zero;

				return devModeArray;
			} catch ( Exception ) {
				if ( hDevMode != IntPtr.Zero ) {
					GlobalUnlock( hDevMode );
					GlobalFree( hDevMode );
					hDevMode = IntPtr.Zero;
				}
			}
			return devModeArray;
		}


		/// <summary>
		/// Overwrites a fresh DEVMODE byte by byte with the stored array when it fits, then loads it into the
		/// printer and its default page settings; the handle is freed only after both SetHdevmode
		/// calls. Exceptions are caught and the handle is released.
		/// </summary>
		private void SetDevmode ( PrinterSettings printerSettings, byte[] devModeArray, IntPtr pHandle ) {
			IntPtr hDevMode = IntPtr.Zero;
			IntPtr pDevMode = IntPtr.Zero;

			try {
				hDevMode = printerSettings.GetHdevmode( printerSettings.DefaultPageSettings );
				pDevMode = GlobalLock( hDevMode );

				if ( devModeArray.Length <= GlobalSize( hDevMode ).ToInt64() )
					for ( int i = 0; i < devModeArray.Length; i++ )
						Marshal.WriteByte( pDevMode, i, devModeArray[i] );

				GlobalUnlock( hDevMode );

				printerSettings.SetHdevmode( hDevMode );
				printerSettings.DefaultPageSettings.SetHdevmode( hDevMode );
				GlobalFree( hDevMode );
			} catch ( Exception ) {
				if ( hDevMode != IntPtr.Zero ) {
					GlobalUnlock( hDevMode );
					GlobalFree( hDevMode );
					hDevMode = IntPtr.Zero;
				}
			}
		}
	}
}
