/*
 * Converts a bool to one of two configured values of type T for WPF bindings, and back again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace MeasurePro.Models
{
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }
        public T False { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Null or any non-bool value yields False.
            return value is bool && (bool)value ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Returns true only for a T equal to True; null, a different type or the False value
            // all give false.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, True);
        }
    }
}
