/*
 * Script-callable commands for the main window model: project creation, alignment, import, LADAR
 * path generation, report building, instrument pointing, rail and rotary moves, device settings
 * and interactive feature probing. Most methods pack flat script arguments (bools, doubles,
 * strings) into API.Globals objects and pass them to TreeModel, or to an overload of the same name
 * that takes the packed object. Each method that returns a code starts from MP_TASK_FAILED and
 * replaces it with the callee's result; on any exception it logs the message and stack trace and
 * returns the code it holds, so the caller gets a code rather than an exception. The probing
 * commands share FeatureProbingModel, which StartFeatureProbe creates on first use and the stop,
 * undo, pause and resume commands then drive.
 */
using IxMilia.Iges;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using static MeasurePro.Models.TreeModel;
using MeasurePro.Wrappers;
using System.Security.Policy;
using API.Globals;
using ScriptSettings = MeasurePro.Dialogues.ScriptSettings;
using System.Net.Sockets;
using RapidScanInterfaceCSharpWrapper;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Shows the script settings dialog modally and reports success once the UI action returns
        /// without throwing.
        /// </summary>
        public MPError.ErrorCode ScriptSettingsCommandFunc()
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // throwException: true lets a failure inside the UI action reach the catch below,
                // so it comes back as MP_TASK_FAILED instead of being lost on the UI side.
                MeasureProUtilities.InvokeUIAction((Action)delegate
                {
                    ScriptSettings scriptSettings = new ScriptSettings();
                    scriptSettings.ShowDialog();
                }, throwException: true);
                // The dialog's result is not read, so a cancelled dialog still counts as success.
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return val;
            }
        }

        /// <summary>
        /// Runs the configured startup script only when running it is enabled and the configured
        /// path points to an existing file; otherwise it does nothing. It returns nothing, so a
        /// failure while loading or running is only logged.
        /// </summary>
        private void RunStartupScript()
        {
            try
            {
                // Because of the && both checks must pass, and the file check is skipped entirely
                // when the setting is off.
                if (MeasureProSetting.ScriptSettings.RunStartUpScript && System.IO.File.Exists(MeasureProSetting.ScriptSettings.StartupScriptFilePath))
                {
                    LoadAndRunScript(MeasureProSetting.ScriptSettings.StartupScriptFilePath);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a retention policy from one flag per data category and creates the project in
        /// folderPath through TreeModel. retainData is stored as the overall switch, and each
        /// category flag separately picks which data kinds are kept.
        /// </summary>
        public MPError.ErrorCode NewProject(string folderPath, bool retainData, bool CAD, bool PC, bool Points, bool Features, bool DevicePosition, bool Instrument, bool supportInstrument, bool Paths, bool Alignment,
         bool Relationship)
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // All ten category keys are written below, each as Nominal when its flag is true
                // and None when false; no other value is used. Example: CAD = true and PC = false
                // give ["CAD"] = Nominal and ["PointClouds"] = None.
                API.Globals.NewProjectRetentionPolicy p = new API.Globals.NewProjectRetentionPolicy
                {
                    RetainDataFromPreviousProject = retainData
                };
                // The dictionary keys are plain string literals with no compile-time check, and
                // several differ from the parameter names (PC becomes "PointClouds", Paths becomes
                // "LDPaths", Alignment becomes "Alignments", Relationship becomes
                // "Relationships").
                if (CAD)
                {
                    p.NewProjectRetentionData["CAD"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["CAD"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (PC)
                {
                    p.NewProjectRetentionData["PointClouds"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["PointClouds"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (Points)
                {
                    p.NewProjectRetentionData["Points"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["Points"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (Features)
                {
                    p.NewProjectRetentionData["Features"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["Features"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (DevicePosition)
                {
                    p.NewProjectRetentionData["DevicePosition"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["DevicePosition"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (Instrument)
                {
                    p.NewProjectRetentionData["Instrument"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["Instrument"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (Paths)
                {
                    p.NewProjectRetentionData["LDPaths"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["LDPaths"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (Alignment)
                {
                    p.NewProjectRetentionData["Alignments"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["Alignments"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                if (Relationship)
                {
                    p.NewProjectRetentionData["Relationships"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["Relationships"] = API.Globals.NewProjectDataRetentionEnum.None;
                }
                // supportInstrument is written last, although it comes before Paths in the
                // parameter list; its key is "SupportingInstrument".
                if (supportInstrument)
                {
                    p.NewProjectRetentionData["SupportingInstrument"] = API.Globals.NewProjectDataRetentionEnum.Nominal;
                }
                else
                {
                    p.NewProjectRetentionData["SupportingInstrument"] = API.Globals.NewProjectDataRetentionEnum.None;
                }

                // The result of TreeModel.NewProject becomes the return value; an exception
                // anywhere above leaves MP_TASK_FAILED.
                val = TreeModel.NewProject(folderPath, p);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// Builds a plane-line-point alignment from three named features. X and Y request an
        /// inverted axis, and the alignment is then handed to TreeModel.AlignPLPTh.
        /// </summary>
        public MPError.ErrorCode PLP(string planeName, string lineName, string pointName, MeasurePro.Wrappers.AxisForAlignment align, bool X, bool Y, string alignmentName, bool addToReport, bool makeActive,
            bool addToTree)
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.AlignmentInfo alignmentInfo = new API.Globals.AlignmentInfo(alignmentName, moveCadInsteadOfPointClouds: false, addToReport, makeActive, addToTree);
                // A true flag flips the axis sign to -1 and false keeps it at 1. Example: X = true
                // and Y = false give signs (-1, 1, 1).
                int xAxisSign = 1;
                if (X)
                {
                    xAxisSign = -1;
                }
                int yAxisSign = 1;
                if (Y)
                {
                    yAxisSign = -1;
                }
                // The third sign is fixed at 1, so the Z axis is never inverted through this
                // command.
                API.Globals.InverseAlignmentAxis inverseAlignmentAxis = new API.Globals.InverseAlignmentAxis(xAxisSign, yAxisSign, 1);
                val = TreeModel.AlignPLPTh(planeName, lineName, pointName, align, inverseAlignmentAxis, alignmentInfo);
                return val;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// Imports the listed files in one call, with kind, format, nominal type, colours, units,
        /// position name and group name applied alike to every file.
        /// </summary>
        public MPError.ErrorCode ImportAll(System.Collections.Generic.List<string> fileNames, API.Globals.ImportExportFileKind kind, API.Globals.ImportFileFormat format, API.Globals.FeatureNominalType nominal,
            API.Globals.ColorFormat colors, API.Globals.LengthUnitType units, string positionName, string groupName)
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.ImportingFileDetails importData = new API.Globals.ImportingFileDetails(kind, format, "", nominal, colors, units, positionName, groupName);
                // Set after construction, so grouping of the imported data is always on for script
                // imports, whatever the constructor defaults to.
                importData.GroupDataChecked = true;
                val = TreeModel.ImportDataScript(fileNames, importData);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// Generates a LADAR scan path from the named features and scans it. The caller chooses
        /// whether the path is saved and whether a contour path is used.
        /// </summary>
        public MPError.ErrorCode GeneratePathAndScan(List<string> featureNames, double resolution, double area, bool vertical, string instrumentName,
            bool savePath, bool contourPath)
        {

            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // resolution and area arrive as double and are narrowed to float. The last two
                // settings values are fixed literals that GeneratePath also uses.
                API.Globals.LADARPathGenerationSettings pathGenerationSettings = new API.Globals.LADARPathGenerationSettings((float)resolution, (float)area, vertical, 0.8f, 1f);
                val = TreeModel.GenerateScanPathFromFeatureAndScan(featureNames, pathGenerationSettings, instrumentName, savePath, contourPath);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// Generates a LADAR scan path from the named features without scanning, using the same
        /// settings construction as GeneratePathAndScan.
        /// </summary>
        public MPError.ErrorCode GeneratePath(List<string> featureNames, string instrumentName, double resolution, double area, bool vertical, bool contourPath)
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.LADARPathGenerationSettings pathGenerationSettings = new API.Globals.LADARPathGenerationSettings((float)resolution, (float)area, vertical, 0.8f, 1f);

                // savePath is always true here, unlike GeneratePathAndScan, where the caller
                // chooses it.
                val = TreeModel.GenerateScanPathFromFeature(featureNames, pathGenerationSettings, instrumentName, savePath: true, contourPath);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// The report commands pass internal names and the useActiveReport choice straight to the
        /// TreeModel method of the same name and add only exception-to-code handling.
        /// </summary>
        public MPError.ErrorCode AddSelectedFeaturesToReport(List<string> internalNames, bool useActiveReport)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                mPError = TreeModel.AddSelectedFeaturesToReport(internalNames, useActiveReport);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        public MPError.ErrorCode AddSelectedRelationshipToReport(List<string> internalNames, bool useActiveReport)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                mPError = TreeModel.AddSelectedRelationshipToReport(internalNames, useActiveReport);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        public MPError.ErrorCode AddSelectedPointFeaturesToReport(List<string> internalNames, bool useActiveReport)
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                val = TreeModel.AddSelectedPointFeaturesToReport(internalNames, useActiveReport);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// Adds the named features to a report together with the user details given here; name,
        /// organisation, email and logo path are packed into ReportUserDetails in that order.
        /// </summary>
        public MPError.ErrorCode AddAllAvailableDataToReport(List<string> featuresInternalName, bool useActiveReport, string name, string orgName, string email, string logoPath)
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.ReportUserDetails reportUserDetails = new API.Globals.ReportUserDetails(name, orgName, email, string.Empty, string.Empty, logoPath);
                val = TreeModel.AddAllAvailableDataToReport(featuresInternalName, useActiveReport, reportUserDetails);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// Aligns the nominal features to the measured features. The alignment name and the report,
        /// active and tree flags are packed into AlignmentInfo with moveCadInsteadOfPointClouds
        /// passed as false, and devicePositionNames is passed on as given.
        /// </summary>
        public MPError.ErrorCode AlignFeatures(List<string> nominalFeatures, List<string> measuredFeatures, string alignementName, bool addToReport, bool makeActive, bool addToTree, List<string> devicePositionNames)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.AlignmentInfo alignmentInfo = new API.Globals.AlignmentInfo(alignementName, moveCadInsteadOfPointClouds: false, addToReport, makeActive, addToTree);
                mPError = TreeModel.AlignFeatures(nominalFeatures, measuredFeatures, alignmentInfo, devicePositionNames);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Points the named LADAR instrument at the given coordinates and then reports the outcome
        /// to the command manager.
        /// </summary>
        public MPError.ErrorCode LDPointTo(double x, double y, double z, string instruemntName)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.Point3D target = new API.Globals.Point3D(x, y, z);
                mPError = TreeModel.PointTo(target, instruemntName, API.Globals.InstrumentType.LADAR);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Placed after the catch, so CommandFinished runs on success, on a failure code and
            // after an exception, always with the final code.
            CommandManager.MeasureProCommandManager.CommandFinished("LD Point to Set XYZ", mPError);
            return mPError;
        }

        /// <summary>
        /// "LT Point to Set XYZ": LDPointTo's counterpart for the laser tracker.
        /// </summary>
        public MPError.ErrorCode LTPointTo(double x, double y, double z, string instruemntName)
        {
            // Unlike LDPointTo, no CommandFinished notice is sent here; only the code is returned.
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                mPError = TreeModel.PointTo(new API.Globals.Point3D(x, y, z), instruemntName, API.Globals.InstrumentType.LaserTracker);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Moves the linear rail on the axes whose add flag is true; a value whose flag is false is
        /// ignored.
        /// </summary>
        public MPError.ErrorCode LRGoTo(bool addX, double X, bool addY, double Y, bool addZ, double Z, bool addR, double R)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Axes and Values are filled as parallel lists in X, Y, Z, R order, so the entry
                // at each index pairs an axis with its target. Example: addX with X = 10 and addZ
                // with Z = 5 give Axes [X, Z] and Values [10, 5].
                API.Globals.LinearPositionInformation linearPositionInformation = new API.Globals.LinearPositionInformation();
                if (addX)
                {
                    linearPositionInformation.Axes.Add(API.Globals.LinearRailAxes.X);
                    linearPositionInformation.Values.Add(X);
                }
                if (addY)
                {
                    linearPositionInformation.Axes.Add(API.Globals.LinearRailAxes.Y);
                    linearPositionInformation.Values.Add(Y);
                }
                if (addZ)
                {
                    linearPositionInformation.Axes.Add(API.Globals.LinearRailAxes.Z);
                    linearPositionInformation.Values.Add(Z);
                }
                if (addR)
                {
                    linearPositionInformation.Axes.Add(API.Globals.LinearRailAxes.R);
                    linearPositionInformation.Values.Add(R);
                }
                // When no flag is set, both lists stay empty and are still passed on to TreeModel.
                mPError = TreeModel.LinearRailGoToLinear(linearPositionInformation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Moves the rotary table on axes A and/or B. The parallel Axes/Values lists are filled the
        /// same way as in LRGoTo, with A before B.
        /// </summary>
        public MPError.ErrorCode GoToRotatry(bool addA, double A, bool addB, double B)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.RotaryPositionInformation rotaryPositionInformation = new API.Globals.RotaryPositionInformation();
                if (addA)
                {
                    rotaryPositionInformation.Axes.Add(API.Globals.RotaryTableAxes.A);
                    rotaryPositionInformation.Values.Add(A);
                }
                if (addB)
                {
                    rotaryPositionInformation.Axes.Add(API.Globals.RotaryTableAxes.B);
                    rotaryPositionInformation.Values.Add(B);
                }
                // With both flags false, an empty position is passed on.
                mPError = TreeModel.GoToRotatry(rotaryPositionInformation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Packs the ten integer parameters, in the order given, into
        /// RapidScanSettingsParametersSDK for the overload that takes the packed object.
        /// </summary>
        public MPError.ErrorCode SetRapidScanSettingsParametersSDK(int boundaryDetection, int detectionThreshold, int saveImages, int AOI, int AOIStart
            , int AOIEnd, int resolution, int intensity, int minLength, int exposure)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.RapidScanSettingsParametersSDK rapidScanSettings = new API.Globals.RapidScanSettingsParametersSDK(boundaryDetection, detectionThreshold, saveImages, AOI, AOIStart, AOIEnd, resolution, intensity, minLength, exposure);
                // This resolves to the overload taking the settings object, not to this method,
                // because the argument is a single RapidScanSettingsParametersSDK.
                mPError = SetRapidScanSettingsParametersSDK(rapidScanSettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Packs the robot's address, port, step sizes and type into RobotSettings and applies them
        /// through the RobotSetting overload that takes the packed object.
        /// </summary>
        public MPError.ErrorCode RobotSetting(string ip, string port, double moveStep, double jointMoveStep, API.Globals.RobotType type)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.RobotSettings robotSettings = new API.Globals.RobotSettings(ip, port, moveStep, jointMoveStep, type);
                mPError = RobotSetting(robotSettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Splits the flat script arguments into LADAR scan settings and general LADAR settings,
        /// then applies both through the two-argument overload.
        /// </summary>
        public MPError.ErrorCode LRSettingsCommandFunc(int groupAverage, bool pcColors, bool returnAfterHome, bool acquireColor,bool autoFitSphere, bool scaleBarFitSphere,
            string omapIP, double airTemp, double airPressure, double airHumidity, double toolBallRadius, double toolBallResolution)
        {
            MPError.ErrorCode val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only the group-average size and the colour flag are set on the scan settings
                // here.
                LadarInterfaceCSharpWrapper.ScanSettings scanSettings = default(LadarInterfaceCSharpWrapper.ScanSettings);
                scanSettings.temporal_group_average_size = groupAverage;
                // The colour option is carried as 1 or 0, not as a bool, in the wrapper's scan
                // settings.
                if (pcColors)
                {
                    scanSettings.color_point_cloud = 1;
                }
                else
                {
                    scanSettings.color_point_cloud = 0;
                }
                API.Globals.LADARSettings ldSettings = new API.Globals.LADARSettings();
                ldSettings.LDGoBackAfterHomeSettings = returnAfterHome;
                ldSettings.LDAcquireColorSettings = acquireColor;
                ldSettings.LDAutoFitSphereAfterToolBallSettings = autoFitSphere;
                ldSettings.LDFitSphereDuringScaleBarTest = scaleBarFitSphere;
                ldSettings.LDOmapIPSettings = omapIP;
                // The air, tool-ball radius and resolution values arrive as double and are
                // narrowed to float, so precision beyond float is lost.
                ldSettings.LDSetAirTempValueSettings = (float)airTemp;
                ldSettings.LDSetAirPressureValueSettings = (float)airPressure;
                ldSettings.LDSetAirHumidityValueSettings = (float)airHumidity;
                ldSettings.LDToolBallScanRadiusSettings = (float)toolBallRadius;
                ldSettings.LDToolBallScanResolutionSettings = (float)toolBallResolution;
                // Resolves to the overload taking the two settings objects, not a recursive call
                // to this method.
                val = LRSettingsCommandFunc(scanSettings, ldSettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// Adds a frame, given as a list of numeric strings, to the named device position, using
        /// the alignment details packed into AlignmentInfo.
        /// </summary>
        public MPError.ErrorCode AddFrameToDevicePosition(System.Collections.Generic.List<string> transformationMatrix, string alignmentName, bool addToReport, bool makeActive, bool addToTree, string devicePositionName)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.AlignmentInfo alignmentInfo = new API.Globals.AlignmentInfo(alignmentName, moveCadInsteadOfPointClouds: false, addToReport, makeActive, addToTree);
                // Each entry is parsed with the invariant culture, so a decimal point is read the
                // same on any machine. A bad entry throws, and the whole call fails before
                // any frame is added. The list length is passed on unchecked.
                double[] transformationMatrix2 = transformationMatrix.Select(item => double.Parse(item, System.Globalization.CultureInfo.InvariantCulture)).ToList().ToArray();
                mPError = TreeModel.AddFrameToDevicePosition(transformationMatrix2, alignmentInfo, devicePositionName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Starts interactive feature probing configured from the script arguments. It returns
        /// MP_TASK_ALREADY_STARTED if probing is already under way, MP_TASK_SUCCESS when the begin
        /// command succeeds and MP_TASK_FAILED otherwise.
        /// </summary>
        public MPError.ErrorCode StartFeatureProbe(string featureName,API.Globals.FeatureType featureType,API.Globals.ProbingType probingType,API.Globals.FittingType fittingType,double errorTolerance,int outlierRejection,string planeConstraint, bool featurePreview, double radialOffset, bool reverseRadialOffset, double planarOffset, bool reversePlanarOffset)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Leaves whatever mode is active and waits for it to end before probing is set up.
                ExitCurrentModeFunc(waitForEnd: true);
                // The probing model is created on first use and reused afterwards, so the stop,
                // undo, pause and resume commands depend on this method having run once.
                if (FeatureProbingModel == null)
                {
                    FeatureProbingModel = new FeatureProbingModel(this);
                }
                // Checked before any option is written, so a probe already under way keeps its
                // settings.
                if (FeatureProbingModel.feature_probing_viewmodel_.ProbingBegun)
                {
                    return MPError.ErrorCode.MP_TASK_ALREADY_STARTED;
                }
                // The three enums are cast to their integer values and stored as the selected
                // indices.
                FeatureProbingModel.feature_probing_viewmodel_.FeatureTypeSelected = (int)featureType;
                FeatureProbingModel.feature_probing_viewmodel_.ProbingIndexSelected = (int)probingType;
                FeatureProbingModel.feature_probing_viewmodel_.FittingTypeSelected = (int)fittingType;
                // The tolerance and outlier values are converted to text with the current
                // culture's format, because these view-model fields hold strings.
                FeatureProbingModel.feature_probing_viewmodel_.GDTTolderanceValue = errorTolerance.ToString();
                FeatureProbingModel.feature_probing_viewmodel_.OutlierRejectionValue = outlierRejection.ToString();
                if(planeConstraint != "" || planeConstraint != null|| planeConstraint != string.Empty)
                {
                    // IndexOf returns the first matching position, so a repeated plane name always
                    // selects its first entry; if no name matches, PlaneSelected keeps its
                    // previous value.
                    foreach (string plane in FeatureProbingModel.feature_probing_viewmodel_.PlaneNameComboSource)
                    {
                        if(plane == planeConstraint)
                        {
                            FeatureProbingModel.feature_probing_viewmodel_.PlaneSelected = FeatureProbingModel.feature_probing_viewmodel_.PlaneNameComboSource.IndexOf(plane);
                        }
                    }
                }
                FeatureProbingModel.feature_probing_viewmodel_.PreviewEnabled = featurePreview;
                FeatureProbingModel.feature_probing_viewmodel_.RadialOffset = radialOffset;
                FeatureProbingModel.feature_probing_viewmodel_.ReverseRadialOffsetEnabled = reverseRadialOffset;
                FeatureProbingModel.feature_probing_viewmodel_.PlanarOffset = planarOffset;
                FeatureProbingModel.feature_probing_viewmodel_.ReversePlanarOffsetEnabled = reversePlanarOffset;
                // Set before the begin command and set back to false only by a successful
                // StopFeatureProbe.
                FeatureProbingModel.StopPointDeletionMessage = true;
                // Only a true result from the begin command switches the tree into probing mode
                // and shows the exit-mode control; a false result leaves MP_TASK_FAILED.
                if (FeatureProbingModel.feature_probing_viewmodel_.FilterBeginClickedCommand())
                {
                    TreeModel.MPCurrentOperationMode = API.Globals.MPOperationMode.ProbingFeature;
                    ExitCurrentModeVisibility = Visibility.Visible;
                    mPError = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Ends a running probe, keeping or discarding its results. If probing has not begun, or
        /// the chosen command returns false, the result is MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode StopFeatureProbe(bool keepResults)
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // If StartFeatureProbe has never run, FeatureProbingModel is null; the exception
                // is caught and MP_TASK_FAILED is returned.
                if (FeatureProbingModel.feature_probing_viewmodel_.ProbingBegun)
                {
                    // The same begin command that starts probing is called again here to finish
                    // while keeping results, and the cancel command discards them. Either success
                    // also resets StopPointDeletionMessage to false.
                    if (keepResults)
                    {
                        if (FeatureProbingModel.feature_probing_viewmodel_.FilterBeginClickedCommand())
                        {
                            FeatureProbingModel.StopPointDeletionMessage = false;
                            return MPError.ErrorCode.MP_TASK_SUCCESS;
                        }
                    }
                    else if (FeatureProbingModel.feature_probing_viewmodel_.FilterCancelClickedCommand())
                    {
                        FeatureProbingModel.StopPointDeletionMessage = false;
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Removes the last collection from the probing model. It reports success whenever that
        /// call does not throw, including when a null probing model makes it throw first and fail
        /// instead.
        /// </summary>
        public MPError.ErrorCode UndoFeatureProbing()
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureProbingModel.RemoveLastCollection();
                mPError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Pausing and resuming share ResumePauseCollection: PauseOrBegin false pauses here, and
        /// true resumes in ResumeProbing. The callee's own code is returned.
        /// </summary>
        public MPError.ErrorCode PauseProbing()
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                mPError = FeatureProbingModel.ResumePauseCollection(PauseOrBegin: false);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }

        /// <summary>
        /// Resumes collection through the same call as PauseProbing, with PauseOrBegin set to true.
        /// </summary>
        public MPError.ErrorCode ResumeProbing()
        {
            MPError.ErrorCode mPError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                mPError = FeatureProbingModel.ResumePauseCollection(PauseOrBegin: true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mPError;
        }
    }
}
