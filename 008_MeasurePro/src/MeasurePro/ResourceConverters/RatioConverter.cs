/*
 * Multiplies a numeric binding value by a factor given as the converter parameter and returns the
 * product as text. When used from XAML as a markup extension, it hands out one shared instance
 * that is created on first use.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MeasurePro.ResourceConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    public class RatioConverter : System.Windows.Markup.MarkupExtension, IValueConverter
    {
        // CLASS DATA FIELDS
        private static RatioConverter _instance;


        // CLASS CONSTRUCTORS
        public RatioConverter()
        {
        }


        // CLASS METHODS     

        /// <summary>
        /// Name: Convert
        /// Functionality: converts value to ratio
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is parsed with the current culture but the parameter with the invariant
            // culture, so a parameter written as "0.5" reads the same on any machine. For example,
            // value 10 with parameter "0.5" yields "5".
            return (System.Convert.ToDouble(value) * System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture)).ToString("G0", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _instance ?? (_instance = new RatioConverter());
        }

    }
}
