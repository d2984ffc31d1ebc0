/*
 * Answers web API queries by reading the running application's model and packaging the results
 * into response objects, or into JSON strings in the two string overloads. Both collaborators are
 * copied from static APIStartUp fields when an instance is built. Every query then goes through
 * mainWindowM and its TreeModel, while commands and task status go through taskManager. Each
 * public method other than the constructor wraps its work in a try/catch that logs the exception
 * message and stack trace and returns null or an empty string, so a caller cannot tell a failure
 * from a missing item. Several single-item lookups accept the name "Last" and swap it for the most
 * recently added node of the matching kind. The two-argument lookups return only the
 * comma-separated fields the caller asks for, as strings, in the order asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using MeasurePro.Models;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Communication.APICommunication
{
    class APIRequestInterface : IAPIRequestInterface
    {
        /// <summary>
        /// Source of every model read in this class. It is public, so other code can replace it
        /// after construction, and later queries will read the new model.
        /// </summary>
        public MainWindowM mainWindowM;
        /// <summary>
        /// Used only by GetTask and PostCommand; the other queries never touch it.
        /// </summary>
        public APITaskManager taskManager;

        /// <summary>
        /// Takes whatever APIStartUp holds at this moment, so those static fields must be set
        /// first. If either is still null, the constructor does not fail. Instead, each query that
        /// uses it throws NullReferenceException inside its try block and returns null or an empty
        /// string.
        /// </summary>
        public APIRequestInterface()
        {
            mainWindowM = APIStartUp.mainWindowM;
            taskManager = APIStartUp.taskManager;
        }

        /// <summary>
        /// Builds the full DRO reply. When the model has no tracker DRO, a default TrackerDRO is
        /// used so that a reply is still produced; null comes back only when an exception is
        /// caught.
        /// </summary>
        public DROContent GetDRO()
        {
            DROContent aPIResponse = null;
            try
            {
                TrackerDRO tempTrackerDRO = mainWindowM.GetTrackerDRO(string.Empty);
                if (tempTrackerDRO == null)
                {
                    tempTrackerDRO = new TrackerDRO();
                }
                // The operation mode is read from the static TreeModel.MPCurrentOperationMode at
                // call time and overwrites whatever OPMode the DRO object held.
                tempTrackerDRO.OPMode = TreeModel.MPCurrentOperationMode;
                aPIResponse = new DROContent(tempTrackerDRO);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// String variant of GetDRO that serializes part of the reply with Json.NET. The request
        /// must match exactly, including case: "DRO" gives only the dro part, "Instrument" only the
        /// instrument part, and "CADInspection" the model's CAD inspection info. Any other value,
        /// null included, gives the whole DROContent. On an exception the result is an empty string
        /// rather than JSON.
        /// </summary>
        public string GetDRO(string request)
        {
            string jsonReturn = string.Empty;
            try
            {
                // The DRO is built before the request is examined. An exception here therefore
                // returns an empty string even for "CADInspection", whose output does not use the
                // DRO.
                TrackerDRO tempTrackerDRO = mainWindowM.GetTrackerDRO(string.Empty);
                if (tempTrackerDRO == null)
                {
                    tempTrackerDRO = new TrackerDRO();
                }
                tempTrackerDRO.OPMode = TreeModel.MPCurrentOperationMode;
                DROContent aPIResponse = new DROContent(tempTrackerDRO);
                if (request == "DRO")
                {
                    jsonReturn = JsonConvert.SerializeObject(aPIResponse.dro);
                }
                else if (request == "Instrument")
                {
                    jsonReturn = JsonConvert.SerializeObject(aPIResponse.instrument);
                }
                else if (request == "CADInspection")
                {
                    jsonReturn = JsonConvert.SerializeObject(mainWindowM.GetCADInspectionInfo());
                }
                else
                {
                    jsonReturn = JsonConvert.SerializeObject(aPIResponse);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return jsonReturn;
        }

        /// <summary>
        /// Wraps the model's system info in a SystemInfo; the result is null only when an exception
        /// is caught.
        /// </summary>
        public SystemInfo GetSystem()
        {
            SystemInfo aPIResponse = null;
            try
            {
                aPIResponse = new SystemInfo(mainWindowM.GetSystemInfo());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Same matching rules as GetDRO(string). Exactly "Tracker" or "LADAR" serializes that part
        /// alone, any other value serializes the whole SystemInfo, and an exception gives an empty
        /// string.
        /// </summary>
        public string GetSystem(string request)
        {
            string jsonReturn = string.Empty;
            try
            {
                SystemInfo tempSystemInfo = new SystemInfo(mainWindowM.GetSystemInfo());
                if (request == "Tracker")
                {
                    jsonReturn = JsonConvert.SerializeObject(tempSystemInfo.Tracker);
                }
                else if (request == "LADAR")
                {
                    jsonReturn = JsonConvert.SerializeObject(tempSystemInfo.LADAR);
                }
                else
                {
                    jsonReturn = JsonConvert.SerializeObject(tempSystemInfo);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return jsonReturn;
        }

        /// <summary>
        /// The request string is passed to the model unchanged, so the model decides its meaning
        /// and how unknown values are handled. This method only adds the catch-and-log, returning
        /// null on an exception.
        /// </summary>
        public List<SystemSetting> GetSystemSettings(string request)
        {
            List<SystemSetting> systemSettings = null;
            try
            {
                systemSettings = mainWindowM.GetSystemSettings(request);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return systemSettings;
        }

        /// <summary>
        /// Passes the model's mode information straight through; the result is null on an
        /// exception.
        /// </summary>
        public ModeInformation GetSyncMode()
        {
            ModeInformation response = null;
            try
            {
                response = mainWindowM.GetModeSync();
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return response;
        }

        /// <summary>
        /// Names of all points, in the order TreeModel returns them, wrapped in an AllNames.
        /// </summary>
        public AllNames GetPoint()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllPointNameOrdered(string.Empty));
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// "Last" is swapped for the latest point name recorded in TreeViewModel.LastAddedNode; if
        /// that lookup throws, the exception is caught and null is returned. An unknown name makes
        /// GetPointFeature return null, which also leaves the reply null.
        /// </summary>
        public PointInfo GetPoint(string name)
        {
            PointInfo aPIResponse = null;
            try
            {
                if (name == "Last")
                {
                    name = TreeViewModel.LastAddedNode[NodeType.PointsLeafNode];
                }
                PointFeature tempPointFeature = mainWindowM.TreeModel.GetPointFeature(name);
                if (tempPointFeature != null)
                {
                    // Enum values become strings through ToEnumString. The associated nodes are
                    // the keys of CorrespondingNominalOrMeasuredFeatures.
                    aPIResponse = new PointInfo(tempPointFeature.FeatureDetails.FeatureName, tempPointFeature.X, tempPointFeature.Y, tempPointFeature.Z, tempPointFeature.DeviceUsed.ToEnumString<InstrumentType>(), tempPointFeature.DevicePositionName, tempPointFeature.AlignmentFrameName, tempPointFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), tempPointFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Returns selected fields of one point as strings. Unlike GetPoint(string), this method
        /// does not resolve "Last", so name must be an actual point name. An unknown name gives
        /// null, and a null info throws in Split, which also gives null.
        /// </summary>
        public AllNames GetPoint(string name, string info)
        {
            AllNames aPIResponse = null;
            try
            {
                PointFeature tempPointFeature = mainWindowM.TreeModel.GetPointFeature(name);
                if (tempPointFeature != null)
                {
                    PointInfo pointInfo = new PointInfo(tempPointFeature.FeatureDetails.FeatureName, tempPointFeature.X, tempPointFeature.Y, tempPointFeature.Z, tempPointFeature.DeviceUsed.ToEnumString<InstrumentType>(), tempPointFeature.DevicePositionName, tempPointFeature.AlignmentFrameName, tempPointFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), tempPointFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());

                    AllNames returnValue = new AllNames();
                    // Keys are matched exactly, and Split does not trim, so "X, Y" yields "X" and
                    // " Y" and only X matches. Unknown keys are skipped, and a repeated key adds
                    // its value again: "Z,X,Z" gives three entries, Z then X then Z.
                    string[] pointinfos = info.Split(',');
                    foreach (string pointinfo in pointinfos)
                    {
                        if (pointinfo == "X")
                        {
                            returnValue.Names.Add(pointInfo.X.ToString());
                        }
                        if (pointinfo == "Y")
                        {
                            returnValue.Names.Add(pointInfo.Y.ToString());
                        }
                        if (pointinfo == "Z")
                        {
                            returnValue.Names.Add(pointInfo.Z.ToString());
                        }
                        if (pointinfo == "Device")
                        {
                            returnValue.Names.Add(pointInfo.Device.ToString());
                        }
                        if (pointinfo == "DevicePosition")
                        {
                            returnValue.Names.Add(pointInfo.DevicePosition.ToString());
                        }
                        if (pointinfo == "AlignmentFrame")
                        {
                            returnValue.Names.Add(pointInfo.AlignmentFrame.ToString());
                        }
                        if (pointinfo == "NominalType")
                        {
                            returnValue.Names.Add(pointInfo.NominalType.ToString());
                        }
                        if (pointinfo == "AssociatedNodes")
                        {
                            // The associated node names are joined into a single comma-separated
                            // value.
                            returnValue.Names.Add(string.Join(",", pointInfo.AssociatedNodes));
                        }
                    }
                    // Count is the number of values added, not the number of keys sent, so "X,Foo"
                    // gives Count 1.
                    returnValue.Count = returnValue.Names.Count;
                    aPIResponse = returnValue;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }


        /// <summary>
        /// Names of all point clouds, in TreeModel order.
        /// </summary>
        public AllNames GetPointcloud()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllPCNameOrdered());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// "Last" resolves to the latest point cloud. PointCount is the size of the cloud's Points
        /// collection at call time, and an unknown name gives null.
        /// </summary>
        public PointcloudInfo GetPointcloud(string name)
        {
            PointcloudInfo aPIResponse = null;
            try
            {
                if (name == "Last")
                {
                    name = TreeViewModel.LastAddedNode[NodeType.PointCloudsLeafNode];
                }
                APIPointClouds tempPointCloud = mainWindowM.TreeModel.GetPointCloud(name);
                if (tempPointCloud != null)
                {
                    aPIResponse = new PointcloudInfo(tempPointCloud.DisplayName, tempPointCloud.Points.Count, tempPointCloud.IsNormalCalculated, tempPointCloud.DevicePositionName, tempPointCloud.AlignmentFrameName);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Uses the same selection scheme as GetPoint(string, string), with the keys PointCount,
        /// NormalsCalculated, DevicePosition and AlignmentFrame. There is no key for the display
        /// name, and "Last" is not resolved here.
        /// </summary>
        public AllNames GetPointcloud(string name, string info)
        {
            AllNames aPIResponse = null;
            try
            {
                APIPointClouds tempPointCloud = mainWindowM.TreeModel.GetPointCloud(name);
                if (tempPointCloud != null)
                {
                    PointcloudInfo pointcloudInfo = new PointcloudInfo(tempPointCloud.DisplayName, tempPointCloud.Points.Count, tempPointCloud.IsNormalCalculated, tempPointCloud.DevicePositionName, tempPointCloud.AlignmentFrameName);

                    AllNames returnValue = new AllNames();
                    string[] pointcloudinfos = info.Split(',');
                    foreach (string pointcloudinfo in pointcloudinfos)
                    {
                        if (pointcloudinfo == "PointCount")
                        {
                            returnValue.Names.Add(pointcloudInfo.PointCount.ToString());
                        }
                        if (pointcloudinfo == "NormalsCalculated")
                        {
                            returnValue.Names.Add(pointcloudInfo.NormalsCalculated.ToString());
                        }
                        if (pointcloudinfo == "DevicePosition")
                        {
                            returnValue.Names.Add(pointcloudInfo.DevicePosition.ToString());
                        }
                        if (pointcloudinfo == "AlignmentFrame")
                        {
                            returnValue.Names.Add(pointcloudInfo.AlignmentFrame.ToString());
                        }
                    }
                    // LINQ Count() gives the same value here as the Count property used by the
                    // other selectors.
                    returnValue.Count = returnValue.Names.Count();
                    aPIResponse = returnValue;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Names of all features, in TreeModel order.
        /// </summary>
        public AllNames GetFeature()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllFeatureNamesOrdered());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// "Last" resolves to the latest feature. The reply is whatever PackageFeature builds,
        /// which is null for a feature type it does not handle, so even a feature that exists can
        /// give null.
        /// </summary>
        public FeatureInfo GetFeature(string name)
        {
            FeatureInfo aPIResponse = null;
            try
            {
                if (name == "Last")
                {
                    name = TreeViewModel.LastAddedNode[NodeType.FeaturesLeafNode];
                }
                APIFeatureBase tempFeature = mainWindowM.TreeModel.GetFeature(name);
                if (tempFeature != null)
                {
                    aPIResponse = PackageFeature(tempFeature);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Selects fields from the FeatureInfo that PackageFeature builds; "Last" is not resolved
        /// here. Fields that do not apply to the feature's type come back as "0", for example
        /// "Radius" on a Line. If PackageFeature returned null, the first matching key throws and
        /// the whole reply becomes null. An info with no known keys returns an empty AllNames with
        /// Count 0.
        /// </summary>
        public AllNames GetFeature(string name, string info)
        {
            AllNames aPIResponse = null;
            try
            {
                APIFeatureBase tempFeature = mainWindowM.TreeModel.GetFeature(name);
                if (tempFeature != null)
                {
                    FeatureInfo featureInfo = PackageFeature(tempFeature);

                    AllNames returnValue = new AllNames();
                    string[] featureInfos = info.Split(',');
                    foreach (string featureinfo in featureInfos)
                    {
                        if (featureinfo == "X")
                        {
                            returnValue.Names.Add(featureInfo.X.ToString());
                        }
                        if (featureinfo == "Y")
                        {
                            returnValue.Names.Add(featureInfo.Y.ToString());
                        }
                        if (featureinfo == "Z")
                        {
                            returnValue.Names.Add(featureInfo.Z.ToString());
                        }
                        if (featureinfo == "NormalX")
                        {
                            returnValue.Names.Add(featureInfo.NormalX.ToString());
                        }
                        if (featureinfo == "NormalY")
                        {
                            returnValue.Names.Add(featureInfo.NormalY.ToString());
                        }
                        if (featureinfo == "NormalZ")
                        {
                            returnValue.Names.Add(featureInfo.NormalZ.ToString());
                        }
                        if (featureinfo == "AxisX")
                        {
                            returnValue.Names.Add(featureInfo.AxisX.ToString());
                        }
                        if (featureinfo == "AxisY")
                        {
                            returnValue.Names.Add(featureInfo.AxisY.ToString());
                        }
                        if (featureinfo == "AxisZ")
                        {
                            returnValue.Names.Add(featureInfo.AxisZ.ToString());
                        }
                        if (featureinfo == "Length")
                        {
                            returnValue.Names.Add(featureInfo.Length.ToString());
                        }
                        if (featureinfo == "Width")
                        {
                            returnValue.Names.Add(featureInfo.Width.ToString());
                        }
                        if (featureinfo == "Height")
                        {
                            returnValue.Names.Add(featureInfo.Height.ToString());
                        }
                        if (featureinfo == "Radius")
                        {
                            returnValue.Names.Add(featureInfo.Radius.ToString());
                        }
                        if (featureinfo == "DevicePosition")
                        {
                            returnValue.Names.Add(featureInfo.DevicePosition.ToString());
                        }
                        if (featureinfo == "AlignmentFrame")
                        {
                            returnValue.Names.Add(featureInfo.AlignmentFrame.ToString());
                        }
                        if (featureinfo == "NominalType")
                        {
                            returnValue.Names.Add(featureInfo.NominalType.ToString());
                        }
                        if (featureinfo == "FeatureType")
                        {
                            returnValue.Names.Add(featureInfo.FeatureType.ToString());
                        }
                        if (featureinfo == "AssociatedNodes")
                        {
                            returnValue.Names.Add(string.Join(",", featureInfo.AssociatedNodes));
                        }
                    }
                    returnValue.Count = returnValue.Names.Count;
                    aPIResponse = returnValue;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Collects the display name of every feature of the given type. A null list from the model
        /// gives null, while an empty list gives an AllNames with no names.
        /// </summary>
        public AllNames GetFeature(FeatureType type)
        {
            AllNames aPIResponse = null;
            try
            {
                List<APIFeatureBase> tempFeatures = mainWindowM.TreeModel.GetFeature(type);
                if (tempFeatures != null)
                {
                    List<string> featureNames = new List<string>();
                    foreach (APIFeatureBase feature in tempFeatures)
                    {
                        featureNames.Add(feature.FeatureDetails.FeatureName);
                    }
                    aPIResponse = new AllNames(featureNames);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Lists device position names; GetAlignment(string) lists the frames inside each one.
        /// </summary>
        public AllNames GetAlignment()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetDevicePositionNames());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// request is a device position name, and "Last" resolves to the latest device position.
        /// The reply lists the alignment frame names the model holds for that position.
        /// </summary>
        public AllNames GetAlignment(string request)
        {
            AllNames aPIResponse = null;
            try
            {
                if (request == "Last")
                {
                    request = TreeViewModel.LastAddedNode[NodeType.DevicePositionLeafNode];
                }
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetFramesInDevicePosition(request));
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// The frame is looked up by name through GetDevicePositionAlignmentFrame, and "Last" in
        /// name resolves to the latest coordinate frame. There is no null check, so if the lookup
        /// returns null the field reads throw, the exception is logged and null is returned.
        /// </summary>
        public AlignmentInfo GetAlignment(string request, string name)
        {
            AlignmentInfo aPIResponse = null;
            try
            {
                if (request == "Last")
                {
                    request = TreeViewModel.LastAddedNode[NodeType.DevicePositionLeafNode];
                }
                if (name == "Last")
                {
                    name = TreeViewModel.LastAddedNode[NodeType.CoordinateFrameLeafNode];
                }
                AlignmentFrame tempAlignmentFrame = mainWindowM.TreeModel.GetDevicePositionAlignmentFrame(name);
                // The frame's transform is sent as the matrix from Frame.GetDoubleMatrix, together
                // with its device position name, frame name and active flag.
                aPIResponse = new AlignmentInfo(tempAlignmentFrame.DevicePositionName, tempAlignmentFrame.AlignmentFrameName, tempAlignmentFrame.IsThisActive, tempAlignmentFrame.Frame.GetDoubleMatrix());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Names of all color maps, in TreeModel order.
        /// </summary>
        public AllNames GetColorMap()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllColorMapNamesOrdered());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// "Last" resolves to the latest color map. If GetColormap returns null, the field reads
        /// throw and the catch yields null, the same result callers see from the lookups that check
        /// for null.
        /// </summary>
        public ColorMapInfo GetColorMap(string name)
        {
            ColorMapInfo aPIResponse = null;
            try
            {
                if (name == "Last")
                {
                    name = TreeViewModel.LastAddedNode[NodeType.ColorMapLeafNode];
                }
                ColorMap colorMap = mainWindowM.TreeModel.GetColormap(name);
                aPIResponse = new ColorMapInfo(colorMap.DisplayName, colorMap.CADName, colorMap.isVisible, colorMap.minValue, colorMap.maxValue);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// All CAD names as TreeModel returns them.
        /// </summary>
        public AllNames GetCAD()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllCADName());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Names of all generated paths, in TreeModel order.
        /// </summary>
        public AllNames GetPath()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllPathNamesOrdered());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// "Last" resolves to the latest generated path. If the path lookup returns null, the field
        /// reads throw and the reply is null.
        /// </summary>
        public PathInfo GetPath(string name)
        {
            PathInfo aPIResponse = null;
            try
            {
                if (name == "Last")
                {
                    name = TreeViewModel.LastAddedNode[NodeType.GeneratedPathsLeafNode];
                }
                GeneratedPath path = mainWindowM.TreeModel.GetPath(name);
                aPIResponse = new PathInfo(path.DisplayName, path.DevicePositionName, path.AlignmentFrameName);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Report names as TreeModel returns them.
        /// </summary>
        public AllNames GetReport()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllReportNames());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Relationship names as TreeModel returns them.
        /// </summary>
        public AllNames GetRelationship()
        {
            AllNames aPIResponse = null;
            try
            {
                aPIResponse = new AllNames(mainWindowM.TreeModel.GetAllRelationshipNames());
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// "Last" resolves to the latest relationship. The relationship type is sent as its enum
        /// string, along with both feature names and the value. A null lookup result throws on
        /// field access and gives a null reply through the catch.
        /// </summary>
        public RelationshipInfo GetRelationship(string name)
        {
            RelationshipInfo aPIResponse = null;
            try
            {
                if (name == "Last")
                {
                    name = TreeViewModel.LastAddedNode[NodeType.RelationshipsLeafNode];
                }
                RelationshipDetails relationship = mainWindowM.TreeModel.GetRelationship(name);
                aPIResponse = new RelationshipInfo(relationship.DisplayName, relationship.RelationshipType.ToEnumString<RelationshipType>(), relationship.FeatureUsed1, relationship.FeatureUsed2, relationship.value);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }

        /// <summary>
        /// Reads status from the same taskManager that PostCommand queues into, keyed by an integer
        /// task ID. GetTaskStatus decides how an unknown ID is answered.
        /// </summary>
        public CommandResponse GetTask(int taskID)
        {
            CommandResponse returnValue = null;
            try
            {
                returnValue = taskManager.GetTaskStatus(taskID);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return returnValue;
        }

        /// <summary>
        /// Hands the script command to taskManager, which builds a command sub-queue, and passes
        /// back the CommandResponse it returns. The result is null only when an exception is
        /// caught.
        /// </summary>
        public CommandResponse PostCommand(ScriptCommand body)
        {
            CommandResponse returnValue = null;
            try
            {
                returnValue = taskManager.CreateCommandSubQueue(body);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return returnValue;
        }

        /// <summary>
        /// Converts a feature to a FeatureInfo using one fixed argument layout. The order is name,
        /// center X/Y/Z, normal X/Y/Z, axis X/Y/Z, four size slots, then device position, alignment
        /// frame, nominal type, type name and associated nodes. Plane fills the size slots in the
        /// order Length, Width, Height, and Circle puts Radius in the last slot. Values a type
        /// lacks are passed as 0. The concrete class is chosen by FeatureDetails.Featuretype, and
        /// any other type leaves the result null. A type tag that does not match the object's class
        /// throws InvalidCastException, which is caught and also gives null.
        /// </summary>
        private FeatureInfo PackageFeature(APIFeatureBase feature)
        {
            FeatureInfo aPIResponse = null;
            try
            {

                if (feature.FeatureDetails.Featuretype == FeatureType.Circle)
                {
                    Circle3d tempCircle = (Circle3d)feature;
                    // Circle sends its normal and radius; the axis and the first three size slots
                    // are 0.
                    aPIResponse = new FeatureInfo(tempCircle.FeatureDetails.FeatureName, tempCircle.Center.X, tempCircle.Center.Y, tempCircle.Center.Z, tempCircle.Normal.X, tempCircle.Normal.Y, tempCircle.Normal.Z,
                                  0, 0, 0, 0, 0, 0, tempCircle.Radius, tempCircle.DevicePositionName, tempCircle.AlignmentFrameName, tempCircle.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Circle.ToString(), tempCircle.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Cone)
                {
                    ConeFeature tempConeFeature = (ConeFeature)feature;
                    // Cone sends an axis but no normal. Radius1 goes in the second size slot,
                    // where Plane puts Width, Height in the third, and Radius2 in the last slot,
                    // where the other types put Radius.
                    aPIResponse = new FeatureInfo(tempConeFeature.FeatureDetails.FeatureName, tempConeFeature.Center.X, tempConeFeature.Center.Y, tempConeFeature.Center.Z, 0, 0, 0, tempConeFeature.Axis.x, tempConeFeature.Axis.y, tempConeFeature.Axis.z,
                                 0, tempConeFeature.Radius1, tempConeFeature.Height, tempConeFeature.Radius2, tempConeFeature.DevicePositionName, tempConeFeature.AlignmentFrameName, tempConeFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Cone.ToString(), tempConeFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                {
                    CylinderFeature tempCylinderFeature = (CylinderFeature)feature;
                    // Cylinder sends an axis instead of a normal, with Height and Radius in the
                    // last two size slots.
                    aPIResponse = new FeatureInfo(tempCylinderFeature.FeatureDetails.FeatureName, tempCylinderFeature.Center.X, tempCylinderFeature.Center.Y, tempCylinderFeature.Center.Z, 0, 0, 0, tempCylinderFeature.Axis.x, tempCylinderFeature.Axis.y, tempCylinderFeature.Axis.z,
                                 0, 0, tempCylinderFeature.Height, tempCylinderFeature.Radius, tempCylinderFeature.DevicePositionName, tempCylinderFeature.AlignmentFrameName, tempCylinderFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Cylinder.ToString(), tempCylinderFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Line)
                {
                    Segment3d tempLineFeature = (Segment3d)feature;
                    // Line sends its center, axis and Length only.
                    aPIResponse = new FeatureInfo(tempLineFeature.FeatureDetails.FeatureName, tempLineFeature.Center.X, tempLineFeature.Center.Y, tempLineFeature.Center.Z, 0, 0, 0, tempLineFeature.Axis.x, tempLineFeature.Axis.y, tempLineFeature.Axis.z,
                                 tempLineFeature.Length, 0, 0, 0, tempLineFeature.DevicePositionName, tempLineFeature.AlignmentFrameName, tempLineFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Line.ToString(), tempLineFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Plane)
                {
                    Plane3d tempPlaneFeature = (Plane3d)feature;
                    // Plane sends its normal plus Length, Width and Height; the axis and radius
                    // slots are 0.
                    aPIResponse = new FeatureInfo(tempPlaneFeature.FeatureDetails.FeatureName, tempPlaneFeature.Center.X, tempPlaneFeature.Center.Y, tempPlaneFeature.Center.Z, tempPlaneFeature.Normal.X, tempPlaneFeature.Normal.Y, tempPlaneFeature.Normal.Z,
                                 0, 0, 0, tempPlaneFeature.Length, tempPlaneFeature.Width, tempPlaneFeature.Height, 0, tempPlaneFeature.DevicePositionName, tempPlaneFeature.AlignmentFrameName, tempPlaneFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Plane.ToString(), tempPlaneFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Rectangle)
                {
                    PolygonFeature tempPolygonFeature = (PolygonFeature)feature;
                    // Rectangle features are held as PolygonFeature. They send their normal,
                    // Length and Width, with the Height and radius slots set to 0.
                    aPIResponse = new FeatureInfo(tempPolygonFeature.FeatureDetails.FeatureName, tempPolygonFeature.Center.X, tempPolygonFeature.Center.Y, tempPolygonFeature.Center.Z, tempPolygonFeature.Normal.X, tempPolygonFeature.Normal.Y, tempPolygonFeature.Normal.Z,
                                 0, 0, 0, tempPolygonFeature.Length, tempPolygonFeature.Width, 0, 0, tempPolygonFeature.DevicePositionName, tempPolygonFeature.AlignmentFrameName, tempPolygonFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Rectangle.ToString(), tempPolygonFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
                {
                    SlotFeature tempSlotFeature = (SlotFeature)feature;
                    // Slot is the only type that sends both a normal and an axis, plus Length and
                    // Width.
                    aPIResponse = new FeatureInfo(tempSlotFeature.FeatureDetails.FeatureName, tempSlotFeature.Center.X, tempSlotFeature.Center.Y, tempSlotFeature.Center.Z, tempSlotFeature.Normal.X, tempSlotFeature.Normal.Y, tempSlotFeature.Normal.Z,
                                 tempSlotFeature.Axis.x, tempSlotFeature.Axis.y, tempSlotFeature.Axis.z, tempSlotFeature.Length, tempSlotFeature.Width, 0, 0, tempSlotFeature.DevicePositionName, tempSlotFeature.AlignmentFrameName, tempSlotFeature.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Slot.ToString(), tempSlotFeature.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Sphere)
                {
                    Sphere tempSphere = (Sphere)feature;
                    // Sphere sends only its center and radius; all direction slots and the other
                    // size slots are 0.
                    aPIResponse = new FeatureInfo(tempSphere.FeatureDetails.FeatureName, tempSphere.Center.X, tempSphere.Center.Y, tempSphere.Center.Z, 0, 0, 0,
                                 0, 0, 0, 0, 0, 0, tempSphere.Radius, tempSphere.DevicePositionName, tempSphere.AlignmentFrameName, tempSphere.FeatureDetails.FeatureNominalType.ToEnumString<FeatureNominalType>(), FeatureType.Sphere.ToString(), tempSphere.CorrespondingNominalOrMeasuredFeatures.Keys.ToList());
                }
            }
            catch (Exception e)
            {
                // Exceptions stop here, so callers get a null FeatureInfo instead of the exception
                // itself.
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return aPIResponse;
        }
    }
}
