using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
namespace API.Globals
{
    /// <summary>
    /// This is to create a deepclone copy of an object.
    /// </summary>
    [Serializable]
    public static class DeepCopyAClass
    {
        /// <summary>
        /// Returns an independent copy by serializing the object graph into memory and reading it
        /// back. Every type reachable from the value must be marked [Serializable], or Serialize
        /// throws.
        /// </summary>
        public static T DeepClone<T>(this T a)
        {
            // A null input is handed straight back without being serialized.
            if (null == a)
                return a;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, a);
                // Rewind to the start, or Deserialize would begin reading at the end of the
                // stream.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        
    }

    /// <summary>
    /// This class is to specify alignment details
    /// </summary>
    [Serializable]
    public class AlignmentInfo
    {
        /// <summary>
        /// Name of Alignment.
        /// </summary>
        public string AlignmentName = "Alignment";

        /// <summary>
        /// Should alignment be added to report.
        /// </summary>
        public bool AddToReport { get; set; } = true;

        /// <summary>
        /// if alignment specified - make new frame active or not.
        /// </summary>
        public bool MakeNewFrameActive { get; set; } = true;

        /// <summary>
        /// Should it be displayed in tree
        /// </summary>
        public bool AddToTree { get; set; } = true;
        
        /// <summary>
        /// Should CAD or PointCloud be moved - used when Alignment occurs between point cloud - if moveCad is true - CAD will always be moved - point cloud WOn't
        /// </summary>
        public bool MoveCadInsteadOfPointClouds { get; set; }

