/*
 * Wraps an EegPrintSetting for two-way binding: each property reads from and writes to the model
 * at once and raises PropertyChanged, so the model always holds the latest edit. Some values are
 * reshaped on the way: page speed is kept as an integer in tenths, margins are kept in pixels at
 * 96 per inch but shown in centimetres, and a gain or speed of zero or less means the montage
 * value is used. The printer and event lists are queried afresh on every read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zendeza.Domain.Entities;
using System;
using Zendeza.Services.Eeg.Event;
using System.Linq;
using System.Printing;
using Zendeza.Services.Settings.Types;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Controls.Printing.ViewModel {
	public enum PageMarginUnits {
		Pixel,
		Inch,
		Centimeter
	}
	public class PrinterSettingViewModel : INotifyPropertyChanged {
		private EegPrintSetting _model = new EegPrintSetting();

		public PrinterSettingViewModel ( EegPrintSetting model ) {
			_model = model;
		}
		#region Random
		/// <summary>
		/// Conversions assume 96 pixels per inch and 2.54 cm per inch; 1 cm is about 37.8 px and 96
		/// px is exactly 2.54 cm.
		/// </summary>
		private double ConvertPxToCm ( double input ) {
			return input * ( 1 / 96.0 ) * 2.54;
		}
		private double ConvertPxToInch ( double input ) {
			return input * ( 1 / 96.0 );
		}

		private double ConvertInchToPx ( double input ) {
			return input * 96;
		}
		private double ConvertCmToPx ( double input ) {
			return input * ( 96 / 2.54 );
		}
		#endregion

		public bool ShowPrintDialog {
			get { return _model.ShowPrintDialog; }
			set {
				_model.ShowPrintDialog = value;
				RaisePropertyChanged( "ShowPrintDialog" );
			}
		}
		/// <summary>
		/// Builds a new list of local and connected print queue names on each read.
		/// </summary>
		public List<string> PrinterNames {
			get {
				using ( var server = new LocalPrintServer() )
				using ( var queues = server.GetPrintQueues(
					new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections } ) ) {
					return new List<string>( queues.Select( v => v.Name ) );
				}
			}
		}

		public string PrinterName {
			get { return _model.PrinterName; }
			set {
				// A new printer drops the stored DEVMODE bytes, which belong to the old driver;
				// assigning the same name again keeps them.
				if ( value != _model.PrinterName ) {
					DevModeArray = null;
					_model.PrinterName = value;
				}

				RaisePropertyChanged( "PrinterName" );
			}
		}
		public byte[] DevModeArray {
			get { return _model.DevModeArray; }
			set {
				_model.DevModeArray = value;
				RaisePropertyChanged( "DevModeArray" );
			}
		}

		public double ReferenceGain {
			get { return _model.ReferenceGain; }
			set {
				_model.ReferenceGain = value;
				RaisePropertyChanged( "ReferenceGain" );
			}
		}
		/// <summary>
		/// Derived from ReferenceGain: unchecking sets 70, and only ReferenceGain raises a change
		/// notification.
		/// </summary>
		public bool IsReferenceGainFromMontage {
			get { return ReferenceGain <= 0; }
			set {
				if ( value == true )
					ReferenceGain = 0D;
				else
					ReferenceGain = 70D;
			}
		}

		/// <summary>
		/// Stored as integer tenths and truncated: 1.5 becomes 15 and reads back as 1.5, while 1.55
		/// also becomes 15.
		/// </summary>
		public double PageSpeed {
			get { return _model.PageSpeed / 10D; }
			set {
				_model.PageSpeed = (int) ( value * 10 );
				RaisePropertyChanged( "PageSpeed" );
			}
		}
		/// <summary>
		/// True when the speed is zero or less; choosing the other option restores 1.5.
		/// </summary>
		public bool IsPageSpeedFromMontage {
			get { return PageSpeed <= 0; }
			set {
				if ( value == true )
					PageSpeed = 0;
				else
					PageSpeed = 1.5D;
			}
		}

		public PrintHeadingType Heading {
			get { return _model.Heading; }
			set {
				_model.Heading = value;
				RaisePropertyChanged( "Heading" );
			}
		}
		public bool HeadingOnFirstSheetOnly {
			get { return _model.HeadingOnFirstSheetOnly; }
			set {
				_model.HeadingOnFirstSheetOnly = value;
				RaisePropertyChanged( "HeadingOnFirstSheetOnly" );
			}
		}

		public bool TruncatePage {
			get { return _model.TruncatePage; }
			set {
				_model.TruncatePage = value;
				RaisePropertyChanged( "TruncatePage" );
			}
		}

		public PrintGridType Grid {
			get { return _model.Grid; }
			set {
				_model.Grid = value;
				RaisePropertyChanged( "Grid" );
			}
		}

		public SelectionModeType SelectionMode {
			get { return _model.SelectionMode; }
			set {
				_model.SelectionMode = value;
				RaisePropertyChanged( "SelectionMode" );
			}
		}

		public Guid EventDefinitionID {
			get { return _model.EventDefinitionID; }
			set {
				_model.EventDefinitionID = value;
				RaisePropertyChanged( "EventDefinitionID" );
			}
		}

		public EventMarkerDefinition EventDefinition {
			// Looks up the definition with the stored ID; the result is null when none matches,
			// including when the list is empty.
			get {
				return EventDefinitions.FirstOrDefault( e => e.ID == _model.EventDefinitionID );
			}
			// Only the ID is kept in the model, so the setter needs a non-null definition.
			set {
				_model.EventDefinitionID = value.ID;
				RaisePropertyChanged( "EventDefinition" );
			}
		}
		public List<EventMarkerDefinition> EventDefinitions {
			// Fetched from the service on every read; any exception gives an empty list, so the
			// combo box shows nothing instead of failing.
			get {
				var eventService = EventDefinitionSetupService.Instance;
				try {
					return eventService.GetAllEventDefinitions();
				} catch {
					return new List<EventMarkerDefinition>();
				}
			}
		}


		public double Seconds {
			get { return _model.Seconds; }
			set {
				_model.Seconds = value;
				RaisePropertyChanged( "Seconds" );
			}
		}

		public int SecondsBeforeInstantEvent {
			get { return _model.SecondsBeforeInstantEvent; }
			set {
				_model.SecondsBeforeInstantEvent = value;
				RaisePropertyChanged( "SecondsBeforeInstantEvent" );
			}
		}

		public int SecondsAfterInstantEvent {
			get { return _model.SecondsAfterInstantEvent; }
			set {
				_model.SecondsAfterInstantEvent = value;
				RaisePropertyChanged( "SecondsAfterInstantEvent" );
			}
		}

		/// <summary>
		/// Fixed at centimetres, so the margin properties below always convert; their other
		/// branches run only if this returns another unit.
		/// </summary>
		public PageMarginUnits MarginUnit { get { return PageMarginUnits.Centimeter; } }

		/// <summary>
		/// Shows the stored pixel value in MarginUnit, e.g. 75.59 px reads as about 2 cm.
		/// </summary>
		public double MarginLeft {
			get {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						return ConvertPxToInch( _model.MarginLeft );
					case PageMarginUnits.Centimeter:
						return ConvertPxToCm( _model.MarginLeft );
					default:
						return _model.MarginLeft;
				}
			}
			// Converts the typed value back to pixels before storing, e.g. 2 cm becomes about
			// 75.59 px; MarginTop, MarginRight and MarginBottom repeat this pattern.
			set {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						value = ConvertInchToPx( value );
						break;
					case PageMarginUnits.Centimeter:
						value = ConvertCmToPx( value );
						break;
				}

				_model.MarginLeft = value;
				RaisePropertyChanged( "MarginLeft" );
			}
		}
		public double MarginTop {
			get {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						return ConvertPxToInch( _model.MarginTop );
					case PageMarginUnits.Centimeter:
						return ConvertPxToCm( _model.MarginTop );
					default:
						return _model.MarginTop;
				}
			}
			set {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						value = ConvertInchToPx( value );
						break;
					case PageMarginUnits.Centimeter:
						value = ConvertCmToPx( value );
						break;
				}
				_model.MarginTop = value;
				RaisePropertyChanged( "MarginTop" );
			}
		}
		public double MarginRight {
			get {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						return ConvertPxToInch( _model.MarginRight );
					case PageMarginUnits.Centimeter:
						return ConvertPxToCm( _model.MarginRight );
					default:
						return _model.MarginRight;
				}
			}
			set {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						value = ConvertInchToPx( value );
						break;
					case PageMarginUnits.Centimeter:
						value = ConvertCmToPx( value );
						break;
				}
				_model.MarginRight = value;
				RaisePropertyChanged( "MarginRight" );
			}
		}
		public double MarginBottom {
			get {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						return ConvertPxToInch( _model.MarginBottom );
					case PageMarginUnits.Centimeter:
						return ConvertPxToCm( _model.MarginBottom );
					default:
						return _model.MarginBottom;
				}
			}
			set {
				switch ( MarginUnit ) {
					case PageMarginUnits.Inch:
						value = ConvertInchToPx( value );
						break;
					case PageMarginUnits.Centimeter:
						value = ConvertCmToPx( value );
						break;
				}
				_model.MarginBottom = value;
				RaisePropertyChanged( "MarginBottom" );
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void RaisePropertyChanged ( string propertyName ) {
			if ( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}
	}
}
