/*
 * WPF binding converters that show stored values in the user's chosen units and add unit labels to
 * captions. Each converter reads the global MPSettings at call time, so a settings change affects
 * only bindings that are evaluated again. Numbers are treated as millimetres, Celsius or degrees,
 * converted when another unit is selected, and rounded to DisplayPrecision. A float or double
 * comes back as a rounded double and a string as text. The "---" placeholder is kept or mapped to
 * null depending on the converter. Label converters append a suffix such as " (mm)" to strings and
 * return other values unchanged.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using API.Globals;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.ResourceConverters
{
    /// <summary>
    /// Shows millimetre values in inches when LengthUnit is Inch and otherwise only rounds them.
    /// ConvertBack multiplies by 25.4 to get millimetres back.
    /// </summary>
    public class LengthUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and UnsetValue, which WPF passes before a binding has a value, both map to
            // null.
            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.LengthUnit == LengthUnitType.LengthUnit_Inch)
            {
                // Inch branch example: 50.8 mm / 25.4 gives 2, and 10 mm gives 0.3937... shown as
                // 0.394 at DisplayPrecision 3.
                if (value.GetType() == typeof(float))
                    return Math.Round((float)value / 25.4, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round((double)value / 25.4, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                {
                    // The placeholder is handed back as it is rather than parsed.
                    if (value == "---")
                        return value;

                    try
                    {
                        // double.Parse uses the current thread culture, not the culture argument,
                        // so the text must use the system's decimal separator.
                        double val = Math.Round(double.Parse((string)value) / 25.4, MPSettings.DisplayPrecision);
                        // Default ToString drops trailing zeros, so 0.5 stays "0.5" even at
                        // precision 3, unlike the fixed-decimal millimetre branch below.
                        return val.ToString();

                    }
                    catch (System.FormatException ex)
                    {
                        // Unparsable text is logged with its stack trace and shown as typed,
                        // instead of failing the binding.
                        LogError.logger.Error($"FormatException Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        LogError.logger.Error($"Exception Caused by value: {value}");                       
                        return value;
                    }

                }
                else
                    return null;
            }
            else
            {
                // Millimetre branch: strings are re-formatted with a fixed number of decimals, so
                // "12.3" at DisplayPrecision 3 becomes "12.300".
                if (value.GetType() == typeof(string))
                {
                    if (value == "---")
                        return value;

                    try
                    {

                        double val = Math.Round(double.Parse((string)value), MPSettings.DisplayPrecision);
                        return val.ToString("F" + MPSettings.DisplayPrecision.ToString());

                    }
                    catch (System.FormatException ex)
                    {
                        LogError.logger.Error($"FormatException Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        LogError.logger.Error($"Exception Caused by value: {value}");
                        return value;
                    }
                }


                else if (value.GetType() == typeof(float))
                    return Math.Round((float)value, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round((double)value, MPSettings.DisplayPrecision);
                else
                    return value;
            }
        }

        /// <summary>
        /// Turns displayed values back into millimetres, for example 2 in times 25.4 gives 50.8.
        /// The result is rounded to DisplayPrecision, so the precision shown also limits the
        /// precision written back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.LengthUnit == LengthUnitType.LengthUnit_Inch)
            {
                if (value.GetType() == typeof(float))
                    return Math.Round((float)value * 25.4, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round((double)value * 25.4, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                {
                    // Inch strings are not checked for "---" here, so that text reaches the parse
                    // and comes back through the logging path unchanged.
                    try
                    {

                        double val = Math.Round(double.Parse((string)value) * 25.4, MPSettings.DisplayPrecision);
                        // Fixed decimals apply here, so "1" inch becomes "25.400" at precision 3.
                        return val.ToString("F" + MPSettings.DisplayPrecision.ToString());

                    }
                    catch (System.FormatException ex)
                    {
                        LogError.logger.Error($"FormatException Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        LogError.logger.Error($"Exception Caused by value: {value}");
                        return value;
                    }
                }
                else
                    return null;
            }
            else
            {
                if (value.GetType() == typeof(string))
                {
                    if (value == "---")
                        return value;

                    try
                    {

                        // Millimetre text is only rounded and re-formatted, the same as in
                        // Convert's millimetre branch.
                        double val = Math.Round(double.Parse((string)value), MPSettings.DisplayPrecision);
                        return val.ToString("F" + MPSettings.DisplayPrecision.ToString());

                    }
                    catch (System.FormatException ex)
                    {
                        LogError.logger.Error($"FormatException Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        LogError.logger.Error($"Exception Caused by value: {value}");
                        return value;
                    }
                }
                else if (value.GetType() == typeof(float))
                    return Math.Round((float)value, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round((double)value, MPSettings.DisplayPrecision);
                else
                    return value;
            }



        }
    }

    /// <summary>
    /// Appends the active length unit to a caption: " (in)" for Inch and " (mm)" for any other
    /// setting. Non-string values are returned unchanged.
    /// </summary>
    public class LengthUnitForLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.LengthUnit == LengthUnitType.LengthUnit_Inch)
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (in)");
                else
                    return value;
            }
            else
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (mm)");
                else
                    return value;
            }



        }

        /// <summary>
        /// Applies the same suffix as Convert rather than removing it.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {


            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.LengthUnit == LengthUnitType.LengthUnit_Inch)
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (in)");
                else
                    return value;
            }
            else
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (mm)");
                else
                    return value;
            }
        }
    }

    /// <summary>
    /// Shows Celsius values in Fahrenheit when TempUnit is F. For any other unit the value is
    /// returned untouched and not rounded.
    /// </summary>
    public class TempUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.TempUnit == TemperatureUnitType.TempUnit_F)
            {
                // F = C × 1.8 + 32, for example 100 °C gives 212 and 37 °C gives 98.6 after
                // rounding.
                if (value.GetType() == typeof(float))
                    return Math.Round(((float)value * 1.8f) + 32, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round(((double)value * 1.8f) + 32, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                {
                    // Text that will not parse, such as "---", is returned unchanged, as in the
                    // length converter.
                    if (!double.TryParse((string)value, out double celsius))
                        return value;
                    // Multiplying by the float constant 1.8f widens it to about 1.79999995. For
                    // example, 100 then gives 211.9999952, which rounding to small precisions
                    // shows as 212.
                    double val = Math.Round(celsius * 1.8f + 32, MPSettings.DisplayPrecision);
                    // Default ToString drops trailing zeros here, while ConvertBack's string path
                    // keeps a fixed number of decimals.
                    return val.ToString();
                }
                else
                    return null;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Fahrenheit back to Celsius: (F − 32) × 0.5555555, about 5/9. For example, 212 gives
        /// about 99.999994, which rounds to 100 at small precisions.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.TempUnit == TemperatureUnitType.TempUnit_F)
            {
                if (value.GetType() == typeof(float))
                    return Math.Round(((float)value - 32.0) * 0.5555555f, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round(((double)value - 32) * 0.5555555f, MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                {
                    // Unparsable text, including the placeholder, is returned as typed.
                    if (!double.TryParse((string)value, out double fahrenheit))
                        return value;
                    double val = Math.Round((fahrenheit - 32) * 0.5555555f, MPSettings.DisplayPrecision);
                    return val.ToString("F" + MPSettings.DisplayPrecision.ToString());
                }
                else
                    return null;
            }
            else
            {
                return value;
            }
        }
    }

    /// <summary>
    /// The check is on C here, so any unit other than C is labelled " (F)".
    /// </summary>
    public class TempUnitForLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.TempUnit == TemperatureUnitType.TempUnit_C)
            {

                if (value.GetType() == typeof(string))
                    return ((string)value + " (C)");
                else
                    return value;
            }
            else
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (F)");
                else
                    return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.TempUnit == TemperatureUnitType.TempUnit_C)
            {

                if (value.GetType() == typeof(string))
                    return ((string)value + " (C)");
                else

                    return value;
            }
            else
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (F)");
                else
                    return value;
            }
        }
    }

    /// <summary>
    /// Angles are treated as degrees and converted to radians or arcseconds. Any other setting,
    /// including degrees, passes the value through unrounded.
    /// </summary>
    public class AngleUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unlike the length converter, the "---" placeholder is mapped to null here, so the
            // target shows nothing.
            if (value == null || value == DependencyProperty.UnsetValue || value == "---") return null;

            if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_Rad)
            {
                // Degrees to radians multiplies by π/180, for example 180° gives 3.1416 at
                // precision 4.
                if (value.GetType() == typeof(float))
                    return Math.Round(((float)value * 0.017453292519943295), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round(((double)value * 0.017453292519943295), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                {
                    // Non-numeric text makes double.Parse throw a FormatException, and this method
                    // does not catch it.
                    double val = Math.Round((double.Parse((string)value) * 0.017453292519943295), MPSettings.DisplayPrecision);
                    return val.ToString();
                }
                else
                    return null;
            }
            else if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_ArcSec)
            {
                // One degree is 3600 arcseconds, for example 0.5° gives 1800.
                if (value.GetType() == typeof(float))
                    return Math.Round(((float)value * 3600), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round(((double)value * 3600), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                    return Math.Round((double.Parse((string)value) * 3600), MPSettings.DisplayPrecision).ToString();
                else
                    return null;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Inverse of Convert: radians are divided by π/180 and arcseconds by 3600, so 1800
        /// arcseconds gives 0.5. The "---" placeholder is not intercepted here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_Rad)
            {
                if (value.GetType() == typeof(float))
                    return Math.Round(((float)value / 0.017453292519943295), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round(((double)value / 0.017453292519943295), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                    return Math.Round((double.Parse((string)value) / 0.017453292519943295), MPSettings.DisplayPrecision).ToString();
                else
                    return null;
            }
            else if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_ArcSec)
            {
                if (value.GetType() == typeof(float))
                    return Math.Round(((float)value / 3600), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(double))
                    return Math.Round(((double)value / 3600), MPSettings.DisplayPrecision);
                else if (value.GetType() == typeof(string))
                    return Math.Round((double.Parse((string)value) / 3600), MPSettings.DisplayPrecision).ToString();
                else
                    return null;
            }
            else
            {
                return value;
            }
        }
    }

    /// <summary>
    /// The suffix follows AngleUnit: " (deg)", " (arcs)", or " (rad)" for any other value.
    /// </summary>
    public class AngleUnitForLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_Deg)
            {

                if (value.GetType() == typeof(string))
                    return ((string)value + " (deg)");
                else
                    return value;
            }
            else if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_ArcSec)
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (arcs)");
                else
                    return value;
            }
            else
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (rad)");
                else
                    return value;
            }
        }

        /// <summary>
        /// Mirrors Convert, appending the suffix again rather than stripping it.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return null;

            if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_Deg)
            {

                if (value.GetType() == typeof(string))
                    return ((string)value + " (deg)");
                else
                    return value;
            }
            else if (MPSettings.AngleUnit == AngleUnitType.AngleUnit_ArcSec)
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (arcs)");
                else
                    return value;
            }
            else
            {
                if (value.GetType() == typeof(string))
                    return ((string)value + " (rad)");
                else
                    return value;
            }
        }
    }
}
