/*
 * Converts between values of a UnitBase-derived unit type and their text, for any unit family
 * named by the two type arguments. Convert renders the value with ToString. ConvertBack parses the
 * text into a new TUnitType and falls back to the type's DefaultUnit when it gets a number but no
 * unit. Text that still fails returns UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Rendario.Types;

namespace Maps.Plugins.Views.Converters
{
    public class UnitBaseConverter<TUnitClass, TUnitType> : IValueConverter
        where TUnitClass : UnitDefinition
        where TUnitType : UnitBase<TUnitClass, TUnitType>, new()
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For null the result is a new default TUnitType object rather than text.
            if (value != null)
            {
                TUnitType unitValue = (TUnitType)value;
                return unitValue.ToString();
            }
            return new TUnitType();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    // A value that is not a string throws InvalidCastException here, which the
                    // FormatException handler below does not catch.
                    string inputString = (string)value;
                    double convertedValue;
                    TUnitClass unitClass;
                    bool couldParse = UnitBase<TUnitClass, TUnitType>.ParseForValueAndUnit(inputString, out convertedValue, out unitClass);

                    if (couldParse)
                    {
                        // parse succesful, return the value
                        TUnitType parsedValue = new TUnitType();
                        parsedValue.SetValue(convertedValue, unitClass);
                        return parsedValue;
                    }
                    // Reached when parsing reports failure but gives no unit and a number that is
                    // not NaN; a result of 12 with no unit then becomes 12 in DefaultUnit.
                    if (unitClass == null && !Double.IsNaN(convertedValue))
                    {
                        // parse succesful without an unit, set it to default
                        TUnitType parsedValue = new TUnitType();
                        parsedValue.SetValue(convertedValue, parsedValue.DefaultUnit);
                        return parsedValue;
                    }
                }
                catch (FormatException) { }
                // UnsetValue, and not null, leaves the binding source as it is.
                return System.Windows.DependencyProperty.UnsetValue; // couldn't parse, do not convert value
            }
            // A null from the target goes back to the source as null.
            return null;
        }

        #endregion IValueConverter Members
    }
}
