/*
 * Markup extension that supplies every value of an enum type as an array for binding, for example
 * as an ItemsSource.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Zendeza.Controls.Printing.View {
	/// <summary>
	/// MarkupExtonsion for Binding to Enum-Type
	/// </summary>
	/// <example>
	/// This example extracts an Enum yype directly from a property on a DataContext
	/// <com:EnumBindingSourceExtension EnumType="{x:Type WpfSamples:PetType}" x:Key="AnimalEnumKey" />
	/// </example>
	public class EnumBindingSourceExtension : MarkupExtension {
		private Type _enumType;
		public Type EnumType {
			get { return _enumType; }
			// Accepts null or an enum type, plain or Nullable; any other type throws at
			// assignment, so a wrong XAML type fails early.
			set {
				if ( value != _enumType ) {
					if ( null != value ) {
						Type enumType = Nullable.GetUnderlyingType( value ) ?? value;

						if ( !enumType.IsEnum )
							throw new ArgumentException( "Type must be for an Enum." );
					}

					_enumType = value;
				}
			}
		}

		public EnumBindingSourceExtension () { }
		public EnumBindingSourceExtension ( Type enumType ) {
			EnumType = enumType;
		}

		public override object ProvideValue ( IServiceProvider serviceProvider ) {
			if ( null == _enumType )
				throw new InvalidOperationException( "The EnumType must be specified." );

			Type actualEnumType = Nullable.GetUnderlyingType( _enumType ) ?? _enumType;
			Array enumValues = Enum.GetValues( actualEnumType );

			// For a plain enum the array from Enum.GetValues is returned as is.
			if ( actualEnumType == _enumType )
				return enumValues;

			// For Nullable<T> the array is one longer, with the values shifted to start at index
			// 1; index 0 keeps the element type's default, e.g. three members give four items.
			Array tempArray = Array.CreateInstance( actualEnumType, enumValues.Length + 1 );
			enumValues.CopyTo( tempArray, 1 );
			return tempArray;
		}
	}
}