        /// <summary>
        /// Is Alignment Calculation Details Available
        /// </summary>
        public bool AlignmentCalculationDetailsAvailable { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AlignmentInfo() { }

        /// <summary>
        /// Create an Alignment Info class
        /// </summary>
        /// <param name="alignmentName"></param>
        /// <param name="moveCadInsteadOfPointClouds"></param>
        /// <param name="addToReport"></param>
        /// <param name="makeThisFrameActive"></param>
        /// <param name="addToTree"></param>
        public AlignmentInfo(string alignmentName, bool moveCadInsteadOfPointClouds, bool addToReport, bool makeThisFrameActive, bool addToTree = true)
        {
            try
            {
                // These are plain assignments. The try block only matters if this is later
                // extended with work that can throw.
                AlignmentName = alignmentName;
                MoveCadInsteadOfPointClouds = moveCadInsteadOfPointClouds;
                AddToReport = addToReport;
                MakeNewFrameActive = makeThisFrameActive;
                AddToTree = addToTree;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Holds one sign flag per axis. The constructor defaults all three to 1.
    /// </summary>
    [Serializable]
    public class InverseAlignmentAxis
    {
        /// <summary>
        /// Should x,y,z be negated. 1 - > not negate x - 2 negate > x.
        /// </summary>
        public int X, Y, Z;

        /// <summary>
        /// Constructor
        /// </summary>
        public InverseAlignmentAxis()
        {
            try
            {
                // 1 on every axis is the starting state, meaning no axis is negated.
                X = 1; Y = 1; Z = 1;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public InverseAlignmentAxis(int x, int y, int z)
        {
            try
            {
                X = x; Y = y; Z = z;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

    }

    /// <summary>
    /// Wrapper to encompass Project File Contents
    /// </summary>
    [Serializable]
    public class APIMPFileContents
    {
        /// <summary>
        /// MeasureP Version
        /// </summary>
        public string Version { get; set; } = Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    /// <summary>
    /// Class that represents the different positions o a device in 3D Space. 
    /// This creates a link of how one devices movements transfroms to another.
    /// </summary>
    [Serializable]
    public class DevicePosition : IAPIDataType, IReportable
    {
        /// <summary>
        /// List of Alignment Frames - The dict key is the frame name and its also inside the AlignmentFrame object but i dont know if theres a straight way to search by value
        /// </summary>
        public Dictionary<string, AlignmentFrame> FramesInThisPosition { get; private set; }
        
        /// <summary>
        /// Name of the display that will be seen whenever this is referred.
        /// </summary>
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Is this Device Active
        /// </summary>
        public bool IsThisDeviceActive { get; set; }
        
        /// <summary>
        /// What is the name of the active alignment for this device
        /// </summary>
        public string ActiveFrameName { get; private set; }
        
        /// <summary>
        /// What is the name of the of original alignment for this device
        /// </summary>
        public string OriginalFrameName { get; private set; }
        
        /// <summary>
        /// Dictionary of MP data also associated
        /// </summary>
        public Dictionary<MPDataType, List<string>> ListOfMeasuredDataAssociated { get; set; }
        
        /// <summary>
        /// DevicePosition that this alignment is associated to. set after construction. Will depend on the active Device Position.
        /// </summary>
        public string DevicePositionName { get; set; }
        
        /// <summary>
        /// Alignment Frame that this device position is associated to. set after construction - it "SHOULD" be the same thing as active frame name.
        /// </summary>
        public string AlignmentFrameName { get; set; }
        
        /// <summary>
        /// Is this visible?
        /// </summary>
        public bool IsVisible { get; set; } = true;
        
        /// <summary>
        /// Was it edited.
        /// </summary>
        public bool WasEdited { get; set; }
        
        /// <summary>
        /// Has it been saved in project.
        /// </summary>
        public bool IsSavedInProject { get; set; }
        
        /// <summary>
        /// Instrument Name, where applicable
        /// </summary>
        public string InstrumentName { get; set; } = string.Empty;

        /// <summary>
        /// Constructor simple
        /// </summary>
        public DevicePosition()
        {
            // Every collection starts non-null, so the lookup methods can call ContainsKey without
            // a null check.
            try
            {
                FramesInThisPosition = new Dictionary<string, AlignmentFrame>();
                DisplayName = string.Empty;
                IsThisDeviceActive = false;
                ActiveFrameName = string.Empty;
                OriginalFrameName = string.Empty;
                ListOfMeasuredDataAssociated = new Dictionary<MPDataType, List<string>>();
                InstrumentName = string.Empty;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Constructor with displayname and frame
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="coord3D"></param>
        /// <param name="instrumentName"></param>
        /// <param name="isThisDeviceActive"></param>
        public DevicePosition(string displayName, AlignmentFrame coord3D, string instrumentName, bool isThisDeviceActive = true)
        {
            try
            {
                // The stored frame is a copy, so the caller's object is never tagged with this
                // position's name.
                var coord3D1 = coord3D.Copy();
                coord3D1.DevicePositionName = displayName;
                // The key comes from the frame's own DisplayName. The position's name is only
                // written into the stored copy.
                FramesInThisPosition = new Dictionary<string, AlignmentFrame> { { coord3D.DisplayName, coord3D1 } };
                DisplayName = displayName;
                IsThisDeviceActive = isThisDeviceActive;
                // A position built from a single frame treats that frame as both its original and
                // its active frame. GetAlignmnetFrameForMoving therefore starts out comparing the
                // frame with itself.
                OriginalFrameName = ActiveFrameName = coord3D.DisplayName;
                ListOfMeasuredDataAssociated = new Dictionary<MPDataType, List<string>>();
                InstrumentName = instrumentName;
                
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Constructor WIth displayname.
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="isThisDeviceActive"></param>
        public DevicePosition(string displayName, bool isThisDeviceActive = true)
        {
            try
            {
                // No frame is stored here, and OriginalFrameName stays null. Callers must add a
                // frame and set it active before the concatenating AddFrame overloads can find an
                // active frame.
                FramesInThisPosition = new Dictionary<string, AlignmentFrame>();
                DisplayName = displayName;
                IsThisDeviceActive = isThisDeviceActive;
                ActiveFrameName = string.Empty;
                ListOfMeasuredDataAssociated = new Dictionary<MPDataType, List<string>>();
                InstrumentName = string.Empty;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Copy cpnstructor
        /// </summary>
        /// <param name="rhs"></param>
        public DevicePosition(DevicePosition rhs)
        {
            try
            {
                FramesInThisPosition = new Dictionary<string, AlignmentFrame>();
                foreach (var frames in rhs.FramesInThisPosition)
                {
                    // Each frame is copied through the AlignmentFrame copy constructor, so editing
                    // a frame here leaves rhs untouched.
                    FramesInThisPosition.Add(frames.Key, new AlignmentFrame(frames.Value));
                }
                DisplayName = rhs.DisplayName;
                IsVisible = rhs.IsVisible;
                WasEdited = rhs.WasEdited;
                IsSavedInProject = rhs.IsSavedInProject;
                DevicePositionName = rhs.DevicePositionName;
                AlignmentFrameName = rhs.AlignmentFrameName;
                IsThisDeviceActive = rhs.IsThisDeviceActive;
                ActiveFrameName = rhs.ActiveFrameName;
                // The dictionary and its lists are copied, so an add, remove or rename through
                // either position stays in that position.
                ListOfMeasuredDataAssociated = rhs.ListOfMeasuredDataAssociated?.ToDictionary(kv => kv.Key, kv => kv.Value == null ? null : new List<string>(kv.Value));
                OriginalFrameName = rhs.OriginalFrameName;
                InstrumentName = rhs.InstrumentName;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// This is to add or update a given frame. This is for use when the frame already has displayName in it. 
        /// If the name already exists, then update it.
        /// </summary>
        /// <param name="coord3D"></param>
        public void AddOrUpdateFrame(AlignmentFrame coord3D)
        {
            try
            {
                // The caller's frame is deep-cloned before it is stored. Later edits by the caller
                // never reach the stored frame.
                var copy = coord3D.DeepClone();
                copy.DevicePositionName = DisplayName;

                // A frame whose name already exists is replaced outright. Nothing from the old
                // entry is carried over.
                if (FramesInThisPosition.ContainsKey(copy.DisplayName))
                    FramesInThisPosition[copy.DisplayName] = copy;
                else
                    FramesInThisPosition.Add(copy.DisplayName, copy);

                LogError.logger.Info("DisplayName: " + DisplayName + ", ActiveFrameName: " + ActiveFrameName + ", Before Concatenate: " + copy.ToString());
                // The frame is stored before this lookup, so it can be fetched by name. If
                // ActiveFrameName has no entry, the indexer throws. The catch below logs it, and
                // the new frame stays stored without being concatenated. If the added frame is
                // itself the active one, it is concatenated with itself.
                FramesInThisPosition[copy.DisplayName].Concatenate(FramesInThisPosition[ActiveFrameName]);
                LogError.logger.Info("DisplayName: " + DisplayName + ", ActiveFrameName: " + ActiveFrameName + ", After Concatenate: " + copy.ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// This is to add a frame, replacing the frame stored under the old name. If the frame is active, it becomes the active frame.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="coord3D"></param>
        public void AddOrUpdateFrame(string oldName, AlignmentFrame coord3D)
        {
            try
            {
                // The frame is deep-cloned, so the stored copy does not follow later changes by
                // the caller.
                var copy = coord3D.DeepClone();
                copy.DevicePositionName = DisplayName;
                LogError.logger.Info("oldName: " + oldName + ", DisplayName : " + coord3D.DisplayName + ", IsThisActive: " + copy.IsThisActive);
                // The old entry is removed first, so renaming a frame to the same name replaces it
                // instead of colliding. It stays when another frame already holds the new name.
                if (FramesInThisPosition.ContainsKey(oldName) && (string.Compare(oldName, coord3D.DisplayName) == 0 || !FramesInThisPosition.ContainsKey(coord3D.DisplayName)))
                    FramesInThisPosition.Remove(oldName);

                // The new key is the frame's current DisplayName. If another frame already holds
                // that name, Add throws, the old entry is kept, and the catch only logs it.
                // This overload never concatenates with the active frame.
                FramesInThisPosition.Add(coord3D.DisplayName, copy);
                // The active name follows the incoming frame's flag. When the flag is set, every
                // other frame is marked inactive.
                if (copy.IsThisActive)
                    SetActiveFrameName(copy.DisplayName);
                
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// This is to add or update a frame. If a frame with this name already exists, its matrix is replaced.
        /// </summary>
        /// <param name="tMatrix"></param>
        /// <param name="frameName"></param>
        /// <param name="makeThisActive"></param>
        /// <param name="concatenateFram"></param>
        public void AddFrame(double[] tMatrix, string frameName, bool makeThisActive = true, bool concatenateFram = true)
        {
            try
            {
                LogError.logger.Info("Adding Frame: " + frameName + ", Current Active Frame in " + DisplayName + " is : " + ActiveFrameName);
                // makeThisActive only sets the flag on the new frame. ActiveFrameName is not
                // changed here, and any other frame's flag is left as it was.
                var frame = new AlignmentFrame(tMatrix, frameName, makeThisActive);
                frame.DevicePositionName = DisplayName;
                if (FramesInThisPosition.ContainsKey(frameName))
                {
                    // Replacement builds a completely new frame, so anything held on the previous
                    // frame under this name is lost.
                    FramesInThisPosition[frameName] = frame;
                    LogError.logger.Info("Adding Frame: " + frameName + "Already exists. Updating the matrix.");
                }
                else
                    FramesInThisPosition.Add(frameName, frame);

                LogError.logger.Info("Before Concatenate: " + FramesInThisPosition[frameName]);
                // This log line reads the active frame through the indexer. If no frame is active
                // it throws before any concatenation, even when concatenateFram is false.
                LogError.logger.Info("Active Frame: " + FramesInThisPosition[ActiveFrameName]);
                if (concatenateFram)
                    FramesInThisPosition[frameName].Concatenate(FramesInThisPosition[ActiveFrameName]);
                LogError.logger.Info("After Concatenate: " + FramesInThisPosition[frameName]);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// This is to add or update a frame. If a frame with this name already exists, its matrix is replaced.
        /// </summary>
        /// <param name="tMatrix"></param>
        /// <param name="frameName"></param>
        /// <param name="residualStatistics"></param>
        /// <param name="makeThisActive"></param>
        public void AddFrame(double[] tMatrix, string frameName, ResidualStatistics residualStatistics, bool makeThisActive = true)
        {
            try
            {
                LogError.logger.Info("Adding Frame: " + frameName + ", Current Active Frame in " + DisplayName + " is : " + ActiveFrameName);
                var frame = new AlignmentFrame(tMatrix, frameName, makeThisActive);
                frame.DevicePositionName = DisplayName;
                if (FramesInThisPosition.ContainsKey(frameName))
                {
                    FramesInThisPosition[frameName] = frame;
                    LogError.logger.Info("Adding Frame: " + frameName + "Already exists. Updating the matrix.");
                }
                else
                    FramesInThisPosition.Add(frameName, frame);

                // Statistics are attached before the concatenation, and only when some were
                // supplied.
                if (residualStatistics != null)
                    FramesInThisPosition[frameName].UpdateResidualStatistics(residualStatistics);


                LogError.logger.Info("Before Concatenate: " + FramesInThisPosition[frameName]);
                LogError.logger.Info("Active Frame: " + FramesInThisPosition[ActiveFrameName]);
                // This overload always concatenates. The same active-frame lookup rule applies as
                // in the overload above.
                FramesInThisPosition[frameName].Concatenate(FramesInThisPosition[ActiveFrameName]);
                LogError.logger.Info("After Concatenate: " + FramesInThisPosition[frameName]);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// This is to update ActiveFrameName. If present returns true else falls
        /// </summary>
        /// <param name="frameName"></param>
        /// <returns></returns>
        public bool SetActiveFrameName(string frameName)
        {
            var isSuccess = false;
            try
            {
                // An unknown name leaves ActiveFrameName and every IsThisActive flag exactly as
                // they were.
                if (FramesInThisPosition.ContainsKey(frameName))
                {
                    // All flags are cleared before one is set, so at most one frame in this
                    // position reports itself active.
                    foreach (var keyValuePair in FramesInThisPosition)
                        keyValuePair.Value.IsThisActive = false;
                    ActiveFrameName = frameName;
                    isSuccess = true;
                    FramesInThisPosition[frameName].IsThisActive = true;
                }
                else
                    LogError.logger.Info("frameName: " + frameName + ", not found");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return isSuccess;
        }

        /// <summary>
        /// This is to retreive the current active frame
        /// </summary>
        /// <returns></returns>
        public AlignmentFrame GetActiveFrame()
        {
            try
            {
                // Returns null when the active name is empty or missing. The result is a copy, so
                // editing it does not change the stored frame.
                if (FramesInThisPosition.ContainsKey(ActiveFrameName))
                    return this.FramesInThisPosition[ActiveFrameName].Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// This is the get a frame
        /// </summary>
        /// <param name="frameName"></param>
        /// <returns></returns>
        public AlignmentFrame GetFrame(string frameName)
        {
            try
            {
                if (FramesInThisPosition.ContainsKey(frameName))
                    return this.FramesInThisPosition[frameName].DeepClone();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// This is to retrieve the original frame
        /// </summary>
        /// <returns></returns>
        public AlignmentFrame GetOriginalFrame()
        {
            try
            {
                // Returns null for a position built without a frame, because OriginalFrameName is
                // never set there.
                if (FramesInThisPosition.ContainsKey(OriginalFrameName))
                    return this.FramesInThisPosition[OriginalFrameName].Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return null;
        }

        #region Associated MX2 3D Data methods

        /// <summary>
        /// Update the associated 3D Data within this device/ if not available add it
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="measuredDataName"></param>
        public void UpdateListOfMeasuredDataAssociated(MPDataType dataType, string measuredDataName)
        {
            try
            {
                // The collection is recreated when missing, because the property has a public
                // setter and may have been set to null.
                if (ListOfMeasuredDataAssociated == null)
                    ListOfMeasuredDataAssociated = new Dictionary<MPDataType, List<string>>();
                // A name already listed under this type is skipped, so each type lists each name
                // at most once.
                if (ListOfMeasuredDataAssociated.ContainsKey(dataType) && !ListOfMeasuredDataAssociated[dataType].Contains(measuredDataName))
                    ListOfMeasuredDataAssociated[dataType].Add(measuredDataName);
                else if(!ListOfMeasuredDataAssociated.ContainsKey(dataType))
                    ListOfMeasuredDataAssociated.Add(dataType, new List<string> { measuredDataName });

                LogError.logger.Info("dataType: " + dataType + ", measuredDataName: " + measuredDataName);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Remove the associated 3D Data within this device
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="measuredDataName"></param>
        public void DeleteListOfMeasuredDataAssociated(MPDataType dataType, string measuredDataName)
        {
            try
            {
                if (ListOfMeasuredDataAssociated.ContainsKey(dataType) && ListOfMeasuredDataAssociated[dataType].Contains(measuredDataName))
                {
                    ListOfMeasuredDataAssociated[dataType].Remove(measuredDataName);
                    LogError.logger.Info("dataType: " + dataType + ", measuredDataName: " + measuredDataName);
                }
                else
                    LogError.logger.Info("dataType: " + dataType + ", measuredDataName: " + measuredDataName + " Not found.");

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        /// <summary>
        /// Same as delete and update kind of
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void RenameListOfMeasuredDataAssociated(MPDataType dataType, string oldName, string newName)
        {
            try
            {
                if(ListOfMeasuredDataAssociated.ContainsKey(dataType) && ListOfMeasuredDataAssociated[dataType].Contains(oldName))
                {
                    // Only the first matching entry is renamed. Its position in the list stays the
                    // same.
                    var index = ListOfMeasuredDataAssociated[dataType].FindIndex(name => name == oldName);
                    if (index != -1)
                    {
                        ListOfMeasuredDataAssociated[dataType][index] = newName;
                        LogError.logger.Info("dataType: " + dataType + ", oldName: "+ oldName+ "newName: " + newName);
                    }
                    else
                        LogError.logger.Info("dataType: " + dataType + ", oldName: " + oldName + " Not found Index = -1. newName: " + newName);
                }
                else
                    LogError.logger.Info("dataType: " + dataType + ", oldName: " + oldName + " Not found. newName: " + newName);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Whether the Measured data names are present in this DevicePosition
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="measuredDataNames"></param>
        /// <returns></returns>
        public bool CheckIfTheseBelongToThisDevicePosition(MPDataType dataType, List<string> measuredDataNames)
        {
            var retVal = false;
            try
            {
                // The indexer throws when dataType has no entry. The catch below then leaves the
                // result false.
                if (ListOfMeasuredDataAssociated != null && ListOfMeasuredDataAssociated.Count > 0 && 
                    measuredDataNames != null && measuredDataNames.Count > 0 && ListOfMeasuredDataAssociated[dataType].Count >= measuredDataNames.Count)
                {
                    // Returns true if any one of the names is present, not only when all of them
                    // are. For example, stored {A,B} queried with {B,C} gives true.
                    retVal = ListOfMeasuredDataAssociated[dataType].Any(measuredDataNames.Contains);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retVal;
        }
        #endregion

        /// <summary>
        /// This is to retreive the latest matrix that needs to be used to move data around after setting up frames. This moves the active frame to the original frame.
        /// </summary>
        /// <returns></returns>
        public AlignmentFrame GetAlignmnetFrameForMoving()
        {
            try
            {
                // The original frame is fetched as a copy, so InverseMultiply cannot change the
                // stored frames.
                var initialFrame = GetOriginalFrame();
                // If there is no active frame, Copy on the null result throws. The catch then
                // makes this method return null.
                var currentFrame = GetActiveFrame().Copy();
                // Combines the active frame with the inverse of the original frame. When the
                // active frame is the original frame, this is the frame with no movement.
                currentFrame.InverseMultiply(initialFrame);
                return currentFrame;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// This is to delete a frame
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public MPError.ErrorCode DeleteFrame(string name)
        {
            var retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FramesInThisPosition.Count > 0 && FramesInThisPosition.ContainsKey(name))
                {
                    // The original frame can never be deleted, because GetOriginalFrame and
                    // GetAlignmnetFrameForMoving depend on it.
                    if (string.Compare(OriginalFrameName, name) == 0)
                    {
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Cannot Delete Original Frame from position",StatusBarMessage.Failed, 15000);
                        retVal= MPError.ErrorCode.MP_PROJECT_DELETE_UNSUCCESSFUL;
                    }
                    else
                    {
                        // ActiveFrameName is not updated here. If the deleted frame was active,
                        // the name now points at nothing, and GetActiveFrame returns null until a
                        // new frame is set. GetNextActiveFrameNameIfDeleted provides the
                        // replacement name.
                        FramesInThisPosition.Remove(name);
                        retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
                else
                    LogError.logger.Info(" Name: " + name + " Not found. Not deleted.");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                retVal= MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            return retVal;
        }

        /// <summary>
        /// This is to get the new active frame after deleting the current one. This is to be called after GetActive and GetOriginal are called.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetNextActiveFrameNameIfDeleted(string name)
        {
            // An empty string means the frame may not be deleted or was not found. No status
            // message is sent when it is not found.
            var retNewActiveFrameName = string.Empty;
            try
            {
                if (FramesInThisPosition.Count > 0 && FramesInThisPosition.ContainsKey(name))
                {
                    // The last remaining frame is refused as well, even when it is not the
                    // original frame.
                    if (FramesInThisPosition.Count == 1 || string.Compare(OriginalFrameName, name) == 0)
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Cannot Delete Original Frame from position", StatusBarMessage.Failed, 15000);
                    else if (string.Compare(name, ActiveFrameName) != 0)
                    {
                        LogError.logger.Info("Frame Being Deleted is not active. Frame being deleted: " + name);
                        // Deleting a frame that is not active leaves the current active frame in
                        // place.
                        retNewActiveFrameName = ActiveFrameName;
                    }
                    else
                    {
                        LogError.logger.Info("Frame Being Deleted is not active. Frame being deleted: " + name + ", New active Frame" + OriginalFrameName);
                        // Deleting the active frame hands the active role back to the original
                        // frame.
                        retNewActiveFrameName = OriginalFrameName;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return retNewActiveFrameName;
        }

        /// <summary>
        /// This is to delete a frame
        /// </summary>
        /// <param name="frameNames"></param>
        /// <returns></returns>
        public (string retNewActiveFrameName, List<string> retDeletedFramesName) DeleteFrame(List<string> frameNames)
        {
            var retNewActiveFrameName = string.Empty;
            var retDeletedFramesName = new List<string>();

            try
            {
                foreach (var name in frameNames)
                {
                    // Names that are not found are skipped without a message, and they are left
                    // out of the returned list.
                    if (FramesInThisPosition.Count > 0 && FramesInThisPosition.ContainsKey(name))
                    {
                        // The original frame is kept, but the loop goes on with the remaining
                        // names.
                        if (string.Compare(OriginalFrameName, name) == 0)
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Cannot Delete Original Frame from position", StatusBarMessage.Failed, 15000);
                        else
                        {
                            FramesInThisPosition.Remove(name);
                            //set the active frame to the last remaining frame when the active one is deleted
                            if (string.Compare(ActiveFrameName, name) == 0)
                                ActiveFrameName = FramesInThisPosition.Last().Key;
                            // If nothing was deleted, the returned active name stays empty and
                            // ActiveFrameName is unchanged.
                            retNewActiveFrameName = ActiveFrameName;
                            retDeletedFramesName.Add(name);
                        }
                    }
                }

                LogError.logger.Info(" retNewActiveFrameName: " + retNewActiveFrameName + ", retDeletedFramesName: " + retDeletedFramesName.ToString2<string>(","));
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return (retNewActiveFrameName, retDeletedFramesName);
        }

        /// <summary>
        /// This is used to renmae a given alignment frame.
        /// </summary>
        /// <param name="currentName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public MPError.ErrorCode RenameAlignmentFrame(string currentName, string newName)
        {
            var retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FramesInThisPosition.ContainsKey(currentName) && (string.Compare(currentName, newName) == 0 || !FramesInThisPosition.ContainsKey(newName)))
                {
                    // The same frame object is put back under the new key, so any reference held
                    // elsewhere sees the new DisplayName.
                    var frame = FramesInThisPosition[currentName];
                    FramesInThisPosition.Remove(currentName);
                    frame.DisplayName = newName;
                    FramesInThisPosition.Add(newName, frame);
                    // The active name and original name follow the rename, so lookups by them
                    // still resolve.
                    if (string.Compare(ActiveFrameName, currentName) == 0)
                        ActiveFrameName = newName;
                    if (string.Compare(OriginalFrameName, currentName) == 0)
                        OriginalFrameName = newName;
                }
                else
                    LogError.logger.Info(" Name: " + currentName + " Not found. Not deleted. newName: " + newName);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                retVal = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            return retVal;
        }

        /// <summary>
        /// getting the totals measured data - if initial frame is present - just alignment exists - this doesn't exists
        /// </summary>
        /// <param name="listOfNamesAssociated"></param>
        /// <returns></returns>
        public int GetTotalNumberOfMeasuredData(out List<string> listOfNamesAssociated)
        {
            var numberOfMeasuredDatas = 0;
            listOfNamesAssociated = new List<string>();

            try
            {
                foreach (KeyValuePair<MPDataType, List<string>> keyValuePair in ListOfMeasuredDataAssociated)
                {
                    // Empty lists add zero to the total and contribute no names.
                    numberOfMeasuredDatas = numberOfMeasuredDatas + keyValuePair.Value.Count;
                    if (keyValuePair.Value.Count > 0)
                    {
                        foreach (var names in keyValuePair.Value)
                        {
                            listOfNamesAssociated.Add(names);
                        }
                    }
                }

                // If the only associated name is the first INSTRUMENTS entry, the position holds
                // just its instrument, and the count is reported as 0. If there is no INSTRUMENTS
                // entry, this line throws. The count summed so far is then returned.
                if (listOfNamesAssociated.Count == 1 && listOfNamesAssociated[0] == ListOfMeasuredDataAssociated[MPDataType.INSTRUMENTS][0])
                    numberOfMeasuredDatas = 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return numberOfMeasuredDatas;
        }

        /// <summary>
        /// This is to check if this is an empty device with just one frame and no associated data. 
        /// Returns false if theres more than one frame in this device or theres a single associated data - both indicates there is measured data
        /// associated with the device - in other words - don't delete this.
        /// </summary>
        /// <returns></returns>
        public bool IsThisEmptyWithOneFrameAndNoAssociatedData()
        {
            // With zero frames and no data, the result is also true.
            var retValue = true;
            var retCount = 0;
            try
            {
                // Any second frame counts as content, so the position is reported as not empty.
                if (FramesInThisPosition.Count > 1)
                {
                    return false;
                }
                foreach (KeyValuePair<MPDataType, List<string>> keyValuePair in ListOfMeasuredDataAssociated)
                {
                    // Types whose lists are empty are ignored. The first non-empty list ends the
                    // check.
                    if (keyValuePair.Value.Count > 0)
                        retCount++;
                    if (retCount > 0)
                        return false;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return retValue;
        }

        /// <summary>
        /// Common implemntation across all derived classes.
        /// </summary>
        public string AllToString(string delimiter = ",")
        {
            var retVal = string.Empty;
            try
            {
                string frameNames = string.Empty;
                foreach (KeyValuePair<string, AlignmentFrame> keyValuePair in FramesInThisPosition)
                {
                    // Frame names are always joined with a comma, each one followed by a trailing
                    // comma, for example "F1,F2,".
                    frameNames = frameNames + keyValuePair.Key + ",";
                }

                var associatedData = string.Empty;
                foreach (KeyValuePair<MPDataType, List<string>> keyValuePair in ListOfMeasuredDataAssociated)
                {
                    associatedData = associatedData + $"DataType: {keyValuePair.Key.ToString()}, DataAssociated: {keyValuePair.Value.ToString2<string>(",")} ";
                }

                retVal = $"DevicePosition:- DisplayName: {DisplayName}, IsThisDeviceActive: {IsThisDeviceActive}, ActiveFrameName: {ActiveFrameName}, OriginalFrameName: {OriginalFrameName}, DevicePositionName: {DevicePositionName}," +
                         $"AlignmentFrameName: {AlignmentFrameName}, IsVisible: {IsVisible}, WasEdited: {WasEdited}, IsSavedInProject: {IsSavedInProject}, FramesInThisPosition: {frameNames}," +
                         $"ListOfMeasuredDataAssociated: {associatedData} \n";
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Device positions are not report items (see ReportModel.AppendToReport); a null grid is skipped there.
        /// </summary>
        public (System.Windows.Controls.Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            return (null, null);
        }
    }
}
