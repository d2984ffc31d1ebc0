/*
 * Registers alignment frames, built from a transformation matrix or passed in ready-made, in the
 * device positions held by DevicePositionsContainer, and keeps each device position's lists of
 * associated measured data in step. Each frame-adding overload works in the same order. It
 * resolves a target device position name and adds the tree view entry on the UI thread, where the
 * names passed by ref may come back changed. It then stores the frame under the resulting name,
 * optionally activates it, draws it, and writes the device position project file and the tree
 * details. The add, update and reassign methods catch and log every exception and return an
 * MPError code that starts as MP_TASK_FAILED and becomes MP_TASK_SUCCESS only after the last step.
 * The two active-frame getters return null instead.
 */
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using MeasurePro.Dialogues;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using Microsoft.Win32;
using Unity;
using API.Globals;
using log4net;
using System.Windows.Media.Media3D;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;
using Microsoft.Office.Interop.Word;
using MeasurePro.Utilities.ErrorHandle;
using System.Collections.Concurrent;
using Unity.Lifetime;
using System.Numerics;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Adds alignment to frame within the active device position. 
        /// If device posisiton name is provided then it add it to the deviceposition name given.
        /// </summary>
        public MPError.ErrorCode AddFrameToDevicePosition(AlignmentFrame alignmentFrame,
            string devicePositionName="",
            bool makeThisActive = true)
        {
            // The result starts as failed, so any exception thrown after this point leaves
            // MP_TASK_FAILED as the returned code.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                // A missing or empty container stops the method before any UI or model change is
                // made, and the method reports MP_PROJECT_NOT_ENOUGH_DATA.
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Warn(returnValue.ToEnumString());
                    return returnValue;
                }
                // The active device position is the default target. A supplied name replaces it
                // only when the container holds that name, so an unknown name quietly falls back
                // to the active position instead of failing.
                var deviceDisplayName = GetActiveDevicePositionName();
                if (!string.IsNullOrEmpty(devicePositionName) && DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    deviceDisplayName = devicePositionName; 
                }

                // This starting name is passed by ref to the tree view. Every later lookup, store
                // and draw uses whatever value the tree view call leaves in it.
                var frameDisplayName = "Frame";
                
                // The lambda captures both name variables, so any name the tree view assigns
                // through its ref parameters is the one the model, the visualization and the saved
                // files receive below.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Just adding Info into the Tree View
                    TreeViewModel.AddFrameToDevicePosition(ref deviceDisplayName, ref frameDisplayName, 
                    setActive:makeThisActive);
                });
                // The frame object takes the tree's display name before it is stored, so the model
                // key and the tree entry match.
                alignmentFrame.DisplayName = frameDisplayName;
             
                // The supplied AlignmentFrame object itself is handed to AddOrUpdateFrame, unlike
                // the matrix overloads, which let the device position build the frame.
                DevicePositionsContainer.GetData(deviceDisplayName).AddOrUpdateFrame(
                    coord3D: alignmentFrame);

                // Activation is optional. The frame's own IsThisActive flag is set first, then the
                // device position is told which frame is active by name.
                if (makeThisActive)
                {
                    alignmentFrame.IsThisActive = makeThisActive;
                    SetFrameActiveinDevicePosition(deviceDisplayName, frameDisplayName);
                }

                // The visualization reads the frame back from the device position by name instead
                // of using the parameter, so it draws what was actually stored.
                VisualizeUtilities.AddFrame(DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName), frameDisplayName);
                // The device position's project file is written before the tree details are saved.
                // Both happen only after the frame is in the model.
                UpdateDevicePositionsProjectFile(deviceDisplayName);
                SaveTreeDetails();
                LogError.logger.Info("Added new frame frameDisplayName. Details: " + DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName)?.ToString() + ". Device Position Details:  " + DevicePositionsContainer.GetData(deviceDisplayName).AllToString(","));
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;



            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so callers learn of a failure only
                // through the returned MP_TASK_FAILED.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Adds alignment to frame within the active device position. 
        /// If device posisiton name is provided then it add it to the deviceposition name given.
        /// </summary>
        public MPError.ErrorCode AddFrameToDevicePosition(double[] transformationMatrix,
            AlignmentInfo alignmentInformation,
            string devicePositionName = "")
        {
            // Same failure default as above: an exception anywhere in the try block returns
            // MP_TASK_FAILED.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null AlignmentInfo is replaced with a default instance, so the reads of
                // AlignmentName, MakeNewFrameActive and AddToReport below cannot hit null.
                if (alignmentInformation == null)
                {
                    alignmentInformation = new AlignmentInfo(); 
                }
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Warn(returnValue.ToEnumString());
                    return returnValue;
                }

                string deviceDisplayName = string.Empty;
                string instrumentName = string.Empty;
                // An active device position is required even when devicePositionName is supplied.
                // Without one, the method warns and returns MP_TASK_FAILED.
                DevicePosition ActiveDevicePosition = GetActiveDevicePosition();

                if (ActiveDevicePosition != null)
                {
                    deviceDisplayName = ActiveDevicePosition.DisplayName;
                    // The instrument name always comes from the active device position, even when
                    // the target is switched to devicePositionName just below.
                    instrumentName = ActiveDevicePosition.InstrumentName;
                }
                else
                {
                    LogError.logger.Warn("No Active DP or Active Instruments Not Found");
                    return returnValue;
                }
                if (!string.IsNullOrEmpty(devicePositionName) && DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    deviceDisplayName = devicePositionName;
                }

                var frameDisplayName = "Frame";
                // The frame is named from the alignment info when a name is given, otherwise it
                // starts as "Frame", before the tree view may adjust it.
                if (!string.IsNullOrEmpty(alignmentInformation.AlignmentName))
                {
                    frameDisplayName = alignmentInformation.AlignmentName; 
                }

                // The tree view entry is created first, carrying the instrument name and the
                // activation flag. The ref names it returns drive the model update that follows.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Just adding Info into the Tree View
                    TreeViewModel.AddFrameToDevicePosition(ref deviceDisplayName, ref frameDisplayName, instrumentName,
                    setActive: alignmentInformation.MakeNewFrameActive);
                });

                // Here the device position builds the frame from the raw matrix, under the tree's
                // frame name, and receives the activation flag directly.
                DevicePositionsContainer.GetData(deviceDisplayName).AddFrame(tMatrix: transformationMatrix, frameName: frameDisplayName, makeThisActive: alignmentInformation.MakeNewFrameActive);
                // When the new frame is to be active, SetFrameActiveinDevicePosition is also
                // called by name after the frame exists in the model.
                if (alignmentInformation.MakeNewFrameActive)
                {
                    SetFrameActiveinDevicePosition(deviceDisplayName, frameDisplayName);
                }
                // Each matrix value is logged with three decimals and a trailing comma. For
                // example, {1, 0.5} logs as "1.000,0.500,".
                var doubleMatrixString = "";
                foreach (var doubleValue in transformationMatrix.ToList())
                {
                    doubleMatrixString += doubleValue.ToString("F3") + ",";
                }
                LogError.logger.Info("input double matrix double array:  " + doubleMatrixString);
            
                VisualizeUtilities.AddFrame(DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName), frameDisplayName);
                LogError.logger.Info("Added new frame frameDisplayName. Details: " + DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName)?.ToString() + ". Device Position Details:  " + DevicePositionsContainer.GetData(deviceDisplayName).AllToString(","));
               
                UpdateDevicePositionsProjectFile(deviceDisplayName);
                SaveTreeDetails();
                // The stored frame is fetched again after saving. It feeds the report and the
                // script variables below.
                AlignmentFrame addedFrame = DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName);

                // Report entry is optional and uses the frame already stored in the device
                // position, not a new object.
                if (alignmentInformation.AddToReport)
                {
                    //NOTE: The frame should already be added to the device position at this point. So just add it to the report.
                    AddItemsToReport(new List<IReportable> { addedFrame }, true);
                }
                // AlignmentName and RMS are published to the script handle last. An exception here
                // still returns MP_TASK_FAILED, although the frame has already been stored and
                // saved.
                MainWindowModel.ScriptHandle.StoreVariable("AlignmentName", frameDisplayName);
                MainWindowModel.ScriptHandle.StoreVariable("RMS", addedFrame.ResidualStatistics.RMSError);
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Adds alignment to frame within the active device position. 
        /// If device posisiton name is provided then it add it to the deviceposition name given.
        /// </summary>
        public MPError.ErrorCode AddFrameToDevicePosition(double[] transformationMatrix, AlignmentInfo alignmentInformation, ResidualStatistics residualStatistics, string devicePositionName="", bool runWithoutThread = false)
        {
            // Failure default again: only reaching the final assignment turns the result into
            // success.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if(alignmentInformation == null)
                {
                    alignmentInformation= new AlignmentInfo(); 
                }

                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(returnValue.ToEnumString());
                    return returnValue;
                }

                string deviceDisplayName = string.Empty;
                string instrumentName = string.Empty;
                // Unlike the previous overload, a supplied name that the container holds takes
                // precedence, and its own instrument name is used. The active device position is
                // consulted only when that name is empty or unknown.
                if (!string.IsNullOrEmpty(devicePositionName) && DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    deviceDisplayName = devicePositionName;
                    instrumentName = DevicePositionsContainer.GetData(devicePositionName).InstrumentName;
                }
                else
                {
                    DevicePosition ActiveDevicePosition = GetActiveDevicePosition();
                    if (ActiveDevicePosition != null)
                    {
                        deviceDisplayName = ActiveDevicePosition.DisplayName;
                        instrumentName = ActiveDevicePosition.InstrumentName;
                    }
                    else
                    {
                        // With no usable name and no active device position, the method warns and
                        // returns MP_TASK_FAILED before touching the tree view.
                        LogError.logger.Warn("No Active DP or Active Instruments Not Found");
                        return returnValue;
                    }
                }
                // Default frame name "Frame", replaced by the alignment name when one is given.
                var frameDisplayName = "Frame";
                if (!string.IsNullOrEmpty(alignmentInformation.AlignmentName))
                {
                    frameDisplayName = alignmentInformation.AlignmentName;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Just adding Info into the Tree View
                    TreeViewModel.AddFrameToDevicePosition(ref deviceDisplayName, ref frameDisplayName, instrumentName,
                     setActive: alignmentInformation.MakeNewFrameActive);
                });

                // The residual statistics supplied by the caller are stored with the frame,
                // together with the matrix, name and activation flag.
                DevicePositionsContainer.GetData(deviceDisplayName).AddFrame(tMatrix: transformationMatrix,
                    frameName: frameDisplayName,
                    residualStatistics: residualStatistics,
                    makeThisActive: alignmentInformation.MakeNewFrameActive);

                if (alignmentInformation.MakeNewFrameActive)
                {
                    // runWithoutThread is forwarded unchanged to the activation call; the method
                    // itself does not use it otherwise.
                    SetFrameActiveinDevicePosition(deviceDisplayName, frameDisplayName, runWithoutThread: runWithoutThread);
                }
                // Matrix values are logged to three decimals, each followed by a comma.
                var doubleMatrixString = "";
                foreach (var doubleValue in transformationMatrix.ToList())
                {
                    doubleMatrixString += doubleValue.ToString("F3") + ",";
                }
                LogError.logger.Info("input double matrix double array:  " + doubleMatrixString);
                VisualizeUtilities.AddFrame(DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName), frameDisplayName);
                LogError.logger.Info("Added new frame frameDisplayName. Details: " + DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName)?.ToString() + ". Device Position Details:  " + DevicePositionsContainer.GetData(deviceDisplayName).AllToString(","));
                // Persistence order is the same as the other overloads: the device position file
                // first, then the tree details.
                UpdateDevicePositionsProjectFile(deviceDisplayName);
                SaveTreeDetails();

                // For the report, the frame is looked up by name in the device position so the
                // stored instance is the one reported.
                if (alignmentInformation.AddToReport)
                {
                    //NOTE: The frame should already be added to the device position at this point. So just add it to the report.
                    AddItemsToReport(new List<IReportable> { DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName) }, true);
                }
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Adds alignment to frame within the active device position. 
        /// If device posisiton name is provided then it add it to the deviceposition name given.
        /// </summary>
        public MPError.ErrorCode AddFrameToDevicePosition(string devicePositionName, string alignmentFrameName, bool makeThisActive = true)
        {
            // Failure default; none of the statements below assigns a different code.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if(DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(returnValue.ToEnumString());
                    return returnValue;
                }
                // A null frame name is turned into an empty string before it reaches the
                // AlignmentFrame constructor.
                if (string.IsNullOrEmpty(alignmentFrameName))
                {
                    alignmentFrameName = ""; 
                }
                AlignmentFrame alignmentFrame = new AlignmentFrame(alignmentFrameName);
                // No frame is stored here directly. The AlignWithMatrix dialog opens modally on
                // the UI thread, owned by the main window, with "Frame" as a starting name and the
                // requested device position name.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    new AlignWithMatrix(MainWindowModel, "Frame", devicePositionName, false)
                    {
                        Owner = MainWindow.Instance
                    }.ShowDialog();

                });
                // The log line reads the Frame of the locally built object, which has no
                // connection to whatever the dialog does.
                LogError.logger.Info("Added new frame: " + alignmentFrame.Frame?.ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Adds alignment to frame within the provided device positions.
        /// </summary>
        public MPError.ErrorCode AddFrameToMultipleDevicePositions(double[] transformationMatrix,
            AlignmentInfo alignmentInformation, List<string> selectedDevicePositionNames)
        {
            // Failure default; set to success only after the loop completes without an exception.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            
            try
            {
                // A null AlignmentInfo becomes a default instance, so the property reads in the
                // loop are safe from null.
                if (alignmentInformation == null)
                {
                    alignmentInformation = new AlignmentInfo();
                }

                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(returnValue.ToEnumString());
                    return returnValue;
                }

                string deviceDisplayName = string.Empty;
                // A null or empty selection targets only the active device position, wrapped in a
                // one-item list.
                if (selectedDevicePositionNames == null || selectedDevicePositionNames.Count < 1)
                {
                    selectedDevicePositionNames = new List<string>(1) { GetActiveDevicePositionName() };
                }
                // Duplicate names are removed so a device position gets the frame only once. For
                // example, ["DP1","DP1","DP2"] becomes ["DP1","DP2"].
                selectedDevicePositionNames = selectedDevicePositionNames.Distinct().ToList();

                LogError.logger.Info("Input SelectedDevicePositionNames " + selectedDevicePositionNames.ToString2<string>(","));

                // Each name runs the full sequence on its own: tree view, model, activation,
                // drawing, file save and report. An exception on a later name leaves earlier
                // positions already saved and returns MP_TASK_FAILED.
                foreach (var devicePositionName in selectedDevicePositionNames)
                {
                    // Empty names and names the container does not hold are skipped.
                    if (!string.IsNullOrEmpty(devicePositionName) && DevicePositionsContainer.IsDataPresent(devicePositionName))
                    {
                        deviceDisplayName = devicePositionName;
                    }
                    else
                    {
                        LogError.logger.Warn("devicePositionName is empty, null or not found. Skipping.");
                        continue;
                    }
                    // The frame name is reset on every pass because the tree view call can change
                    // it through ref. A name changed for one device position must not carry over
                    // to the next.
                    var frameDisplayName = "Frame";
                    // The instrument name comes from the device position being processed in this
                    // pass, not from the active one.
                    string instrumentName = DevicePositionsContainer.GetData(deviceDisplayName).InstrumentName;
                    if (!string.IsNullOrEmpty(alignmentInformation.AlignmentName))
                    {
                        frameDisplayName = alignmentInformation.AlignmentName;
                    }

                    // The tree view entry is created before the model entry, and the possibly
                    // changed names are then used for the model, the drawing and the file.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Just adding Info into the Tree View
                        TreeViewModel.AddFrameToDevicePosition(ref deviceDisplayName, ref frameDisplayName, instrumentName,
                        setActive: alignmentInformation.MakeNewFrameActive);
                    });

                    // The same matrix array goes to every selected device position. No residual
                    // statistics are passed in this overload.
                    DevicePositionsContainer.GetData(deviceDisplayName).AddFrame(tMatrix: transformationMatrix, frameName: frameDisplayName, makeThisActive: alignmentInformation.MakeNewFrameActive);

                    // Activation happens by name for each processed device position when
                    // requested, so several positions can each end up with the new frame active.
                    if (alignmentInformation.MakeNewFrameActive)
                    {
                        SetFrameActiveinDevicePosition(deviceDisplayName, frameDisplayName);
                    }
                    var doubleMatrixString = "";
                    foreach (var doubleValue in transformationMatrix.ToList())
                    {
                        doubleMatrixString += doubleValue.ToString("F3") + ",";
                    }
                    LogError.logger.Info("input double matrix double array:  " + doubleMatrixString);
                
                    // The frame drawn is the instance stored in this device position, read back by
                    // the name the tree view settled on.
                    VisualizeUtilities.AddFrame(DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName), frameDisplayName);
                    LogError.logger.Info("Added new frame frameDisplayName. Details: " + DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName)?.ToString() + ". Device Position Details:  " + DevicePositionsContainer.GetData(deviceDisplayName).AllToString(","));
                    // Each device position's project file is written inside the loop, and the tree
                    // details are saved after every position, not once at the end.
                    UpdateDevicePositionsProjectFile(deviceDisplayName);
                    SaveTreeDetails();

                    // The stored frame is fetched so that the report entry for this pass refers to
                    // this device position's frame.
                    AlignmentFrame addedFrame = DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName);
                    if (alignmentInformation.AddToReport)
                    {
                        //NOTE: The frame should already be added to the device position at this point. So just add it to the report.
                        AddItemsToReport(new List<IReportable> { addedFrame }, true);
                    }
                }
                // Success is returned once the loop ends, even when every name was skipped. For
                // example, a list holding only unknown names adds nothing and still returns
                // MP_TASK_SUCCESS.
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Adds alignment frame to the input device positions. If no inputs are provided the active device position is used.
        /// </summary>
        public MPError.ErrorCode AddFrameToMultipleDevicePositions(double[] transformationMatrix, AlignmentInfo alignmentInformation, ResidualStatistics residualStatistics, List<string> devicePositionNames, bool runWithoutThread = false)
        {
            // Failure default; success only after every listed position has been processed without
            // an exception.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (alignmentInformation == null)
                {
                    alignmentInformation = new AlignmentInfo();
                }

                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(returnValue.ToEnumString());
                    return returnValue;
                }

                string deviceDisplayName = string.Empty;
                // A null or empty list targets the active device position only. Names are not
                // de-duplicated here, so a repeated name is processed once for each time it
                // appears.
                if (devicePositionNames == null || devicePositionNames.Count < 1)
                {
                    devicePositionNames = new List<string>(1) { GetActiveDevicePositionName() };
                }

                foreach (var devicePositionName in devicePositionNames)
                {
                    // Empty names and names the container does not hold are skipped.
                    if (!string.IsNullOrEmpty(devicePositionName) && DevicePositionsContainer.IsDataPresent(devicePositionName))
                    {
                        deviceDisplayName = devicePositionName;
                    }
                    else
                    {
                        LogError.logger.Warn("devicePositionName is empty, null or not found. Skipping.");
                        continue;
                    }
                    // The frame name is reset each pass, since the ref call below may alter it for
                    // the current device position.
                    var frameDisplayName = "Frame";
                    string instrumentName = DevicePositionsContainer.GetData(deviceDisplayName).InstrumentName;
                    if (!string.IsNullOrEmpty(alignmentInformation.AlignmentName))
                    {
                        frameDisplayName = alignmentInformation.AlignmentName;
                    }

                    // The tree view call receives this position's instrument name and may rename
                    // the device or frame through ref.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Just adding Info into the Tree View
                        TreeViewModel.AddFrameToDevicePosition(ref deviceDisplayName, ref frameDisplayName, instrumentName,
                            setActive: alignmentInformation.MakeNewFrameActive);
                    });

                    // The caller's residual statistics are stored with the frame in each processed
                    // device position.
                    DevicePositionsContainer.GetData(deviceDisplayName).AddFrame(tMatrix: transformationMatrix,
                        frameName: frameDisplayName,
                        residualStatistics: residualStatistics,
                        makeThisActive: alignmentInformation.MakeNewFrameActive);

                    if (alignmentInformation.MakeNewFrameActive)
                    {
                        // runWithoutThread is passed through unchanged for each activation.
                        SetFrameActiveinDevicePosition(deviceDisplayName, frameDisplayName, runWithoutThread: runWithoutThread);
                    }
                    var doubleMatrixString = "";
                    foreach (var doubleValue in transformationMatrix.ToList())
                    {
                        doubleMatrixString += doubleValue.ToString("F3") + ",";
                    }
                    LogError.logger.Info("input double matrix double array:  " + doubleMatrixString);
                    VisualizeUtilities.AddFrame(DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName), frameDisplayName);
                    LogError.logger.Info("Added new frame frameDisplayName. Details: " + DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName)?.ToString() + ". Device Position Details:  " + DevicePositionsContainer.GetData(deviceDisplayName).AllToString(","));
                    // Each device position's project file and the tree details are saved inside
                    // the loop, per processed position.
                    UpdateDevicePositionsProjectFile(deviceDisplayName);
                    SaveTreeDetails();

                    if (alignmentInformation.AddToReport)
                    {
                        //NOTE: The frame should already be added to the device position at this point. So just add it to the report.
                        AddItemsToReport(new List<IReportable> { DevicePositionsContainer.GetData(deviceDisplayName).GetFrame(frameDisplayName) }, true);
                    }
                }
                // Reached only if no pass threw. Skipped names do not affect the result.
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        #region Shared
        /// <summary>
        /// Updates Data item name and also assingns it to the specifeid device position.
        /// </summary>
        public MPError.ErrorCode UpdateMeasuredDataInDevicePositions(DataEditOperations dataEditOperations, MPDataType dataType, string devicePositionName, string name, string newName="") 
        {
            // Failure default, returned as it is if an exception is caught.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only the named device position must exist. There is no count check, because
                // IsDataPresent already fails on an empty container.
                if (DevicePositionsContainer == null || ! DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(returnValue.ToEnumString());
                    return returnValue;
                }
                
                var devicePosition = DevicePositionsContainer.GetData(devicePositionName);
                // The operation decides which list method runs. Any other operation value, such as
                // ReAssign, matches no case, so nothing is edited, yet the files are still written
                // and success is returned.
                switch (dataEditOperations)
                {
                    case DataEditOperations.Add:
                        // Add associates the named item of the given data type with this device
                        // position.
                        devicePosition.UpdateListOfMeasuredDataAssociated(dataType, name);
                        break;

                    case DataEditOperations.Delete:
                        devicePosition.DeleteListOfMeasuredDataAssociated(dataType, name);
                        break;
                    case DataEditOperations.Rename:
                        // Rename replaces name with newName in this device position's list.
                        // newName defaults to an empty string when the caller omits it.
                        devicePosition.RenameListOfMeasuredDataAssociated(dataType, name, newName);
                        break;
                }

                // This save targets AutoSaveDirectory, while the frame methods above call
                // UpdateDevicePositionsProjectFile without a directory.
                UpdateDevicePositionsProjectFile(devicePositionName, AutoSaveDirectory);
                SaveTreeDetails();
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Moves Data item to a different device position.
        /// </summary>
        public MPError.ErrorCode ReassignMeasuredDataToDiffDevicePosition(DataEditOperations dataEditOperations, MPDataType dataType,
            string displayName, string oldDevicePositionName,  string newDevicePositionName) 
        {
            // Failure default; either missing device position returns MP_PROJECT_NOT_ENOUGH_DATA
            // instead.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The source device position must exist before anything is changed.
                if (DevicePositionsContainer == null || ! DevicePositionsContainer.IsDataPresent(oldDevicePositionName))
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Warn("Could Not Find Old DP: "+ oldDevicePositionName);
                    return returnValue;
                }
                // The destination must exist too, so a move never deletes from the source without
                // having a place to add the item.
                if (DevicePositionsContainer == null || !DevicePositionsContainer.IsDataPresent(newDevicePositionName))
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Warn("Could Not Find Old DP: " + newDevicePositionName);
                    return returnValue;
                }

                // Only ReAssign moves the item. It is deleted from the old position's list first
                // and then added to the new one. Other operation values change nothing but still
                // save and succeed.
                if(dataEditOperations== DataEditOperations.ReAssign)
                {
                    DevicePositionsContainer.GetData(oldDevicePositionName).DeleteListOfMeasuredDataAssociated(dataType, displayName);
                    DevicePositionsContainer.GetData(newDevicePositionName).UpdateListOfMeasuredDataAssociated(dataType, displayName);
                }

               
                // Both device position files are rewritten, destination first, then the tree
                // details, so all three reflect the move.
                UpdateDevicePositionsProjectFile(newDevicePositionName, AutoSaveDirectory);
                UpdateDevicePositionsProjectFile(oldDevicePositionName, AutoSaveDirectory);
                SaveTreeDetails();
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Adds alignment to frame within the provided device position. 
        /// </summary>
        public MPError.ErrorCode AddFrameToDevicePositionWithoutMovingData(double[] transformationMatrix, string instrumentCADName, AlignmentInfo alignmentInformation, string devicePositionName = "")
        {
            // Failure default; an early return is also taken if activation fails below.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null AlignmentInfo becomes a default instance before its properties are read.
                if (alignmentInformation == null)
                {
                    alignmentInformation = new AlignmentInfo();
                }

                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(returnValue.ToEnumString());
                    return returnValue;
                }

                // The frame name is taken directly from the alignment info, with no "Frame"
                // fallback as in the other overloads.
                string frameDisplayName = alignmentInformation.AlignmentName;

                // devicePositionName is passed by ref, so the tree view may change it. That
                // returned name then selects the device position used by every step below.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The instrument name comes from the instrumentCADName argument instead of
                    // being read from a device position.
                    TreeViewModel.AddFrameToDevicePosition(ref devicePositionName, ref frameDisplayName, instrumentName: instrumentCADName,
                        setActive: alignmentInformation.MakeNewFrameActive);
                });

                // The frame is built from the matrix by the positional AddFrame overload, with a
                // fourth argument of false.
                DevicePositionsContainer.GetData(devicePositionName).AddFrame(transformationMatrix, frameDisplayName, alignmentInformation.MakeNewFrameActive, false);
                var doubleMatrixString = "";
                foreach (var doubleValue in transformationMatrix.ToList())
                {
                    doubleMatrixString += doubleValue.ToString("F3") + ",";
                }
                // The matrix is logged with three decimals per value, comma-terminated.
                LogError.logger.Info("input double matrix double array:  " + doubleMatrixString);

                VisualizeUtilities.AddFrame(DevicePositionsContainer.GetData(devicePositionName).GetFrame(frameDisplayName), frameDisplayName);
                LogError.logger.Info("Added new frame: " + DevicePositionsContainer.GetData(devicePositionName).GetFrame(frameDisplayName)?.ToString());
                // Both saves target ProjectDirectory, while the other frame methods rely on the
                // default location.
                UpdateDevicePositionsProjectFile(devicePositionName, ProjectDirectory);
                SaveTreeDetails(ProjectDirectory);
    
                // The stored frame is read back for the report and the RMS script variable.
                AlignmentFrame newFrame = DevicePositionsContainer.GetData(devicePositionName).GetFrame(frameDisplayName);
                if (alignmentInformation.AddToReport)
                {
                    //NOTE: The frame should already be added to the device position at this point. So just add it to the report.
                    AddItemsToReport(new List<IReportable> { newFrame }, true);
                }

                // Activation runs after saving and reporting, directly on the device position. If
                // SetActiveFrameName returns false, the method returns MP_TASK_FAILED and the
                // script variables are not set, though the frame is already saved.
                if (alignmentInformation.MakeNewFrameActive && ! DevicePositionsContainer.GetData(devicePositionName).SetActiveFrameName(frameDisplayName))
                {
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }
                // The alignment name and RMS error are exposed to scripts only after a successful
                // activation or when activation was not requested.
                MainWindowModel.ScriptHandle.StoreVariable("AlignmentName", frameDisplayName);
                MainWindowModel.ScriptHandle.StoreVariable("RMS", newFrame.ResidualStatistics.RMSError);
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns active frame in the active ddevice position.
        /// </summary>
        public AlignmentFrame GetActiveFrameInActiveDevicePosition()
        {
            // Any exception is logged, and the method then falls through to return null.
            try
            {
                // An empty or missing container yields null instead of a frame.
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    return null;
                }
                // The result is what Copy() returns, not the stored frame reference. A missing
                // active device position or active frame throws here, and the catch turns that
                // into a null result.
                return GetActiveDevicePosition().GetActiveFrame().Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Returns active frame in the active ddevice position.
        /// </summary>
        public AlignmentFrame GetActiveFrameInActiveDevicePosition(string instrumentName)
        {
            // Same pattern as the parameterless overload: errors are logged and null is returned.
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    return null;
                }
                // The active device position is chosen by GetActiveDevicePosition for the given
                // instrument name, and its active frame is returned through Copy().
                return GetActiveDevicePosition(instrumentName).GetActiveFrame().Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }
        #endregion
    }
}
