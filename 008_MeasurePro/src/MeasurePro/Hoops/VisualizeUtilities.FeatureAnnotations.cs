/*
 * Builds the on-screen annotation tables that HOOPS Visualize draws next to measured or nominal
 * features and relationships. Each call resets the shared static AnnotationFormat layout values,
 * then sizes the table from the display settings and the data, and places it through
 * InsertAnnotationTable. It then writes the title, header and value cells as text, and, when both
 * nominal and measured columns appear, adds a shell whose quads colour each data row red or green
 * by tolerance. The finished table is rotated, scaled, masked from camera transforms and
 * translated to the item's annotation position. Every error is logged and swallowed.
 */
using HPS;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media.TextFormatting;
using API.Globals;
using MeasurePro.Properties;
using Microsoft.Win32;
using Text = HPS.Text;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Returns the segment that holds a feature or relationship under the tool grid root, or
        /// null for any other item type or when building the path throws. Point features sit
        /// directly below the root; every other feature is nested under the FEATURES segment first.
        /// </summary>
        private static SegmentKey GetHoopsSegmentKeyOfItem(object item)
        {
            try
            {
                // Every path starts at the tool grid root, so this helper and the annotation code
                // address the same segment tree.
                SegmentKey segmentKey = ToolGrid.RootSegmentKey;

                if (item is APIFeatureBase)
                {
                    APIFeatureBase feature = (APIFeatureBase)item;
                    // Point features skip the FEATURES level, so the path is root/identifier/name
                    // rather than root/FEATURES/identifier/name.
                    if (!(feature is PointFeature))
                        segmentKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString());
                    return segmentKey.Subsegment(feature.FeatureDetails.HoopsSegmentKeyIdentifier.ToString()).Subsegment(feature.FeatureDetails.FeatureName);
                }
                else if (item is RelationshipDetails)
                {
                    RelationshipDetails relationship = (RelationshipDetails)item;
                    // Relationships follow root/RELATIONSHIPS/identifier/display name, so the
                    // display name must be unique within its identifier group for the key to be
                    // unambiguous.
                    return segmentKey.Subsegment(HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString()).Subsegment(relationship.HoopsSegmentKeyIdentifier.ToString()).Subsegment(relationship.DisplayName);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Reached for item types that are neither features nor relationships, and after a
            // logged exception.
            return null;
        }

        /// <summary>
        /// Draws or rebuilds the annotation table of one feature under keyToInsert. attributes
        /// holds one row per reported property as a label with two numbers, and the method adds
        /// GD&amp;T rows from the feature and its first corresponding feature, plus an optional
        /// distance row. Rows are counted from the bottom: the title is at rowAmount-1, the header
        /// at rowAmount-2 and data row i at rowAmount-(i+3).
        /// </summary>
        public static void SetFeatureAnnotation(SegmentKey keyToInsert, APIFeatureBase feature, List<(ReportItemProperty Property, string Value, double Nominal, double Meas)> attributes, bool updateLocation = true)
        {
            try
            {
                // Don't Annotate if Center is Null
                if (feature.GetCenter() == null)
                    return;

                // Don't Annotate Nominal Points if they have Measured Counterparts
                if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    if (feature.FeatureDetails.Featuretype != FeatureType.Point || MeasureProSetting.MPSettings.VisualizeSettings.AnnotationStyle != AnnotationDisplaySettings.OnlyPointNames)
                    {
                        // A nominal feature paired with a measured one is shown in the measured
                        // feature's table, so its own annotation is removed. The only exception is
                        // a point while the style is OnlyPointNames, which still gets its name
                        // label.
                        DeleteNewAnnotation(feature);
                        return;
                    }


                // AnnotationFormat is static and is widened below for precision and GD&T frames,
                // so it must be reset first or widths would grow from call to call.
                AnnotationFormat.Reset();
                // The table shows only when the global annotation switch, the feature's visibility
                // and its annotation flag are all on.
                bool isAnnotationVisible = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations && feature.IsVisible && feature.IsAnnotationVisible;

                SegmentKey hoopsAnnotationMainSegment = keyToInsert.Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), true);
                // Vertices and lights are switched off whatever the visibility, so only lines,
                // faces, edges, text and leader lines can show.
                hoopsAnnotationMainSegment.GetVisibilityControl().SetLines(isAnnotationVisible).SetFaces(isAnnotationVisible).SetEdges(isAnnotationVisible).SetText(isAnnotationVisible).SetLeaderLines(isAnnotationVisible).SetVertices(false).SetLights(false);
                // White faces give the table cells their background and black lines draw the grid;
                // the deviation shell overrides face colour per face later.
                hoopsAnnotationMainSegment.GetMaterialMappingControl().SetFaceColor(new RGBAColor(1f, 1f, 1f, 1f));
                hoopsAnnotationMainSegment.GetMaterialMappingControl().SetLineColor(new RGBAColor(0f, 0f, 0f));

                // Chinese and Korean UI languages switch to a font that has their glyphs; every
                // other language keeps the inherited font.
                if (MeasureProSetting.MPSettings.MPLanguage == MPLanguage.ChineseSimplified || MeasureProSetting.MPSettings.MPLanguage == MPLanguage.ChineseTaiwan) 
                    hoopsAnnotationMainSegment.GetTextAttributeControl().SetFont("Microsoft YaHei");
                else if(MeasureProSetting.MPSettings.MPLanguage == MPLanguage.Korean) 
                    hoopsAnnotationMainSegment.GetTextAttributeControl().SetFont("Malgun Gothic");

                SegmentKey AnnotationSegment = hoopsAnnotationMainSegment.Subsegment("Annotation", true);
                AnnotationDisplaySettings annotationType = MeasureProSetting.MPSettings.VisualizeSettings.AnnotationStyle;
                // Set only for measured/nominal pairs of a line, point, sphere or cylinder, where
                // the centre-to-centre distance gets its own bottom row.
                bool AddDistanceRow = false;
                // Collects GD&T entries from this feature and from its first corresponding
                // feature, so both sides' frames show in one table.
                List<GDT> gdts = new List<GDT>();

                // rows - it is implied that there is always more than 1 row. row1 == title row. Calculate row amount
                int rowAmount;
                // The OnlyPointNames style always gives a single title row, whatever attributes or
                // GD&T exist.
                if (annotationType == AnnotationDisplaySettings.OnlyPointNames)
                    rowAmount = 1;
                else
                {
                    if (feature.FeatureDetails.GDTList.Count > 0)
                        gdts.AddRange(feature.FeatureDetails.GDTList);
                    // Only the first entry of CorrespondingNominalOrMeasuredFeatures is read, here
                    // and in the title and distance code below.
                    if (feature.CorrespondingNominalOrMeasuredFeatures.Count > 0 && feature.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.GDTList.Count > 0)
                        gdts.AddRange(feature.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.GDTList);
                    // Two extra rows hold the title and the column header. For example 3
                    // attributes and 1 GD&T entry give 3 + 2 + 1 = 6 rows.
                    if (attributes.Count == 0 && gdts.Count == 0)
                        rowAmount = 1;
                    else
                        rowAmount = attributes.Count + 2 + gdts.Count;
                    // The distance row goes only into a real table (more than the title) of a
                    // paired line, point, sphere or cylinder. The 6-row example becomes 7 rows.
                    if (rowAmount > 1 && feature.CorrespondingNominalOrMeasuredFeatures.Count > 0 && (
                        feature.FeatureDetails.Featuretype == FeatureType.Line || feature.FeatureDetails.Featuretype == FeatureType.Point || feature.FeatureDetails.Featuretype == FeatureType.Sphere || feature.FeatureDetails.Featuretype == FeatureType.Cylinder))
                    {
                        AddDistanceRow = true;
                        rowAmount++;
                    }
                }
                // Column widths are adjusted only for multi-row tables; a single-row table keeps
                // the values set by Reset.
                if (rowAmount > 1) // more than title
                {
                    if(MeasureProSetting.MPSettings.DisplayPrecision > 4)
                    {
                        // Each digit of display precision above 4 widens every value column by one
                        // unit. A precision of 6 adds 2.
                        AnnotationFormat.columnWidth += MeasureProSetting.MPSettings.DisplayPrecision - 4;
                    }
                    // Cones get a fixed 26-unit controls column; for other features the widest
                    // GD&T frame decides it.
                    if (feature is ConeFeature)
                        AnnotationFormat.controlsColumnWidth = 26;
                    else
                        foreach (GDT gdt in gdts)
                        {
                            if (gdt.Datums != null)
                            {
                                // The frame width starts at 21 units and grows by 3 per datum less
                                // 1, plus 2 for a feature modifier and 2 for a modifier on the
                                // first datum. Two datums and a feature modifier give 21 + 5 + 2 =
                                // 28.
                                float shift = 21;
                                shift += 3 * (gdt.Datums.Count) - 1;
                                shift += gdt.FeatureModifier != MaterialConditionModifier.None ? 2 : 0;
                                shift += gdt.Datums[0].DatumModifier != MaterialConditionModifier.None ? 2 : 0;

                                // Only a wider frame replaces the current width, so the controls
                                // column fits the largest frame.
                                if (shift > AnnotationFormat.controlsColumnWidth)
                                    AnnotationFormat.controlsColumnWidth = shift;
                            }
                           
                        }
                }
                else if (feature is PointFeature && rowAmount == 1)
                {
                    // A point with a single row gets a plain name label at its centre, with no
                    // table, leader or transform, and the method ends here. Other single-row
                    // features fall through to a one-row table.
                    InsertText(hoopsAnnotationMainSegment, feature.GetCenter().ToHPSPoints, feature.FeatureDetails.FeatureName, isAnnotationVisible);
                    return;
                }

                SegmentKey textAnnotationSegment = AnnotationSegment.Subsegment("Text");
                // Leader line appearance is set on the Text segment before any text is added, so
                // every leader drawn below uses it.
                UpdateLeaderLinesVizProperties(textAnnotationSegment);

                // The table frame is drawn first, and its returned origin anchors every cell
                // position below; null means no table could be placed, so nothing more is drawn.
                Point3D annotationLocation = InsertAnnotationTable(feature, AnnotationSegment, rowAmount, AddDistanceRow, updateLocation); // add Annotation Table and Return its Location
                if (annotationLocation == null) return;

                // columns - it is implied that there are always 2 columns. column1 === Controls). Calculate column amount
                int columnAmount = 2;

                // The title is the feature name, followed by its datum name in brackets when there
                // is one.
                string annotationRowTitle = feature.FeatureDetails.FeatureName;
                if (feature.FeatureDetails.DatumName.Length > 0)
                    annotationRowTitle += " [" + feature.FeatureDetails.DatumName + "]";
                if (feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                {
                    // A paired feature widens the table to 4 columns (controls, nominal, measured,
                    // deviation), and its title reads "corresponding ; this", e.g. "P1 [A] ;
                    // P1_M".
                    columnAmount = 4;
                    string CorrespondingFeature = feature.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName;
                    if (feature.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.DatumName.Length > 0)
                        CorrespondingFeature += " [" + feature.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.DatumName + "]";

                    annotationRowTitle = CorrespondingFeature + " ; " + annotationRowTitle;
                }

                // Text size follows the current scale relative to the subscreen, so labels keep
                // their size on screen as the view zooms.
                hoopsAnnotationMainSegment.GetTextAttributeControl().SetSize(AnnotationFormat.currentScale, Text.SizeUnits.SubscreenRelative);
                // One Line Annotation only contains Point Name and pointer
                if (rowAmount == 1)
                {
                    // The single-row label is centred one column width right of the origin and
                    // half a row up, then bold-centred with a leader to the feature.
                    TextKey tk = textAnnotationSegment.InsertText(new Point((float)annotationLocation.X + AnnotationFormat.columnWidth, (float)annotationLocation.Y + AnnotationFormat.rowHeight / 2, (float)annotationLocation.Z), annotationRowTitle);
                    tk.SetBold(true).SetAlignment(Text.Alignment.Center);
                    tk.SetLeaderLine(GetAnnotationPointer(feature).ToHPSPoints, Text.LeaderLineSpace.World);
                }
                else
                {
                    // Controls

                    // Rows
                    // row1 == title row
                    // row2 == Control Properties
                    // row3 == attributes rows
                    // rowLength == GD&T rows

                    // measured properties column

                    // Insert Title - TITLE RIGHT
                    TextKey tkv = textAnnotationSegment.InsertText(new Point((float)annotationLocation.X + (AnnotationFormat.controlsColumnWidth + AnnotationFormat.columnWidth * (columnAmount - 1) + AnnotationFormat.colorColumnWidth) / 2, (float)annotationLocation.Y + (AnnotationFormat.rowHeight * (rowAmount - 1) + AnnotationFormat.rowHeight / 2), (float)annotationLocation.Z), annotationRowTitle);
                    // The title is centred horizontally over controls, value and colour columns
                    // and vertically in the top row.
                    tkv.SetBold(true).SetAlignment(Text.Alignment.Center);

                    
                    // Counts the columns written so far; it reaches 3 only when both the nominal
                    // and the measured columns are written, which triggers the deviation column.
                    int currentColumn = 0;
                    // Each cell's text starts textShift in from the cell's lower-left corner;
                    // hcellsLocation moves right one column at a time.
                    float hcellsLocation = (float)annotationLocation.X + AnnotationFormat.textShift;
                    float vcellsLocation = (float)annotationLocation.Y + AnnotationFormat.textShift;
                    float zLocation = (float)annotationLocation.Z;

                    // Insert Control Properties
                    // ADD INTENT TEXT LEFT

                    textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), 0), Resources.ReportControl);

                    // SubControls

                    int i = 0;
                    // i is kept after this loop so the GD&T rows continue directly below the
                    // attribute rows.
                    for (; i < attributes.Count; i++) // LENGTH TEXT RIGHT
                        tkv = textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), attributes[i].Value);

                    // GD&T frames go into their own subsegment so they can use the ts3d font
                    // without changing the font of the other text.
                    if (gdts.Count > 0)
                    {
                        SegmentKey gdtsegment = textAnnotationSegment.Subsegment("GDT");
                        gdtsegment.GetTextAttributeControl().SetFont("ts3d");
                        foreach (GDT gdt in gdts)
                        {
                            // Each frame takes the next row down and advances i, keeping the rows
                            // in the same order as the values written later.
                            tkv = gdtsegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), gdt.ParamsToString(false));
                            i++;
                        }
                    }

                    if (AddDistanceRow)
                    {
                        // The distance label sits in the bottom row at the plain vertical origin,
                        // the row the distance row count reserved.
                        tkv = textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation, zLocation), Resources.Distance);
                    }

                    // tkv now holds the last label written, the lowest in the controls column, so
                    // the leader starts from the bottom of the table.
                    tkv.SetLeaderLine(GetAnnotationPointer(feature).ToHPSPoints, Text.LeaderLineSpace.World); // add leader to last control

                    currentColumn++;
                    // The controls column has its own width, so the next column starts at the
                    // origin plus controlsColumnWidth.
                    hcellsLocation += AnnotationFormat.controlsColumnWidth;


                    // Nominal (optional)
                    if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal || feature.CorrespondingNominalOrMeasuredFeatures.Count > 0) // Add Nominals
                    {
                        // This column appears for a nominal feature or for any paired feature, and
                        // it lists only attribute values, not GD&T values.
                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), zLocation), Resources.Nominal);
                        i = 0;
                        // 0 selects the Nominal field for a nominal feature; a measured feature
                        // with a partner prints the Meas field here instead.
                        int nominalOrMeasurement = feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal ? 0 : 1;
                        // Apex angles are formatted in the chosen angle unit and every other
                        // property in the chosen length unit.
                        for (; i < attributes.Count; i++)
                            textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation),
                                attributes[i].Property == ReportItemProperty.ApexAngle ?
                                UnitsConverter.ConvertToSelectedAngleUnitAndToString(nominalOrMeasurement == 0 ? attributes[i].Nominal : attributes[i].Meas) :
                                UnitsConverter.ConvertToSelectedLengthUnitAndToString(nominalOrMeasurement == 0 ? attributes[i].Nominal : attributes[i].Meas));
                        currentColumn++;
                        hcellsLocation += AnnotationFormat.columnWidth;
                    }

                    // Measurement
                    if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        // Only measured features get this column. It prints the Nominal field of
                        // each attribute, then each GD&T value in length units below them.
                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), zLocation), Resources.GDTMeasured);
                        i = 0;
                        for (; i < attributes.Count; i++)
                            textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation),
                                attributes[i].Property == ReportItemProperty.ApexAngle ?
                                UnitsConverter.ConvertToSelectedAngleUnitAndToString(attributes[i].Nominal) :
                                UnitsConverter.ConvertToSelectedLengthUnitAndToString(attributes[i].Nominal));

                        foreach (GDT gdt in gdts)
                        {
                            textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), UnitsConverter.ConvertToSelectedLengthUnitAndToString(gdt.Value));
                            i++;
                        }
                        currentColumn++;
                        hcellsLocation += AnnotationFormat.columnWidth;
                    }

                    // currentColumn is 3 only for a measured feature with a corresponding feature,
                    // as controls, nominal and measured columns were all written.
                    if (currentColumn == 3) // add Deviation Column
                    {
                        // Two vertices for each horizontal grid line of the colour column:
                        // rowAmount-1 lines from the bottom up to the header's lower edge.
                        Point[] points = new Point[(rowAmount - 1) * 2];

                        // Pair k lies at height rowHeight*k; the left vertex is at the colour
                        // column's left edge and the right one colorColumnWidth further.
                        for (int pointsVSindex = 0; pointsVSindex < ((rowAmount - 1) * 2); pointsVSindex += 2)
                        {
                            int pointsIndex = pointsVSindex;

                            float HeightPlusShift = 0;
                            if (pointsVSindex != 0)
                                HeightPlusShift = AnnotationFormat.rowHeight * (pointsVSindex / 2);

                            points[pointsIndex++] = new Point((float)annotationLocation.X + AnnotationFormat.controlsColumnWidth + AnnotationFormat.columnWidth * (columnAmount - 1), (float)annotationLocation.Y + HeightPlusShift, (float)annotationLocation.Z);
                            points[pointsIndex] = new Point((float)annotationLocation.X + AnnotationFormat.controlsColumnWidth + AnnotationFormat.columnWidth * (columnAmount - 1) + AnnotationFormat.colorColumnWidth, (float)annotationLocation.Y + HeightPlusShift, (float)annotationLocation.Z);
                        }

                        // One quad per data row (rowAmount-2), each written as a count of 4
                        // followed by the indices of its bottom-left, bottom-right, top-right and
                        // top-left vertices. Face k covers row k counted from the bottom.
                        List<int> faceIndices = new List<int>();
                        for (int rowGenerator = 0; rowGenerator < rowAmount - 2; rowGenerator++)
                        {
                            int verticesShift = rowGenerator * 2;
                            faceIndices.Add(4);
                            faceIndices.AddRange(new List<int> { verticesShift, verticesShift + 1, verticesShift + 3, verticesShift + 2 });
                        }

                        faceIndices.ToArray();

                        // The shell is inserted into the Text segment, so it shares the table's
                        // transform and visibility.
                        ShellKey shellKey = textAnnotationSegment.InsertShell(points, faceIndices.ToArray());

                        List<RGBColor> colors = new List<RGBColor>();
                        RGBColor red = new RGBColor(1f, 0f, 0f);
                        RGBColor green = new RGBColor(0f, 1f, 0f);

                        // The deviation values go in the fourth text column, next to the colour
                        // column.
                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), zLocation), Resources.DialogueDeviation);

                        i = 0;
                        for (; i < attributes.Count; i++)
                        {
                            // Deviation is Nominal minus Meas of the tuple, e.g. 10.00 - 10.08 =
                            // -0.08.
                            double deviation = attributes[i].Nominal - attributes[i].Meas;
                            double tolerance;
                            // Diameters of circular features use their own diameter tolerance,
                            // apex angles use the angle tolerance, and all other properties use
                            // the length tolerance.
                            if (feature is ICircularObject && attributes[i].Property == ReportItemProperty.Diameter)
                                tolerance = (feature as ICircularObject).DiameterTolerance;
                            else if (attributes[i].Property == ReportItemProperty.ApexAngle)
                                tolerance = feature.FeatureProperties.GDTToleranceAngle;
                            else
                                tolerance = feature.FeatureProperties.GDTToleranceLength;
 
                            // Out of tolerance is strict: with a tolerance of 0.05, a deviation of
                            // -0.08 is red and one of exactly 0.05 is green.
                            if (Math.Abs(deviation) > tolerance)
                                colors.Add(red);
                            else
                                colors.Add(green);

                            textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), 
                                attributes[i].Property == ReportItemProperty.ApexAngle ?
                                UnitsConverter.ConvertToSelectedAngleUnitAndToString(deviation) :
                                UnitsConverter.ConvertToSelectedLengthUnitAndToString(deviation));
                        }

                        // GD&T rows compare the measured value with the sum of the absolute
                        // tolerance and bonus tolerance, not an absolute deviation. A tolerance of
                        // 0.1 and a bonus of 0.05 allow 0.15, so a value of 0.12 is green.
                        foreach (GDT gdt in gdts)
                        {
                            double tolerance = Math.Abs(gdt.Tolerance) + Math.Abs(gdt.BonusTolerance);

                            double Deviation = gdt.Value; 
                            if (gdt.Value > tolerance)
                                colors.Add(red);
                            else
                                colors.Add(green);

                            textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), UnitsConverter.ConvertToSelectedLengthUnitAndToString(Deviation));

                            i++;
                        }

                        // The distance value is the 3D distance between the two centres, checked
                        // against the length tolerance; here i points at the bottom row, 0.
                        if (AddDistanceRow)
                        {
                            Point3D feature1Location = feature.GetCenter();
                            Point3D feature2Location = feature.CorrespondingNominalOrMeasuredFeatures.First().Value.GetCenter();
                            double functionDeviationDistance = feature1Location.DistanceTo(feature2Location);
                            if(functionDeviationDistance > feature.FeatureProperties.GDTToleranceLength)
                                colors.Add(red);
                            else
                                colors.Add(green);

                            // The distance value is centred at 1.5 column widths past the controls
                            // column rather than in the deviation column.
                            textAnnotationSegment.InsertText(new Point((float)annotationLocation.X + AnnotationFormat.controlsColumnWidth + AnnotationFormat.columnWidth * 1.5f, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), UnitsConverter.ConvertToSelectedLengthUnitAndToString(functionDeviationDistance)).SetAlignment(Text.Alignment.Center);
                            i++;
                        }
                        // Colours were added top row first while face 0 is the bottom row, so
                        // reversing the list matches each colour to its row; the count equals
                        // rowAmount-2.
                        colors.Reverse();
                        shellKey.SetFaceRGBColorsByRange(0, colors.ToArray());
                        // The higher priority lets the coloured quads draw over the plain table
                        // faces in the same area.
                        shellKey.SetPriority(2);
                    }
                }

                
                // The table is turned 180 degrees about Y and scaled by the current scale so its
                // local layout faces the viewer.
                AnnotationSegment.GetModellingMatrixControl().Rotate(0f, 180f, 0f).Scale(AnnotationFormat.currentScale, AnnotationFormat.currentScale, AnnotationFormat.currentScale);
                // Masking camera rotation, scale, perspective, near limit and projection keeps the
                // table facing the screen at a steady size as the camera moves.
                AnnotationSegment.GetTransformMaskControl().SetCameraRotation(true).SetCameraScale(true).SetCameraPerspectiveScale(true).SetCameraNearLimit(true).SetCameraProjection(true);

                // The translation goes on the outer ANNOTATIONS segment, so it moves the whole
                // table and leaves the inner rotate and scale untouched.
                var Translation = GetAnnotationTranslation(feature);
                hoopsAnnotationMainSegment.GetModellingMatrixControl().Translate((float)Translation.X, (float)Translation.Y, (float)Translation.Z);
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// Draws the annotation table of a relationship under keyToInsert in the same layout as a
        /// feature. Rows are the title, the header and one row per attribute, with no GD&amp;T or
        /// distance rows. The nominal and deviation columns use only the relationship's single
        /// nominal and the first attribute.
        /// </summary>
        public static void SetRelationshipAnnotation(SegmentKey keyToInsert, RelationshipDetails relationship, List<(string Value, double MeasuredValue)> attributes, bool updateLocation = true)
        {
            try
            {
                // The visibility, colours and font set below match the feature annotation, so both
                // kinds of table look alike.
                SegmentKey hoopsAnnotationMainSegment = keyToInsert.Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), true);

                bool isAnnotationVisible = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations && relationship.IsVisible && relationship.IsAnnotationVisible;
                hoopsAnnotationMainSegment.GetVisibilityControl().SetLines(isAnnotationVisible).SetFaces(isAnnotationVisible).SetEdges(isAnnotationVisible).SetText(isAnnotationVisible).SetLeaderLines(isAnnotationVisible).SetVertices(false).SetLights(false);
                hoopsAnnotationMainSegment.GetMaterialMappingControl().SetFaceColor(new RGBAColor(1f, 1f, 1f, 1f));
                hoopsAnnotationMainSegment.GetMaterialMappingControl().SetLineColor(new RGBAColor(0f, 0f, 0f));

                if (MeasureProSetting.MPSettings.MPLanguage == MPLanguage.ChineseSimplified || MeasureProSetting.MPSettings.MPLanguage == MPLanguage.ChineseTaiwan)
                    hoopsAnnotationMainSegment.GetTextAttributeControl().SetFont("Microsoft YaHei");
                else if (MeasureProSetting.MPSettings.MPLanguage == MPLanguage.Korean)
                    hoopsAnnotationMainSegment.GetTextAttributeControl().SetFont("Malgun Gothic");

                // Reset must come before InsertAnnotationTable and the cell layout, which read the
                // shared AnnotationFormat values.
                AnnotationFormat.Reset();
                SegmentKey AnnotationSegment = hoopsAnnotationMainSegment.Subsegment("Annotation", true);

                // rows - it is implied that there is always more than 1 row. row1 == title row. Calculate row amount
                int rowAmount = MeasureProSetting.MPSettings.VisualizeSettings.AnnotationStyle == AnnotationDisplaySettings.OnlyPointNames ? 1 : attributes.Count + 2;

                // Unlike the feature version, a relationship always gets a table. With the
                // OnlyPointNames style it has one row, and otherwise attributes + 2 rows even when
                // attributes is empty.
                SegmentKey textAnnotationSegment = AnnotationSegment.Subsegment("Text");
                UpdateLeaderLinesVizProperties(textAnnotationSegment);

                // No distance row is ever requested for relationships.
                Point3D annotationLocation = InsertAnnotationTable(relationship, AnnotationSegment, rowAmount, false, updateLocation); // add Annotation Table and Return its Location
                if (annotationLocation == null) return;

                // columns - it is implied that there are always 2 columns. column1 === Controls). Calculate column amount
                int columnAmount = 2;

                string annotationRowTitle = relationship.DisplayName;
                // A relationship with a nominal widens to 4 columns: controls, nominal, measured
                // and deviation.
                if (relationship.HasNominal)
                {
                    columnAmount = 4;
                }

                // Text sizing and the single-row label work as in the feature annotation, with the
                // display name as the only text.
                hoopsAnnotationMainSegment.GetTextAttributeControl().SetSize(AnnotationFormat.currentScale, Text.SizeUnits.SubscreenRelative);
                // One Line Annotation only contains Point Name and pointer
                if (rowAmount == 1)
                {
                    // The single-row label sits one column width right of the origin and half a
                    // row up, bold-centred, with a leader to the relationship.
                    TextKey tk = textAnnotationSegment.InsertText(new Point((float)annotationLocation.X + AnnotationFormat.columnWidth, (float)annotationLocation.Y + AnnotationFormat.rowHeight / 2, (float)annotationLocation.Z), annotationRowTitle);
                    tk.SetBold(true).SetAlignment(Text.Alignment.Center);
                    tk.SetLeaderLine(GetAnnotationPointer(relationship).ToHPSPoints, Text.LeaderLineSpace.World);
                }
                else
                {
                    // Controls

                    // Rows
                    // row1 == title row
                    // row2 == Control Properties
                    // row3 == attributes rows

                    // measured properties column

                    // Insert Title - TITLE RIGHT
                    TextKey tkv = textAnnotationSegment.InsertText(new Point(((float)annotationLocation.X + (AnnotationFormat.columnWidth * columnAmount + AnnotationFormat.colorColumnWidth) / 2), (float)(annotationLocation.Y + (AnnotationFormat.rowHeight * (rowAmount - 1) + AnnotationFormat.rowHeight / 2)), (float)annotationLocation.Z), annotationRowTitle);
                    // The title is centred over columnAmount standard columns plus the colour
                    // column; relationships use columnWidth for the controls column too.
                    tkv.SetBold(true).SetAlignment(Text.Alignment.Center);

                    // Cells are laid out from the origin plus textShift, as in the feature
                    // version.
                    int currentColumn = 0;
                    float hcellsLocation = (float)annotationLocation.X + AnnotationFormat.textShift;
                    float vcellsLocation = (float)annotationLocation.Y + AnnotationFormat.textShift;
                    float zLocation = (float)annotationLocation.Z;
                    // Insert Control Properties
                    // ADD INTENT TEXT LEFT
                    textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), 0), Resources.ReportControl);
                    // SubControls
                    for (int i = 0; i < attributes.Count; i++) // LENGTH TEXT RIGHT
                        tkv = textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), attributes[i].Value);


                    // The leader is attached to the last attribute label, the lowest in the
                    // controls column.
                    tkv.SetLeaderLine(GetAnnotationPointer(relationship).ToHPSPoints, Text.LeaderLineSpace.World); // add leader to last control

                    // The controls column here is one standard columnWidth wide, unlike the
                    // feature table.
                    currentColumn++;
                    hcellsLocation += AnnotationFormat.columnWidth;

                    // Nominal (optional)
                    if (relationship.HasNominal) // Add Nominals
                    {
                        // Only one nominal value exists, so it fills just the first data row
                        // (rowAmount-3) whatever the number of attributes.
                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), zLocation), Resources.Nominal);
                        // Distance relationships use the chosen length unit and every other
                        // relationship type uses the chosen angle unit, here and in the two value
                        // columns below.
                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 3)), zLocation),
                            relationship.RelationshipType == RelationshipType.Distance ?
                            UnitsConverter.ConvertToSelectedLengthUnitAndToString(relationship.Nominal) :
                            UnitsConverter.ConvertToSelectedAngleUnitAndToString(relationship.Nominal));
                        currentColumn++;
                        hcellsLocation += AnnotationFormat.columnWidth;
                    }

                    // Measurement
                    textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), zLocation), Resources.GDTMeasured);
                    // The measured column is always written for relationships, one value per
                    // attribute.
                    for (int i = 0; i < attributes.Count; i++)
                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - (i + 3))), zLocation), 
                            relationship.RelationshipType == RelationshipType.Distance ?
                            UnitsConverter.ConvertToSelectedLengthUnitAndToString(attributes[i].MeasuredValue) :
                            UnitsConverter.ConvertToSelectedAngleUnitAndToString(attributes[i].MeasuredValue));

                    // currentColumn is 2 without a nominal and 3 with one, so the deviation column
                    // depends only on HasNominal.
                    currentColumn++;
                    hcellsLocation += AnnotationFormat.columnWidth;

                    // As for features, a quad per data row is built at the right edge of
                    // columnAmount standard columns.
                    if (currentColumn == 3) // add Deviation Column
                    {
                        Point[] points = new Point[(rowAmount - 1) * 2];

                        for (int pointsVSindex = 0; pointsVSindex < ((rowAmount - 1) * 2); pointsVSindex += 2)
                        {
                            int pointsIndex = pointsVSindex;

                            float HeightPlusShift = 0;
                            if (pointsVSindex != 0)
                                HeightPlusShift = AnnotationFormat.rowHeight * (pointsVSindex / 2);

                            // The colour column starts columnAmount column widths from the origin,
                            // after controls, nominal, measured and deviation.
                            points[pointsIndex++] = new Point((float)annotationLocation.X + AnnotationFormat.columnWidth * columnAmount, (float)annotationLocation.Y + HeightPlusShift, (float)annotationLocation.Z);
                            points[pointsIndex] = new Point((float)annotationLocation.X + AnnotationFormat.columnWidth * columnAmount + AnnotationFormat.colorColumnWidth, (float)annotationLocation.Y + HeightPlusShift, (float)annotationLocation.Z);
                        }

                        // Each data row gets a quad written as 4 followed by its bottom-left,
                        // bottom-right, top-right and top-left vertex indices.
                        List<int> faceIndices = new List<int>();
                        for (int rowGenerator = 0; rowGenerator < rowAmount - 2; rowGenerator++)
                        {
                            int verticesShift = rowGenerator * 2;
                            faceIndices.Add(4);
                            faceIndices.AddRange(new List<int> { verticesShift, verticesShift + 1, verticesShift + 3, verticesShift + 2 });
                        }

                        faceIndices.ToArray();

                        // The shell lives in the Text segment with the rest of the table.
                        ShellKey shellKey = textAnnotationSegment.InsertShell(points, faceIndices.ToArray());

                        List<RGBColor> colors = new List<RGBColor>();
                        RGBColor red = new RGBColor(1f, 0f, 0f);
                        RGBColor green = new RGBColor(0f, 1f, 0f);

                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 2)), zLocation), Resources.DialogueDeviation);

                        // Here deviation is measured minus nominal, the opposite sign of the
                        // feature table. Only the first attribute is compared: nominal 90,
                        // measured 90.3 and tolerance 0.2 give 0.3, shown red.
                        double deviation = attributes[0].MeasuredValue - relationship.Nominal;
                        double tolerance = relationship.Tolerance;
                        if (Math.Abs(deviation) > tolerance)
                            colors.Add(red);
                        else
                            colors.Add(green);

                        // The deviation is written in the first data row, next to the nominal it
                        // was compared with.
                        textAnnotationSegment.InsertText(new Point(hcellsLocation, vcellsLocation + (AnnotationFormat.rowHeight * (rowAmount - 3)), zLocation),
                            relationship.RelationshipType == RelationshipType.Distance ?
                            UnitsConverter.ConvertToSelectedLengthUnitAndToString(deviation) :
                            UnitsConverter.ConvertToSelectedAngleUnitAndToString(deviation) );
                       

                        // Only one colour is produced, so after reversal it goes to face 0, the
                        // bottom data row, which is the first data row when there is a single
                        // attribute.
                        colors.Reverse();
                        shellKey.SetFaceRGBColorsByRange(0, colors.ToArray());
                        shellKey.SetPriority(2);
                    }
                }

                // The rotation, scale, camera masking and final translation work as in the feature
                // annotation, placing the table at the relationship's annotation position.
                AnnotationSegment.GetModellingMatrixControl().Rotate(0f, 180f, 0f).Scale(AnnotationFormat.currentScale, AnnotationFormat.currentScale, AnnotationFormat.currentScale);
                AnnotationSegment.GetTransformMaskControl().SetCameraRotation(true).SetCameraScale(true).SetCameraPerspectiveScale(true).SetCameraNearLimit(true).SetCameraProjection(true);

                var Translation = GetAnnotationTranslation(relationship);
                hoopsAnnotationMainSegment.GetModellingMatrixControl().Translate((float)Translation.X, (float)Translation.Y, (float)Translation.Z);
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

    }
}
