/*
 * Holds a set of 3D residual vectors and derives per-axis statistics from them. Each constructor
 * and UpdateResidualStatistics split the vectors into separate x, y and z lists. The Max, Min, RMS
 * and standard-deviation properties compute from those lists on first read and cache the result
 * until UpdateResidualStatistics clears it. AllToReportGridAndHtml renders RMS and standard
 * deviation as a WPF Grid plus an HTML table, while AllToReportHtmlTable and ToString produce
 * newline-separated text. Exceptions in these report methods go to MeasureProErrorHandler and
 * yield a null or empty result.
 */
using MathNet.Numerics.LinearAlgebra;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using static API.Globals.Constants;
using static MeasurePro.Utilities.ErrorHandle.LogError;
using static MeasurePro.Utilities.MeasureProUtilities;

namespace API.Globals
{
    [Serializable]
    public class ResidualStatistics : IReportable
    {
        #region Public Properties 

        /// <summary>
        /// At construction and on update, entry i has its x, y and z at index i of _xList, _yList
        /// and _zList. Only the component lists feed the statistics; this list supplies the count
        /// and the empty check in the report methods.
        /// </summary>
        public List<Vector3D> _residuals { get; private set; }

        private List<double> _xList, _yList, _zList;
        /// <summary>
        /// Caches for the four statistic properties, where null means not yet computed. The copy
        /// constructor does not carry them over, so a copy recomputes them on first read.
        /// </summary>
        private Vector3D stdDeviation, rmsError, maxDeviation, minDeviation;
        public Vector3D StdDeviation
        {
            get
            {
                // Computed on first read and reused until UpdateResidualStatistics sets the field
                // back to null.
                if (stdDeviation == null)
                    stdDeviation = GetStdDevError();
                return stdDeviation;
            }
        }
        public Vector3D RMSError
        {
            get
            {
                if (rmsError == null)
                    rmsError = GetRmsError();
                return rmsError;
            }
        }
        public Vector3D MaxDeviation
        {
            get
            {
                // With no residuals, Enumerable.Max in GetMaxError throws
                // InvalidOperationException, so this getter throws and caches nothing.
                // MinDeviation behaves the same way.
                if (maxDeviation == null)
                    maxDeviation = GetMaxError();
                return maxDeviation;
            }
        }
        public Vector3D MinDeviation
        {
            get
            {
                if (minDeviation == null)
                    minDeviation = GetMinError();
                return minDeviation;
            }
        }

        #endregion

        #region Constructors 

        public ResidualStatistics()
        {
            _residuals = new List<Vector3D>();
            _xList = new List<double>();
            _yList = new List<double>();
            _zList = new List<double>();
        }

