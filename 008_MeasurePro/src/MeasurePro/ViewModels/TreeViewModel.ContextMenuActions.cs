/*
 * Turns one context-menu click in the project tree into application work. TreeNodeRightClickHandle
 * logs the handle it receives, then handles FitViewThisNode for any node type. Otherwise it
 * switches on the node type and then checks the action in an if/else chain. Each branch packs the
 * node's names and the loosely typed ListOfOtherData into an object array and passes it to
 * MainWindowModel.ExecuteUICommand; a few branches call TreeModel directly. Each command unpacks
 * its array by position, so the order and element types built here must match the receiving
 * command. The result is MP_TASK_STARTED unless an exception is caught or a branch copies in
 * another call's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LadarInterfaceCSharpWrapper;
using System.ComponentModel;
using API.Globals;
using Globals = API.Globals;
using System.IO;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Windows.Controls;
using MeasurePro.Utilities;
using System.Diagnostics;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows.Media.Media3D;

namespace MeasurePro.ViewModels
{
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        /// <summary>
        /// Handles one tree context-menu click. NodeType picks the case and ClickEventIdentifier
        /// picks the branch inside it. InternalName, DisplayName and ListOfOtherData supply the
        /// payload. If no branch matches the pair, nothing happens and the method still returns
        /// MP_TASK_STARTED. Most branches only start a named command and discard its return value.
        /// The result therefore says whether this dispatch threw, not whether the requested work
        /// succeeded. Only branches that assign ret from a call pass a downstream result back to
        /// the caller.
        /// </summary>
        public static MPError.ErrorCode TreeNodeRightClickHandle(Globals.TreeNodeToTreemodelOperationHandle treeNodeToTreemodelOperationHandle)
        {
            // This log line has its own try. If formatting the handle into the message or writing
            // it fails, the failure is logged and dispatch still goes ahead.
            try
            {
                // The handle is interpolated into the message, so the logged text is whatever the
                // handle's ToString returns.
                LogError.logger.Info($"TreeNodeToTreemodelOperationHandle: {treeNodeToTreemodelOperationHandle}");
            }
            catch (Exception ex)
            {
                // Message and stack trace are written as two separate error lines. Every catch in
                // this method uses the same pattern, which keeps the log format uniform.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            // MP_TASK_STARTED is the default result. It stays for branches that only post a
            // command, for clicks no branch handles, and for branches that just log a warning
            // about missing data. Only a catch (setting MP_THREW_EXCEPTION) or an explicit
            // assignment from a call replaces it.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_STARTED;
            // The outer try covers the whole dispatch. Exceptions from branches without their own
            // try, such as a failed (bool) unboxing of a ListOfOtherData element, land in the
            // final catch and produce MP_THREW_EXCEPTION.
            try 
            {
                // FitViewThisNode is tested before the switch. It works the same for every node
                // type, including types with no case below, and returns before the switch is
                // reached.
                if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.FitViewThisNode)
                {
                    // The payload is the internal name first and the node type second. The node
                    // type travels as the enum value itself, boxed in the object array.
                    List<object> fitview_data = new List<object>()
                    {
                        treeNodeToTreemodelOperationHandle.InternalName,
                        treeNodeToTreemodelOperationHandle.NodeType
                    };
                    // This call passes true as its last argument, as the rename commands do, while
                    // most commands here pass false. Its return value is discarded, so the early
                    // return still reports MP_TASK_STARTED.
                    MainWindowModel.ExecuteUICommand("Fit View Of Segment", fitview_data.ToArray(), true);
                    return ret;
                }

                // Each case groups a parent node type with its leaf type, so a folder-level node
                // and a single item reach the same branch. Where the two need different payloads,
                // the branch checks NodeType again inside.
                switch (treeNodeToTreemodelOperationHandle.NodeType)
                {
                    // Point cloud actions. Multi-item actions take their target names from
                    // ListOfOtherData[0] as a list of strings. Single-item actions such as
                    // normals, colour, meshing and details use the clicked node's InternalName
                    // instead.
                    case Globals.NodeType.PointCloudsParentNode:
                    case Globals.NodeType.PointCloudsLeafNode:
                        // Each following test compares the same ClickEventIdentifier, so at most
                        // one branch of this chain runs per click. Their order does not matter
                        // because the values are distinct.
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            // The guard needs a non-null list with at least one element. It does
                            // not check the element's type, so what happens with a wrong type
                            // depends on how element 0 is read below.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The names are copied into a new list, so later changes to the
                                // caller's list do not reach the delete command. The List<string>
                                // constructor needs a non-null source, so element 0 must really be
                                // a List<string> for this copy to be built.
                                List<object> delete_pc_data = new List<object>()
                                {
                                    new List<string>(treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>)
                                };
                                // The delete payload holds only the copied name list. Hide, Show
                                // and Export put extra values next to the names.
                                MainWindowModel.ExecuteUICommand("Delete PointClouds", delete_pc_data.ToArray(), false);
                            }
                            else
                            {
                                // The click is dropped with a warning and ret stays
                                // MP_TASK_STARTED. The caller cannot tell from the result that
                                // nothing was sent; only the log shows it.
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            // Hide and Show share one command and differ only in the leading flag:
                            // false here, true in the Show branch. For point clouds the flag comes
                            // before the name list, while meshes and annotations put the list
                            // first.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Element 0 is read with `as`. A non-matching element becomes null
                                // in the payload instead of throwing, and the command then
                                // receives a null name list.
                                List<object> pc_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                // The command name is the same for hide and show, so a search for
                                // this string finds both branches that feed it.
                                MainWindowModel.ExecuteUICommand("Toggle Pointcloud Visibility", pc_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            // Show builds the same two-element payload with true in front. For
                            // example, two selected clouds named PC_1 and PC_2 send [true,
                            // ["PC_1", "PC_2"]].
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> pc_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Pointcloud Visibility", pc_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportData)
                        {
                            // Export from the context menu always uses fixed options: an empty
                            // target folder, no selected-distance filter, X_Y_Z format and TXT
                            // extension. Only the name list and the Point_Clouds kind belong to
                            // this node type. The same six-slot layout is reused for points,
                            // features and generated paths with a different kind.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The six positions must stay in this order because Export Data
                                // reads them by index. The inline notes name each slot.
                                List<object> export_pc_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    string.Empty,                      //Selected Target Folder Path
                                    false,                             //Export Only Selected Distance
                                    ImportExportFileKind.Point_Clouds, //Export Type
                                    ExportDataFormat.X_Y_Z,            //Data Format
                                    ExportFileExtension.TXT            //File Extension
                                };
                                MainWindowModel.ExecuteUICommand("Export Data", export_pc_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CalculateNormal)
                        {
                            // Normal calculation acts only on the clicked node, named by
                            // InternalName. Other selected nodes in ListOfOtherData are not
                            // included and no guard on that list is needed.
                            List<object> calculate_normal = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Calculate Normal", calculate_normal.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.HideNormalVector)
                        {
                            // Hiding normals sends the node name followed by false, and the show
                            // branch below sends true. The flag comes after the name here, the
                            // reverse of the cloud visibility payload.
                            List<object> show_hide_normals = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                false
                            };
                            MainWindowModel.ExecuteUICommand("Show or Hide Normals", show_hide_normals.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ShowNormalVector)
                        {
                            // Show mirrors the hide branch with true in the second slot. Both
                            // branches name only the single clicked cloud.
                            List<object> show_hide_normals = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                true
                            };
                            MainWindowModel.ExecuteUICommand("Show or Hide Normals", show_hide_normals.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ChangeColor)
                        {
                            // Only the internal name is sent. No colour value is passed from here,
                            // so the colour is settled inside the command.
                            List<object> change_color_pc_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Change Pointcloud Color", change_color_pc_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExtractPointFeaturesFromPC)
                        {
                            // Point feature extraction works on the single clicked cloud and
                            // carries no option values.
                            List<object> extract_points = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Extract Point Features From PC", extract_points.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DumpDataWithImage)
                        {
                            // This action skips ExecuteUICommand and calls TreeModel directly with
                            // the internal name. Its outcome is not copied into ret, so the method
                            // still returns MP_TASK_STARTED unless the call throws.
                            TreeModel.DataDumpWithImage(treeNodeToTreemodelOperationHandle.InternalName);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.VoxelDownsample)
                        {
                            // Only the cloud name travels. No voxel size is passed from this menu.
                            List<object> voxel_dw = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Voxel Downsample", voxel_dw.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreateTriangleMeshing)
                        {
                            // Mesh creation sends [InternalName, DisplayName], the same
                            // two-element shape used by outlier removal and the details menu in
                            // this case.
                            List<object> create_mesh = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Create Triangle Mesh", create_mesh.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.RemoveOutlier)
                        {
                            // Outlier removal gets both names of the clicked cloud but no filter
                            // parameters.
                            List<object> remove_outlier = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Remove Outlier Menu", remove_outlier.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SendToPolyWorks)
                        {
                            // The selected cloud names are sent with a fixed false in the second
                            // slot. The menu offers no way to change that value.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> send_to_pw = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    false
                                };
                                MainWindowModel.ExecuteUICommand("Send PointClouds To PolyWorks", send_to_pw.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MergePointcloud)
                        {
                            // Merging takes the whole selection from ListOfOtherData[0] as one
                            // list. How many names a merge needs is decided by the receiving
                            // command, not checked here.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> merge_pointcloud = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Merge Pointclouds", merge_pointcloud.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.OpenPointCloudsFilteringAndDetailsOption)
                        {
                            // The details and filtering menu opens for the clicked cloud alone,
                            // keyed by its internal name with the display name alongside.
                            List<object> pointcloud_details = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("PC Details and Filtering Menu", pointcloud_details.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsNominalFeature)
                        {
                            // Nominal and Measured share one command and differ only in the
                            // FeatureNominalType value. For point clouds the target is the single
                            // InternalName, while point and feature nodes pass the selected name
                            // list.
                            List<object> nominal_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                Globals.FeatureNominalType.Nominal
                            };
                            MainWindowModel.ExecuteUICommand("Set Pointcloud Nominal/Measured", nominal_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsMeasuredFeature)
                        {
                            // Same command as the nominal branch above, with Measured in the
                            // second slot.
                            List<object> nominal_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                Globals.FeatureNominalType.Measured
                            };
                            MainWindowModel.ExecuteUICommand("Set Pointcloud Nominal/Measured", nominal_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            // Rename branches have their own try. An exception is logged and
                            // mapped to MP_THREW_EXCEPTION here, which is the same result the
                            // outer catch would give.
                            try
                            {
                                // Rename reads ListOfOtherData[0] as a single string, not a list.
                                // The guard only checks that at least one element exists.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Element 0 carries the current internal name and DisplayName
                                    // carries the new name. A non-string element 0 becomes null
                                    // through `as`.
                                    List<object> rename_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //InternalName
                                        treeNodeToTreemodelOperationHandle.DisplayName                   //NewName
                                    };
                                    // Like the other rename commands, this passes true as the last
                                    // argument, unlike most commands in this method.
                                    MainWindowModel.ExecuteUICommand("Rename Pointcloud", rename_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SelectAll)
                        {
                            // The single internal name is wrapped in a one-element list, so the
                            // command receives the same list type a multi-selection would give.
                            List<object> select_all = new List<object>()
                            {
                                new List<string>() { treeNodeToTreemodelOperationHandle.InternalName }
                            };
                            MainWindowModel.ExecuteUICommand("Select All Points in Pointcloud", select_all.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CalculateMesh)
                        {
                            // The try keeps a throw while posting this command local: it is logged
                            // and ret becomes MP_THREW_EXCEPTION.
                            try
                            {
                                // Both flags are fixed to true from the menu, so this path always
                                // asks for a separate-thread calculation with a save update.
                                List<object> calculate_mesh = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.InternalName,
                                    true, //Calculate In Separate Thread
                                    true  //Update Pointcloud Save
                                };
                                MainWindowModel.ExecuteUICommand("Calculate Mesh", calculate_mesh.ToArray(), false);
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportDataToHSFCADFormat)
                        {
                            // The segment-key identifier tells the shared Export Segment command
                            // that the name refers to a point cloud. The CAD branch sends the same
                            // command with CAD_MODEL instead.
                            List<object> export_pc_hsf = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD
                            };
                            MainWindowModel.ExecuteUICommand("Export Segment", export_pc_hsf.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MirrorDataAlongPlane)
                        {
                            // Mirroring has its own try so that a failure becomes
                            // MP_THREW_EXCEPTION locally.
                            try
                            {
                                // With null or empty data this branch sends nothing and writes no
                                // warning, unlike most branches here.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // The mirrored name slot is an empty string and centring is
                                    // on. Mirror Features for points and features uses the same
                                    // three-slot layout.
                                    List<object> mirror_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                        "",   // Mirrored Name
                                        true  // Centre Data
                                    };
                                    MainWindowModel.ExecuteUICommand("Mirror Pointclouds", mirror_data.ToArray(), false);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreateADuplicateNode)
                        {
                            // Duplication expects ListOfOtherData[0] to be a list of exactly two
                            // strings. For point clouds only the first entry is used and the new
                            // name is left empty.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<string> list_data = treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>;
                                // With ["PC_1", "x"] the command gets ["PC_1", ""]. A three-entry
                                // list logs "Data count is not 2. Count: 3" and sends nothing.
                                if (list_data.Count == 2)
                                {
                                    List<object> duplicate_data = new List<object>()
                                    {
                                        list_data[0],
                                        ""  //Renamed Data
                                    };
                                    MainWindowModel.ExecuteUICommand("Duplicate A Pointcloud", duplicate_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn($"Data count is not 2. Count: {list_data.Count}");
                                }
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AssignNewDP)
                        {
                            // This action calls TreeModel directly rather than through a UI
                            // command. Its outcome is not copied into ret.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The clicked node's type and an empty third argument go with the
                                // names. Point and feature nodes make the same call, differing
                                // only in the node type passed.
                                TreeModel.AssignNewDPtoData(treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, treeNodeToTreemodelOperationHandle.NodeType, "");
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        // Any action not matched above on a point cloud node does nothing here and
                        // leaves ret at MP_TASK_STARTED.
                        break;



                    // Coordinate frame actions. Visibility uses the flag-then-list order, and
                    // rename, details and edit act on one frame by name.
                    case Globals.NodeType.CoordinateFrameParentNode:
                    case Globals.NodeType.CoordinateFrameLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Unlike the point cloud delete, the list is not copied. The
                                // command receives the caller's list object itself.
                                List<object> delete_frame_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Delete Coordinate Frames", delete_frame_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            // Frames have their own visibility command but the same [flag, names]
                            // layout as point clouds.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> frame_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Coordinate Frame Visibility", frame_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> frame_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Coordinate Frame Visibility", frame_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GroupActive)
                        {
                            // Making a frame active needs only its internal name. No
                            // ListOfOtherData guard applies because the list is not read.
                            List<object> set_active_frame = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Set Active Frame", set_active_frame.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddFrame)
                        {
                            // The matrix construction menu is opened with a null argument array
                            // rather than an empty one, so the command gets no data at all. The
                            // clicked node's names are not used.
                            MainWindowModel.ExecuteUICommand("Construct Matrix Menu", null, false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayFrameDetails)
                        {
                            // Details and edit below both send the single internal name to
                            // different menu commands.
                            List<object> frame_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Coordinate Frame Details Menu", frame_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            // Frame rename follows the common rename pattern: old name as a string
                            // from element 0, new name from DisplayName, and its own catch.
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // A non-string element 0 reaches the command as null, since
                                    // `as` does not throw.
                                    List<object> frame_rename_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, // OldName
                                        treeNodeToTreemodelOperationHandle.DisplayName                   // NewName
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Coordinate Frame", frame_rename_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditFrame)
                        {
                            // Same one-element payload as the details branch. Only the command
                            // name selects the edit menu.
                            List<object> frame_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Edit Coordinate Frame Menu", frame_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddToReport)
                        {
                            // The report branch has its own try because the dictionary lookup and
                            // the (bool) unboxing below can both throw.
                            try
                            {
                                // Report actions need exactly two elements: a dictionary from node
                                // type to names at index 0 and a bool at index 1. Any other count
                                // logs the warning and sends nothing.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count == 2)
                                {
                                    // `as` gives null when element 0 is not that dictionary type.
                                    // The dictionary indexer below then fails, and this try's
                                    // catch sets MP_THREW_EXCEPTION.
                                    Dictionary<Globals.NodeType, List<string>> name_data = treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as Dictionary<Globals.NodeType, List<string>>;
                                    // Only the CoordinateFrameLeafNode entry is read. If that key
                                    // is absent, the indexer throws KeyNotFoundException, which
                                    // the catch turns into MP_THREW_EXCEPTION. A key mapped to a
                                    // null list sends nothing and logs nothing.
                                    if (name_data[NodeType.CoordinateFrameLeafNode] != null)
                                    {
                                        // (bool) unboxes element 1 and throws InvalidCastException
                                        // when it is not a boxed bool, which also ends in this
                                        // try's catch.
                                        List<object> add_frame_report_data = new List<object>()
                                        {
                                            name_data[NodeType.CoordinateFrameLeafNode],
                                            (bool)treeNodeToTreemodelOperationHandle.ListOfOtherData[1]
                                        };
                                        MainWindowModel.ExecuteUICommand("Add Coordinate Frame to Report", add_frame_report_data.ToArray(), false);
                                    }
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        // Unmatched frame actions, such as ExportData, fall to this break with no
                        // effect.
                        break;



                    // Point feature actions, the largest group. Besides visibility, export and
                    // rename, it covers LD and LT instrument commands, path generation, datums,
                    // annotations and duplication.
                    case Globals.NodeType.PointsParentNode:
                    case Globals.NodeType.PointsLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Points are deleted by passing the selected name list as is,
                                // without copying it.
                                List<object> delete_point_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Delete Points", delete_point_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Points use the shared Toggle Feature Visibility command, the
                                // same one feature nodes use, with the flag before the list.
                                List<object> point_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Feature Visibility", point_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // With the same names, Show differs from Hide only by true in the
                                // leading slot.
                                List<object> point_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Feature Visibility", point_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportData)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same fixed export options as point clouds. Only the Points kind
                                // in the fourth slot changes what Export Data writes.
                                List<object> export_point_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    string.Empty,                //Selected Target Folder Path
                                    false,                       //Export Only Selected Distance
                                    ImportExportFileKind.Points, //Export Type
                                    ExportDataFormat.X_Y_Z,      //Data Format
                                    ExportFileExtension.TXT      //File Extension
                                };
                                MainWindowModel.ExecuteUICommand("Export Data", export_point_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsNominalFeature)
                        {
                            // Unlike the point cloud branch, points pass the selected name list,
                            // so one click can mark many points nominal at once.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> nominal_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    Globals.FeatureNominalType.Nominal
                                };
                                MainWindowModel.ExecuteUICommand("Set Point As Nominal/Measured", nominal_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsMeasuredFeature)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The measured variant differs from the nominal one only in the
                                // FeatureNominalType value.
                                List<object> nominal_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    Globals.FeatureNominalType.Measured
                                };
                                MainWindowModel.ExecuteUICommand("Set Point As Nominal/Measured", nominal_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.PointTo)
                        {
                            // Only the clicked point's internal name is sent. A multi-selection in
                            // ListOfOtherData is not read by this action.
                            List<object> ldpointto_data = new List<object>() { treeNodeToTreemodelOperationHandle.InternalName };
                            MainWindowModel.ExecuteUICommand("LD Point to", ldpointto_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreatePCFromPoints)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Root and group nodes send the same command with the same
                                // one-list payload, so a cloud can be built from a whole group.
                                List<object> pc_from_point_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Create Pointcloud From Points", pc_from_point_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayPointFeaturesDetails)
                        {
                            // Point details open with [InternalName, DisplayName], the same shape
                            // as the point cloud details menu.
                            List<object> point_details = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Point Details Menu", point_details.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddToReport)
                        {
                            // This branch has no inner try. Exceptions here go to the outer catch,
                            // which gives the same MP_THREW_EXCEPTION.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count == 2)
                            {
                                // `as` gives null when element 0 is not a dictionary of node type
                                // to name lists.
                                Dictionary<Globals.NodeType, List<string>> name_data = treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as Dictionary<Globals.NodeType, List<string>>;
                                // The dictionary key is ignored: Values.First() takes the first
                                // list the dictionary enumerates. Element 1 goes through as a
                                // plain object rather than being cast to bool. An empty dictionary
                                // makes First throw InvalidOperationException, which reaches the
                                // outer catch.
                                List<object> add_point_report_data = new List<object>()
                                {
                                    name_data.Values.First(),  //List of Points Data
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[1]
                                };
                                MainWindowModel.ExecuteUICommand("Add Point Features to Report", add_point_report_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.BatchSinglePointMeasurement)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The whole selection is measured in one batch request, with the
                                // names as the only argument.
                                List<object> batch_single_point_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>  //List of Points Data
                                };
                                MainWindowModel.ExecuteUICommand("Batch Single Point Measurement", batch_single_point_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Point rename uses the common [old internal name, new display
                                    // name] payload and passes true like the other renames.
                                    List<object> rename_point_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //Old Internal Name
                                        treeNodeToTreemodelOperationHandle.DisplayName                   //New Name
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Point", rename_point_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GroupNominalAndMeasured)
                        {
                            // Grouping and ungrouping have their own try, so element reads and
                            // command start failures are mapped to MP_THREW_EXCEPTION locally.
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Grouping pairs the clicked node's DisplayName with one other
                                    // name given as a string in element 0. Ungrouping takes a list
                                    // instead, so the element type differs even though both read
                                    // index 0.
                                    List<object> group_nominal_measured_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string
                                    };
                                    MainWindowModel.ExecuteUICommand("Group Nominal and Measured", group_nominal_measured_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.UnGroupNominalAndMeasured)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Ungrouping sends DisplayName with a name list. If element 0
                                    // is a plain string, `as` turns it into null.
                                    List<object> ungroup_nominal_measured_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                    };
                                    MainWindowModel.ExecuteUICommand("Ungroup Nominal and Measured", ungroup_nominal_measured_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.LRToolBallScan)
                        {
                            // A single-node scan reuses the scan-all command by wrapping
                            // DisplayName, not InternalName, in a one-element list. The four
                            // trailing values match the scan-all branch exactly, so both produce
                            // the same payload shape.
                            List<object> laser_tracker_data = new List<object>()
                            {
                                new List<string>() { treeNodeToTreemodelOperationHandle.DisplayName }, //List of Saved Name
                                -1, //faceId
                                -1, //tactileProbeConeId
                                true, //isAdvancedCollectionSet
                                true //incrementalInstruction
                            };
                            MainWindowModel.ExecuteUICommand("LD Tool Ball Scan All", laser_tracker_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.LRToolBallScanAll)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same five-slot payload as the single scan, except the names come
                                // from the selection list.
                                List<object> laser_tracker_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, //List of Saved Name
                                    -1, //faceId
                                    -1, //tactileProbeConeId
                                    true, //isAdvancedCollectionSet
                                    true //incrementalInstruction
                                };
                                MainWindowModel.ExecuteUICommand("LD Tool Ball Scan All", laser_tracker_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.LRSetAsLaserRadarPoint)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The selected names are flagged for the LD instrument. The LT
                                // branch below sends the same one-list payload to its own command.
                                List<object> laser_radar_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Set Point as LD Point", laser_radar_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.LTSetAsLaserTrackerPoint)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Mirror of the LD branch above, with only the command name
                                // changed.
                                List<object> laser_tracker_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Set Point as LT Point", laser_tracker_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExtractFeatureFromPoints)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Fitting from a group reads element 0 as one string, not a list.
                                // A list there becomes null through `as`. Root and group nodes use
                                // the same payload.
                                List<object> extract_features_points_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string
                                };
                                MainWindowModel.ExecuteUICommand("Fit Feature From Group", extract_features_points_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsDatum)
                        {
                            // Set Datum and Edit Datum both open Set Datum Menu with just the
                            // internal name. The two clicks therefore send identical payloads.
                            List<object> set_datum_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Set Datum Menu", set_datum_data.ToArray(), false);
                        }
                        else if(treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.RemoveDatum)
                        {
                            // Removing a datum needs only the node's internal name, and no
                            // selection list is read.
                            List<object> remove_datum_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Remove Datum", remove_datum_data.ToArray(), false);
                        }
                        else if(treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditDatum)
                        {
                            // Identical to the Set Datum payload and command.
                            List<object> edit_datum_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Set Datum Menu", edit_datum_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GeneratePathFromFeature)
                        {
                            // The instrument name is read from
                            // TreeModel.GetActiveInstrument(LADAR) when the click is handled, so
                            // the request names whichever LADAR instrument is active at that
                            // moment. The trailing false fills the slot that the contour-plane
                            // branches set to true.
                            List<object> ld_generate_path_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                false
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path Menu", ld_generate_path_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GeneratePathAndScanFromFeature)
                        {
                            // The path-and-scan payload has five slots: nominal names as a list
                            // (here only the clicked node), null measured names, the active
                            // LADAR's display name, and two flags. The null second slot means no
                            // measured names go with this request.
                            List<object> ld_generate_path_scan_data = new List<object>()
                            {
                                new List<string>() { treeNodeToTreemodelOperationHandle.InternalName }, //List of Nominal Names
                                null, //List of MeasuredNames
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                true, //Is Feature Normal Set
                                false  //Is Contour Plane Path
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path and Scan Menu", ld_generate_path_scan_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GeneratePathAndScanFromSelectedFeatures)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same five-slot payload as the single-feature branch. The nominal
                                // list comes from the selection instead of being built from
                                // InternalName.
                                List<object> ld_generate_path_scan_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, //List of Nominal Names
                                    null, //List of MeasuredNames
                                    TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                    true, //Is Feature Normal Set
                                    false  //Is Contour Plane Path
                                };
                                MainWindowModel.ExecuteUICommand("LD Generate Path and Scan Menu", ld_generate_path_scan_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GenerateContourPlanePath)
                        {
                            // Same three-slot path payload as the plain path branch, with true in
                            // the contour-plane slot.
                            List<object> ld_generate_path_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                true //Is Contour Plane Path
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path Menu", ld_generate_path_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GenerateContourPlanePathAndScan)
                        {
                            List<object> ld_generate_contour_plane_path_scan_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                true //Is Contour Plane Path
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path Menu", ld_generate_contour_plane_path_scan_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.LinkNominalMeasuredMultiSelect)
                        {
                            try
                            {
                                // Linking one nominal to several measured items sends DisplayName
                                // with a name list. It has the same shape as ungrouping but goes
                                // to a different command.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    List<object> group_multi_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                    };
                                    MainWindowModel.ExecuteUICommand("Group Nominal and Multiple Measured", group_multi_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ldScalebarCalibrationTest)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // A nominal length of 0 makes the laser radar take the one set in
                                // its scalebar calibration settings.
                                List<object> ld_scalar_cal_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    0.0,  //Nominal Length
                                    false //Ignore Warmup
                                };
                                MainWindowModel.ExecuteUICommand("LD Scalebar Calibration", ld_scalar_cal_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal)
                        {
                            // For points only the internal name is sent to Auto Point Extraction.
                            // Features instead send a one-element list to Extract Measured.
                            List<object> extract_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Auto Point Extraction", extract_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.FeatureProperties)
                        {
                            // Points open Point Property Menu with both names. Feature nodes open
                            // a different properties menu with the same payload shape.
                            List<object> set_feature_property_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Point Property Menu", set_feature_property_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditAnnotationProperties)
                        {
                            // The annotation editor gets only the internal name. Showing and
                            // hiding annotations use selection lists instead.
                            List<object> annotate_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Feature Annotations Menu", annotate_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ShowAnnotation)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Annotation visibility puts the name list first and the flag
                                // second, the reverse of the feature visibility payload.
                                List<object> toggle_annotate_visibility_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Annotation Visibility", toggle_annotate_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.HideAnnotation)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The same command as the show branch, with false in the second
                                // slot.
                                List<object> toggle_annotate_visibility_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    false
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Annotation Visibility", toggle_annotate_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayFeatureGeometryControls)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The whole selection list is passed as the one argument. Features
                                // and relationships each use their own display command with the
                                // same shape.
                                List<object> display_features_geom_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Display Features In Geometry Controls", display_features_geom_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.PointsLTCollectSMRsForLDLTTransformation)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // This is the one points branch whose outcome reaches the caller.
                                // ret takes the batch SMR collection's result, called with false
                                // as its second argument.
                                ret = TreeModel.CollectSMRsBatchMeasurementForLDLTCombo(treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreateADuplicateNode)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Point duplication expects the same two-entry list as the other
                                // duplicate branches.
                                List<string> list_data = treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>;
                                if (list_data.Count == 2)
                                {
                                    // Only the first of the two entries is used. The second must
                                    // be present to pass the count check but is not passed on.
                                    TreeModel.CreateDuplicatePointFeature(list_data[0]);
                                }
                                else
                                {
                                    LogError.logger.Warn($"Data count is not 2. Count: {list_data.Count}");
                                }
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AssignNewDP)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The point node type goes to AssignNewDPtoData here. Point cloud
                                // and feature nodes pass their own types to the same call.
                                TreeModel.AssignNewDPtoData(treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, treeNodeToTreemodelOperationHandle.NodeType, "");
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MirrorDataAlongPlane)
                        {
                            try
                            {
                                // As with point clouds, missing data sends nothing and writes no
                                // warning.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    List<object> mirror_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                        "",   // Mirrored Name
                                        true  // Centre Data
                                    };
                                    // Points and features share Mirror Features with the same
                                    // three-slot payload used for point clouds.
                                    MainWindowModel.ExecuteUICommand("Mirror Features", mirror_data.ToArray(), false);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        // Any points action not matched above does nothing and keeps
                        // MP_TASK_STARTED.
                        break;



                    // Feature actions largely mirror the points case, adding colour maps, in-space
                    // orientation, tolerances, HSF export and offline paths.
                    case Globals.NodeType.FeaturesParentNode:
                    case Globals.NodeType.FeaturesLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The selected feature names are passed without copying.
                                List<object> delete_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Delete Features", delete_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same command and [flag, names] layout as points.
                                List<object> feature_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Feature Visibility", feature_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> feature_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Feature Visibility", feature_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.HideShowHighlights)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData == null || treeNodeToTreemodelOperationHandle.ListOfOtherData.Count <= 0)
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportData)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same six-slot export payload, with the Features kind in the
                                // fourth position.
                                List<object> export_feature_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    string.Empty,                 //Selected Target Folder Path
                                    false,                        //Export Only Selected Distance
                                    ImportExportFileKind.Features,//Export Type
                                    ExportDataFormat.X_Y_Z,       //Data Format
                                    ExportFileExtension.TXT       //File Extension
                                };
                                MainWindowModel.ExecuteUICommand("Export Data", export_feature_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsNominalFeature)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Features use their own nominal/measured command but the same
                                // [names, type] shape as points.
                                List<object> nominal_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    Globals.FeatureNominalType.Nominal
                                };
                                MainWindowModel.ExecuteUICommand("Set Feature As Nominal/Measured", nominal_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsMeasuredFeature)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The measured variant differs only by the FeatureNominalType
                                // value.
                                List<object> measured_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    Globals.FeatureNominalType.Measured
                                };
                                MainWindowModel.ExecuteUICommand("Set Feature As Nominal/Measured", measured_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GeneratePathFromFeature)
                        {
                            // Same three-slot path payload as the points branch, with the active
                            // LADAR looked up at click time.
                            List<object> ld_generate_path_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                false
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path Menu", ld_generate_path_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GeneratePathAndScanFromFeature)
                        {
                            // Single-feature path-and-scan with both flags left as in the points
                            // case.
                            List<object> ld_generate_path_scan_data = new List<object>()
                            {
                                new List<string>() { treeNodeToTreemodelOperationHandle.InternalName }, //List of Nominal Names
                                null, //List of MeasuredNames
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                true, //Is Feature Normal Set
                                false  //Is Contour Plane Path
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path and Scan Menu", ld_generate_path_scan_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GenerateContourPlanePath)
                        {
                            // Contour-plane path request for the clicked feature, with true in the
                            // third slot.
                            List<object> ld_generate_path_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                true //Is Contour Plane Path
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path Menu", ld_generate_path_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GenerateContourPlanePathAndScan)
                        {
                            // Both trailing flags are true, so this path-and-scan payload is
                            // marked as a contour plane path.
                            List<object> ld_generate_path_scan_data = new List<object>()
                            {
                                new List<string>() { treeNodeToTreemodelOperationHandle.InternalName }, //List of Nominal Names
                                null, //List of MeasuredNames
                                TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                true, //Is Feature Normal Set
                                true  //Is Contour Plane Path
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path and Scan Menu", ld_generate_path_scan_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GeneratePathAndScanFromSelectedFeatures)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The nominal list comes from the selection, and every other slot
                                // matches the single-feature branch.
                                List<object> ld_generate_path_scan_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, //List of Nominal Names
                                    null, //List of MeasuredNames
                                    TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                    true, //Is Feature Normal Set
                                    false  //Is Contour Plane Path
                                };
                                MainWindowModel.ExecuteUICommand("LD Generate Path and Scan Menu", ld_generate_path_scan_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GeneratePathFromSelectedFeatures)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // This goes to "LD Generate Path", not the menu command, with the
                                // active laser radar's own path settings.
                                LADARPathGenerationSettings path_settings = MainWindowModel.GetActiveLADAR().LADARViewModel.LADARSettings.LADARPathGenerationSettings;
                                // ScanResolution and AreaAoundTheFeature are cast to double, so
                                // the command receives doubles whatever their declared types are.
                                // The settings come from MainWindowModel.GetActiveLADAR, while the
                                // instrument name comes from TreeModel.GetActiveInstrument; these
                                // are two separate lookups.
                                List<object> ld_generate_path_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, //List of Nominal Names
                                    TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR).DisplayName,
                                    (double)path_settings.ScanResolution,
                                    (double)path_settings.AreaAoundTheFeature,
                                    path_settings.IsVerticalScanning,
                                    false //Is Contour Plane Path
                                };
                                // This payload has six slots in a fixed order. The command reads
                                // them by position, so none may be reordered.
                                MainWindowModel.ExecuteUICommand("LD Generate Path", ld_generate_path_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayFeatureDetails)
                        {
                            // Feature details use the same [InternalName, DisplayName] shape as
                            // the other details menus.
                            List<object> feature_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Feature Details Menu", feature_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal)
                        {
                            // The clicked feature is wrapped in a one-element list for Extract
                            // Measured, so the command always receives a list.
                            List<object> extract_features_data = new List<object>()
                            {
                                new List<string>() { treeNodeToTreemodelOperationHandle.InternalName }
                            };
                            MainWindowModel.ExecuteUICommand("Extract Measured", extract_features_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddToReport)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count == 2)
                            {
                                // As in the points branch, the key of the dictionary is not
                                // checked and only its first value list is used.
                                Dictionary<Globals.NodeType, List<string>> name_data = treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as Dictionary<Globals.NodeType, List<string>>;
                                List<object> add_feature_report_data = new List<object>()
                                {
                                    name_data.Values.First(),  //List of Features Data
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[1]
                                };
                                MainWindowModel.ExecuteUICommand("Add Features to Report", add_feature_report_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Feature rename adds a third slot, fixed to false, that the
                                    // other rename commands do not have.
                                    List<object> feature_rename_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, // Old Internal Name
                                        treeNodeToTreemodelOperationHandle.DisplayName,                  // New Name
                                        false                                                           // Boolean Set Special Point To True
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Feature", feature_rename_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GroupNominalAndMeasured)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Same [DisplayName, single string] grouping payload as the
                                    // points case.
                                    List<object> group_nominal_measured_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string
                                    };
                                    MainWindowModel.ExecuteUICommand("Group Nominal and Measured", group_nominal_measured_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.UnGroupNominalAndMeasured)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Ungrouping features takes a name list in element 0, exactly
                                    // as for points.
                                    List<object> ungroup_nominal_measured_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                    };
                                    MainWindowModel.ExecuteUICommand("Ungroup Nominal and Measured", ungroup_nominal_measured_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreateColorMap)
                        {
                            // Only the feature's internal name is sent. The CAD colormap branch
                            // adds a null node slot and a ColorMapType.
                            List<object> create_fit_colormap_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Create Feature Colormap", create_fit_colormap_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetInSpaceOrientation)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Element 0 is unboxed to FeatureInSpaceOrientation with a
                                    // direct cast. Any incompatible type throws
                                    // InvalidCastException, and this try's catch sets
                                    // MP_THREW_EXCEPTION.
                                    List<object> set_space_orientation_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.InternalName,
                                        (FeatureInSpaceOrientation)treeNodeToTreemodelOperationHandle.ListOfOtherData[0]
                                    };
                                    MainWindowModel.ExecuteUICommand("Set Feature Internal/External", set_space_orientation_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetDiameterTolerance)
                        {
                            // Only the internal name is sent. The tolerance value is not supplied
                            // from here.
                            List<object> set_cyl_diameter_tol_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Set Diameter Tolerance Menu", set_cyl_diameter_tol_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsDatum)
                        {
                            // Features open the same Set Datum Menu as points, with the same
                            // one-name payload.
                            List<object> set_datum_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Set Datum Menu", set_datum_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.RemoveDatum)
                        {
                            List<object> remove_datum_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Remove Datum", remove_datum_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditDatum)
                        {
                            // Edit datum sends exactly the set-datum payload.
                            List<object> edit_datum_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Set Datum Menu", edit_datum_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.FeatureProperties)
                        {
                            // Feature Properties Menu gets [InternalName, DisplayName]. Points
                            // send the same shape to Point Property Menu.
                            List<object> feature_properties_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Feature Properties Menu", feature_properties_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportDataToHSFCADFormat)
                        {
                            // ListOfOtherData only has to be non-empty here. The payload is a
                            // one-element list built from InternalName, not the selection. With no
                            // data nothing is sent and nothing is logged.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> export_feature_hsf = new List<object>()
                                {
                                    new List<string>() { treeNodeToTreemodelOperationHandle.InternalName }
                                };
                                MainWindowModel.ExecuteUICommand("Export Feature As CADHSF File", export_feature_hsf.ToArray(), false);
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GenerateOfflinePath)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The selected feature names go to offline path generation as one
                                // list. Missing data sends nothing and writes no warning.
                                List<object> generate_offline_path_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("LD Generate Offline Path", generate_offline_path_data.ToArray(), false);
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SubSamplePlane)
                        {
                            // Plane subsampling acts on the clicked feature alone.
                            List<object> subsample_plane_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Subsample Plane", subsample_plane_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.LinkNominalMeasuredMultiSelect)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Same [DisplayName, names list] payload and command as the
                                    // points branch.
                                    List<object> link_nomi_multimeasured_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                    };
                                    MainWindowModel.ExecuteUICommand("Group Nominal and Multiple Measured", link_nomi_multimeasured_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditAnnotationProperties)
                        {
                            // The annotation editor is opened for the clicked feature only.
                            List<object> annotate_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Feature Annotations Menu", annotate_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ShowAnnotation)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Names first, flag second, as in the points annotation branches.
                                List<object> toggle_annotate_visibility_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Annotation Visibility", toggle_annotate_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.HideAnnotation)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> toggle_annotate_visibility_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    false
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Annotation Visibility", toggle_annotate_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayFeatureGeometryControls)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The selection list is passed as the single argument.
                                List<object> display_features_geom_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Display Features In Geometry Controls", display_features_geom_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreateADuplicateNode)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The same two-entry check as the other duplicate branches
                                // applies.
                                List<string> list_data = treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>;
                                if (list_data.Count == 2)
                                {
                                    // Feature duplication is the only duplicate branch that uses
                                    // both entries, passing them to TreeModel in their original
                                    // order.
                                    TreeModel.CreateDuplicateFeature(list_data[0], list_data[1]);
                                }
                                else
                                {
                                    LogError.logger.Warn($"Data count is not 2. Count: {list_data.Count}");
                                }
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AssignNewDP)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The feature node type distinguishes this AssignNewDPtoData call
                                // from the point and cloud ones.
                                TreeModel.AssignNewDPtoData(treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>, treeNodeToTreemodelOperationHandle.NodeType, "");
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MirrorDataAlongPlane)
                        {
                            try
                            {
                                // Missing data again sends nothing and logs nothing.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    List<object> mirror_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                        "",   // Mirrored Name
                                        true  // Centre Data
                                    };
                                    MainWindowModel.ExecuteUICommand("Mirror Features", mirror_data.ToArray(), false);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        // Unmatched feature actions end here with no effect.
                        break;



                    // CAD model actions. Visibility uses [flag, names], and extraction needs an
                    // ExtractFeaturesEnum value in element 0.
                    case Globals.NodeType.CADParentNode:
                    case Globals.NodeType.CADLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The trailing true fills the second slot of Delete CAD. Paths,
                                // meshes, instruments and colormaps send true in the same slot of
                                // their delete commands.
                                List<object> delete_cad_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                MainWindowModel.ExecuteUICommand("Delete CAD", delete_cad_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // CAD visibility follows the flag-then-list order.
                                List<object> cad_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle CAD Visibility", cad_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> cad_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle CAD Visibility", cad_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExtractFeature)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Extraction needs element 0 to be a boxed ExtractFeaturesEnum.
                                // Any other value passes the emptiness check but fails the `is`
                                // test, so nothing is sent and no warning is written.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData[0] is ExtractFeaturesEnum)
                                {
                                    List<object> cad_visibility_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.InternalName,
                                        (ExtractFeaturesEnum)treeNodeToTreemodelOperationHandle.ListOfOtherData[0]
                                    };
                                    MainWindowModel.ExecuteUICommand("Extract Features From CAD", cad_visibility_data.ToArray(), false);
                                }
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // CAD rename sends the old name from element 0 and the new
                                    // display name.
                                    List<object> rename_cad_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string,
                                        treeNodeToTreemodelOperationHandle.DisplayName
                                    };
                                    // Renaming CAD passes true as the last argument, like the
                                    // other renames.
                                    MainWindowModel.ExecuteUICommand("Rename CAD", rename_cad_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Extract All Measured applies the same `is ExtractFeaturesEnum`
                                // test as feature extraction. A failed test sends nothing
                                // silently.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData[0] is ExtractFeaturesEnum)
                                {
                                    List<object> extract_measured_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.InternalName,
                                        (ExtractFeaturesEnum)treeNodeToTreemodelOperationHandle.ListOfOtherData[0]
                                    };
                                    // The payload is the clicked model's name plus the unboxed
                                    // enum, the same shape as Extract Features From CAD.
                                    MainWindowModel.ExecuteUICommand("Extract All Measured", extract_measured_data.ToArray(), false);
                                }
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreateColorMap)
                        {
                            // No existing colormap node is named (null second slot), and the type
                            // is fixed to Normal.
                            List<object> create_cad_colormap_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                null, //No Color map Node Given
                                Globals.ColorMapType.Normal
                            };
                            MainWindowModel.ExecuteUICommand("Create CAD Colormap", create_cad_colormap_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CADGenerateContourPath)
                        {
                            // Path generation from CAD takes only the model's internal name.
                            List<object> cad_gen_contour_path_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("LD Generate Path from CAD", cad_gen_contour_path_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportDataToHSFCADFormat)
                        {
                            // The same Export Segment command as point clouds, distinguished by
                            // the CAD_MODEL key identifier.
                            List<object> export_cad_hsf = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                Globals.HoopsSegmentKeyIdentifier.CAD_MODEL
                            };
                            MainWindowModel.ExecuteUICommand("Export Segment", export_cad_hsf.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CADMergeToSingleCAD)
                        {
                            // The selected model names go to the merge command as one list.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> merge_cad_single_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Merge CAD Models", merge_cad_single_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.LinkCADToInstrument)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> linkcadtoinstrument = new List<object>();
                                linkcadtoinstrument.Add(treeNodeToTreemodelOperationHandle.InternalName);
                                // ret takes LinkCADToAnInstrument's result for the clicked model,
                                // called with an empty second argument. ListOfOtherData only gates
                                // the call and none of its elements are read.
                                ret = TreeModel.LinkCADToAnInstrument(treeNodeToTreemodelOperationHandle.InternalName, "");
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        // Unmatched CAD actions do nothing here.
                        break;



                    // Generated path actions: delete, visibility, export, rename, details and
                    // LADAR scanning.
                    case Globals.NodeType.GeneratedPathsParentNode:
                    case Globals.NodeType.GeneratedPathsLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Path deletion sends the names and a fixed true.
                                List<object> delete_path_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                MainWindowModel.ExecuteUICommand("Delete Paths", delete_path_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Path visibility uses the flag-then-list layout.
                                List<object> path_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Path Visibility", path_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> path_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Path Visibility", path_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportData)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same fixed export options, with Generated_Path as the kind.
                                List<object> export_path_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    string.Empty,                     //Selected Target Folder Path
                                    false,                            //Export Only Selected Distance
                                    ImportExportFileKind.Generated_Path,//Export Type
                                    ExportDataFormat.X_Y_Z,           //Data Format
                                    ExportFileExtension.TXT           //File Extension
                                };
                                MainWindowModel.ExecuteUICommand("Export Data", export_path_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ScanLadarPath)
                        {
                            // Scanning one path calls TreeModel.StartScan directly with the
                            // internal name and an empty second argument. Its outcome is not
                            // copied into ret.
                            TreeModel.StartScan(treeNodeToTreemodelOperationHandle.InternalName, "");
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ScanAllLadarPath)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Scan-all takes the selected path names as one list and goes
                                // through the UI command instead of TreeModel.
                                List<object> scan_all_rs_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("LD Start All Scan", scan_all_rs_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Path rename uses the common [old name, new name] payload.
                                    List<object> rename_path_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, // Old Internal Name
                                        treeNodeToTreemodelOperationHandle.DisplayName                   // New Name
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Path", rename_path_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.PathDetail)
                        {
                            // Path details use both names of the clicked node.
                            List<object> path_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Path Details Menu", path_details_data.ToArray(), false);
                        }
                        // Unmatched path actions do nothing here.
                        break;



                    // Mesh actions. Visibility here puts the name list before the flag.
                    case Globals.NodeType.MeshParentNode:
                    case Globals.NodeType.MeshLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The second slot is fixed to true, as the inline note describes.
                                List<object> delete_mesh_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true //Update Project Directory
                                };
                                MainWindowModel.ExecuteUICommand("Delete Mesh", delete_mesh_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Mesh visibility puts the name list first and the flag second,
                                // unlike point cloud and CAD visibility.
                                List<object> mesh_visibility_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    false
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Mesh Visibility", mesh_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> mesh_visibility_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Mesh Visibility", mesh_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Mesh rename follows the common pattern and passes true.
                                    List<object> rename_mesh_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //Old Internal Name
                                        treeNodeToTreemodelOperationHandle.DisplayName                   //New Name
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Mesh", rename_mesh_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ChangeColor)
                        {
                            // Only the mesh name is sent. The colour is not passed from here.
                            List<object> change_color_mesh_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Change Mesh Color Menu", change_color_mesh_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MeshSamplePoints)
                        {
                            List<object> mesh_sample_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                -1 //Percentage from the mesh settings
                            };
                            MainWindowModel.ExecuteUICommand("Sample Mesh Points", mesh_sample_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MeshDataDetails)
                        {
                            // Mesh details receive both names.
                            List<object> mesh_data_details = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Mesh Details Menu", mesh_data_details.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportMeshData)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Elements 0 and 1 arrive as plain objects. The ToEnumFromObject
                                // extension turns them into ExportCADType and STLExportFormat
                                // before they are sent. The folder path is left empty.
                                List<object> export_mesh_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.InternalName,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0].ToEnumFromObject<Globals.ExportCADType>(),
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[1].ToEnumFromObject<Globals.STLExportFormat>(),
                                    string.Empty  //FolderPath
                                };
                                // The payload is name, CAD type, STL format and folder, in that
                                // order.
                                MainWindowModel.ExecuteUICommand("Export Mesh", export_mesh_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        break;



                    // Instrument actions. Deleting reads the command's result, and activation is
                    // limited to leaf instruments.
                    case Globals.NodeType.InstrumentParentNode:
                    case Globals.NodeType.InstrumentLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The names are sent with a fixed true in the second slot.
                                List<object> delete_instrument_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                // This call passes true as its last argument and reads Result into
                                // ret, so the caller receives the command's own error code rather
                                // than MP_TASK_STARTED.
                                ret = MainWindowModel.ExecuteUICommand("Delete Instrument", delete_instrument_data.ToArray(), true).Result;
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Instruments use the same [flag, names] visibility layout as
                                // frames and CAD.
                                List<object> instrument_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Instrument Visibility", instrument_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> instrument_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Instrument Visibility", instrument_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayInstrumentDetails)
                        {
                            // Instrument details get only the internal name.
                            List<object> instrument_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Instrument Details Menu", instrument_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ShowInstrumentRangeInfo)
                        {
                            // Range display sends the flag first and a single internal name
                            // second, not a list. The hide branch sends false in the same slot.
                            List<object> toggle_show_range_data = new List<object>()
                            {
                                true,
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Toggle Instrument Range", toggle_show_range_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.HideInstrumentRangeInfo)
                        {
                            List<object> toggle_show_range_data = new List<object>()
                            {
                                false,
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Toggle Instrument Range", toggle_show_range_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MoveInstrument)
                        {
                            // Moving an instrument needs only its internal name.
                            List<object> move_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Move Instrument", move_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Instrument rename uses the common rename payload.
                                    List<object> nominal_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //Old Internal Name
                                        treeNodeToTreemodelOperationHandle.DisplayName                   //New Name
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Instrument", nominal_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GroupActive)
                        {
                            // Only a leaf instrument can be made active. On the parent node this
                            // click does nothing and logs nothing.
                            if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.InstrumentLeafNode)
                            {
                                List<object> group_active_data = new List<object>() { treeNodeToTreemodelOperationHandle.InternalName };
                                MainWindowModel.ExecuteUICommand("Set Instrument Active", group_active_data.ToArray(), false);
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ConnectAllInstruments)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Connect-all sends the selected instrument names as one list.
                                List<object> connect_all_instrument_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Connect All Instruments", connect_all_instrument_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        break;



                    // Supporting instruments follow the instrument pattern with their own command
                    // names.
                    case Globals.NodeType.SupportingInstrumentParentNode:
                    case Globals.NodeType.SupportingInstrumentLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same [names, true] delete payload as instruments.
                                List<object> delete_support_instrument_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                // As with instruments, Result is read into ret, so this branch
                                // returns the command's own code.
                                ret = MainWindowModel.ExecuteUICommand("Delete Supporting Instrument", delete_support_instrument_data.ToArray(), true).Result;
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Visibility for supporting instruments uses [flag, names].
                                List<object> instrument_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Supporting Instrument Visibility", instrument_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> instrument_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Supporting Instrument Visibility", instrument_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayInstrumentDetails)
                        {
                            // Supporting instrument details get the internal name only.
                            List<object> instrument_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Supporting Instrument Details Menu", instrument_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ConnectAllInstruments)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The selected supporting instrument names go to connect-all as
                                // one list.
                                List<object> connect_all_supporting_instrument_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Connect All Supporting Instruments", connect_all_supporting_instrument_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        // Unmatched supporting instrument actions do nothing here.
                        break;



                    // Report actions: delete, details, opening, saving, merging, activation,
                    // rename and template editing.
                    case Globals.NodeType.ReportParentNode:
                    case Globals.NodeType.ReportLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Report deletion takes the selected names as one list.
                                List<object> delete_report_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Delete Report", delete_report_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditReportDetails)
                        {
                            // Report details open for the clicked report alone.
                            List<object> report_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Report Details Menu", report_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.OpenReport)
                        {
                            // The report dialog opens for the clicked report's internal name.
                            List<object> report_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Open Report Dialog", report_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SaveReportAsPDF)
                        {
                            TreeModel.SaveReportAsPDF(treeNodeToTreemodelOperationHandle.InternalName);
                            List<object> report_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                ""  //PDF File Path
                            };
                            MainWindowModel.ExecuteUICommand("Save Report to PDF", report_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SaveReportAsExcel)
                        {
                            // The Excel branch puts null in the path slot.
                            List<object> report_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                null  //Excel File Path: null asks for it in a dialog
                            };
                            MainWindowModel.ExecuteUICommand("Save Report to Excel", report_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MergeReports)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Merging sends the selected report names, then the clicked
                                // report's InternalName, then the delete flag. The
                                // merge-and-delete branch differs only by true in that last slot.
                                List<object> report_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    treeNodeToTreemodelOperationHandle.InternalName,
                                    false // Delete reports after merge
                                };
                                MainWindowModel.ExecuteUICommand("Merge Reports", report_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.MergeReportsAndDelete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Identical to the merge branch except for true in the delete
                                // slot.
                                List<object> report_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    treeNodeToTreemodelOperationHandle.InternalName,
                                    true // Delete reports after merge
                                };
                                MainWindowModel.ExecuteUICommand("Merge Reports", report_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GroupActive)
                        {
                            // Setting the active report needs only the internal name.
                            List<object> set_active_report = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Set Report Active", set_active_report.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Report rename sends DisplayName first and ListOfOtherData[0]
                                    // second, the reverse of every other rename here. The order
                                    // must match what Rename Report expects.
                                    List<object> nominal_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Report", nominal_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditReportControlTemplate)
                        {
                            // These three report actions send an empty argument array, while the
                            // Add Frame branch for coordinate frames passes null.
                            List<object> edit_report_control = new List<object>();
                            MainWindowModel.ExecuteUICommand("Edit Report Controls", edit_report_control.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditDefaultReportDetails)
                        {
                            List<object> edit_default_report = new List<object>();
                            MainWindowModel.ExecuteUICommand("Edit Default Report Details", edit_default_report.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ReportStatAnalysis)
                        {
                            List<object> report_stat_data = new List<object>();
                            MainWindowModel.ExecuteUICommand("Report Stat Analysis Menu", report_stat_data.ToArray(), false);
                        }
                        // Unmatched report actions do nothing here.
                        break;



                    // Relationship actions, including their own annotation and geometry-control
                    // commands.
                    case Globals.NodeType.RelationshipsParentNode:
                    case Globals.NodeType.RelationshipsLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Relationship deletion passes false in the second slot, while
                                // most other families pass true there.
                                List<object> delete_relationship_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    false
                                };
                                MainWindowModel.ExecuteUICommand("Delete Relationship", delete_relationship_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Relationship visibility uses [flag, names].
                                List<object> relationship_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Relationship Visibility", relationship_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> relationship_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Relationship Visibility", relationship_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayDimensionDetails)
                        {
                            // The details menu is keyed by DisplayName here, which the inline note
                            // ties to the relationship ID. The annotation-properties branch opens
                            // the same menu with InternalName instead.
                            List<object> relationship_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.DisplayName //For relationship ID
                            };
                            MainWindowModel.ExecuteUICommand("Relationship Details Menu", relationship_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportData)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Relationship export has only two slots, names and an empty
                                // folder path, with none of the format options used by Export
                                // Data.
                                List<object> export_relationship_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    string.Empty,                    //Selected Target Folder Path
                                };
                                MainWindowModel.ExecuteUICommand("Export Relationships", export_relationship_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddToReport)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count == 2)
                            {
                                // As in the points and features branches, only the first value
                                // list of the dictionary is used, whatever its key.
                                Dictionary<Globals.NodeType, List<string>> name_data = treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as Dictionary<Globals.NodeType, List<string>>;
                                List<object> add_relationship_report_data = new List<object>()
                                {
                                    name_data.Values.First(),  //List of Relationship Data
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[1]
                                };
                                MainWindowModel.ExecuteUICommand("Add Relationships to Report", add_relationship_report_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Relationship rename uses the common rename payload.
                                    List<object> relationship_rename_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //Old Internal Name
                                        treeNodeToTreemodelOperationHandle.DisplayName                   //New Name
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Relationship", relationship_rename_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.EditAnnotationProperties)
                        {
                            // The annotation properties action reuses Relationship Details Menu
                            // with the internal name as its only element.
                            List<object> edit_relationship = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                            };
                            MainWindowModel.ExecuteUICommand("Relationship Details Menu", edit_relationship.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ShowAnnotation)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Relationship annotations use names first and flag second.
                                List<object> show_relationship = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Relationship Annotations", show_relationship.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.HideAnnotation)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> hide_relationship = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    false
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Relationship Annotations", hide_relationship.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayFeatureGeometryControls)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The selected relationships go to their own geometry-controls
                                // command as one list.
                                List<object> display_relationship_geom_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Display Relationships In Geometry Controls", display_relationship_geom_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        break;


                    // Root and group nodes offer actions over a whole selection or subtree. These
                    // branches reuse the points commands for creating clouds, fitting and setting
                    // nominal or measured.
                    case Globals.NodeType.Root:
                    case Globals.NodeType.Group:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddToReport)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count == 2)
                            {
                                // The dictionary of node type to names goes straight to TreeModel
                                // with the isFromRoot flag. The (bool) cast has no inner try, so a
                                // non-bool element 1 reaches the outer catch and returns
                                // MP_THREW_EXCEPTION.
                                TreeModel.AddAllTreeDataToReport(treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as Dictionary<Globals.NodeType, List<string>>,
                                    (bool)treeNodeToTreemodelOperationHandle.ListOfOtherData[1]);  //isFromRoot
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CreatePCFromPoints)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Same command and payload as the points branch, so a cloud can be
                                // built from a group's names.
                                List<object> pc_from_point_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Create Pointcloud From Points", pc_from_point_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExtractFeatureFromPoints)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Group fitting reads element 0 as one string, as in the points
                                // branch.
                                List<object> extract_features_points_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string
                                };
                                MainWindowModel.ExecuteUICommand("Fit Feature From Group", extract_features_points_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsNominalFeature)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Groups use the points nominal/measured command, not the feature
                                // one.
                                List<object> nominal_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    Globals.FeatureNominalType.Nominal
                                };
                                MainWindowModel.ExecuteUICommand("Set Point As Nominal/Measured", nominal_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.SetAsMeasuredFeature)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> nominal_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    Globals.FeatureNominalType.Measured
                                };
                                MainWindowModel.ExecuteUICommand("Set Point As Nominal/Measured", nominal_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        break;



                    // Device position actions cover three node types. The parent holds positions,
                    // a leaf is one device position, and an end node is a frame inside a position.
                    // Several branches check NodeType again because leaf and end nodes need
                    // different payloads.
                    case Globals.NodeType.DevicePositionParentNode:
                    case Globals.NodeType.DevicePositionLeafNode:
                    case Globals.NodeType.DevicePositionEndNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            // Only end and leaf nodes are deleted. A Delete click on the parent
                            // node matches neither test and does nothing.
                            if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionEndNode)
                            {
                                // Deleting frames needs two elements, the position name as a
                                // string and the frame names as a list, so the guard is Count > 1
                                // rather than > 0.
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 1)
                                {
                                    List<object> delete_devicepostionframe_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, // DevicePositionName
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[1] as List<string> // List of nodeNames
                                    };
                                    ret = MainWindowModel.ExecuteUICommand("Delete Device Position Frames", delete_devicepostionframe_data.ToArray(), true).Result;
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            else if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionLeafNode)
                            {
                                // A whole position is deleted by its InternalName with a fixed
                                // false. ret takes the command's Result.
                                List<object> delete_deviceposition_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.InternalName,
                                    false
                                };
                                ret = MainWindowModel.ExecuteUICommand("Delete Device Position", delete_deviceposition_data.ToArray(), true).Result;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Frame visibility under device positions uses [flag, names].
                                List<object> frame_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Frame Visibility", frame_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> frame_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Frame Visibility", frame_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayFrameDetails)
                        {
                            // Frame details open with the internal name only.
                            List<object> frame_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName
                            };
                            MainWindowModel.ExecuteUICommand("Frame Details Menu", frame_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.GroupActive)
                        {
                            // A leaf activates a whole device position. The end-node branch below
                            // activates one frame inside it.
                            if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionLeafNode)
                            {
                                List<object> set_device_position_active_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.InternalName,
                                    false
                                };
                                MainWindowModel.ExecuteUICommand("Set Active Device Position", set_device_position_active_data.ToArray(), true);
                            }
                            else if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionEndNode)
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // The position name comes from element 0 and the frame name
                                    // from InternalName, followed by a fixed false.
                                    List<object> set_device_frame_active_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //DevicePositionName,
                                        treeNodeToTreemodelOperationHandle.InternalName,                 //DevicePositionFrameName
                                        false
                                    };
                                    MainWindowModel.ExecuteUICommand("Set Active Device Frame", set_device_frame_active_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddFrame)
                        {
                            // Element 0 names the position that gets the new frame. The frame name
                            // slot is left empty.
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> add_frame_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //DevicePositionName
                                    "",  //FrameName,
                                    true //bool createFrameForEachStateInDesign
                                };
                                MainWindowModel.ExecuteUICommand("Add Frame Menu", add_frame_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddDevicePosition)
                        {
                            // Adding a device position needs no node data. The name is the fixed
                            // text "Device Position" and the second slot is an empty string, so
                            // every node in this family sends the same payload.
                            List<object> add_deviceposition_data = new List<object>()
                            {
                                "Device Position", // deviceName
                                "" // deviceNames
                            };
                            MainWindowModel.ExecuteUICommand("Add Device Position", add_deviceposition_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                // Frame and position renames both go to Rename Frame. The new name
                                // is taken from InternalName here, not DisplayName as in the other
                                // families, so the caller must put the new name there.
                                if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionEndNode)
                                {
                                    if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                    {
                                        List<object> device_frame_rename_data = new List<object>()
                                        {
                                            treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string,     // Old Internal Name
                                            treeNodeToTreemodelOperationHandle.InternalName                      // New Name
                                        };
                                        MainWindowModel.ExecuteUICommand("Rename Frame", device_frame_rename_data.ToArray(), true);
                                    }
                                    else
                                    {
                                        LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                    }
                                }
                                else if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionLeafNode)
                                {
                                    // The leaf branch builds exactly the same payload as the
                                    // end-node branch.
                                    if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                    {
                                        List<object> device_rename_data = new List<object>()
                                        {
                                            treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string,    // Old Internal Name
                                            treeNodeToTreemodelOperationHandle.InternalName                     // New Name
                                        };
                                        MainWindowModel.ExecuteUICommand("Rename Frame", device_rename_data.ToArray(), true);
                                    }
                                    else
                                    {
                                        LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.AddToReport)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count == 2)
                            {
                                // The report gets the position name from element 0, the clicked
                                // frame's InternalName wrapped in a list, and the bool unboxed
                                // from element 1. Exactly two elements are required.
                                List<object> add_frame_to_report_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string,
                                    new List<string>() { treeNodeToTreemodelOperationHandle.InternalName },
                                    (bool)treeNodeToTreemodelOperationHandle.ListOfOtherData[1]
                                };
                                MainWindowModel.ExecuteUICommand("Add Frames to Report", add_frame_to_report_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ExportData && 
                                treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionEndNode)
                        {
                            // Export is limited to end nodes by the condition above. On position
                            // or parent nodes an ExportData click matches no branch and does
                            // nothing.
                            if(treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // The names go straight to TreeModel.ExportData with the end-node
                                // type. Its outcome is not copied into ret.
                                TreeModel.ExportData((treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>), Globals.NodeType.DevicePositionEndNode);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.ResetFrameToIdentity)
                        {
                            try
                            {
                                // Reset to identity applies only to end (frame) nodes. Other node
                                // types in this case pass through without effect.
                                if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionEndNode)
                                {
                                    if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                    {
                                        // The frame's InternalName comes first and the position
                                        // name from element 0 second.
                                        List<object> device_frame_rename_data = new List<object>()
                                            {
                                                treeNodeToTreemodelOperationHandle.InternalName,  // Frame Name
                                                treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string // DevicePositionName
                                            };
                                        MainWindowModel.ExecuteUICommand("Reset Frame to Identity", device_frame_rename_data.ToArray(), false);
                                    }
                                    else
                                    {
                                        LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        break;



                    // This node type has a case of its own, with no parent type grouped with it.
                    case Globals.NodeType.CADContourPathDetailsLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> cadcontourpath_del_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Delete CAD Contour Path", cadcontourpath_del_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier != Globals.ClickEventIdentifier.Hide &&
                                treeNodeToTreemodelOperationHandle.ClickEventIdentifier != Globals.ClickEventIdentifier.ExportData &&
                                treeNodeToTreemodelOperationHandle.ClickEventIdentifier != Globals.ClickEventIdentifier.Rename)
                        {
                            // Hide, ExportData and Rename are excluded by the condition above, so
                            // on this node type they have no effect. Of the remaining actions only
                            // the two contour ones do anything.
                            if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CADGenerateContourPath)
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // The contour name string from element 0 is paired with the
                                    // clicked node's DisplayName.
                                    List<object> gen_cad_contour_path_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string,
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                    };
                                    MainWindowModel.ExecuteUICommand("LD Generate CAD Contour Path", gen_cad_contour_path_data.ToArray(), false);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.CADGenerateContourPathHighlight)
                            {
                                // Highlighting takes the whole ListOfOtherData, which must have
                                // exactly two elements: a name string and a bool flag. Any other
                                // count sends nothing and logs nothing.
                                List<object> list_data = treeNodeToTreemodelOperationHandle.ListOfOtherData;
                                if (list_data.Count == 2)
                                { 
                                    List<object> gen_cad_contour_path_data = new List<object>()
                                    {
                                        list_data[0] as string,
                                        treeNodeToTreemodelOperationHandle.DisplayName,
                                        (bool)list_data[1]
                                    };
                                    MainWindowModel.ExecuteUICommand("Highlight CAD Contour", gen_cad_contour_path_data.ToArray(), false);
                                }
                            }
                        }
                        break;



                    // Colormap actions: delete, visibility, details and rename.
                    case Globals.NodeType.ColorMapParentNode:
                    case Globals.NodeType.ColorMapLeafNode:
                        if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Colormap deletion sends the names with a fixed true.
                                List<object> delete_colormap_data = new List<object>()
                                {
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>,
                                    true
                                };
                                MainWindowModel.ExecuteUICommand("Delete Colormap", delete_colormap_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Hide)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                // Colormap visibility uses [flag, names].
                                List<object> colormap_visibility_data = new List<object>()
                                {
                                    false,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Colormap Visibility", colormap_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Show)
                        {
                            if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                            {
                                List<object> colormap_visibility_data = new List<object>()
                                {
                                    true,
                                    treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as List<string>
                                };
                                MainWindowModel.ExecuteUICommand("Toggle Colormap Visibility", colormap_visibility_data.ToArray(), false);
                            }
                            else
                            {
                                LogError.logger.Warn("ListOfOtherData is null or size is empty");
                            }
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.DisplayDimensionDetails)
                        {
                            // Colormap details get both names of the clicked node.
                            List<object> colormap_details_data = new List<object>()
                            {
                                treeNodeToTreemodelOperationHandle.InternalName,
                                treeNodeToTreemodelOperationHandle.DisplayName
                            };
                            MainWindowModel.ExecuteUICommand("Colormap Details Menu", colormap_details_data.ToArray(), false);
                        }
                        else if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Rename)
                        {
                            try
                            {
                                if (treeNodeToTreemodelOperationHandle.ListOfOtherData != null && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                {
                                    // Colormap rename follows the common rename pattern.
                                    List<object> colormap_rename_data = new List<object>()
                                    {
                                        treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, //Old Internal Name
                                        treeNodeToTreemodelOperationHandle.DisplayName                   //New Name
                                    };
                                    MainWindowModel.ExecuteUICommand("Rename Colormap", colormap_rename_data.ToArray(), true);
                                }
                                else
                                {
                                    LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error($"Exception Message: {ex.Message}");
                                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
                            }
                        }
                        // There is no default case, so a node type not listed here leaves ret at
                        // MP_TASK_STARTED.
                        break;
                }
            }
            catch (Exception ex)
            {
                // The final catch handles everything no inner try caught. It logs the message and
                // stack trace and returns MP_THREW_EXCEPTION instead of letting the exception
                // reach the caller.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                ret = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            // This is the single exit for every path except the fit-view early return.
            return ret;
        }
    }
}
