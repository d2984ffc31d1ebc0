/*
 * Turns a sequence of string lists into a DataView for a grid. Each inner list becomes one row of
 * a table with unnamed columns, and numeric cells are reformatted to the configured display
 * precision. Conversion back is not supported and returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using static MeasurePro.DialoguesModels.MeasureProSetting;

namespace MeasurePro.ResourceConverters
{
    /*Functionality: A class for converting data for views
    */
    public class ResourceConverterForVariableColumns : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<List<string>> points)
            {
                // The column count is the length of the longest list. Cells past the end of a
                // shorter list stay unset (DBNull), and an empty sequence gives a table with no
                // columns.
                int MaxPointLength = points.Any() ? points.Max(val => val.Count) : 0;
                string doubleToStringFormat = "F" + MPSettings.DisplayPrecision.ToString();
                DataTable dataTable = new DataTable();
 
                for (int i = 0; i < MaxPointLength; i++)
                {
                    dataTable.Columns.Add(new DataColumn());
                }

                foreach (List<string> point in points)
                {
                    DataRow row = dataTable.NewRow();
                    int i = 0;
                    foreach (string value2 in point)
                    {
                        // Text that parses as a double is rewritten in fixed-point form, so
                        // "3.14159" with precision 2 becomes "3.14"; other text is copied as is.
                        // Both parsing and formatting use the current culture.
                        if (double.TryParse(value2, out double x))
                        {
                            row[i++] = x.ToString(doubleToStringFormat);
                        }
                        else
                        {
                            row[i++] = value2;
                        }
                    }
                    dataTable.Rows.Add(row);
                }
                return dataTable.DefaultView;
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