        /// <summary>
        /// Each of rhs's lists is copied into a new List instance, so later changes to rhs's lists
        /// don't reach this object. A null list in rhs leaves the matching empty list in place.
        /// </summary>
        public ResidualStatistics(ResidualStatistics rhs)
        {
            try
            {
                _residuals = new List<Vector3D>();
                _xList = new List<double>();
                _yList = new List<double>();
                _zList = new List<double>();
                if (rhs._residuals != null)
                {
                    _residuals = new List<Vector3D>(rhs._residuals);
                }
                if (rhs._xList != null)
                {
                    _xList = new List<double>(rhs._xList);
                }
                if (rhs._yList != null)
                {
                    _yList = new List<double>(rhs._yList);
                }
                if(rhs._zList != null)
                {
                    _zList = new List<double>(rhs._zList);
                }
            }
            catch (System.Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public ResidualStatistics(List<Vector3D> residuals)
        {
            try
            {
                // The caller's list is stored by reference. Adding to or removing from it later
                // changes _residuals but not the component lists filled below.
                _residuals = residuals;
                _xList = new List<double>();
                _yList = new List<double>();
                _zList = new List<double>();
                // A null argument throws at residuals.Count after _residuals has already been set
                // to null. The handler then receives the exception, and the three component lists
                // stay empty.
                for (int i = 0; i < residuals.Count; i++)
                {
                    _xList.Add(residuals[i].x);
                    _yList.Add(residuals[i].y);
                    _zList.Add(residuals[i].z);

                }
            }
            catch (System.Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        // This constructor takes list of vector3
        public ResidualStatistics(List<MeasurePro.Wrappers.Vector3> residuals)
        {
            // Each wrapper vector becomes a new Vector3D, and its raw x, y and z go to the
            // component lists. There is no try/catch here, so a null list throws to the caller.
            _residuals = new List<Vector3D>();
            _xList = new List<double>();
            _yList = new List<double>();
            _zList = new List<double>();
            for (int i = 0; i < residuals.Count; i++)
            {
                _residuals.Add(new Vector3D(residuals[i]));
                _xList.Add(residuals[i].x);
                _yList.Add(residuals[i].y);
                _zList.Add(residuals[i].z);
            }
        }

        #endregion

        public void UpdateResidualStatistics(List<MeasurePro.Wrappers.Vector3> residuals)
        {
            // New lists replace the old ones instead of being cleared, so a list obtained earlier
            // from _residuals keeps its old contents.
            _residuals = new List<Vector3D>();
            _xList = new List<double>();
            _yList = new List<double>();
            _zList = new List<double>();
            // The getters recompute only when their field is null. Without this reset they would
            // keep returning values for the previous residuals.
            stdDeviation = null;
            rmsError = null;
            maxDeviation = null;
            minDeviation = null;
            for (int i = 0; i < residuals.Count; i++)
            {
                _residuals.Add(new Vector3D(residuals[i]));
                _xList.Add(residuals[i].x);
                _yList.Add(residuals[i].y);
                _zList.Add(residuals[i].z);
            }
        }

        #region Private Methods 

        // return vector with max errors from each direction
        private Vector3D GetMaxError()
        {
            // This is the signed maximum per axis. For x values {-3, 2} it gives 2, whereas
            // GetAbsMaxError gives 3.
            return new Vector3D(_xList.Max(), _yList.Max(), _zList.Max());
        }

        // return vector with min errors from each direction
        private Vector3D GetMinError()
        {
            return new Vector3D(_xList.Min(), _yList.Min(), _zList.Min());
        }

        // return vector with max errors from each direction
        private Vector3D GetAbsMaxError()
        {
            // Largest magnitude per axis, ignoring sign; like GetMaxError it throws on an empty
            // list.
            double maxX = _xList.Max(x => Math.Abs(x));
            double maxY = _yList.Max(y => Math.Abs(y));
            double maxZ = _zList.Max(z => Math.Abs(z));
            return new Vector3D(maxX, maxY, maxZ);
        }

        private Vector3D GetRmsError()
        {
            double rmsX = RootMeanSquare(_xList);
            double rmsY = RootMeanSquare(_yList);
            double rmsZ = RootMeanSquare(_zList);
            return new Vector3D(rmsX, rmsY, rmsZ);
        }

        private Vector3D GetStdDevError()
        {
            double stdDevX = StandardDeviation(_xList);
            double stdDevY = StandardDeviation(_yList);
            double stdDevZ = StandardDeviation(_zList);
            return new Vector3D(stdDevX, stdDevY, stdDevZ);
        }

        private double StandardDeviation(List<double> values)
        {
            // Returning 0 for an empty list keeps the division below from dividing by a zero
            // count.
            if (values.Count != 0)
                return StandardDeviation(values, 0, values.Count);
            return 0;
        }

        private static double StandardDeviation(IList<double> values, int start, int end)
        {
            double ret = 0;
            for (int i = start; i < end; i++)
            {
                ret += values[i];
            }

            // Mean over the slice [start, end), where end is exclusive.
            double mean = ret / (end - start);

            double sumOfSquaresOfDifferences = 0;

            for (int i = start; i < end; i++)
            {
                sumOfSquaresOfDifferences += Math.Pow((values[i] - mean), 2);
            }

            // Dividing by n - 1 gives the sample standard deviation. For {1, 2, 3} the mean is 2,
            // the squared differences sum to 2, and sqrt(2 / 2) = 1. With exactly one value this
            // is 0 / 0, so the result is NaN.
            return Math.Sqrt(sumOfSquaresOfDifferences / (end - start - 1));
        }

        private static double RootMeanSquare(List<double> values)
        {
            // The empty case is guarded the same way, returning 0 instead of sqrt(0 / 0).
            if (values.Count != 0)
                return RootMeanSquare(values, 0, values.Count);
            return 0;
        }

        private static double RootMeanSquare(IList<double> values, int start, int end)
        {
            double ret = 0;
            for (int i = start; i < end; i++)
            {
                ret += values[i] * values[i];
            }

            // Square root of the mean square over [start, end). For {3, 4} this is sqrt((9 + 16) /
            // 2) ≈ 3.536. It is not centred on the mean, so a constant offset in every value
            // raises it.
            return Math.Sqrt(ret / (end - start));
        }

        #endregion

        #region Public Methods

        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            try
            {
                // With no residuals the method returns (null, null) before building anything.
                if (_residuals.Count < 1)
                {
                    return (null, null);
                }

                Grid grid = new Grid();
                string html = MeasurePro.Models.ReportModel.TableHeader;

                // Three rows of four cells: a header row of resource strings, then the RMS row and
                // the standard-deviation row, each a label followed by x, y and z. Reading
                // RMSError and StdDeviation here triggers their first computation if needed.
                List<List<object>> table = new List<List<object>>(3)
                {
                     new List<object>(4) { MeasurePro.Properties.Resources.ReportControl, MeasurePro.Properties.Resources.ReportXError, MeasurePro.Properties.Resources.ReportYError, MeasurePro.Properties.Resources.ReportZError },
                     new List<object>(4) { MeasurePro.Properties.Resources.ReportRMSError, RMSError.x, RMSError.y, RMSError.z },
                     new List<object>(4) { MeasurePro.Properties.Resources.ReportStdDevError, StdDeviation.x, StdDeviation.y, StdDeviation.z },
                };


                // The column count is taken from the header row; the other two rows are built with
                // the same four cells.
                for (int i = 0; i < table[0].Count; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                }

                for (int i = 0; i < table.Count; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(ReportGridRowHeight)
                    });

                    html += "<tr>";
                    for (int j = 0; j < table[i].Count; j++)
                    {
                        bool isHeader = i == 0;
                        string text = "";

                        // Doubles are converted to the selected length unit and formatted with
                        // ResidualErrorValueDisplayPrecision. Strings pass through unchanged, and
                        // any other cell type would give empty text.
                        if (table[i][j] is double)
                        {
                            text = UnitsConverter.ConvertToSelectedLengthUnitAndToString(table[i][j], ResidualErrorValueDisplayPrecision);
                        }
                        else if (table[i][j] is string)
                        {
                            text = (string)table[i][j];
                        }

                        grid.AddLabelToGrid(text, i, j, true, isHeader);
                        // The same text goes to a grid label at row i, column j and to the HTML.
                        // Row 0 is flagged as header for the label and written as <th> cells.
                        html += isHeader ? $"<th>{text}</th>" : $"<td>{text}";
                    }
                    html += "</tr>";
                }

                html += "</table><br>";

                return (grid, html);
            }
            catch (System.Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
            return (null, null);
        }

        /// <summary>
        /// Builds plain-text lines joined by Environment.NewLine: the count, then the max, RMS and
        /// standard-deviation vectors in the selected length unit, then rotation, translation and
        /// scale factor. With no residuals MaxDeviation throws, and string.Empty is returned,
        /// because html is assigned only once the builder has finished.
        /// </summary>
        public string AllToReportHtmlTable(Matrix3d rotation, Vector3D translation, double scaleFactor)
        {
            string html = string.Empty;
            try
            {
                StringBuilder sb = new StringBuilder();
                string crlf = Environment.NewLine;
                sb.Append($"Count: {_residuals.Count}" + crlf + crlf);

                sb.Append($"Max Error: {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MaxDeviation.x, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MaxDeviation.y, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MaxDeviation.z, ResidualErrorValueDisplayPrecision)}" + crlf);
                sb.Append($"RMS Error: {UnitsConverter.ConvertToSelectedLengthUnitAndToString(RMSError.x, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(RMSError.y, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(RMSError.z, ResidualErrorValueDisplayPrecision)}" + crlf);
                sb.Append($"StdDev Error: {UnitsConverter.ConvertToSelectedLengthUnitAndToString(StdDeviation.x, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(StdDeviation.y, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(StdDeviation.z, ResidualErrorValueDisplayPrecision)}" + crlf + crlf);

                sb.Append("Rotation:" + crlf);
                sb.Append(rotation.ToString() + crlf);
                sb.Append("Translation:" + crlf);
                sb.Append(translation.ToString() + crlf + crlf);
                // The scale factor uses default formatting and no unit conversion.
                sb.Append($"Scale Factor: {scaleFactor}");
                html = sb.ToString();
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
            return html;
        }

        public override string ToString()
        {
            string residualErrorString = string.Empty;
            try
            {
                string crlf = Environment.NewLine;
                StringBuilder sb = new StringBuilder();
                // Min is read first, so an empty residual set throws here. The catch path then
                // returns the empty residualErrorString.
                sb.Append($"Min Error: {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MinDeviation.x, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MinDeviation.y, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MinDeviation.z, ResidualErrorValueDisplayPrecision)}" + crlf);
                sb.Append($"Max Error: {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MaxDeviation.x, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MaxDeviation.y, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(MaxDeviation.z, ResidualErrorValueDisplayPrecision)}" + crlf);
                sb.Append($"RMS Error: {UnitsConverter.ConvertToSelectedLengthUnitAndToString(RMSError.x, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(RMSError.y, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(RMSError.z, ResidualErrorValueDisplayPrecision)}" + crlf);
                sb.Append($"StdDev Error: {UnitsConverter.ConvertToSelectedLengthUnitAndToString(StdDeviation.x, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(StdDeviation.y, ResidualErrorValueDisplayPrecision)}, {UnitsConverter.ConvertToSelectedLengthUnitAndToString(StdDeviation.z, ResidualErrorValueDisplayPrecision)}" + crlf + crlf);
                return sb.ToString();
            }
            catch (System.Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
            return residualErrorString;
        }

        #endregion
    }
}
