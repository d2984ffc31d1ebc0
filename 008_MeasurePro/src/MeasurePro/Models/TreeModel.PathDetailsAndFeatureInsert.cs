/*
 * Manages generated paths and features on the model side of the tree: carrying path files into a
 * new project, opening the path detail dialog, moving path associations between device positions,
 * inserting features live or from a loaded project, showing or hiding them, and deleting them. The
 * methods share FeatureContainer, PointFeatureContainer, LadarPathContainer and
 * DevicePositionsContainer. Measured features are converted by the inverse of a device position
 * frame before AddMeasuredFeature, then converted back and pushed to Hoops with the frame's
 * transposed matrix. UI work goes through MeasureProUtilities.InvokeUIAction. Most methods catch
 * every exception, log its message and stack trace, and report failure with a return code instead
 * of throwing.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Web.UI;
using System.Windows;
using System.Windows.Threading;
using API.Globals;
using MathNet.Numerics;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Collections.Generic;
using System.Xml.Linq;
using AvalonDock.Layout;
using Newtonsoft.Json;
using System.Linq;
using System.Windows.Controls;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using Microsoft.Win32;
using OpenTK.Platform.Windows;
using System.Diagnostics;
using RobotInterface;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Media.Media3D;
using System.Security.Policy;
using System.Web.UI.WebControls;
using System.Drawing;
using Panel = System.Windows.Controls.Panel;
using System.Buffers;
using MeasurePro.Hoops;

namespace MeasurePro.Models
{
    /// <summary>
    /// **Interaction Logic**
    /// This Part of the Model class consists of functions related to the Tree being populated in the TreeView which resides on MainWindow
    ///  You we add features from the Main UI. All Features should have a internal name.
    /// </summary>
    public partial class TreeModel
    {
        //~~~~~~~~~~~~~~~~~~~~~~~~~~~~
        //When adding functions related to new feature: 
        //1 Add to this section
        #region Features_Stuff
        #region Features_Utility


        /// <summary>
        /// Use this function if you create a new project from an existing one and 
        /// you want to retain all the data from the previous
        /// </summary>
        /// <param name="newProjectDataRetentionEnum"></param>
        /// <param name="newProjectPath"></param>
        /// <param name="devicePositionRetentionEnum"></param>
        public List<string> LadarPathNewProjectRetention(NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath, NewProjectDataRetentionEnum devicePositionRetentionEnum)
        {
            // Filled from the tree before any file is copied, so the catch block still returns
            // every tree path name even if a later copy or frame update throws.
            List<string> pathNamesToRetain = new List<string>();
            try
            {
                // newProjectDataRetentionEnum is only logged here; the copying and frame work
                // below do not depend on it.
                LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                pathNamesToRetain.AddRange(GetAllGeneratedPathNamesFromTreeview());

                foreach (string path in GetAllGeneratedPathNamesFromTreeview())
                {
                    // Each path lives in its own file under a Data folder. For a path named "P1"
                    // the copy goes from AutoSaveDirectory\Data\P1.apimppat to
                    // newProjectPath\Data\P1.apimppat.
                    string source = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), path + ".apimppat");
                    string destination = Path.Combine(Path.Combine(newProjectPath, "Data"), path + ".apimppat");
                    MeasureProUtilities.CopyFile(source, destination);
                }

                // Only NominalAndMeasured rewrites path points. For any other value the copied
                // files are left as they were in the auto-save directory.
                if (devicePositionRetentionEnum == NewProjectDataRetentionEnum.NominalAndMeasured)
                {

                    // This loop walks LadarPathContainer, not the tree names used above, and
                    // rewrites each path's file in the new project after the points are changed.
                    foreach (GeneratedPath path in LadarPathContainer.GetAllData())
                    {
                        //generated path can have device position names as active frame names and move those points to world ,and then save it again to the project directory.
                        AlignmentFrame deviceFrame = GetDevicePositionAlignmentFrame(path.AlignmentFrameName);
                        List<string> list = new List<string>();
                        list.Add(path.DisplayName);


                        //since obj file need to be copied to make transformation.
                        AlignmentFrame activeFrameForThePatchObjFile = deviceFrame.Inverse();
                        activeFrameForThePatchObjFile.InverseMultiply(AlignmentFrame.Identity);

                        // First step: the points are updated with the inverted device frame, and
                        // the Hoops segment for the path gets the transposed inverse matrix so the
                        // drawing matches the data.
                        LadarPathContainer.GetData(path.DisplayName).UpdatePointsToFrame(activeFrameForThePatchObjFile, deviceFrame.Inverse(), inverseIFC: true);
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, path.DisplayName, deviceFrame.Inverse().GetTransformationMatrixTranspose());

                        // Second step: the points are taken from the inverted frame to Identity,
                        // and the segment matrix is reset to Identity. The order matters because
                        // this call uses the frame the first call produced.
                        LadarPathContainer.GetData(path.DisplayName).UpdatePointsToFrame(AlignmentFrame.Identity, activeFrameForThePatchObjFile, inverseIFC: false);
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, path.DisplayName, AlignmentFrame.Identity.GetTransformationMatrixTranspose());
                        // The path is tagged with the frame name "Original" before
                        // UpdatePathsProjectFile writes it, so the file saved under newProjectPath
                        // carries that name, not the device frame's.
                        path.AlignmentFrameName = "Original";
                        UpdatePathsProjectFile(path.DisplayName, newProjectPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; the caller still gets the name list, with no
                // signal of which paths were copied or rewritten.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return pathNamesToRetain;
        }



        /// <summary>
        /// Use this function when you want to open the path detals dialog
        /// </summary>
        public ErrorCode OpenPathDetailDialog(string internalName, string displayName)
        {
            // Stays MP_TASK_FAILED unless the dialog call is dispatched. An exception caught below
            // also leaves this value.
            ErrorCode returnCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // A missing container and an unknown name both give MP_PROJECT_NOT_ENOUGH_DATA, so
                // callers can tell "nothing to show" from a real failure.
                if (LadarPathContainer == null || !LadarPathContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn("No Paths Available");
                    return ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                if (LadarPathContainer.IsDataPresent(internalName))
                {
                    GeneratedPath path = LadarPathContainer.GetData(internalName);
                    MeasureProUtilities.InvokeUIAction(delegate ()
                    {
                        // The dialog receives only display name, device position name and the
                        // number of entries in path.Paths, not the path object.
                        MainWindowModel.PathDetailWindowOpenFunc(path.DisplayName, path.DevicePositionName, path.Paths.Length);

                    }, true, DispatcherPriority.Normal);

                    returnCode = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }

        /// <summary>
        /// This function gets called when a path get generated based on a devicePositionName
        /// </summary>
        /// <param name="devicePositionName"></param>
        public void UpdateDevicePositionContainerDataBasedOnPath(string devicePositionName)
        {
            try
            {
                // Display names of every generated path whose DevicePositionName equals the
                // argument; these are the names to be linked to that device position.
                List<string> pathNamesWithDevicePositionName = new List<string>();
                foreach (GeneratedPath generatedPath in LadarPathContainer.GetAllData())
                {
                    if (generatedPath.DevicePositionName == devicePositionName)
                    {
                        pathNamesWithDevicePositionName.Add(generatedPath.DisplayName);
                    }
                }
                LogError.logger.Info("pathNamesWithDevicePositionName: " + pathNamesWithDevicePositionName.ToString2(","));
                // Despite its name, this collects path names that were found in some device
                // position's list and moved. It is used only for the log line at the end.
                List<string> devicePositioNamesWithPaths = new List<string>();
                // Every device position is visited, not only the named one, so an association held
                // by any other position is taken away from it and added to devicePositionName.
                foreach (DevicePosition devicePosition in DevicePositionsContainer.GetAllData())
                {
                    // A position that already has a GENERATED_PATH list is checked per path name.
                    // A position without one gets an empty list in the else branch.
                    if (devicePosition.ListOfMeasuredDataAssociated.ContainsKey(MPDataType.GENERATED_PATH))
                    {
                        List<string> list = devicePosition.ListOfMeasuredDataAssociated[MPDataType.GENERATED_PATH];
                        foreach (string str in pathNamesWithDevicePositionName)
                        {
                            if (list.Contains(str))
                            {
                                // this is only for path as we user MPDataType.GENERATED_PATH
                                devicePosition.ListOfMeasuredDataAssociated[MPDataType.GENERATED_PATH].Remove(str);
                                // Removal from the old owner happens before the Add to
                                // devicePositionName, so a path found in another position's list
                                // ends up linked to the target position.
                                devicePositioNamesWithPaths.Add(str);
                                UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.GENERATED_PATH, devicePositionName, str);
                                string currentFrameName = LadarPathContainer.GetData(str).AlignmentFrameName;
                                // Both branches make the same UpdatePointsToFrame call with the
                                // target position's active frame and an empty-named frame; the
                                // comparison only chooses which log message is written.
                                if (LadarPathContainer.GetData(str).AlignmentFrameName == GetActiveFrameInDevicePosition(devicePositionName).DisplayName)
                                {
                                    LadarPathContainer.GetData(str).UpdatePointsToFrame(GetActiveFrameInDevicePosition(devicePositionName), new AlignmentFrame(""), inverseIFC: false);
                                    LogError.logger.Info("Path updated because active frame in current device position match path alignment frame");
                                }
                                else
                                {
                                    LogError.logger.Info("Path not updated because active frame in current device position doesnt match path alignment frame");
                                    LadarPathContainer.GetData(str).UpdatePointsToFrame(GetActiveFrameInDevicePosition(devicePositionName), new AlignmentFrame(""), inverseIFC: false);

                                }
                            }
                            else
                            {
                                // The name is not in this position's list, yet an Add to
                                // devicePositionName is still requested. With three positions
                                // lacking the name, the same Add is requested three times, and
                                // UpdateMeasuredDataInDevicePositions decides what repeats do.
                                UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.GENERATED_PATH, devicePositionName, str);
                            }

                        }
                    }
                    else
                    {
                        // Adding the empty list gives this position a GENERATED_PATH key, so later
                        // calls into this method take the first branch for it.
                        List<string> strList = new List<string>();
                        devicePosition.ListOfMeasuredDataAssociated.Add(MPDataType.GENERATED_PATH, strList);
                        foreach (string str in pathNamesWithDevicePositionName)
                        {
                            UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.GENERATED_PATH, devicePositionName, str);
                        }
                    }
                }
                // Logs the moved path names, not device position names.
                LogError.logger.Info("devicePositioNamesWithPaths: " + devicePositioNamesWithPaths.ToString2(","));

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }




        /// <summary>
        /// Use this function to add new Feature to DataContainer
        /// </summary>
        /// <param name="val"></param>
        /// <param name="Display_name"></param>
        /// <param name="devicePositionName"></param>
        /// <param name="featureNominalType"></param>
        /// <param name="inDeviceFrame"></param>
        /// <param name="groupName"></param>
        public int InsertFeature(APIFeatureBase val, string Display_name = "", string devicePositionName = "", FeatureNominalType featureNominalType = FeatureNominalType.Measured, bool inDeviceFrame = false, string groupName = "")
        {
            // Returns 0 on success and -1 when val is null or any step throws. Steps already done
            // before an exception, such as the tree node, are not undone.
            try
            {
                // The container is created on demand so the first feature of a session can be
                // stored.
                if (FeatureContainer == null)
                {
                    FeatureContainer = new DataContainer<APIFeatureBase>();
                }
                if (val == null)
                {
                    LogError.logger.Warn("Input Feature is null.");
                    return -1;
                }
                string internalName = "";
                // The tree view model assigns the final name on the UI thread. The returned
                // internalName replaces both the caller's Display_name and
                // FeatureDetails.FeatureName, so the argument is only the name asked for.
                MeasureProUtilities.InvokeUIAction(delegate ()
                {
                    internalName = TreeViewModel.AddFeature(Display_name, featureNominalType, val.FeatureDetails.Featuretype, groupName);
                }, true, DispatcherPriority.Normal); // Priority set based on observation after testing with multiple Hoops Selection Scenarios
                Display_name = val.FeatureDetails.FeatureName = internalName;

                // Falls back to the active device position when the name is empty or unknown. If
                // that is also empty, the problem is only logged and GetData below is called with
                // the empty name; any exception it throws ends in the catch and -1.
                if (string.IsNullOrEmpty(devicePositionName) || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    devicePositionName = GetActiveDevicePositionName();
                    if (string.IsNullOrEmpty(devicePositionName))
                    {
                        LogError.logger.Warn("devicePositionName is null even after calling GetActiveDevicePositionName");
                    }
                }
                val.DevicePositionName = devicePositionName;
                DevicePosition featureDevicePosition = DevicePositionsContainer.GetData(devicePositionName);
                // Measured and nominal features both record the device position's active frame
                // name.
                val.AlignmentFrameName = featureDevicePosition.GetActiveFrame().DisplayName;
                // This branch depends on FeatureNominalType already on val. The featureNominalType
                // argument is only passed on to AddFeature and AddMeasuredFeature.
                if (val.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    // With inDeviceFrame true the inverse conversion is skipped, but the
                    // ConvertToFrame with the active frame below still runs on the unconverted
                    // points.
                    if (!inDeviceFrame)
                    {
                        LogError.logger.Info(("Display_name " + Display_name + " is Measured. Adding to Device position: " + devicePositionName + ". Active Frame: " + featureDevicePosition.GetActiveFrame()?.ToString())); // note these points are in the device frame
                        LogError.logger.Info(" Current Center : " + val.GetCenter()?.ToString()); // note these points are in the device frame

                        // After this call AddMeasuredFeature receives the points converted by the
                        // inverse of the active frame, which the log calls the world frame.
                        val.ConvertToFrame(featureDevicePosition.GetActiveFrame().Inverse()); // Points are generally sent from systems in the Raw (Device) Coordinates
                    }
                    AddMeasuredFeature(internalName, val, featureNominalType, inDeviceFrame); // Feature is sent off as a nominal type to the API
                    LogError.logger.Info(("World Center : " + val.GetCenter()?.ToString())); // now ther point should move to the device frame

                    // Converts back with the active frame, so the object stored in
                    // FeatureContainer holds the same coordinates the caller passed in when
                    // inDeviceFrame is false.
                    val.ConvertToFrame(featureDevicePosition.GetActiveFrame());


                    // The drawn segments get the same active-frame transform, keeping the picture
                    // in line with the stored points.
                    VisualizeUtilities.ApplyMatrixToFeatureItem(val, featureDevicePosition.GetActiveFrame().GetTransformationMatrixTranspose(), false, true); // Note GC handled with updating Device position Transformation in DevicePositions Updated event  //Frame.GetTransformationMatrix() is not in row major format so i converted it to transpose to send it row major format

                    LogError.logger.Info(("back to current Center : " + val.GetCenter()?.ToString()));
                    // Links the feature to its device position so later edits and deletes of that
                    // position can find it.
                    UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.FEATURES, devicePositionName, internalName); // DevicePosition - FeatureName
                }
                else
                {
                    // Nominal features are not converted. The active frame's AlignmentFrameName is
                    // stored so the feature keeps the alignment it had at insert time.
                    AddMeasuredFeature(internalName, val, featureNominalType, true); // Feature is sent off as a nominal type to the API
                    val.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal = featureDevicePosition.GetActiveFrame().AlignmentFrameName;
                    LogError.logger.Info(("Display_name " + Display_name + " is nominal. Feature is in the World Frame."));
                }
                // Now Add the Feature to Feature container
                FeatureContainer.Add(internalName, val);

                // event firing
                var eventArgs = new FeatureAddedEventArgs(Display_name, val.FeatureDetails.Featuretype, val.InstrumentName);
                // The event fires after the feature is in FeatureContainer, so handlers can
                // already look it up by name.
                FeatureAddedEvent?.Invoke(this, eventArgs);
                // Save Feature details
                SaveFeaturesDetails(internalName);
                //Save Tree Details
                SaveTreeDetails();
                // The last inserted name is kept on the model and stored as the script variable
                // "FeatureName", so scripts can read the feature just created.
                LatestMeasureFeatureAddedInternalName = internalName;
                MainWindowModel.ScriptHandle.StoreVariable("FeatureName", internalName);

                LogError.logger.Info(Display_name + " Stats: " + val.FeatureDetails.StatsToString());

                // The status text is set only while in ConstructFeature mode; inserts in other
                // modes leave it unchanged.
                if (MPCurrentOperationMode == MPOperationMode.ConstructFeature)
                {

                    MeasureProUtilities.InvokeUIAction(delegate ()
                    {
                        MainWindowModel.VizStepsContent = Display_name + " Constructed";

                    }, true, DispatcherPriority.Normal);
                }

                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// To Insert Feature where you want to decide on the name than Default Internal Name
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="currentProjectDirectoryBeingLoaded"></param>
        public void InsertFeatureFromProject(APIFeatureBase feature, string currentProjectDirectoryBeingLoaded = "")
        {
            // Loads a feature from a project file using the name already stored in
            // FeatureDetails.FeatureName; no tree node is created here and no event is fired.
            try
            {
                if (FeatureContainer == null)
                {
                    FeatureContainer = new DataContainer<APIFeatureBase>();
                }
                // All later edits, such as frame conversions, GDT pruning and the instrument name,
                // are made to the object DeepClone returns, and that object is what gets stored.
                APIFeatureBase val = DeepCopyAClass.DeepClone(feature);
                if (val == null)
                {
                    LogError.logger.Warn("Input Feature is null.");
                    return;
                }
                // Features loaded without properties or annotation fields get defaults, so later
                // display code can read these members.
                if (val.FeatureProperties == null)
                {
                    val.FeatureProperties = new FeatureProperties();
                }
                if (val.AnnotationFields == null)
                {
                    val.InitializeAnnotationFields();
                }

                // The index moves on only when nothing is removed, so the element that slides into
                // slot i is still checked. Kept: Position, Cylindricity, Flatness or Straightness
                // of any kind, or any GDT with Datums set. Example: [Flatness without datums,
                // Parallelism without datums, Perpendicularity with datums] becomes [Flatness,
                // Perpendicularity].
                for (int i = 0; i < val.FeatureDetails.GDTList.Count;)
                {
                    GDT gdt = val.FeatureDetails.GDTList[i];
                    if (gdt.Type != GDTType.Position && gdt.Type != GDTType.Cylindricity && gdt.Type != GDTType.Flatness && gdt.Type != GDTType.Straightness && gdt.Datums == null)
                    {
                        val.FeatureDetails.GDTList.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }


                // Set only when the instrument name had to be filled in, which is the only case
                // that rewrites the feature's project file at the end.
                bool updateFileForProject = false;
                // Fallback order for an empty instrument name: the instrument of the feature's
                // device position, then the active instrument.
                if (string.IsNullOrEmpty(val.InstrumentName))
                {
                    if (!string.IsNullOrEmpty(DevicePositionsContainer.GetData(val.DevicePositionName).InstrumentName))
                    {
                        val.InstrumentName = DevicePositionsContainer.GetData(val.DevicePositionName).InstrumentName;
                    }
                    else
                    {
                        val.InstrumentName = GetActiveInstrumentName();
                        LogError.logger.Info("Instrument Name And Device Position Associated Instrument Name Were Null. Settings the Instrument Name to Active Instrument" + val.InstrumentName);
                    }
                    updateFileForProject = true;
                }


                // Measured features are stored in device-frame coordinates and need a frame to
                // reach the world frame for AddMeasuredFeature.
                if (val.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    // Change it to world frame
                    DevicePosition datumDevicePosition = DevicePositionsContainer.GetData(val.DevicePositionName);

                    string featureFrameName = val.AlignmentFrameName;
                    AlignmentFrame datumFrame = null;
                    // Uses the frame named by the feature if the device position still has it,
                    // otherwise a copy of the active frame. The name written back always names a
                    // frame the position holds or its active frame.
                    if (string.IsNullOrEmpty(featureFrameName) || datumDevicePosition.GetFrame(featureFrameName) == null)
                    {
                        datumFrame = datumDevicePosition.GetActiveFrame().Copy();
                    }
                    else
                    {
                        datumFrame = datumDevicePosition.GetFrame(featureFrameName).Copy();
                    }
                    val.AlignmentFrameName = featureFrameName = datumFrame.DisplayName;

                    LogError.logger.Debug("Point Current Frame" + datumFrame?.ToString());

                    // The inverse is taken from another copy, so datumFrame stays unchanged for
                    // the conversion back below.
                    AlignmentFrame invertedFrame = datumFrame.Copy().Inverse();

                    LogError.logger.Debug("Point Current Frame Inverse" + invertedFrame?.ToString());

                    // After this line the feature is in the frame AddMeasuredFeature expects. The
                    // ConvertToFrame with datumFrame that follows restores the stored coordinates.
                    val.ConvertToFrame(invertedFrame); // Points are generally sent from systems in the Raw (Device) Coordinates
                    AddMeasuredFeature(val.FeatureDetails.FeatureName, val, val.FeatureDetails.FeatureNominalType, true); // Feature is sent off as a nominal type to the API

                    // We now need to update the visualization.
                    // code here to visualize the  segments so that the feature moves to frame - calls into the Hoops Visualization
                    //back to current Frame:
                    val.ConvertToFrame(datumFrame);
                    // The visualization matrix comes from the position's active frame, even when
                    // datumFrame was chosen by the feature's own frame name.
                    VisualizeUtilities.ApplyMatrixToFeatureItem(val, datumDevicePosition.GetActiveFrame().GetTransformationMatrixTranspose(), false, true); // Note GC handled with updating Device position Transformation in DevicePositions Updated event  //Frame.GetTransformationMatrix() is not in row major format so i converted it to transpose to send it row major format
                }
                else
                {
                    // Nominal features are passed on without any frame conversion.
                    AddMeasuredFeature(val.FeatureDetails.FeatureName, val, val.FeatureDetails.FeatureNominalType, true); // Feature is sent off as a nominal type to the API
                    LogError.logger.Info(("Display_name " + val.FeatureDetails.FeatureName + " is nominal. Feature is in the World Frame."));
                }


                // Now Add the Feature to Feature container
                FeatureContainer.Add(val.FeatureDetails.FeatureName, val);
                //Update Project file if instument name was null
                if (updateFileForProject)
                {
                    // The file is rewritten in the project being loaded so the filled-in
                    // instrument name is saved for the next load.
                    UpdateFeatureProjectFile(val.FeatureDetails.FeatureName, currentProjectDirectoryBeingLoaded);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Use this function to show or Hide Features
        /// </summary>
        /// <param name="showOrHide"></param>
        /// <param name="names"></param>
        public ErrorCode ShowOrHideFeatures(bool showOrHide, List<string> names)
        {
            // Returns MP_PROJECT_NOT_ENOUGH_DATA only when both containers are null or empty,
            // MP_INPUTS_INVALID_PARAMETER for a null or empty name list, and success even when
            // some names are skipped.
            ErrorCode returnCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                    {
                        LogError.logger.Warn("No Feature available");
                        return ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    }
                }
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Features list is null.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));
                List<HoopsSegmentKeyIdentifier> featureTypes = new List<HoopsSegmentKeyIdentifier>();
                List<string> featuresNamesToUpdate = new List<string>();
                // Three parallel lists, always appended together, so index i in each refers to the
                // same feature when handed to the visualization call.
                List<bool> featureNormalHideOrShowViz = new List<bool>();
                foreach (string name in names)
                {
                    // Regular features are looked up first, then point features. A name found in
                    // neither is skipped, and an exception for one name is logged without stopping
                    // the loop.
                    APIFeatureBase feature;
                    try
                    {
                        if (FeatureContainer != null && FeatureContainer.IsDataPresent(name))
                        {
                            feature = FeatureContainer.GetData(name);
                        }
                        else if (PointFeatureContainer.IsDataPresent(name))
                        {
                            feature = PointFeatureContainer.GetData(name);
                        }
                        else
                        {
                            continue;
                        }
                        // Only features with a color map touch the color bar; its visibility
                        // simply follows showOrHide for the latest such feature.
                        if (feature.FeatureDetails.IsColorMapAvailble)
                        {
                            MeasureProUtilities.InvokeUIAction(delegate ()
                            {
                                if (!showOrHide)
                                {
                                    MainWindowModel.ColorBarVis = System.Windows.Visibility.Collapsed;
                                }
                                else
                                {
                                    MainWindowModel.ColorBarVis = System.Windows.Visibility.Visible;

                                }

                            }, true, DispatcherPriority.Normal);
                        }
                        featureTypes.Add(feature.FeatureDetails.HoopsSegmentKeyIdentifier);
                        featuresNamesToUpdate.Add(name);
                        // The feature body and its annotation are always set to the same
                        // visibility.
                        feature.IsVisible = showOrHide;
                        feature.IsAnnotationVisible = showOrHide;
                        // The feature's normal-vector display setting is passed along so the
                        // visualization can treat the normal segment separately.
                        featureNormalHideOrShowViz.Add(feature.FeatureProperties.DisplayNormalVectorViz);

                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Input Details: Name: " + name);
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                // The segments for all collected features are updated in one call after the loop,
                // not once per name.
                MeasureProUtilities.InvokeUIAction(delegate ()
                {
                    VisualizeUtilities.ShowOrHideFeatureSegments(featureTypes, featuresNamesToUpdate, featureNormalHideOrShowViz, showOrHide);
                }, false);
                returnCode = ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }

        /// <summary>
        /// Use this function to Only Hide or Show features from TreeView depending on the selection.
        /// For new visualization related to the features created from the UI and their show/hide functionality then add it here and call the required function from the VisualizeUtility
        /// </summary>
        /// <param name="names"></param>
        /// <param name="showOrHide"></param>
        public int ShowOrHideFeaturesFromTreeView(List<string> names, bool showOrHide)
        {
            // Same guard checks as ShowOrHideFeatures, but returns -1 or 0, and only filters names
            // before handing them to the tree view model, which changes the nodes and the data
            // behind them.
            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                    {
                        LogError.logger.Warn("No Feature available");
                        return -1;
                    }
                }
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Features list is null.");
                    return -1;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));
                List<string> featuresNamesToUpdate = new List<string>();
                foreach (string name in names)
                {
                    try
                    {
                        // Names present in neither container are left out; the visibility flags
                        // themselves are set by ShowHideTreeNodeAndBackendDataByName, not here.
                        if (FeatureContainer != null && FeatureContainer.IsDataPresent(name))
                        {
                            featuresNamesToUpdate.Add(name);
                        }
                        else if (PointFeatureContainer.IsDataPresent(name))
                        {
                            featuresNamesToUpdate.Add(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Input Details: Name: " + name);
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                MeasureProUtilities.InvokeUIAction(delegate ()
                {
                    TreeViewModel.ShowHideTreeNodeAndBackendDataByName(featuresNamesToUpdate, showOrHide);
                }, false);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// This function deletes Feature from Feature container
        /// You need to add code to delete things locally created related to the features in this function.
        /// If there are any online related things then u need to call this function to back end explicitly 
        /// </summary>
        /// <param name="internal_name"></param>
        /// <param name="UpdateProjectDirectory"></param>
        public int DeleteFeature(string internal_name, bool UpdateProjectDirectory = false)
        {
            // Returns -1 when the container is missing, the name is unknown or any step throws; 0
            // after every step has run.
            try
            {
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No Features available or " + internal_name + " not found.");
                    return -1;
                }
                // Relationships are updated first, while the feature is still in the container and
                // can be read.
                UpdateRelationshipAfterFeatureDelete(internal_name);
                // The segment key and device position name are read before Remove, since the
                // feature can no longer be read from the container afterwards.
                HoopsSegmentKeyIdentifier featureTypes = FeatureContainer.GetData(internal_name).FeatureDetails.HoopsSegmentKeyIdentifier;
                string devicePositionName = FeatureContainer.GetData(internal_name).DevicePositionName;
                FeatureContainer.Remove(internal_name, false); // removes only from Measurement api data
                VisualizeUtilities.DeleteFeatureSegments(new List<HoopsSegmentKeyIdentifier> { featureTypes }, new List<string> { internal_name }, false); // Visualization
                // Unlinks the feature from its device position, then saves the tree and deletes
                // the feature's project file.
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.FEATURES, devicePositionName, internal_name);
                SaveTreeDetails();
                DeleteFeaturesProjectFile(internal_name, "", false);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// This function deletes all the Features from Feature container.
        /// You need to add code to delete things locally created related to the features in this function.
        /// If there are any online related things then u need to call this function to back end explicitly 
        /// </summary>
        /// <param name="names"></param>
        /// <param name="UpdateProjectDirectory"></param>
        public ErrorCode DeleteAllFeatures(List<string> names, bool UpdateProjectDirectory = false)
        {
            // Stays MP_TASK_FAILED if anything throws, including failures inside the background
            // task.
            ErrorCode returnCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Unlike the show/hide methods, PointFeatureContainer is not considered; an empty
                // FeatureContainer gives MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Error("No features available");
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Features list is null.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                // Container removal, project file deletion and device position unlinking run on a
                // worker task, while the segment deletion runs on the calling thread at the same
                // time.
                Task task = new Task(delegate ()
                {
                    foreach (string name in names)
                    {
                        // Names not in the container are skipped without a log entry.
                        if (FeatureContainer.IsDataPresent(name))
                        {
                            string devicePositionName = FeatureContainer.GetData(name).DevicePositionName;
                            UpdateRelationshipAfterFeatureDelete(name);
                            // A non-zero result from Remove is only logged; the project file and
                            // device position link are still removed for that name.
                            if (FeatureContainer.Remove(name, false) != 0)
                            {
                                LogError.logger.Error("Feature Cloud not deleted. Name: " + name);
                            }

                            DeleteFeaturesProjectFile(name, "", false);
                            UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.FEATURES, devicePositionName, name);
                        }
                    }
                });
                task.Start();
                // Called with no names or keys, only the true flag, so it does not depend on the
                // name list.
                VisualizeUtilities.DeleteFeatureSegments(null, null, true);
                // Wait blocks until the task ends. An exception inside the task comes out here
                // wrapped in an AggregateException, is caught below, skips SaveTreeDetails and
                // leaves MP_TASK_FAILED.
                task.Wait();
                // The tree is saved once for the whole batch, after the task finishes.
                SaveTreeDetails();
                returnCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }


        #endregion Features_Utility
        #endregion Features_Stuff
        //~~~~~~~~~~~~~~~~~~~~~~~~~~~~
    }

}
