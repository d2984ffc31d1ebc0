/*
 * Converts measurement values between the internal units (millimetres, degrees, Celsius) and the
 * display units chosen in the shared MPSettings, and formats them as text at the configured
 * precision. Most methods read LengthUnit, AngleUnit, TempUnit and the two precision settings on
 * every call, so a settings change takes effect on the next conversion. The object overloads
 * branch on the exact runtime type (float, double or string). The ForLabel methods only append a
 * unit suffix, and a few overloads take the unit as an argument and convert from inches back to
 * millimetres.
 */
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows;

namespace MeasurePro.ResourceConverters
{
    public static class UnitsConverter
    {
        /// <summary>
        /// Converts millimetres to the display length unit, rounded to DisplayPrecision decimals;
        /// for example, 50.8 with inches and precision 2 gives 2. Math.Round accepts only 0–15
        /// digits and rounds halves to even, so 2.5 at 0 digits becomes 2.
        /// </summary>
        public static double ConvertLengthToDisplay(double value)
        {
            if (MPSettings.LengthUnit == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                return Math.Round((float)value / 25.4, MPSettings.DisplayPrecision);
            }
            return Math.Round(((float)value), MPSettings.DisplayPrecision);
        }

        /// <summary>
        /// Scales a degree value to the display angle unit and rounds it to DisplayPrecisionAngle.
        /// The factor stays 1 for degrees, becomes π/180 for radians and 3600 for arc seconds, so
        /// 0.5° shown in arc seconds is 1800.
        /// </summary>
        public static double ConvertAngleToDisplay(double value)
        {
            double coefficient = 1;

            if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_Rad)
            {
                // This is π/180 written out as a literal; the string-producing methods below get
                // the same factor from Math.PI / 180.
                coefficient = 0.0174532925199432957692222;
            }
            else if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_ArcSec)
            {
                coefficient = 60 * 60;
            }
            return Math.Round(value * coefficient, MPSettings.DisplayPrecisionAngle);
        }
        
        /// <summary>
        /// Float variant: it divides by 25.4 for inches but, unlike the double overload, applies no
        /// rounding.
        /// </summary>
        public static float ConvertLengthToDisplay(float value)
        {
            if (MPSettings.LengthUnit == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                return value / 25.4f;
            }
            return value;
        }

        /// <summary>
        /// Extension forms (value.ConvertToSelected...UnitAndToString()) of the object overloads below.
        /// </summary>
        public static string ConvertToSelectedLengthUnitAndToString(this double value) => ConvertToSelectedLengthUnitAndToString((object)value);
        /// <summary>
        /// The cast to object is needed so that overload resolution picks the object overload;
        /// without it, each call would bind back to the typed extension method itself.
        /// </summary>
        public static string ConvertToSelectedLengthUnitAndToString(this float value) => ConvertToSelectedLengthUnitAndToString((object)value);
        public static string ConvertToSelectedAngleUnitAndToString(this double value) => ConvertToSelectedAngleUnitAndToString((object)value);

        /// <summary>
        /// Name: ConvertToSelectedLengthUnitAndToString
        /// Functionality: Converts the value to the selected display length unit from settings and converts the value to string.
        /// </summary>
        public static string ConvertToSelectedLengthUnitAndToString(object value)
        {
            // Null and the empty string both give an empty string, so a blank binding shows
            // nothing.
            if (value == null) { return string.Empty; }
            double coefficient = 1;

            // This is a fixed-point format such as "F3", which pads as well as rounds, so 1 is
            // shown as "1.000".
            string doubleToStringFormat = "F" + MPSettings.DisplayPrecision.ToString();

            if (MPSettings.LengthUnit == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                // The factor is 1/25.4, which turns millimetres into inches; for example, 25.4 at
                // precision 3 yields "1.000".
                coefficient = 0.03937007874015748;
            }
            // The type checks use exact equality, so other numeric types such as int or decimal
            // match no branch and fall through to the null at the end.
            if (value.GetType() == typeof(float))
            {
                double displayValue = ((float)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(double))
            {
                double displayValue = ((double)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(string))
            {
                if (((string)value) == string.Empty) { return string.Empty; }
                // double.Parse uses the current culture and throws FormatException on non-numeric
                // text; a parsed number is then scaled like the numeric cases.
                return (double.Parse(((string)value)) * coefficient).ToString(doubleToStringFormat);
            }
            return null;
        }

        /// <summary>
        /// Name: ConvertToSelectedLengthUnitAndToString
        /// Functionality: Converts the value to the selected display length unit from settings and converts the value to string for that object it is converting.
        /// </summary>
        public static string ConvertToSelectedLengthUnitAndToString(object value, string precision)
        {
            // Performs the same conversion, but precision is a complete .NET format string (for
            // example "F4"), used as given. This overload has no null or empty-string guard, so
            // value must be non-null and any string must hold a number.
            double coefficient = 1;

            string doubleToStringFormat = precision;

            if (MPSettings.LengthUnit == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                coefficient = 0.03937007874015748;
            }
            if (value.GetType() == typeof(float))
            {
                double displayValue = ((float)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(double))
            {
                double displayValue = ((double)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(string))
            {
                return (double.Parse(((string)value)) * coefficient).ToString(doubleToStringFormat);
            }
            return null;
        }

        /// <summary>
        /// Name: ConvertToSelectedLengthUnitAndToStringForLabel
        /// Functionality: Adds the Unit to the end of the string for use with lables.
        /// </summary>
        public static string ConvertToSelectedLengthUnitAndToStringForLabel(object value)
        {
            // Only a string gets a suffix: " (in)" when inches are selected and " (mm)" otherwise.
            // The number itself is not converted here.
            if (MPSettings.LengthUnit == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                if (value.GetType() == typeof(string))
                {
                    return ((string)value) + " (in)";
                }
                return (string)value ;
            }
            if (value.GetType() == typeof(string))
            {
                return ((string)value) + " (mm)";
            }
            return (string)value;
        }

        /// <summary>
        /// Name: ConvertToSelectedAngleUnitAndToString
        /// Functionality: Converts the value to the selected display Angle unit from settings and converts the value to string.
        /// </summary>
        public static string ConvertToSelectedAngleUnitAndToString(object value)
        {
            // Input is taken as degrees. The factor stays 1 for degrees, becomes π/180 for radians
            // and 3600 for arc seconds; for example, 45 with radians and angle precision 4 gives
            // "0.7854".
            double coefficient = 1;

            string doubleToStringFormat = "F" + MPSettings.DisplayPrecisionAngle.ToString();

            if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_Rad)
            {
                coefficient = Math.PI / 180;
            }
            else if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_ArcSec)
            {
                coefficient = 60 * 60;
            }

            if (value.GetType() == typeof(float))
            {
                double displayValue = ((float)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(double))
            {
                double displayValue = ((double)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(string))
            {
                return (double.Parse(((string)value)) * coefficient).ToString(doubleToStringFormat);
            }
            return null;
        }
        /// <summary>
        /// Name: ConvertToSelectedAngleUnitAndToString
        /// Functionality: Converts the value to the selected display Angle unit from settings and converts the value to string but using the precision that is given to the function.
        /// </summary>
        public static string ConvertToSelectedAngleUnitAndToString(object value, string precision)
        {
            double coefficient = 1;

            // Here precision is a whole format string, not a digit count; with "F1", 90° shown in
            // arc seconds gives "324000.0".
            string doubleToStringFormat = precision;

            if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_Rad)
            {
                coefficient = Math.PI / 180;
            }
            else if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_ArcSec)
            {
                coefficient = 60 * 60;
            }

            if (value.GetType() == typeof(float))
            {
                double displayValue = ((float)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(double))
            {
                double displayValue = ((double)value * coefficient);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(string))
            {
                return (double.Parse(((string)value)) * coefficient).ToString(doubleToStringFormat);
            }
            return null;
        }

        /// <summary>
        /// Name: ConvertToSelectedAngleUnitAndToStringForLabel
        /// Functionality: Adds the Unit to the end of the string for use with lables.
        /// </summary>
        public static string ConvertToSelectedAngleUnitAndToStringForLabel(object value)
        {
            // The suffix follows the angle setting: degrees get " (Deg)", arc seconds get "
            // (ArcS)", and any other unit falls through to " (Rad)".
            if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_Deg)
            {
                if (value.GetType() == typeof(string))
                {
                    return ((string)value) + " (Deg)";
                }
                return (string)value;
            }
            if(MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_ArcSec)
            {
                if (value.GetType() == typeof(string))
                {
                    return ((string)value) + " (ArcS)";
                }
                return (string)value;
            }
            if (value.GetType() == typeof(string))
            {
                return ((string)value) + " (Rad)";
            }
            return (string)value;
        }

        /// <summary>
        /// Name: ConvertToSelectedTempUnitAndToString
        /// Functionality: Converts the value to the selected display temperature unit from settings and converts the value to string.
        /// </summary>
        public static string ConvertToSelectedTempUnitAndToString(object value)
        {
            // Input is taken as Celsius. For Fahrenheit the value is scaled by 1.8 and shifted by
            // 32, so 100 gives 212 and 25 gives 77; any other unit leaves the value unchanged
            // apart from formatting.
            double coefficient = 1;
            double offset = 0;

            string doubleToStringFormat = "F" + MPSettings.DisplayPrecision.ToString();

            if (MPSettings.TempUnit == API.Globals.TemperatureUnitType.TempUnit_F)
            {
                coefficient = Math.Round(9.0/5.0,2);
                offset = 32;
            }
            if (value.GetType() == typeof(float))
            {
                double displayValue = ((float)value * coefficient + offset);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(double))
            {
                double displayValue = ((double)value * coefficient + offset);
                return displayValue.ToString(doubleToStringFormat);
            }
            if (value.GetType() == typeof(string))
            {
                return (double.Parse(((string)value)) * coefficient + offset).ToString(doubleToStringFormat);
            }
            return null;
        }

        /// <summary>
        /// Name: ConvertToSelectedTempUnitAndToStringForLabel
        /// Functionality: Adds the Unit to the end of the string for use with lables.
        /// </summary>
        public static string ConvertToSelectedTempUnitAndToStringForLabel(object value)
        {

            // Only TempUnit_C gets " (C)"; every other setting is labelled " (F)".
            if (MPSettings.TempUnit == API.Globals.TemperatureUnitType.TempUnit_C)
            {
                if (value.GetType() == typeof(string))
                {
                    return ((string)value) + " (C)";
                }
                return (string)value;
            }
            if (value.GetType() == typeof(string))
            {
                return ((string)value) + " (F)";
            }
            return (string)value;
        }

        /// <summary>
        /// Name: ConvertLengthUnit
        /// Description: convert the LengthUnit to inch if needed
        /// </summary>
        public static object ConvertLengthUnit(object value, API.Globals.LengthUnitType lengthUnitType)
        {
            // DependencyProperty.UnsetValue is what WPF passes when a binding has no value yet,
            // and it is handled like null.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return null;
            }

            // Unlike the setting-driven length methods, the target unit comes from the argument.
            // Numeric input comes back as a rounded boxed double, and string input comes back as a
            // string.
            if (lengthUnitType == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                if (value.GetType() == typeof(float))
                {
                    return Math.Round((float)value / 25.4, MPSettings.DisplayPrecision);
                }
                else if (value.GetType() == typeof(double))
                {
                    return Math.Round((double)value / 25.4, MPSettings.DisplayPrecision);
                }
                else if (value.GetType() == typeof(string))
                {
                    if (value == "---")
                    {
                        return value;
                    }
                    try
                    {
                        // The inch result goes through plain ToString(), so trailing zeros are
                        // dropped: "25.4" at precision 2 gives "1", not "1.00".
                        double result = Math.Round(double.Parse((string)value) / 25.4, MPSettings.DisplayPrecision);
                        return result.ToString();
                    }
                    catch (FormatException ex)
                    {
                        // Unparseable text is logged and handed back unchanged instead of
                        // propagating the exception to the binding.
                        LogError.logger.Error("FormatException Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        LogError.logger.Error("Exception Caused by value: " + value?.ToString());
                        return value;
                    }
                }
                else
                {
                    // In the inch branch, types other than float, double and string give null.
                    return null;
                }
            }
            else
            {
                if (value.GetType() == typeof(string))
                {
                    if(value == "---")
                    {
                        return value;
                    }
                    // For millimetres a string is only rounded and formatted to fixed decimals, so
                    // "3.14159" at precision 2 gives "3.14" and "2" gives "2.00".
                    string doubleToStringFormat = "F" + MPSettings.DisplayPrecision.ToString();
                    try
                    {
                        double result = Math.Round(double.Parse(((string)value)), MPSettings.DisplayPrecision);
                        return result.ToString(doubleToStringFormat);
                    }
                    catch (FormatException ex)
                    {
                        LogError.logger.Error("FormatException Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        LogError.logger.Error("Exception Caused by value: " + value?.ToString());
                        return value;
                    }
                }
                if (value.GetType() == typeof(float))
                {
                    return Math.Round((float)value, MPSettings.DisplayPrecision);
                }
                else if (value.GetType() == typeof(double))
                {
                    return Math.Round((double)value, MPSettings.DisplayPrecision);
                }
                else
                {
                    // Here unknown types pass through unchanged, whereas the inch branch returns
                    // null for them.
                    return value;
                }
            }
        }
        /// <summary>
        /// Name: ConvertLengthUnit
        /// Description: convert the value from inch to mm if needed
        /// </summary>
        public static float ConvertLengthUnit(float value, API.Globals.LengthUnitType lengthUnitType)
        {
            // This overload runs the opposite direction: lengthUnitType names the unit value is
            // already in, and inches are multiplied by 25.4 to give millimetres, with no rounding.
            if (lengthUnitType == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                return value * 25.4f;
            }
            return value;
        }

        /// <summary>
        /// Name: ConvertLengthUnit
        /// Description: convert the value from inch to mm if needed
        /// </summary>
        public static double ConvertLengthUnit(double value, API.Globals.LengthUnitType lengthUnitType)
        {
            // Double counterpart of the float overload; for example, 2 inches gives 50.8.
            if (lengthUnitType == API.Globals.LengthUnitType.LengthUnit_Inch)
            {
                return value * 25.4;
            }
            return value;
        }

        /// <summary>
        /// Name: ConvertAngleUnit
        /// Description: convert the angle to radian or arc second if needed
        /// </summary>
        public static object ConvertAngleUnit(object value)
        {
            // AngleUnit comes from settings. Degrees, or any unit other than radians and arc
            // seconds, return value exactly as passed.
            if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_Rad)
            {
                if (value.GetType() == typeof(float))
                {
                    return Math.Round((float)value * (Math.PI / 180), MPSettings.DisplayPrecisionAngle);
                }
                else if (value.GetType() == typeof(double))
                {
                    return Math.Round((double)value * (Math.PI / 180), MPSettings.DisplayPrecisionAngle);
                }
                else if (value.GetType() == typeof(string))
                {
                    // Strings are parsed without a catch, so non-numeric text throws
                    // FormatException here. The result is returned through ToString() with no
                    // fixed decimal count.
                    double result = Math.Round(double.Parse((string)value) * (Math.PI / 180), MPSettings.DisplayPrecisionAngle);
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            else if (MPSettings.AngleUnit == API.Globals.AngleUnitType.AngleUnit_ArcSec)
            {
                if (value.GetType() == typeof(float))
                {
                    // Degrees times 3600 give arc seconds; for example, 0.25 gives 900.
                    return Math.Round((float)value * 60 * 60, MPSettings.DisplayPrecisionAngle);
                }
                else if (value.GetType() == typeof(double))
                {
                    return Math.Round((double)value * 60 * 60, MPSettings.DisplayPrecisionAngle);
                }
                else if (value.GetType() == typeof(string))
                {
                    double result = Math.Round(double.Parse((string)value) * 60 * 60, MPSettings.DisplayPrecisionAngle);
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            return value;
        }

        /// <summary>
        /// Name: ConvertInchToMM
        /// Description: Converts inches to MM
        /// </summary>
        public static double ConvertInchToMM(double value)
        {
            // No rounding is applied; for example, 2 gives 50.8.
            return value * 25.4;
        }

        /// <summary>
        /// Name: ConvertInchToMM
        /// Description: Converts inches to MM
        /// </summary>
        /// <param name="value">float</param>
        public static float ConvertInchToMM(float value)
        {
            // The arithmetic stays in float, so the result carries float precision.
            return value * 25.4f * 1f;
        }
        /// <summary>
        /// Name: ConvertRadianToDegrees
        /// Description: Converts radians to degrees
        /// </summary>
        public static double ConvertRadianToDegrees(double value)
        {
            // The result is rounded to DisplayPrecisionAngle, so π/2 at precision 2 gives 90. This
            // method does not consult AngleUnit.
            return Math.Round(value * (180 / Math.PI), MPSettings.DisplayPrecisionAngle);
        }

        /// <summary>
        /// Name: ConvertRadianToDegrees
        /// Description: Converts radians to degrees for float
        /// </summary>
        public static double ConvertRadianToDegrees(float value)
        {
            // The float argument is widened to double before multiplying, and the rounded result
            // is a double.
            return Math.Round(value * (180 / Math.PI), MPSettings.DisplayPrecisionAngle);
        }

        /// <summary>
        /// Name: ConvertDegreesToRadian
        /// Description: Converts degrees to radian
        /// </summary>

        public static double ConvertDegreesToRadian(double value)
        {
            // The radian result is rounded too, so digits are lost: 90 at precision 3 gives 1.571,
            // and passing that back through ConvertRadianToDegrees gives 90.012 rather than 90.
            return Math.Round(value * (Math.PI / 180), MPSettings.DisplayPrecisionAngle);
        }

        /// <summary>
        /// Name: ConvertDegreesToRadian
        /// Description: Converts degrees to radian for float
        /// </summary>
        public static double ConvertDegreesToRadian(float value)
        {
            // Float input is widened to double and rounded the same way as the double overload.
            return Math.Round(value * (Math.PI / 180), MPSettings.DisplayPrecisionAngle);
        }

    }

}
