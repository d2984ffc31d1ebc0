/*
 * Extension methods that turn collections into brace-wrapped, delimiter-separated text and render
 * a string as hex character codes. Each method logs any exception through LogError's shared logger
 * and returns whatever text it had built by then. Elements are joined by repeated string
 * concatenation, with the delimiter always followed by one space.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Effects;
using log4net;
using MeasurePro.Utilities.ErrorHandle;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;

namespace MeasurePro.Utilities
{
    public static class StringExtensions
    { 
        /// <summary>
        /// [1, 2, 3] gives "{ 1, 2, 3 }", an empty list gives "{}" and a null list gives "". A
        /// delimiter is added only once text exists, so leading elements that format as empty add
        /// nothing: ["", "b"] gives "{ b }".
        /// </summary>
        public static string ToString2<T>(this List<T> l, string delimiter = ",")
        {
            string str = string.Empty;
            if (l == null) return str;
            try
            {
                foreach (var t in l)
                    str += string.Format("{0}{1}", string.IsNullOrEmpty(str) ? "" : delimiter + " ", t);
                return string.IsNullOrEmpty(str) ? "{}" : "{ " + str + " }";

            }
            catch(Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return str;
            }
        }

        /// <summary>
        /// Unlike the List overload there is no null test: a null array throws in foreach, the
        /// exception is logged and "" is returned.
        /// </summary>
        public static string ToString2<T>(this T[] l, string delimiter = ",")
        {
            string str = string.Empty;
            try
            {
                foreach (T t in l)
                    str += string.Format("{0}{1}", string.IsNullOrEmpty(str) ? "" : delimiter + " ", t);
                return string.IsNullOrEmpty(str) ? "{}" : "{ " + str + " }";
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return str;
            }
        }

        /// <summary>
        /// Same format for an ObservableCollection; a null collection is handled through the catch,
        /// as with arrays.
        /// </summary>
        public static string ToString2<T>(this ObservableCollection<T> l, string delimiter = ",")
        {
            string str = string.Empty;
            try
            {
                foreach (T t in l)
                    str += string.Format("{0}{1}", string.IsNullOrEmpty(str) ? "" : delimiter + " ", t);
                return string.IsNullOrEmpty(str) ? "{}" : "{ " + str + " }";
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return str;
            }
        }

        /// <summary>
        /// Formats IFormattable elements with fmt in the current culture, joined by a fixed ", ":
        /// fmt "F2" on [1.5, 2.0] gives "{ 1.50, 2.00 }". For an element that is not IFormattable,
        /// the whole list's ToString2 text is appended in its place, with no separator.
        /// </summary>
        public static string ToString<T>(this List<T> l, string fmt)
        {
            string str = string.Empty;
            try
            {
                foreach (var t in l)
                {
                    IFormattable f = t as IFormattable;
                    if (f != null)
                        str += string.Format("{0}{1}", string.IsNullOrEmpty(str) ? "" : ", ", f.ToString(fmt, null));
                    else
                        str += ToString2(l);
                }
                return string.IsNullOrEmpty(str) ? "{}" : "{ " + str + " }";
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return str;
            }
        }

        /// <summary>
        /// Writes each UTF-16 char as "0x" plus at least two uppercase hex digits, separated by
        /// spaces: "AB" gives "0x41 0x42", and a char above 0xFF gives four digits. A null input is
        /// logged and returns "".
        /// </summary>
        public static string ToHex(this string input)
        {
            string str = string.Empty;
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (var a in input)
                {
                    sb.AppendFormat("0x{0:X2} ", (int)a);
                }
                str = sb.ToString().Trim();
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return str;
        }

    }
}
