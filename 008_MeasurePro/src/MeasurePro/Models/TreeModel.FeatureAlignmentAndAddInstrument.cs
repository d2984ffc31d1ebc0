/*
 * Extends the tree model with two jobs: computing alignment frames and registering instruments.
 * AlignFeatures resolves feature names into paired point lists and best-fits them into a 4x4
 * transform. Align321Th gets its transform from pointcloud_processing_ instead. Both then either
 * attach the transform to device positions through AddFrameToMultipleDevicePositions or push its
 * 16 values to the script handle as "Matrix", and both report to MeasureProCommandManager.
 * AddInstrument builds a device through a per-type factory, names it via the tree view, binds it
 * to a device position and frame, and persists it. CheckPreviouslyAddedInstrumentsAndAddThem
 * replays the saved instrument types through that same path.
 */
using API.Globals;
using log4net;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.Wrappers.PointCloudProcessor;
using Microsoft.Win32;
using Newtonsoft.Json;
using RobotInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Collects nominal and measured features by name, checks their counts, pairs them into
        /// points, fits a rigid transform and applies or stores it. Each return path reports "Align
        /// via Features" to the command manager as success or failure. The error code tells the
        /// caller which step stopped it.
        /// </summary>
        public MPError.ErrorCode AlignFeatures(List<string> nominalFeatureNames, List<string> measureFeatureNames, AlignmentInfo alignmentInfo, List<string> devicePositionNames = null)
        {
            // Starts as failure, so an exception raised before matching returns MP_TASK_FAILED;
            // later steps overwrite it with their own result.
            MPError.ErrorCode MP_RESULT = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null name list ends in the catch block at the latest when it is enumerated in
                // the loops below.
                LogError.logger.Info("Input Details: nominalFeatureNames: " + nominalFeatureNames.ToString2(",") + ", measureFeatureNames: " + measureFeatureNames.ToString2(","));
                List<APIFeatureBase> nominalFeaturesToProceed = new List<APIFeatureBase>();
                List<APIFeatureBase> measureFeaturesToProceed = new List<APIFeatureBase>();
                //Fetching Nominal Feature objects from Master Container 
                foreach (string nominalFeatureName in nominalFeatureNames)
                {
                    // Each name is looked up in both FeatureContainer and PointFeatureContainer. A
                    // name found in both adds two features, and a name found in neither adds
                    // nothing, so the resolved counts can differ from the number of names given.
                    APIFeatureBase nominalfeature = FeatureContainer.GetData(nominalFeatureName);
                    if (nominalfeature != null)
                    {
                        nominalFeaturesToProceed.Add(nominalfeature);
                        LogError.logger.Info("Input Nominal Feature Details: " + nominalfeature.ToString());
                    }

                    // Point features go into the same list right after any regular feature of the
                    // same name, which keeps the two lists in matching order when both sides
                    // resolve alike.
                    APIFeatureBase nominalPointfeature = PointFeatureContainer.GetData(nominalFeatureName);
                    if (nominalPointfeature != null)
                    {
                        nominalFeaturesToProceed.Add(nominalPointfeature);
                        LogError.logger.Info("Input Nominal Feature Details: " + nominalPointfeature.ToString());
                    }
                }
                //Fetching MEasured Feature objects from Master Container 
                foreach (string measureFeatureName in measureFeatureNames)
                {
                    // Measured names are resolved exactly like nominal ones, from both containers.
                    APIFeatureBase measurefeature = FeatureContainer.GetData(measureFeatureName);
                    if (measurefeature != null)
                    {
                        measureFeaturesToProceed.Add(measurefeature);
                        LogError.logger.Info("Input Measured Feature Details: " + measurefeature.ToString());

                    }
                    APIFeatureBase measurePointfeature = PointFeatureContainer.GetData(measureFeatureName);
                    if (measurePointfeature != null)
                    {
                        measureFeaturesToProceed.Add(measurePointfeature);
                        LogError.logger.Info("Input Measured Feature Details: " + measurePointfeature.ToString());

                    }
                }

                //Validating the reference and nominal features... Needs atleast 3 points
                if (nominalFeaturesToProceed.Count < 3 || measureFeaturesToProceed.Count < 3)
                {
                    // The threshold counts resolved features, not names. For example, three
                    // nominal names where one is missing from both containers give two features
                    // and stop here with MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
                    LogError.logger.Info("Size of Nominal and Reference features should be greater than 3. Size of Nominals: " + nominalFeaturesToProceed.Count + ", Size of Measured: " + measureFeatureNames.Count);
                    MeasureProCommandManager.CommandFinished("Align via Features", false);
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // Both sides need the same number of resolved features before MatchInputFeatures
                // can pair them, so a mismatch stops the run with MP_PROJECT_INPUT_SIZE_MISMATCH.
                if (nominalFeaturesToProceed.Count != measureFeaturesToProceed.Count)
                {
                    LogError.logger.Info("Size of Nominal and Reference features doesnt match");
                    MeasureProCommandManager.CommandFinished("Align via Features", false);
                    return MPError.ErrorCode.MP_PROJECT_INPUT_SIZE_MISMATCH;
                }

                //Matching Points from the Reference and  Nominal features.. If the features cannot be matched, its no use to proceed
                MP_RESULT = MeasureProUtilities.MatchInputFeatures(measureFeaturesToProceed, nominalFeaturesToProceed, out List<Point3D> nominalPoints, out List<Point3D> measuredPoints);
                // MatchInputFeatures received the measured list first and filled the paired
                // nominalPoints and measuredPoints. Any code other than success skips the fit and
                // falls through to the failure report.
                if (MP_RESULT == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    //Constructing the Transformation List
                    double[] transformationList = new double[16];
                    // The fitter gets the measured points first and the nominal points second, the
                    // same pairing that MatchInputFeatures produced.
                    BestFitTransformPoints2Points bestFitHandle = new BestFitTransformPoints2Points(measuredPoints, nominalPoints);
                    // The out value from Fit is discarded. A false return skips the matrix build
                    // and lands on the MP_TASK_FAILED assignment after this block.
                    if (bestFitHandle.Fit(out _))
                    {
                        Matrix3d matrix3D = bestFitHandle.GetRotation();
                        Vector3D vector3D = bestFitHandle.GetTranslation();

                        // The array is a row-major 4x4 matrix: element r*4+c holds row r, column
                        // c. Rotation fills columns 0 to 2 and translation fills column 3. For
                        // example, an identity rotation with translation (10, 0, 5) gives
                        // {1,0,0,10, 0,1,0,0, 0,0,1,5, 0,0,0,1}.
                        transformationList[0] = matrix3D[0, 0];
                        transformationList[1] = matrix3D[0, 1];
                        transformationList[2] = matrix3D[0, 2];
                        transformationList[3] = vector3D[0];

                        transformationList[4] = matrix3D[1, 0];
                        transformationList[5] = matrix3D[1, 1];
                        transformationList[6] = matrix3D[1, 2];
                        transformationList[7] = vector3D[1];

                        transformationList[8] = matrix3D[2, 0];
                        transformationList[9] = matrix3D[2, 1];
                        transformationList[10] = matrix3D[2, 2];
                        transformationList[11] = vector3D[2];

                        // The homogeneous bottom row 0,0,0,1 completes the matrix expected by
                        // AddFrameToMultipleDevicePositions and by script consumers.
                        transformationList[12] = 0.0;
                        transformationList[13] = 0.0;
                        transformationList[14] = 0.0;
                        transformationList[15] = 1.0;

                        //Adding the frame with the given info
                        if (alignmentInfo == null)
                        {
                            // A null alignmentInfo is replaced with a default-constructed one.
                            // That replacement is what gets passed to the command manager below.
                            alignmentInfo = new AlignmentInfo();
                        }
                        if (alignmentInfo.AddToTree == true)
                        {
                            // The return value of AddFrameToMultipleDevicePositions becomes the
                            // method's result. devicePositionNames is passed through as received,
                            // including null.
                            MP_RESULT = AddFrameToMultipleDevicePositions(transformationList, alignmentInfo, devicePositionNames);
                        }
                        else
                        {
                            MP_RESULT = MPError.ErrorCode.MP_TASK_SUCCESS;
                            // Sixteen StoreVariable calls under the one name "Matrix", in the
                            // row-major order built above.
                            foreach (double element in transformationList)
                            {
                                MainWindowModel.ScriptHandle.StoreVariable("Matrix", element);
                            }
                        }
                        // Reported as success once the fit succeeded, whichever branch ran. The
                        // frame-adding result reaches the caller only through the returned code.
                        MeasureProCommandManager.CommandFinished("Align via Features", new object[] { nominalFeatureNames, measureFeatureNames, alignmentInfo }, true);
                        return MP_RESULT;
                    }
                    // A failed fit is reported as MP_TASK_FAILED, replacing the success code from
                    // matching.
                    MP_RESULT = MPError.ErrorCode.MP_TASK_FAILED;
                }
                else
                {
                    // MP_RESULT keeps the specific code returned by MatchInputFeatures, and that
                    // code is what the method returns.
                    LogError.logger.Info("Matching Nominal and Measured features failed");
                }
                // The single failure report shared by a failed match and a failed fit.
                MeasureProCommandManager.CommandFinished("Align via Features", false);
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as a failure. The method then returns
                // whatever MP_RESULT held when the exception was thrown.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Align via Features", false);
            }
            return MP_RESULT;
        }

        /// <summary>
        /// Align 321Th frame.
        /// </summary>
        public MPError.ErrorCode Align321Th(List<PointFeature> measured_points, List<PointFeature> reference_points, AlignmentInfo alignmentInfo, List<string> devicePositionNames = null)
        {
            // Starts as failure. Only the alignment-success paths assign another value.
            MPError.ErrorCode MP_RESULT = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Identity seed in the same row-major 4x4 layout as AlignFeatures. The array is
                // handed to Start321AlignementFunc, which can write into it, and afterwards it is
                // used as the frame.
                double[] ToMatrixTransformation = new double[] { 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0 };
                // The processor returns a plain int, which is compared against the success enum
                // value cast to int.
                int result = pointcloud_processing_.Start321AlignementFunc(measured_points, reference_points, ToMatrixTransformation);
                if(result == (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (alignmentInfo == null)
                    {
                        // The default here uses the five-argument constructor with the name
                        // "Alignment", unlike the parameterless default in AlignFeatures.
                        alignmentInfo = new AlignmentInfo("Alignment", false, true, true, true);
                    }
                    if (alignmentInfo.AddToTree == true)
                    {
                        // On this path control continues to the shared report, mode exit and
                        // animation hide after the if/else.
                        MP_RESULT = AddFrameToMultipleDevicePositions(ToMatrixTransformation, alignmentInfo, devicePositionNames);
                    }
                    else
                    {
                        // The store-only path does its own reporting, mode exit and animation
                        // hide, then returns early. It never reaches the shared tail.
                        MP_RESULT = MPError.ErrorCode.MP_TASK_SUCCESS;
                        foreach (double element in ToMatrixTransformation)
                        {
                            MainWindowModel.ScriptHandle.StoreVariable("Matrix", element);
                        }
                        MeasureProCommandManager.CommandFinished("3-2-1 Alignment", new object[] { measured_points, reference_points, alignmentInfo }, true);
                        MainWindowModel.ExitCurrentModeFunc();
                        LoadingAnimationModel.Instance.HideAnimation();
                        return MP_RESULT;
                    }
                }
                else
                {
                    // A failed alignment shows an error box. It adds no frame, and MP_RESULT stays
                    // MP_TASK_FAILED.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentProcedureFailed, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Align321Th");
                }
                // The reported success flag follows the alignment result, not the code returned by
                // AddFrameToMultipleDevicePositions.
                MeasureProCommandManager.CommandFinished("3-2-1 Alignment", new object[] { measured_points, reference_points, alignmentInfo }, result == (int)MPError.ErrorCode.MP_TASK_SUCCESS ? true : false);
                // The current mode is exited on both success and failure of the alignment.
                MainWindowModel.ExitCurrentModeFunc();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // The message box appends the exception text, so the user sees the cause as well
                // as the generic failure text.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Align321Th");
                //Command Manager Implementation
                MeasureProCommandManager.CommandFinished("3-2-1 Alignment", false);
            }
            // Reached by every path except the early store-only return, so the loading animation
            // is hidden after both success and exception.
            LoadingAnimationModel.Instance.HideAnimation();
            return MP_RESULT;
        }

        /// <summary>
        /// Builds a frame from an origin and two further points and writes it into the caller's
        /// array; false when the points give no frame (collinear) or the call throws.
        /// </summary>
        public bool ConstructFrameFrom3Points(Point3D origin, Point3D p1, Point3D p2, double[] transformation_matrix)
        {
            try
            {
                // Any exception from the processor is logged and turned into false.
                return pointcloud_processing_.ConstructFrameFrom3PointsFunc(origin, p1, p2, transformation_matrix);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// The list overload takes exactly three points, in the order origin, p1, p2. Any other
        /// count returns false without logging. A null list throws on Count, which is logged and
        /// also gives false.
        /// </summary>
        public  bool ConstructFrameFrom3Points(List<Point3D> point3Ds , double[] transformation_matrix)
        {
            try
            {
                if (point3Ds.Count == 3)
                {
                    var origin = point3Ds[0];
                    var p1 = point3Ds[1];
                    var p2 = point3Ds[2];
                    return pointcloud_processing_.ConstructFrameFrom3PointsFunc(origin, p1, p2, transformation_matrix);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Recreates the instruments whose types are saved in MPSettings.InstrumentsAdded, one
        /// AddInstrument call per entry. Type limits and naming are applied exactly as for a manual
        /// add.
        /// </summary>
        public void CheckPreviouslyAddedInstrumentsAndAddThem()
        {
            try
            {
                // An empty list adds nothing. AddInstrument catches its own exceptions and returns
                // null, so one failing entry does not stop the rest.
                if (MPSettings.InstrumentsAdded.Count > 0)
                {
                    foreach (InstrumentType instrumentType in MPSettings.InstrumentsAdded)
                    {
                        AddInstrument(instrumentType);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates an instrument of the given type and returns it. It returns null when a type
        /// limit is hit or an exception occurs. On success the instrument is stored, bound to a
        /// device position, shown, made active and saved.
        /// </summary>
        public Instrument AddInstrument(InstrumentType type)
        {
            try
            {
                // The container is created on first use, so the counts and adds below never run
                // against null.
                if (InstrumentsContainer == null)
                {
                    InstrumentsContainer = new DataContainer<Instrument>();
                }

                // ProGage and IScan allow one instance each. A second attempt only logs a warning
                // and returns null, with no message box.
                if (type == InstrumentType.ProGage || type == InstrumentType.IScan)
                {
                    if (GetNumberOfInstrumentsOfType(type) > 0)
                    {
                        LogError.logger.Warn("Exceeds MeasurePro Multiple Instruments Allowed: " + GetNumberOfInstrumentsOfType(type));
                        return null;
                    }
                }

                // This name is replaced before use: the count suffix is appended below, and then
                // the tree view may rename it.
                string internalName = type.ToEnumString<InstrumentType>();
                int num = GetNumberOfInstrumentsOfType(type);
                // num is the count before adding, so up to four of a type are allowed. With three
                // LADARs present, num becomes 4 and the new one is named with suffix 4; a fifth
                // attempt shows the error box and returns null.
                if (num >= 4)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCannotAddMoreThan4InstrumentsOfSingleType, Properties.Resources.PopUpMeasureProInstrumentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AddInstrument");
                    return null;
                }
                else
                {
                    num++;
                    internalName = type.ToEnumString<InstrumentType>() + num;
                    // The name returned by TreeViewModel.AddInstrument replaces internalName.
                    // Every later key, factory argument and save uses that returned name.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        internalName = TreeViewModel.AddInstrument(internalName, type);
                    });

                    // Factories receive an empty device position name. The real position is
                    // assigned after the instrument is stored.
                    string device_position_name = string.Empty;
                    Instrument instrument = null;
                    switch (type)
                    {
                        // LADAR and LaserTracker also refresh the tree's source-type node for
                        // their category; the other types here do not.
                        case InstrumentType.LADAR:
                            instrument = new LADARFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                TreeViewModel.UpdateNodeSourceType(NodeType.LADAR, "LADAR", InstrumentType.LADAR);
                            });
                            break;
                        case InstrumentType.LaserTracker:
                            instrument = new LaserTrackerFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                            //Added Source Type update for navigation in offline mode. 
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                TreeViewModel.UpdateNodeSourceType(NodeType.LaserTrackers, "LT", InstrumentType.LaserTracker);
                            });
                            break;
                        case InstrumentType.RapidScan:
                            instrument = new RapidScanFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                            break;
                        case InstrumentType.ComboLTLD:
                            {
                                // The combo is a wrapper holding two sub-instruments keyed by the
                                // internal name plus "LD" and plus "LT". For a name N these are
                                // "NLD" and "NLT". The tracker is set as parent, and the casts
                                // below cross-link each sub-instrument to its sibling and to N.
                                InstrumentWrapper instrumentWrapper = (InstrumentWrapper)new ComboFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                                var subInstrumentLD = new LADARFactory().CreateDevice(MainWindowModel, device_position_name, internalName +"LD");
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    TreeViewModel.UpdateNodeSourceType(NodeType.LADAR, "LADAR", InstrumentType.LADAR);
                                });
                                instrumentWrapper.AddInstrument(internalName + "LD", subInstrumentLD);
                                var subInstrumentLT = new LaserTrackerFactory().CreateDevice(MainWindowModel, device_position_name, internalName+"LT");
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    TreeViewModel.UpdateNodeSourceType(NodeType.LaserTrackers, "LT", InstrumentType.LaserTracker);
                                });
                                instrumentWrapper.AddInstrument(internalName + "LT", subInstrumentLT);
                                // The parent is chosen by key, so it has to run after the "LT"
                                // sub-instrument has been added to the wrapper.
                                instrumentWrapper.SetParentInstrument(internalName + "LT");
                                instrument = instrumentWrapper;

                                (subInstrumentLT as LaserTrackerHandle).ComboLADARInstrumentName = internalName + "LD";
                                (subInstrumentLT as LaserTrackerHandle).ComboParentInstrumentName = internalName;
                                (subInstrumentLD as LADARHandle).ComboTrackerInstrumentName = internalName + "LT";
                                (subInstrumentLD as LADARHandle).ComboParentInstrumentName = internalName;
                            }
                            
                            break;
                        case InstrumentType.ProGage:
                            instrument = new ProGageFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                            break;
                        case InstrumentType.IScan:
                            instrument = new IScanFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                            break;
                        case InstrumentType.RotaryTable:
                            instrument = new RotaryTableFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                            break;
                        default:
                            break;
                    }
                    // The instrument is stored under the final name before the device-position
                    // lookups below use that name.
                    InstrumentsContainer.Add(internalName, instrument);
                    // While fewer than two device positions exist and no instrument owns one yet,
                    // the new instrument takes over the active device position. Otherwise a fresh
                    // position is created for it.
                    if (DevicePositionsContainer != null && DevicePositionsContainer.Count < 2 && GetNumberOfInstrumentsWithDevicePositions() < 1)
                    {
                        // The chained assignment sets both the instrument's active position and
                        // the local name. The position's InstrumentName is then pointed back at
                        // this instrument.
                        instrument.ActiveDevicePositionName = device_position_name = GetActiveDevicePositionName();
                        DevicePositionsContainer.GetData(device_position_name).InstrumentName = internalName;
                    }
                    else
                    {
                        device_position_name = "Device Position";
                        // device_position_name is passed by ref, so the name AddDevicePosition
                        // finally uses comes back and is applied below.
                        AddDevicePosition(ref device_position_name
                                          , internalName
                                          , 0.0);

                        instrument.ActiveDevicePositionName = device_position_name;
                    }
                    instrument.DevicePositionNames.Add(device_position_name);
                    // Registers the instrument in the measured data of its device position under
                    // the final name.
                    UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.INSTRUMENTS, device_position_name, internalName);
                    instrument.ActiveDevicePositionName = device_position_name;
                    // The instrument adopts the device position's current active frame as its
                    // alignment frame, and a DeepClone of the active coordinate frame.
                    instrument.AlignmentFrameName = DevicePositionsContainer.GetData(device_position_name).ActiveFrameName;
                    instrument.CoordinateFrame = DeepCopyAClass.DeepClone(ActiveCoordinateFrame);

                    // Combo sub-instruments get the same frame and position as the wrapper, so
                    // both parts follow the wrapper's alignment.
                    if (type == InstrumentType.ComboLTLD)
                    {
                        foreach (var Inst in (instrument as InstrumentWrapper).Instrument)
                        {
                            Inst.Value.AlignmentFrameName = DevicePositionsContainer.GetData(device_position_name).ActiveFrameName;
                            Inst.Value.ActiveDevicePositionName = device_position_name;
                            Inst.Value.DevicePositionNames.Add(device_position_name);
                        }
                    }

                    // Visualization is added after the position and frames are set on the
                    // instrument.
                    AddInstrumentInVisualization(instrument);

                    //Added Source Type update for navigation in offline mode. 
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The leaf node's source type is updated with the final name and type.
                        TreeViewModel.UpdateNodeSourceType(NodeType.InstrumentLeafNode, internalName, type);
                    });

                    // The new instrument becomes the active one before its details and the tree
                    // are saved.
                    SetInstrumentActive(internalName);
                    if (instrument != null)
                    {
                        SaveInstrumentDetails(internalName);
                        SaveTreeDetails("");
                    }
                    return instrument;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Any exception gives null. Steps completed before it, such as the container
                // entry, are not undone here.
                return null;
            }
        }

        /// <summary>
        /// Adds a supporting instrument of the given type, allowing only one per type. A second
        /// request returns null without any message.
        /// </summary>
        public Instrument AddInstrument(SupportingInstrumentType type)
        {
            try
            {
                if (InstrumentsContainer == null)
                {
                    InstrumentsContainer = new DataContainer<Instrument>();
                }

                string internalName = type.ToEnumString<SupportingInstrumentType>();
                int num = GetNumberOfInstrumentsOfType(type);

                // num counts existing instruments of this type, so any existing one blocks the add
                // and the suffix is always 1.
                if (num >0)
                {
                    return null;
                }
                else
                {
                    num++;
                    internalName = type.ToEnumString<SupportingInstrumentType>() + num;
                    // As in the main overload, the name returned by the tree view becomes the key
                    // used everywhere below.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        internalName = TreeViewModel.AddSupportingInstrument(internalName, type);
                    });

                    string device_position_name = string.Empty;
                    Instrument instrument = null;
                    switch (type)
                    {
                        // Robot only records its type in the settings. It then breaks to the
                        // shared tail, which stores and saves it but raises no
                        // DataModifiedTaskUpdateEvent.
                        case SupportingInstrumentType.Robot:
                            instrument = new IndustrialRobotFactory().CreateDevice(MainWindowModel, device_position_name, internalName);
                            //Saving the new instrument into Configuration.
                            if (!MPSettings.SupportingInstrumentsAdded.Contains(type))
                            {
                                MPSettings.SupportingInstrumentsAdded.Add(type);
                            }
                            break;
                        // PLC, SPC, LinearRail and I360Head each store, save, record the type in
                        // settings and raise the tree update event inside their case, then return
                        // directly.
                        case SupportingInstrumentType.PLC:
                            instrument = new PLCFactory().CreateDevice(MainWindowModel, device_position_name, internalName);

                            InstrumentsContainer.Add(internalName, instrument);
                            if (instrument != null)
                            {
                                SaveInstrumentDetails(internalName);
                                SaveTreeDetails("");
                            }
                            // The Contains check keeps each supporting type at most once in the
                            // saved settings list.
                            if (!MPSettings.SupportingInstrumentsAdded.Contains(type))
                            {
                                MPSettings.SupportingInstrumentsAdded.Add(type);
                            }
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                // The null-conditional invoke means that with no subscribers the
                                // tree gets no update, though the instrument is still stored and
                                // saved.
                                DataModifiedTaskUpdateEvent?.Invoke(
                                        this,
                                        new DataModifiedTaskUpdateArgs(
                                            DataEditOperations.Add,
                                            NodeType.InstrumentParentNode,
                                            internalName,
                                            type
                                        )
                                        );
                            });
                            return instrument;
                        case SupportingInstrumentType.SPC:
                            instrument = new SPCFactory().CreateDevice(MainWindowModel, device_position_name, internalName);

                            InstrumentsContainer.Add(internalName, instrument);
                            if (instrument != null)
                            {
                                SaveInstrumentDetails(internalName);
                                SaveTreeDetails("");
                            }

                            if (!MPSettings.SupportingInstrumentsAdded.Contains(type))
                            {
                                MPSettings.SupportingInstrumentsAdded.Add(type);
                            }

                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                DataModifiedTaskUpdateEvent?.Invoke(
                                        this,
                                        new DataModifiedTaskUpdateArgs(
                                            DataEditOperations.Add,
                                            NodeType.InstrumentParentNode,
                                            internalName,
                                            type
                                        )
                                        );
                            });
                            return instrument;
                        case SupportingInstrumentType.LinearRail:
                            instrument = new LinearRailFactory().CreateDevice(MainWindowModel, device_position_name, internalName);

                            InstrumentsContainer.Add(internalName, instrument);
                            if (instrument != null)
                            {
                                SaveInstrumentDetails(internalName);
                                SaveTreeDetails("");
                            }

                            if (!MPSettings.SupportingInstrumentsAdded.Contains(type))
                            {
                                MPSettings.SupportingInstrumentsAdded.Add(type);
                            }
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                DataModifiedTaskUpdateEvent?.Invoke(
                                        this,
                                        new DataModifiedTaskUpdateArgs(
                                            DataEditOperations.Add,
                                            NodeType.InstrumentParentNode,
                                            internalName,
                                            type
                                        )
                                        );
                            });
                            return instrument;
                        case SupportingInstrumentType.I360Head:
                            instrument = new I360HeadFactory().CreateDevice(MainWindowModel, device_position_name, internalName);

                            InstrumentsContainer.Add(internalName, instrument);
                            if (instrument != null)
                            {
                                SaveInstrumentDetails(internalName);
                                SaveTreeDetails("");
                            }

                            if (!MPSettings.SupportingInstrumentsAdded.Contains(type))
                            {
                                MPSettings.SupportingInstrumentsAdded.Add(type);
                            }
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                DataModifiedTaskUpdateEvent?.Invoke(
                                        this,
                                        new DataModifiedTaskUpdateArgs(
                                            DataEditOperations.Add,
                                            NodeType.InstrumentParentNode,
                                            internalName,
                                            type
                                        )
                                        );
                            });
                            return instrument;
                        default:
                            break;
                    }

                    // Reached by Robot and by any type without a case. Here the instrument may be
                    // null; it is still stored under the name, saving is skipped and null is
                    // returned.
                    InstrumentsContainer.Add(internalName, instrument);
                    if (instrument != null)
                    {
                        SaveInstrumentDetails(internalName);
                        SaveTreeDetails("");
                    }
                    return instrument;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and gives null. Entries made before it in the container
                // or settings stay in place.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

    }
}
