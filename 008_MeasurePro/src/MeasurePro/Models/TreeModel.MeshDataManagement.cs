/*
 * Manages mesh entries in the tree model: adding them from raw arrays or from a loaded project,
 * deleting one, several or all, toggling their visibility and normals, renaming them, and listing
 * their names. Each mesh is kept in several places under one name: a MeshDataContainer entry, a
 * Hoops segment under the MESH key, a treeview node and a record in its device position. Most
 * operations update these stores together. Deletions hand their work to a worker thread or task,
 * where the container-side work and the Hoops segment removal run as two parallel tasks that are
 * both awaited before the tree is saved. The worker then hides the loading animation and reports
 * the result through CommandFinished. Exceptions are caught and logged, and results come back as
 * MPError codes, a name string or an int.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Wrappers;
using MeasurePro.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Add

        #region Add_MeshData

        /// <returns>The internal name of the created mesh</returns>
        public string AddMeshData(MeasurePro.Wrappers.Point3[] pointVerticesArray, int[] triangles, MeasurePro.Wrappers.Vector3[] meshFaceNormals, string displayName, string PCName, string devicePositionName, float pointsize = 0.1f)
        {
            // Builds a mesh from vertex, triangle-index and face-normal arrays, registers it
            // everywhere, and returns the name the treeview assigned. An empty string comes back
            // when the vertex array is null or empty, when the treeview yields no name, or when an
            // exception is caught.
            try
            {
                // Rejecting empty input here stops the method before any treeview node or
                // container entry is created, so there is nothing to undo.
                if (pointVerticesArray == null || pointVerticesArray.Length < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero: ");
                    return "";
                }
                // The container is created on first use, so the IsDataPresent and Add calls below
                // always have a target.
                if (MeshDataContainer == null)
                {
                    MeshDataContainer = new DataContainer<API.Globals.MeshData>();
                }

                Stopwatch stopWatch = Stopwatch.StartNew();
                string internal_name = "";
                // The treeview node is created through InvokeUIAction, and the name it returns
                // becomes the key for the container, the Hoops segment and the device position.
                // The code below reads internal_name, which is only set inside this delegate.
                MeasureProUtilities.InvokeUIAction(delegate ()
                {
                    internal_name = TreeViewModel.AddMesh(displayName);
                }, true);

                //Check DevicePosition
                if (!string.IsNullOrEmpty(internal_name))
                {
                    #region DevicePosition
                    // The condition holds when devicePositionName is empty or not found in
                    // DevicePositionsContainer. The fallback is the device position of the point
                    // cloud named PCName if that cloud exists, otherwise the active device
                    // position. Example: with devicePositionName "" and PCName naming a stored
                    // cloud, the cloud's DevicePositionName is used.
                    if (!string.IsNullOrEmpty(devicePositionName)==false || DevicePositionsContainer.IsDataPresent(devicePositionName)==false)//Routine won't work if either name is empty or DP is Empty
                    {
                        if (PointCloudContainer.IsDataPresent(PCName))
                        {
                            devicePositionName = PointCloudContainer.GetData(PCName).DevicePositionName;
                        }
                        else
                        {
                            devicePositionName = GetActiveDevicePositionName();
                        }
                    }
                    #endregion

                    // The triangle indices are passed on as a List, and the treeview name is
                    // handed to the new MeshData.
                    MeshData containerData = new MeshData(pointVerticesArray, meshFaceNormals, triangles.ToList(), internal_name);
                    containerData.DevicePositionName = devicePositionName;
                    // The data is set to the identity frame before it is given to Hoops. It is
                    // then moved to the device position's active frame, and the transposed matrix
                    // of that same frame is applied to the segment, so the stored data and the
                    // drawn segment share one frame.
                    containerData.UpdateDataToFrame(AlignmentFrame.Identity);

                    //Add Data to Hoops & DataContainer
                    VisualizeUtilities.AddMesh(internal_name, containerData, 0.1f);
                    containerData.UpdateDataToFrame(DevicePositionsContainer.GetData(devicePositionName).GetActiveFrame().Copy());
                    VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.MESH, internal_name, DevicePositionsContainer.GetData(devicePositionName).GetActiveFrame().GetTransformationMatrixTranspose(), false, false);
                    // The container entry is added only after the Hoops segment exists and has its
                    // transform.
                    MeshDataContainer.Add(internal_name, containerData);

                    stopWatch.Stop();

                    // DisplayName is set to the treeview name, so it matches the container key.
                    // Rename and project loading look meshes up through DisplayName.
                    containerData.DisplayName = internal_name;
                    // Records the new mesh under its device position so the device position knows
                    // its measured data.
                    UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.MeshData, devicePositionName, internal_name, "");

                    LogError.logger.Debug("Added to DS in " + stopWatch.ElapsedMilliseconds.ToString() + "ms." + " Verticies Size: " + containerData.DataInMesh.Vertices.Count + " Triangles Size: " + containerData.DataInMesh.MeshTriangles.Count + " Face Normals Size: " + containerData.DataInMesh.FaceNormals.Count);
                }

                // The tree details are saved even when no node was created. The saved-file append
                // then runs on a background task stored in ThreadPoolForPointsSave under its task
                // id, so this method returns before that write finishes.
                SaveTreeDetails("");
                Task task = new Task(delegate ()
                {
                    AppendMeshDataSavedFile(displayName);
                });

                task.Start();
                ThreadPoolForPointsSave.Add(task.Id, task);
                return internal_name;
            }
            catch (Exception ex)
            {
                // Failures are only logged here; the caller can tell them apart only by the empty
                // return value.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }

        public void AddMeshDataFromProject(MeshData meshData, float pointsize = 0.1f)
        {
            // Restores a mesh read from a project. It fills in a missing instrument name, places
            // the mesh in its stored alignment frame or else the active frame, draws it and adds
            // it to the container. Unlike AddMeshData, it creates no treeview node and does not
            // update the device position record.
            try
            {
                if (meshData == null)
                {
                    LogError.logger.Error("Mesh Data is null");
                    return;
                }

                // All changes below are made to this new MeshData built from meshData. The object
                // passed in is not the one that gets modified.
                MeshData containerData = new MeshData(meshData);
                //Check For device position
                DevicePosition dp = DevicePositionsContainer.GetData(containerData.DevicePositionName);
                string frameName = containerData.AlignmentFrameName;
                // The instrument name is chosen in order: the mesh's own name, then the device
                // position's instrument, then the active instrument.
                if (string.IsNullOrEmpty(containerData.InstrumentName))
                {
                    if (string.IsNullOrEmpty(dp.InstrumentName) == false)
                    {
                        containerData.InstrumentName = dp.InstrumentName;
                    }
                    else
                    {
                        containerData.InstrumentName = GetActiveInstrumentName();
                        LogError.logger.Info("Instrument Name And Device Position Associated Instrument Name Were Null. Settings the Instrument Name to Active Instrument" + containerData.InstrumentName);
                    }
                }

                AlignmentFrame af = null;
                // If the device position has no frame with the saved name, the active frame is
                // used instead. The next step then overwrites AlignmentFrameName with that frame's
                // name, so the transform lookup below uses the same frame that was chosen here.
                if (dp.GetFrame(frameName) == null)
                {
                    af = dp.GetActiveFrame().Copy();
                }
                else
                {
                    af = dp.GetFrame(frameName).Copy();
                }

                containerData.AlignmentFrameName = frameName = af.DisplayName;
                LogError.logger.Debug("Point Current Frame" + af);

                // This follows the same pattern as AddMeshData. The geometry is handed to Hoops
                // while the data is set to the inverse of af, then the data is moved to af and
                // af's transposed matrix is applied to the segment.
                AlignmentFrame currentFrame = af.Copy().Inverse();
                LogError.logger.Debug("Point Current Frame Inverse" + currentFrame);
                containerData.UpdateDataToFrame(currentFrame);
                // Unlike AddMeshData, this path passes the caller's pointsize to Hoops.
                VisualizeUtilities.AddMesh(containerData.DisplayName, containerData, pointsize);

                containerData.UpdateDataToFrame(af);
                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.MESH, containerData.DisplayName, dp.GetFrame(frameName).GetTransformationMatrixTranspose(), false, true);

                // The key is the DisplayName of the incoming object, and the Hoops segment was
                // created under containerData's DisplayName.
                MeshDataContainer.Add(meshData.DisplayName, containerData);
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the void return gives the caller no signal that
                // loading failed.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #endregion

        #region Extra

        #region deletemeshdata
        /// <summary>
        /// Deletes one mesh synchronously: the container entry, the Hoops segment, optionally the
        /// saved tree and project file, the device position record and the treeview node. It
        /// returns MP_INPUTS_INVALID_PARAMETER for an unknown name and MP_TASK_FAILED if container
        /// removal fails. Success requires the treeview node to be deleted as well.
        /// </summary>
        public MPError.ErrorCode DeleteMeshNodeAndNode(string segment_name, bool UpdateProjectDirectory = false)
        {
            MPError.ErrorCode eError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (MeshDataContainer == null || MeshDataContainer.IsDataPresent(segment_name) == false)
                {
                    LogError.logger.Warn("Mesh Data is empty or " + segment_name + " not found.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                // The device position name is read before the entry is removed, because it cannot
                // be looked up afterwards.
                string devicePositionName = MeshDataContainer.GetData(segment_name).DevicePositionName;

                //Delete From data container
                if (MeshDataContainer.Remove(segment_name, false) != 0)
                {
                    LogError.logger.Warn("Error deleting Point Cloud: " + segment_name);
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                //Delete Hoops segments
                VisualizeUtilities.DeleteSegments(new List<string>() { segment_name }, HoopsSegmentKeyIdentifier.MESH, false);

                LogError.logger.Debug("Mesh Data delete called. Name: " + segment_name);
                // Disk changes happen only on request. DeleteLastMeshData passes false, so its
                // deletions leave the project directory as it was.
                if (UpdateProjectDirectory == true)
                {
                    SaveTreeDetails("");
                    DeleteMeshDataProjectFile(segment_name, "", false);
                }
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.MeshData, devicePositionName, segment_name, "");

                // The result depends only on removing the treeview node. All earlier deletions
                // have already happened even if this step returns false.
                if (DeleteTreeviewNode(segment_name))
                {
                    eError = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return eError;
        }

        /// <summary>
        /// Starts ClearAllMeshDataTh on a task and returns MP_TASK_STARTED at once. The real
        /// outcome arrives later through CommandFinished("Clear All MeshData"). If starting the
        /// task throws, this catch reports failure and hides the animation itself.
        /// </summary>
        public MPError.ErrorCode ClearAllMeshData()
        {
            MPError.ErrorCode eError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                Task task = new Task(delegate ()
                {
                    this.ClearAllMeshDataTh();
                });
                task.Start();
                eError = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Clear All MeshData", false);
            }
            return eError;
        }

        /// <summary>
        /// Worker for ClearAllMeshData. It removes every mesh listed in the treeview from the
        /// container, the project folder and the device positions, and in parallel removes their
        /// Hoops segments. It then clears all mesh leaf nodes and saves the tree.
        /// </summary>
        private void ClearAllMeshDataTh()
        {
            int hr = -1;
            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                // Names are taken in treeview order before anything is removed, and both tasks
                // below work from this same list.
                List<string> meshDataNames = GetAllMeshDataNameOrdered();
                Task task = new Task(delegate ()
                {
                    foreach (string mesh in meshDataNames)
                    {
                        // Names without a container entry are skipped here but are still passed to
                        // the Hoops deletion.
                        if (MeshDataContainer.IsDataPresent(mesh))
                        {
                            string devicePositionName = MeshDataContainer.GetData(mesh).DevicePositionName;

                            //Delete From data container
                            if (MeshDataContainer.Remove(mesh, false) != 0)
                            {
                                // When removal fails, the project file is kept, but the device
                                // position record is still deleted on the following step.
                                LogError.logger.Warn("Could not delete Point Cloud: " + mesh);
                            }
                            //Delete From Project Folder
                            else DeleteMeshDataProjectFile(mesh, "", false);

                            //Delete From DevicePosition
                            UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.MeshData, devicePositionName, mesh, "");

                        }
                    }
                });
                task.Start();

                //Now Delete Nodes
                Task task1 = new Task(delegate ()
                {
                    //Delete Hoops Segments
                    VisualizeUtilities.DeleteSegments(meshDataNames, HoopsSegmentKeyIdentifier.MESH, false);
                });
                task1.Start();
                // Both tasks are awaited before the tree nodes are cleared and the tree is saved,
                // so the saved tree comes after all data and segments are gone.
                task.Wait();
                task1.Wait();

                //Clear all nodes of the mesh data node
                TreeViewModel.DeleteAllNode(NodeType.MeshLeafNode);
                SaveTreeDetails("");
                stopWatch.Stop();
                LogError.logger.Info("Clear all took " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
                // Garbage collection is forced after the container references to the mesh data are
                // dropped.
                MeasureProUtilities.ForceGarbageCollector();
                hr = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // The animation is hidden and the command reported on every path. Success is reported
            // only when hr reached 0.
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("Clear All MeshData", (hr == 0));
        }

        /// <summary>
        /// Checks the inputs, shows the loading animation and runs DeleteMeshDataTh on a new
        /// thread, returning MP_TASK_STARTED. Treeview nodes are not removed on this path. Early
        /// rejections report CommandFinished("Delete Mesh", false) themselves, because the worker
        /// never starts to report it.
        /// </summary>
        public MPError.ErrorCode DeleteMeshData(List<string> segment_names, bool UpdateProjectDirectory = true)
        {
            try
            {
                //if mesh data is empty no use in checking further
                if (MeshDataContainer == null || MeshDataContainer.Count < 1)
                {
                    LogError.logger.Warn("No MeshData available");
                    MeasureProCommandManager.CommandFinished("Delete Mesh", false);
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                if (segment_names == null || segment_names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero.");
                    MeasureProCommandManager.CommandFinished("Delete Mesh", false);
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));
                // The worker gets the same list instance as the caller, not a copy.
                Thread thread = new Thread(() => DeleteMeshDataTh(segment_names, UpdateProjectDirectory));
                thread.Start();
                return MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Names: " + segment_names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Delete Mesh", false);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Deletes the named meshes from the container, the device positions and, when
        /// UpdateProjectDirectory is set, the project folder, together with their Hoops segments.
        /// It does not remove treeview nodes. It returns 0 on success and -1 on exception, and
        /// always reports CommandFinished with the names and flag as arguments.
        /// </summary>
        public int DeleteMeshDataTh(List<string> segment_names, bool UpdateProjectDirectory = true)
        {
            int hr = -1;
            try
            {
                LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));
                Stopwatch stopwatch = Stopwatch.StartNew();
                //DO this before to be consistent with deleting from Datastructure & treeview even if deleting from disk fails since key will be deleted too
                Task task = new Task(() =>
                {
                    foreach (string mesh in segment_names)
                    {
                        // Names missing from the container are skipped by this task, yet the Hoops
                        // task still receives them.
                        if (MeshDataContainer.IsDataPresent(mesh))
                        {
                            string devicePositionName = MeshDataContainer.GetData(mesh).DevicePositionName;

                            //Delete From data container
                            if (MeshDataContainer.Remove(mesh, false) != 0)
                            {
                                // The project file is deleted only when container removal
                                // succeeded and UpdateProjectDirectory is true. The device
                                // position record is deleted whatever the removal result.
                                LogError.logger.Warn("Could not delete Mesh Data: " + mesh);
                            }
                            //Delete From Project Folder
                            else if (UpdateProjectDirectory) DeleteMeshDataProjectFile(mesh, "", false);

                            //Delete From DevicePosition
                            UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.MeshData, devicePositionName, mesh, "");

                        }
                    }
                });
                // The container work and the Hoops segment deletion run in parallel on separate
                // tasks, and both are awaited before the tree is saved.
                task.Start();

                //Now Delete Nodes
                Task task1 = new Task(delegate ()
                {
                    //Delete Hoops Segments
                    VisualizeUtilities.DeleteSegments(segment_names, HoopsSegmentKeyIdentifier.MESH, false);
                });
                task1.Start();
                task.Wait();
                task1.Wait();

                // The tree details are saved whether or not UpdateProjectDirectory was set.
                SaveTreeDetails("");
                stopwatch.Stop();
                LogError.logger.Info("Deleted Mesh Data " + segment_names.ToString2(",") + ".  Took " + stopwatch.ElapsedMilliseconds.ToString() + " ms");
                MeasureProUtilities.ForceGarbageCollector();
                hr = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Names: " + segment_names?.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("Delete Mesh", new object[] { segment_names, UpdateProjectDirectory }, (hr == 0));
            return hr;
        }

        /// <summary>
        /// Same as DeleteMeshData, but the tree nodes are also removed on the calling thread before
        /// the worker thread starts.
        /// </summary>
        public MPError.ErrorCode DeleteAllMeshDataAndNodes(List<string> segment_names, bool UpdateProjectDirectory = true)
        {
            // Removes the treeview nodes on the calling thread, stopping at the first failure,
            // then starts the same worker thread for data deletion. The worker starts either way,
            // so MP_TASK_FAILED only means a node was left behind. Example: with names A, B, C, if
            // B's node fails then A's node is gone, B's and C's remain, all three are still passed
            // to DeleteMeshDataTh, and MP_TASK_FAILED is returned.
            try
            {
                //if mesh data is empty no use in checking further
                if (MeshDataContainer == null || MeshDataContainer.Count < 1)
                {
                    LogError.logger.Warn("No MeshData available");
                    MeasureProCommandManager.CommandFinished("Delete Mesh", false);
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                if (segment_names == null || segment_names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero.");
                    MeasureProCommandManager.CommandFinished("Delete Mesh", false);
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));
                bool nodesDeleted = true;
                foreach (var name in segment_names)
                {
                    if (DeleteTreeviewNode(name) == false)
                    {
                        nodesDeleted = false;
                        break;
                    }
                }
                Thread thread = new Thread(() => DeleteMeshDataTh(segment_names, UpdateProjectDirectory));
                thread.Start();
                return nodesDeleted ? MPError.ErrorCode.MP_TASK_STARTED : MPError.ErrorCode.MP_TASK_FAILED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Names: " + segment_names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Delete PointClouds", false);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Deletes the mesh the treeview last recorded as an added mesh leaf, without touching the
        /// project directory. An empty name does nothing, and exceptions are only logged.
        /// </summary>
        public void DeleteLastMeshData()
        {
            try
            {
                string lastAdded = TreeViewModel.LastAddedNode[NodeType.MeshLeafNode];
                if (!string.IsNullOrEmpty(lastAdded))
                {
                    DeleteMeshNodeAndNode(lastAdded, false);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region show/Hide MeshData

        /// <summary>
        /// Sets the normals display flag for the given meshes, or for all meshes in treeview order
        /// when names is null. Only meshes whose DisplayNormals differs from showOrHide are changed
        /// and passed to Hoops, so repeating a call with the same flag sends Hoops an empty list.
        /// An empty names list is accepted and still returns success.
        /// </summary>
        public MPError.ErrorCode ShowOrHideMeshDataNormals(bool showOrHide, List<string> names)
        {
            MPError.ErrorCode hr = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //if mesh data is empty no use in checking further
                if (MeshDataContainer == null || MeshDataContainer.Count < 1)
                {
                    LogError.logger.Warn("No Mesh Data Available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                if (names == null)
                {
                    names = GetAllMeshDataNameOrdered();
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                List<string> keysToEdit = new List<string>();
                foreach (var segment_name in names)
                {
                    // A failure on one name is logged and the loop continues with the rest, so one
                    // bad entry does not block the others.
                    try
                    {
                        if (MeshDataContainer.IsDataPresent(segment_name) && MeshDataContainer.GetData(segment_name).DisplayNormals != showOrHide)
                        {
                            keysToEdit.Add(segment_name);
                            //change the display normals of Mesh Data
                            MeshDataContainer.GetData(segment_name).DisplayNormals = showOrHide;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                // Hoops is called once for all changed names, after the container flags are set.
                VisualizeUtilities.ShowOrHideMeshNormals(showOrHide, keysToEdit);
                hr = MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return hr;
            }

            return hr;
        }

        /// <summary>
        /// Shows or hides the Hoops segments of the given meshes and mirrors the state in each
        /// container entry's IsVisible. An empty container returns MP_PROJECT_NOT_ENOUGH_DATA,
        /// where the normals method returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
        /// </summary>
        public MPError.ErrorCode ShowOrHideMeshData(List<string> names, bool showOrHide)
        {
            MPError.ErrorCode hr = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //if mesh data is empty no use in checking further
                if (MeshDataContainer == null || MeshDataContainer.Count < 1)
                {
                    LogError.logger.Warn("No Mesh Data Available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Features list is null.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

                HoopsOperation hoopsOperation = HoopsOperation.Show;
                if (!showOrHide) { hoopsOperation = HoopsOperation.Hide; }
                // All given names go to Hoops before the container is checked, so names without
                // container data are still passed to the segment update.
                VisualizeUtilities.UpdateHoopsSegments(hoopsOperation, HoopsSegmentKeyIdentifier.MESH, names, HoopsSegmentKeyIdentifier.NONE);

                foreach (var segment_name in names)
                {
                    try
                    {
                        if (MeshDataContainer.IsDataPresent(segment_name))
                        {
                            MeshDataContainer.GetData(segment_name).IsVisible = showOrHide;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                hr = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return hr;
        }

        #endregion

        #region renamemeshdata
        /// <summary>
        /// Renames a mesh. The container key is renamed first, and a failure there returns before
        /// any other store is touched. Then DisplayName is matched to the new key, the tree is
        /// saved, the saved directory and the Hoops segment are renamed, and the device position
        /// record is updated. The treeview node is not renamed here.
        /// </summary>
        public MPError.ErrorCode RenameMeshData(string old_name, string new_name)
        {
            MPError.ErrorCode eError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //if mesh data is empty no use in checking further
                if (MeshDataContainer == null || MeshDataContainer.IsDataPresent(old_name) == false)
                {
                    LogError.logger.Warn("No Point Clouds available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // A failed rename is logged and the method returns MP_TASK_FAILED.
                if (MeshDataContainer.Rename(old_name, new_name) != 0)
                {
                    LogError.logger.Error("Rename unsuccessful. old_name: " + old_name + ", new_name: " + new_name);
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                // Lookups now use new_name, since the container rename moved the entry to that
                // key.
                string devicePositionName = MeshDataContainer.GetData(new_name).DevicePositionName;
                MeshDataContainer.GetData(new_name).DisplayName = new_name;
                SaveTreeDetails("");
                RenameMeshDataSavedDirectory(old_name, new_name);

                VisualizeUtilities.RenameHoopsSegment(HoopsSegmentKeyIdentifier.MESH, old_name, new_name, HoopsSegmentKeyIdentifier.NONE);

                //Rename in different DataContainer
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Rename, MPDataType.MeshData, devicePositionName, old_name, new_name);
                LogError.logger.Info("Rename Successful. old_name: " + old_name + ", new_name: " + new_name);
                eError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + old_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return eError;
        }

        //Assumes Data Container Already has updated PCName
        private void RenamePCNameInMeshData(string oldPcName, string newPCName)
        {
            // Replaces the point cloud name in the first mesh that references oldPcName and
            // rewrites that mesh's details file in AutoSaveDirectory. The loop returns on the
            // first match, so any other mesh referencing the same cloud keeps the old name. The
            // comparison is case-sensitive.
            try
            {
                //if mesh data is empty no use in checking further
                if (MeshDataContainer == null || MeshDataContainer.Count < 0)
                {
                    LogError.logger.Warn("No Mesh Data available");
                }

                foreach (MeshData md in MeshDataContainer.GetAllData())
                {
                    if (md != null && string.IsNullOrEmpty(md.PointCloudName) == false && string.Compare(oldPcName, md.PointCloudName) == 0)
                    {
                        md.PointCloudName = newPCName;
                        LogError.logger.Info("Rename Successful. old_name: " + oldPcName + ", new_name: " + newPCName);
                        UpdateMeshDetailsFile(AutoSaveDirectory, md.DisplayName);
                        return;
                    }
                }
                LogError.logger.Info("Rename unsuccessful. No Mesh Containing PC by name: " + oldPcName + ", new_name: " + newPCName);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: oldPcName: " + oldPcName + ", " + newPCName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
        #region Get
        /// <summary>
        /// Gets all mesh data names ordered by their occurrence in the treeview
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllMeshDataNameOrdered()
        {
            // This empty list is returned only when the treeview lookup throws, so on an exception
            // callers get an empty list rather than an exception.
            List<string> mesh_names = new List<string>();
            try
            {
                return GetAllMeshDataNamesFromTreeview();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return mesh_names;
            }
        }
        #endregion
        #endregion
    }
}
