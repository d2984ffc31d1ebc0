/*
 * Holds one measured relationship (a distance or an angle between two named features) and renders
 * it as delimited text, a list of display lines, a geometry-property map, report rows with a WPF
 * grid and HTML markup, and a 3D annotation. The relationship type is the pivot: setting it also
 * chooses the segment key identifier, and the report, annotation and geometry methods all switch
 * on it to pick which four ReportItemProperty keys label value, xAxisValue, yAxisValue and
 * zAxisValue. The two constructors must set the type before InitializeAnnotationFields runs,
 * because that method looks up the annotation template by the type's name. Report and annotation
 * output is filtered by per-property boolean maps, and every method catches and logs its own
 * exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.MeasureProUtilities;
using static MeasurePro.Hoops.VisualizeUtilities;
using static MeasurePro.ResourceConverters.UnitsConverter;
using static MeasurePro.ViewModels.AnnotationPropertiesViewModel;
using static MeasurePro.ViewModels.ReportSettingsViewModel;

namespace API.Globals
{
    /// <summary>
    /// Marked serializable, so all its state takes part in serialization, including the annotation
    /// field map and AnnotationMovement.
    /// </summary>
    [Serializable]
    public class RelationshipDetails : IAPIDataType, IReportable, IAnnotationable
    {
        /// <summary>
        /// Backing field for RelationshipType; only written through the property so the segment key
        /// identifier stays in step with it.
        /// </summary>
        private RelationshipType _RelationshipType;

        public string DisplayName { get; set; }

        public RelationshipType RelationshipType
        {
            get { return _RelationshipType; }
            // Any type other than Angle selects the distance segment key, so a new enum member
            // would be drawn in the distance segment unless another branch is added here.
            set
            {
                _RelationshipType = value;

                if (value == RelationshipType.Angle)
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.RELATIONSHIPS_ANGLE;
                else
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.RELATIONSHIPS_DISTANCE;
            }
        }

        /// <summary>
        /// Private setter: the only way to change this is to assign RelationshipType.
        /// </summary>
        public HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier { get; private set; }

        /// <summary>
        /// Set false by RenameFeaturePartOfThisRelationShip when a renamed slot ends up without a
        /// name or point; nothing in this class sets it back to true.
        /// </summary>
        public bool IsValid { get; set; } = true;

        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Primary measurement: the total distance or the angle, depending on RelationshipType.
        /// </summary>
        public double value { get; set; }

        public string FeatureUsed1 { get; set; }

        public string FeatureUsed2 { get; set; }

        public Point3D FeatureUsed1Point { get; set; }

        public Point3D FeatureUsed2Point { get; set; }

        public SpatialVector3d FeatureUsed1Normal { get; set; }

        public SpatialVector3d FeatureUsed2Normal { get; set; }

        public string DevicePositionName { get; set; }

        public string AlignmentFrameName { get; set; }

        public string CoordinateFrameName { get; set; }

        public bool IsAnnotationVisible { get; set; }

        public bool WasEdited { get; set; }

        public bool IsSavedInProject { get; set; }

        /// <summary>
        /// For a Distance these three hold the X, Y and Z distances; for an Angle they hold the XY,
        /// YZ and XZ angles, in that order.
        /// </summary>
        public double xAxisValue { get; set; }

        public double yAxisValue { get; set; }

        public double zAxisValue { get; set; }

        public double Nominal { get; set; }

        public double Deviation { get; set; }

        public double Tolerance { get; set; }


        public double VisualizerSizing { get; set; }

        /// <summary>
        /// Stored as strings and passed as strings to the unit conversion when reported as
        /// DistanceA and DistanceB.
        /// </summary>
        public string Feature1Distance { get; set; }

        public string Feature2Distance { get; set; }

        /// <summary>
        /// Only a strictly positive nominal counts here, while the display and report methods below
        /// test Nominal != 0, so a negative nominal is treated as present there.
        /// </summary>
        public bool HasNominal
        {
            get { return Nominal > 0; }
        }


        public AnnotationMovement AnnotationMovement { get; set; }

        /// <summary>
        /// Maps each report property to whether it appears in the 3D annotation; starts empty and
        /// is normally replaced by the template entry in InitializeAnnotationFields.
        /// </summary>
        public Dictionary<ReportItemProperty, bool> AnnotationFields { get; set; } = new Dictionary<ReportItemProperty, bool>();

        /// <summary>
        /// If anything here throws, the exception is only logged and the object keeps whatever
        /// fields were already set, for example a name and type but default annotation fields.
        /// </summary>
        public RelationshipDetails(string name, RelationshipType type)
        {
            try
            {
                DisplayName = name;

                // Must precede InitializeAnnotationFields, which reads RelationshipType to pick
                // the template.
                RelationshipType = type;

                AnnotationMovement = default(AnnotationMovement);

                // Annotation visibility is taken from the current global display setting at
                // construction time, not from any argument.
                IsAnnotationVisible = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;

                InitializeAnnotationFields();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copy constructor. A null rhs throws on the first read, which is caught and logged,
        /// leaving a default object. VisualizerSizing is not copied and stays 0;
        /// HoopsSegmentKeyIdentifier follows from the copied type.
        /// </summary>
        public RelationshipDetails(RelationshipDetails rhs)
        {
            try
            {
                // Assigned first so the segment key identifier and any template fallback below use
                // the source's type.
                RelationshipType = rhs.RelationshipType;

                value = rhs.value;

                FeatureUsed1 = rhs.FeatureUsed1;

                FeatureUsed2 = rhs.FeatureUsed2;

                // Points and normals are assigned directly rather than through DeepClone or Copy
                // as the annotation members below are.
                FeatureUsed1Point = rhs.FeatureUsed1Point;

                FeatureUsed2Point = rhs.FeatureUsed2Point;

                FeatureUsed1Normal = rhs.FeatureUsed1Normal;

                FeatureUsed2Normal = rhs.FeatureUsed2Normal;

                DisplayName = rhs.DisplayName;

                IsVisible = rhs.IsVisible;

                WasEdited = rhs.WasEdited;

                IsSavedInProject = rhs.IsSavedInProject;

                DevicePositionName = rhs.DevicePositionName;

                AlignmentFrameName = rhs.AlignmentFrameName;

                CoordinateFrameName = rhs.CoordinateFrameName;

                xAxisValue = rhs.xAxisValue;

                yAxisValue = rhs.yAxisValue;

                zAxisValue = rhs.zAxisValue;

                Nominal = rhs.Nominal;

                Deviation = rhs.Deviation;

                Tolerance = rhs.Tolerance;

                IsValid = rhs.IsValid;

                Feature1Distance = rhs.Feature1Distance;

                Feature2Distance = rhs.Feature2Distance;

                AnnotationMovement = DeepCopyAClass.DeepClone(rhs.AnnotationMovement);

                // A source with no field map gets a fresh map from the template for the
                // already-copied type; otherwise its map is passed through
                // DeepCopyAClass.DeepClone instead of sharing the reference.
                if (rhs.AnnotationFields == null)
                    InitializeAnnotationFields();
                else
                    AnnotationFields = DeepCopyAClass.DeepClone(rhs.AnnotationFields);

                IsAnnotationVisible = rhs.IsAnnotationVisible;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Converts the relationship type to a ReportItemType by enum name, e.g. Angle to the
        /// ReportItemType member named Angle, and uses it as the key into AnnotationTemplate.
        /// </summary>
        public void InitializeAnnotationFields()
        {
            try
            {
                ReportItemType itemType = RelationshipType.ToString().ToEnumByName<ReportItemType>();

                // Assigns the template entry itself; no copy is made here. If the name has no
                // matching ReportItemType or the template has no entry, the exception is logged
                // and AnnotationFields keeps its previous value.
                AnnotationFields = AnnotationTemplate[itemType];
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Performs no conversion and always reports false, whatever frame is passed.
        /// </summary>
        public bool ConvertToFrame(AlignmentFrame alignmentFrame)
        {
            return false;
        }

        /// <summary>
        /// Builds nine delimited fields: name, type, three coordinates of the first point, three of
        /// the second, then the value. With delimiter "," and no second point:
        /// "D1,Distance,x1,y1,z1,NA,NA,NA,v".
        /// </summary>
        public string AllToString(string delimiter)
        {
            string result = string.Empty;

            try
            {
                result = DisplayName + delimiter + RelationshipType.ToString();

                // A missing point still emits three "NA" fields so every row keeps the same column
                // count.
                if (FeatureUsed1Point != null)
                    result += delimiter + ConvertToSelectedLengthUnitAndToString(FeatureUsed1Point.X) + delimiter + ConvertToSelectedLengthUnitAndToString(FeatureUsed1Point.Y) + delimiter + ConvertToSelectedLengthUnitAndToString(FeatureUsed1Point.Z);
                else
                    result += delimiter + "NA" + delimiter + "NA" + delimiter + "NA";

                if (FeatureUsed2Point != null)
                    result += delimiter + ConvertToSelectedLengthUnitAndToString(FeatureUsed2Point.X) + delimiter + ConvertToSelectedLengthUnitAndToString(FeatureUsed2Point.Y) + delimiter + ConvertToSelectedLengthUnitAndToString(FeatureUsed2Point.Z);
                else
                    result += delimiter + "NA" + delimiter + "NA" + delimiter + "NA";

                // The value goes through the length conversion even when RelationshipType is
                // Angle.
                result += delimiter + ConvertToSelectedLengthUnitAndToString(value);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // On an exception the partially built string is returned, so callers may receive fewer
            // than nine fields.
            return result;
        }

        /// <summary>
        /// Produces the lines shown for this relationship: a headline "Type: value", then per-axis
        /// lines only when at least one axis component is non-zero.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> AllToStringCollection()
        {
            var result = new System.Collections.ObjectModel.ObservableCollection<string>();

            try
            {
                if (IsValid)
                {
                    // This headline always uses the length conversion, for angles as well.
                    result.Add(RelationshipType.ToString() + ": " + ConvertToSelectedLengthUnitAndToString(value));

                    // Axis and nominal lines are nested under this test, so when all three axis
                    // values are 0 no nominal or deviation line appears even if Nominal is set.
                    if (xAxisValue != 0 || yAxisValue != 0 || zAxisValue != 0)
                    {
                        if (RelationshipType == RelationshipType.Distance)
                        {
                            result.Add("X Distance: " + ConvertToSelectedLengthUnitAndToString(xAxisValue));

                            result.Add("Y Distance: " + ConvertToSelectedLengthUnitAndToString(yAxisValue));

                            result.Add("Z Distance: " + ConvertToSelectedLengthUnitAndToString(zAxisValue));

                            if (Nominal != 0)
                            {
                                result.Add("Nominal Length: " + ConvertToSelectedLengthUnitAndToString(Nominal));

                                // Deviation here is Nominal minus value: nominal 10 and value 9.8
                                // show 0.2, the opposite sign of the report grid, which uses
                                // measured minus nominal.
                                result.Add("Deviation: " + ConvertToSelectedLengthUnitAndToString(Nominal - value));

                            }

                        }

                        if (RelationshipType == RelationshipType.Angle)
                        {
                            result.Add("XY Angle: " + ConvertToSelectedAngleUnitAndToString(xAxisValue));

                            result.Add("YZ Angle: " + ConvertToSelectedAngleUnitAndToString(yAxisValue));

                            result.Add("XZ Angle: " + ConvertToSelectedAngleUnitAndToString(zAxisValue));

                            if (Nominal != 0)
                            {
                                result.Add("Nominal Angle: " + ConvertToSelectedAngleUnitAndToString(Nominal));

                                result.Add("Deviation: " + ConvertToSelectedAngleUnitAndToString(Nominal - value));

                            }

                        }
                    }
                }
                else
                {
                    // An invalid relationship yields this single line and none of the
                    // measurements.
                    result.Add("Invalid. One Or All Of The Features Unavailable. Could Be Deleted Or Renamed.");
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns four single-element lists keyed by the type's properties, holding raw,
        /// unconverted values; returns null for any type other than Distance or Angle and after a
        /// logged exception.
        /// </summary>
        public Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties()
        {
            try
            {
                switch (RelationshipType)
                {
                    case RelationshipType.Distance:
                        return new Dictionary<ReportItemProperty, List<double>>() {
                            {ReportItemProperty.Distance, new List<double>(1){ value } },
                            {ReportItemProperty.XDistance, new List<double>(1){ xAxisValue } },
                            {ReportItemProperty.YDistance, new List<double>(1){ yAxisValue } },
                            {ReportItemProperty.ZDistance, new List<double>(1){ zAxisValue } }
                        };
                    case RelationshipType.Angle:
                        return new Dictionary<ReportItemProperty, List<double>>() {
                            {ReportItemProperty.Angle, new List<double>(1){value } },
                            {ReportItemProperty.XYAngle, new List<double>(1){xAxisValue } },
                            {ReportItemProperty.YZAngle, new List<double>(1){yAxisValue } },
                            {ReportItemProperty.XZAngle, new List<double>(1){zAxisValue } }
                        };
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        #region Report

        /// <summary>
        /// Selects report rows using the boolean map ReportTemplates holds for this relationship's
        /// ReportItemType; a property is included only when its key exists and maps to true, and
        /// rows always come out in the fixed order coded below.
        /// </summary>
        public List<(ReportItemProperty, string)> GenerateReportDetails()
        {
            try
            {
                var itemType = RelationshipType.ToString().ToEnumByName<ReportItemType>();

                var fieldsDictionary = ReportTemplates[itemType];

                var result = new List<(ReportItemProperty, string)>();

                switch (RelationshipType)
                {
                    case RelationshipType.Distance:

                        // Values are converted to the selected unit and formatted here, so callers
                        // receive display strings, not numbers.
                        if (fieldsDictionary.ContainsKey(ReportItemProperty.Distance) && fieldsDictionary[ReportItemProperty.Distance])
                        {
                            result.Add((ReportItemProperty.Distance, ConvertToSelectedLengthUnitAndToString(value)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.XDistance) && fieldsDictionary[ReportItemProperty.XDistance])
                        {
                            result.Add((ReportItemProperty.XDistance, ConvertToSelectedLengthUnitAndToString(xAxisValue)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.YDistance) && fieldsDictionary[ReportItemProperty.YDistance])
                        {
                            result.Add((ReportItemProperty.YDistance, ConvertToSelectedLengthUnitAndToString(yAxisValue)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.ZDistance) && fieldsDictionary[ReportItemProperty.ZDistance])
                        {
                            result.Add((ReportItemProperty.ZDistance, ConvertToSelectedLengthUnitAndToString(zAxisValue)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.DistanceA) && fieldsDictionary[ReportItemProperty.DistanceA])
                        {
                            result.Add((ReportItemProperty.DistanceA, ConvertToSelectedLengthUnitAndToString(Feature1Distance)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.DistanceB) && fieldsDictionary[ReportItemProperty.DistanceB])
                        {
                            result.Add((ReportItemProperty.DistanceB, ConvertToSelectedLengthUnitAndToString(Feature2Distance)));
                        }

                        break;

                    case RelationshipType.Angle:

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.Angle) && fieldsDictionary[ReportItemProperty.Angle])
                        {
                            result.Add((ReportItemProperty.Angle, ConvertToSelectedAngleUnitAndToString(value)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.XYAngle) && fieldsDictionary[ReportItemProperty.XYAngle])
                        {
                            result.Add((ReportItemProperty.XYAngle, ConvertToSelectedAngleUnitAndToString(xAxisValue)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.YZAngle) && fieldsDictionary[ReportItemProperty.YZAngle])
                        {
                            result.Add((ReportItemProperty.YZAngle, ConvertToSelectedAngleUnitAndToString(yAxisValue)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.XZAngle) && fieldsDictionary[ReportItemProperty.XZAngle])
                        {
                            result.Add((ReportItemProperty.XZAngle, ConvertToSelectedAngleUnitAndToString(zAxisValue)));
                        }

                        // DistanceA and DistanceB use the length conversion even within the Angle
                        // branch.
                        if (fieldsDictionary.ContainsKey(ReportItemProperty.DistanceA) && fieldsDictionary[ReportItemProperty.DistanceA])
                        {
                            result.Add((ReportItemProperty.DistanceA, ConvertToSelectedLengthUnitAndToString(Feature1Distance)));
                        }

                        if (fieldsDictionary.ContainsKey(ReportItemProperty.DistanceB) && fieldsDictionary[ReportItemProperty.DistanceB])
                        {
                            result.Add((ReportItemProperty.DistanceB, ConvertToSelectedLengthUnitAndToString(Feature2Distance)));
                        }

                        break;
                }

                return result;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Reached only after a logged exception; callers get an empty list, never null.
            return new List<(ReportItemProperty, string)>();
        }

        /// <summary>
        /// Builds the same rows twice, as WPF labels in a Grid and as HTML row markup, from
        /// GenerateReportDetails. Vertical puts one property per row; horizontal puts everything on
        /// one row. With combineWithOthers the primary Distance or Angle cell expands into nominal,
        /// measured, tolerance and deviation cells.
        /// </summary>
        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            try
            {
                var grid = new Grid();

                string resultStringhtml = "";

                // Standard numeric format with the configured precision: precision 3 gives "F3",
                // so 0.05 prints as "0.050".
                string formatString = $"F{MeasureProSetting.MPSettings.DisplayPrecision}";

                var greenBrush = new SolidColorBrush(Color.FromRgb(181, 234, 136));

                // The HTML colour strings open a cell with the same colours as the two brushes, so
                // grid and HTML shade deviations alike.
                var greenBrushString = "<td bgcolor='#B5EA88'>";

                var redBrush = new SolidColorBrush(Color.FromRgb(249, 140, 137));

                var redBrushString = "<td bgcolor='#F98C89'>";

                List<(ReportItemProperty, string)> dataToDisplay = GenerateReportDetails();

                // Nothing enabled in the template means no grid and no HTML; callers must handle a
                // (null, null) result.
                if (dataToDisplay.Count == 0)
                    return (null, null);

                if (verticalOrHorizontal) //Vertical
                {
                    // Three columns (name, property, value), or six when combining (name,
                    // property, nominal, measured, tolerance, deviation).
                    for (int colIndex = 0; colIndex < (combineWithOthers ? 6 : 3); colIndex++)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition());
                    }

                    int rowIndex = 0;
                    foreach (var displayInfo in dataToDisplay)
                    {
                        grid.RowDefinitions.Add(new RowDefinition() { Height = new System.Windows.GridLength(Constants.ReportGridRowHeight) });

                        grid.AddLabelToGrid(DisplayName, rowIndex, 0);

                        grid.AddLabelToGrid(displayInfo.Item1.ReportItemPropertyToString(), rowIndex, 1);

                        // Cells are opened with <td> and not closed; each row ends only with
                        // </tr>, and no table element is added here.
                        resultStringhtml += "<tr><td>" + DisplayName + "<td>" + displayInfo.Item1.ReportItemPropertyToString();


                        if (!combineWithOthers)
                        {
                            grid.AddLabelToGrid(displayInfo.Item2, rowIndex, 2);

                            resultStringhtml += "<td>" + displayInfo.Item2;

                        }
                        else
                        {
                            // Only the primary Distance or Angle row can carry nominal data; axis
                            // rows and DistanceA/B fall to the else branch with blank and NA
                            // cells.
                            if (Nominal != 0 && (displayInfo.Item1 == ReportItemProperty.Distance || displayInfo.Item1 == ReportItemProperty.Angle))
                            {
                                // The nominal is converted to display units so it can be compared
                                // with the already converted, formatted measured string.
                                var nominal = RelationshipType == RelationshipType.Distance ? ConvertLengthToDisplay(Nominal) : ConvertAngleToDisplay(Nominal);

                                // Re-parses the formatted display string with double.Parse; text
                                // that does not parse as a number in the current culture throws,
                                // and the catch returns (null, null). Deviation is measured minus
                                // nominal.
                                var deviation = double.Parse(displayInfo.Item2) - nominal;

                                var resultBrush = greenBrush;

                                var htmlColorString = greenBrushString;
                                // Tolerance is used as stored, without unit conversion, and a
                                // deviation equal to it counts as out: measured 10.05, nominal 10,
                                // tolerance 0.05 gives red; with tolerance 0.1 it stays green.
                                if (Math.Abs(deviation) >= Tolerance)
                                {
                                    resultBrush = redBrush;

                                    htmlColorString = redBrushString;
                                }

                                grid.AddLabelToGrid(nominal.ToString(formatString), rowIndex, 2);
                                resultStringhtml += "<td>" + nominal.ToString(formatString);

                                grid.AddLabelToGrid(displayInfo.Item2, rowIndex, 3);
                                resultStringhtml += "<td>" + displayInfo.Item2;

                                grid.AddLabelToGrid(Tolerance.ToString(formatString), rowIndex, 4);
                                resultStringhtml += "<td>" + Tolerance.ToString(formatString);
                                grid.AddLabelToGrid(deviation.ToString(formatString), rowIndex, 5, true, false, resultBrush);
                                resultStringhtml += htmlColorString + deviation.ToString(formatString);
                            }
                            else
                            {
                                // Blank nominal and NA tolerance and deviation keep this row
                                // aligned with the six combined columns.
                                grid.AddLabelToGrid("", rowIndex, 2);

                                grid.AddLabelToGrid(displayInfo.Item2, rowIndex, 3);

                                grid.AddLabelToGrid("NA", rowIndex, 4);

                                grid.AddLabelToGrid("NA", rowIndex, 5);

                                resultStringhtml += "<td><td>" + displayInfo.Item2 + "<td>NA<td>NA";

                            }

                        }

                        resultStringhtml += "</tr>";

                        rowIndex++;
                    }
                }
                else //Horizontal
                {
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new System.Windows.GridLength(Constants.ReportGridRowHeight) });

                    // One name column plus one per item, plus three when combining, because only
                    // the single primary Distance or Angle item expands from one cell to four. Six
                    // items combined gives 1 + 6 + 3 = 10 columns.
                    for (int columnIndex = 0; columnIndex < (1 + dataToDisplay.Count + (combineWithOthers == true ? 3 : 0)); columnIndex++)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition());
                    }

                    grid.AddLabelToGrid(DisplayName, 0, 0);

                    resultStringhtml += "<tr><td>" + DisplayName;

                    var colIndex = 1;

                    foreach (var displayInfo in dataToDisplay)
                    {
                        // In horizontal layout the nominal test sits inside the primary-property
                        // test, unlike the vertical layout, but yields the same four-cell
                        // expansion.
                        if (combineWithOthers && (displayInfo.Item1 == ReportItemProperty.Distance || displayInfo.Item1 == ReportItemProperty.Angle))
                        {
                            if (Nominal != 0)
                            {
                                var nominal = RelationshipType == RelationshipType.Distance ? ConvertLengthToDisplay(Nominal) : ConvertAngleToDisplay(Nominal);

                                var deviation = double.Parse(displayInfo.Item2) - nominal;

                                var resultBrush = greenBrush;

                                var htmlColorString = greenBrushString;
                                if (Math.Abs(deviation) >= Tolerance)
                                {
                                    resultBrush = redBrush;

                                    htmlColorString = redBrushString;
                                }

                                grid.AddLabelToGrid(nominal.ToString(formatString), 0, colIndex);
                                resultStringhtml += "<td>" + nominal.ToString(formatString);
                                colIndex++;

                                grid.AddLabelToGrid(displayInfo.Item2, 0, colIndex);
                                resultStringhtml += "<td>" + displayInfo.Item2;
                                colIndex++;

                                grid.AddLabelToGrid(Tolerance.ToString(formatString), 0, colIndex);
                                resultStringhtml += "<td>" + Tolerance.ToString(formatString);
                                colIndex++;

                                grid.AddLabelToGrid(deviation.ToString(formatString), 0, colIndex, true, false, resultBrush);
                                resultStringhtml += htmlColorString + deviation.ToString(formatString);
                                colIndex++;
                            }
                            else
                            {
                                // Without a nominal the primary item still takes four cells
                                // (blank, measured, NA, NA) so the column count computed above
                                // stays correct.
                                grid.AddLabelToGrid("", 0, colIndex);
                                resultStringhtml += "<td>";
                                colIndex++;

                                grid.AddLabelToGrid(displayInfo.Item2, 0, colIndex);
                                resultStringhtml += "<td>" + displayInfo.Item2;
                                colIndex++;

                                grid.AddLabelToGrid("NA", 0, colIndex);
                                resultStringhtml += "<td>NA";
                                colIndex++;

                                grid.AddLabelToGrid("NA", 0, colIndex);
                                resultStringhtml += "<td>NA";
                                colIndex++;

                            }

                        }
                        else
                        {
                            // Every other item takes exactly one cell, advancing colIndex once.
                            grid.AddLabelToGrid(displayInfo.Item2, 0, colIndex);

                            resultStringhtml += "<td>" + displayInfo.Item2;

                            colIndex++;

                        }
                    }

                    resultStringhtml += "</tr>";
                }

                return (grid, resultStringhtml);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                return (null, null);
            }
        }

        #endregion

        /// <summary>
        /// Plain string equality against either slot, so the match is case-sensitive and a null
        /// featureName matches a slot that is also null.
        /// </summary>
        public bool IsFeaturePartOfThisRelationShip(string featureName)
        {
            var result = false;

            try
            {
                if (FeatureUsed1 == featureName || FeatureUsed2 == featureName)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Renames at most one slot: if both slots hold oldFeatureName, only the first is changed.
        /// Returns true on any match, even when the rename leaves the relationship invalid.
        /// </summary>
        public bool RenameFeaturePartOfThisRelationShip(string oldFeatureName, string newFeatureName, Point3D point3D)
        {
            var result = false;

            try
            {
                if (FeatureUsed1 == oldFeatureName)
                {
                    FeatureUsed1 = newFeatureName;

                    // Stores the result of point3D.Copy() rather than the caller's point.
                    FeatureUsed1Point = point3D.Copy();

                    // An empty new name or a null copied point marks the relationship invalid; a
                    // valid result never restores IsValid to true.
                    if (string.IsNullOrEmpty(FeatureUsed1) || FeatureUsed1Point == null)
                        IsValid = false;

                    return true;
                }

                if (FeatureUsed2 == oldFeatureName)
                {
                    FeatureUsed2 = newFeatureName;
                    FeatureUsed2Point = point3D.Copy();

                    if (string.IsNullOrEmpty(FeatureUsed2) || FeatureUsed2Point == null)
                        IsValid = false;

                    return true;
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Picks which of the four raw values to label using AnnotationFields, then hands this
        /// object, the labels and updateLocation to SetRelationshipAnnotation for the given segment
        /// key.
        /// </summary>
        public void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true)
        {
            try
            {
                // Guards objects whose map was lost, e.g. after deserialization with no map, by
                // rebuilding it from the template.
                if (AnnotationFields == null)
                {
                    InitializeAnnotationFields();
                }

                List<(string, double)> labelsAndValues = new List<(string, double)>();

                // Values are unconverted here; their order must match each props array below,
                // since both are indexed by the same counter.
                double[] values = { value, xAxisValue, yAxisValue, zAxisValue };

                // For a type other than Distance or Angle this stays four default enum values, and
                // the lookups then use those default keys.
                ReportItemProperty[] props = new ReportItemProperty[4];

                switch (RelationshipType)
                {
                    case RelationshipType.Distance:
                        props = new[] { ReportItemProperty.Distance, ReportItemProperty.XDistance, ReportItemProperty.YDistance, ReportItemProperty.ZDistance };
                        break;
                    case RelationshipType.Angle:
                        props = new[] { ReportItemProperty.Angle, ReportItemProperty.XYAngle, ReportItemProperty.YZAngle, ReportItemProperty.XZAngle };
                        break;
                }

                // i advances for every property, included or not, keeping labels aligned with
                // values: with only XDistance and ZDistance enabled, they get values[1] and
                // values[3].
                var i = 0;
                foreach (var prop in props)
                {
                    if (AnnotationFields.ContainsKey(prop) && AnnotationFields[prop])
                    {
                        labelsAndValues.Add((prop.ReportItemPropertyToString(), values[i]));
                    }
                    i++;
                }

                SetRelationshipAnnotation(keyToInsert, this, labelsAndValues, updateLocation);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
