/*
 * Keeps colormaps in step with the 3D view and creates point features for scripted commands, as
 * part of the tree model. Deleting or resetting a colormap groups its stored points by point cloud
 * and redraws each cloud in its own display color. It then drops the colormap's project file, and
 * on delete also its container entry and tree node. Filter changes redraw the colored points and
 * rewrite the color bar fields shared through MainWindowModel. Each point-creation method builds
 * FeatureDetails, computes coordinates from other features, calls InsertPoint and reports to
 * MeasureProCommandManager.CommandFinished. Failures are logged and returned as MPError codes
 * rather than thrown.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.CommandManager;
using MeasurePro.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;
using Point3d = API.Globals.Point3D;
using Colormap = API.Globals.ColorMap;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;
using Rectangle = System.Windows.Shapes.Rectangle;
using CheckBox = System.Windows.Controls.CheckBox;
using TreeView = System.Windows.Controls.TreeView;
using ComboBox = System.Windows.Controls.ComboBox;
using Newtonsoft.Json.Serialization;
using System.ServiceModel;
using System.Runtime;
using System.Runtime.ExceptionServices;



namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Removes each named colormap from the view, the project files and the container, then
        /// saves the tree once. A null or empty container counts as success, and names not in the
        /// container are skipped. Any exception stops the loop and returns MP_TASK_FAILED, so
        /// colormaps already handled stay removed.
        /// </summary>
        public MPError.ErrorCode DeleteColorMaps(List<string> names,bool UpdateProjectDirectory=false)
        {
            try
            {
                // Nothing to delete is not an error, so this returns success rather than a failure
                // code.
                if(ColorMapContainer==null|| ColorMapContainer.Count<1)
                {
                    LogError.logger.Error("DeleteColormMaps: No colormaps available.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                foreach (string name in names)
                {
                    if (ColorMapContainer.IsDataPresent(name))
                    {
                        var cm = GetColormap(name);
                        var colormapViz = cm.IsVisible;
                        // The loop below adds a cloud name only when it differs from the previous
                        // point's name, so each run of equal names gives one entry. For example,
                        // points named A, A, B, A give the list A, B, A.
                        List<string> pcsToRemove = new List<string>();
                        string previousPCName = "";
                        foreach (var point in cm.PointData)
                        {
                            if (previousPCName != point.PCName)
                            {
                                pcsToRemove.Add(point.PCName);
                                previousPCName = point.PCName;
                            }
                        }
                        foreach (string pcname in pcsToRemove)
                        {
                            var pc=GetPointCloud(pcname);
                            if (pc != null)
                            {

                                // Collects the distances and point indices that belong to this
                                // cloud, in the same order, so that entry i of each list refers to
                                // the same point.
                                var distances = new List<double>();
                                var indices = new List<ulong>();
                                foreach (var point in cm.PointData)
                                {
                                    if(point.PCName==pcname)
                                    {
                                        distances.Add(point.Distance);
                                        indices.Add((ulong)point.PCIndex);
                                    }
                                }

                                // Calls ShowOrHideColormap with the flag false and the cloud's
                                // DisplayColor, using the colormap's own min and max. This runs on
                                // the caller's thread, unlike the InvokeUIAction form in
                                // DeleteColorMapsAndNode.
                                VisualizeUtilities.ShowOrHideColormap(pcname, distances, false, cm.minValue, cm.maxValue, indices, pc.DisplayColor);
                            }
                        }
                        DeleteColorMapProjectFile(name, "", false);
                        // Checks the container again after the project file is removed before
                        // calling Remove on it.
                        if (ColorMapContainer.IsDataPresent(name))
                        {
                            // Remove reports failure as a non-zero return, not an exception. The
                            // failure is only logged, and the loop goes on to the next name.
                            if (ColorMapContainer.Remove(name, false) != 0)
                            {
                                LogError.logger.Error("Delete Colormaps: Colormap not deleted. Name: " + name);
                            }
                            // The color bar is hidden only when the deleted colormap was the
                            // visible one. IsVisible was read before the colormap was removed.
                            if (colormapViz)
                            {
                                MainWindowModel.ColorBarVis = Visibility.Collapsed;
                            }

                        }
                    }
                }
                SaveTreeDetails();
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }
        /// <summary>
        /// Does the same work as DeleteColorMaps, but routes the view and color bar updates through
        /// InvokeUIAction. After all colormaps are handled, it also deletes the tree node for every
        /// input name. The result stays MP_TASK_FAILED unless every step finishes, and an exception
        /// is logged and turns into that failure code.
        /// </summary>
        public MPError.ErrorCode DeleteColorMapsAndNode(List<string> names, bool UpdateProjectDirectory = false)
        {
            var tempErrorcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ColorMapContainer == null || ColorMapContainer.Count < 1)
                {
                    LogError.logger.Error("DeleteColormMaps: No colormaps available.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                foreach (string name in names)
                {
                    if (ColorMapContainer.IsDataPresent(name))
                    {
                        var cm = GetColormap(name);
                        var colormapViz = cm.IsVisible;
                        List<string> pcsToRemove = new List<string>();
                        string previousPCName = "";
                        foreach (var point in cm.PointData)
                        {
                            if (previousPCName != point.PCName)
                            {
                                pcsToRemove.Add(point.PCName);
                                previousPCName = point.PCName;
                            }
                        }
                        foreach (string pcname in pcsToRemove)
                        {
                            var pc = GetPointCloud(pcname);
                            if (pc != null)
                            {

                                var distances = new List<double>();
                                var indices = new List<ulong>();
                                foreach (var point in cm.PointData)
                                {
                                    if (point.PCName == pcname)
                                    {
                                        distances.Add(point.Distance);
                                        indices.Add((ulong)point.PCIndex);
                                    }
                                }

                                // The lambda captures pcname, distances and indices, which are new
                                // in each loop pass, so each UI call gets its own cloud's data.
                                MeasureProUtilities.InvokeUIAction(() => VisualizeUtilities.ShowOrHideColormap(pcname, distances, false, cm.minValue, cm.maxValue, indices, pc.DisplayColor));
                            }
                        }

                        DeleteColorMapProjectFile(name, "", false);
                        if (ColorMapContainer.IsDataPresent(name))
                        {
                            if (ColorMapContainer.Remove(name, false) != 0)
                            {
                                LogError.logger.Error("Delete Colormaps: Colormap not deleted. Name: " + name);
                            }
                            if (colormapViz)
                            {
                                // ColorBarVis is a MainWindowModel property, presumably bound to
                                // the view, so it is set through the same UI invoke helper.
                                MeasureProUtilities.InvokeUIAction(() => MainWindowModel.ColorBarVis = Visibility.Collapsed);
                            }

                        }
                    }
                }
                // Tree nodes are deleted only after all colormap data is gone, and for every input
                // name, even names that were not in the container. The first node that fails to
                // delete returns MP_TASK_FAILED at once, and SaveTreeDetails is then skipped.
                foreach (var name in names)
                {
                    var success = DeleteTreeviewNode(name);
                    if (!success)
                    {
                        return MPError.ErrorCode.MP_TASK_FAILED;
                    }
                }
                SaveTreeDetails();
                tempErrorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return tempErrorcode;

        }

        /// <summary>
        /// Opens the details-and-filtering dialog for one colormap. A null container returns
        /// MP_PROJECT_NOT_ENOUGH_DATA, and an unknown internal name returns MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode OpenColorMapDetailsAndFilteringDialog(string internalName, string displayName)
        {
            var tempErrorcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ColorMapContainer == null)
                {
                    LogError.logger.Warn("No Colormaps available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                if (!ColorMapContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn("No Colormaps available");
                    return tempErrorcode;
                }
                // The view model is assigned to ColorMapDetailsViewModel before the window-open
                // function runs, so the window opens with this colormap's model already in place.
                // Both steps run inside one UI invoke.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ColorMapDetailsViewModel = new MeasurePro.DialoguesModels.ColormapDetailsAndFilteringViewModel(MainWindowModel, internalName, displayName);
                    MainWindowModel.ColorMapDetailsWindowOpenFunc();
                });
                // Success is set once InvokeUIAction returns.
                tempErrorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return tempErrorcode;
        }

        /// <summary>
        /// Returns the colormap's maxValue, with -1 when the container is null, the name is unknown
        /// or an exception occurs. The local named min holds the max value here. A colormap whose
        /// real maximum is -1 gives the same result as a missing one.
        /// </summary>
        public double GetColorMapMax(string name)
        {
            double min = -1;
            try
            {
                if (ColorMapContainer == null)
                {
                    LogError.logger.Warn("No Colormaps available");
                    return min;
                }
                if (!ColorMapContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Colormaps available");
                    return min;
                }
                min = GetColormap(name).maxValue;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return min;
        }

        

        /// <summary>
        /// Returns the colormap's minValue, using the same -1 result as GetColorMapMax when the
        /// container is null, the name is missing or an exception occurs.
        /// </summary>
        public double GetColorMapMin(string name)
        {
            double min = -1;
            try
            {
                if (ColorMapContainer == null)
                {
                    LogError.logger.Warn("No Colormaps available");
                    return min;
                }
                if (!ColorMapContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Colormaps available");
                    return min;
                }
                min = GetColormap(name).minValue;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return min;
        }

        /// <summary>
        /// Redraws one colormap with a new min and max and rewrites the color bar. If
        /// ColorMapContainer is null, the first access throws, and the catch returns
        /// MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode ChangeColorMapFilter(string name, double newMin, double newMax)
        {
            try
            {
                if (ColorMapContainer.IsDataPresent(name))
                {
                    var cm = GetColormap(name);
                    // PointFeatureOrPC picks the path. When true, points are redrawn per point
                    // cloud with ShowOrHideColormap. When false, each point goes through
                    // ShowOrHideColorMapPointFeature.
                    if (cm.PointFeatureOrPC)
                    {
                        List<string> pcsToRemove = new List<string>();
                        string previousPCName = "";
                        foreach (var point in cm.PointData)
                        {
                            if (previousPCName != point.PCName)
                            {
                                pcsToRemove.Add(point.PCName);
                                previousPCName = point.PCName;
                            }
                        }
                        foreach (string pcname in pcsToRemove)
                        {

                            var distances = new List<double>();
                            var indices = new List<ulong>();
                            foreach (var point in cm.PointData)
                            {
                                if (point.PCName == pcname)
                                {
                                    distances.Add(point.Distance);
                                    indices.Add((ulong)point.PCIndex);
                                }
                            }

                            // Clouds are redrawn only when cm.isVisible is set, so a hidden
                            // colormap's range change shows only on the color bar. The distance
                            // lists are still built in every pass.
                            if (cm.isVisible)
                            {
                                // Passes true with newMin and newMax instead of the stored
                                // minValue and maxValue, and no display color. The colormap's own
                                // min and max fields are not changed here.
                                VisualizeUtilities.ShowOrHideColormap(pcname, distances, true, newMin, newMax, indices);
                            }

                           
                        }

                    }
                    else
                    {
                        // Each point is recolored one by one with the new range.
                        foreach (var point in cm.PointData)
                        {
                            ShowOrHideColorMapPointFeature(point, true, newMin, newMax);

                        }
                    }
                }

                //update scale bar colormaps
                double steps = (newMax - newMin) / 4;
                MainWindowModel.ColorBarScalePos = newMax.ToString();
                MainWindowModel.ColorBarScale2 = (newMax - steps).ToString();
                MainWindowModel.ColorBarScale3 = (newMax - steps * 2).ToString();
                MainWindowModel.ColorBarScale4 = (newMax - steps * 3).ToString();
                MainWindowModel.ColorBarScaleNeg = newMin.ToString();

                // Picks the five color bar colors from the point cloud colormap setting. Any other
                // setting value keeps the colors that were there before.
                if (MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_GrayScale)
                {
                    MainWindowModel.ColorBarColorPos = "Black";
                    MainWindowModel.ColorBarColorHalfPos = "DarkGray";
                    MainWindowModel.ColorBarColorZero = "Gray";
                    MainWindowModel.ColorBarColorHalfNeg = "LightGray";
                    MainWindowModel.ColorBarColorNeg = "White";
                }
                else if (MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_Multiple)
                {
                    MainWindowModel.ColorBarColorPos = "Red";
                    MainWindowModel.ColorBarColorHalfPos = "Orange";
                    MainWindowModel.ColorBarColorZero = "Yellow";
                    MainWindowModel.ColorBarColorHalfNeg = "GreenYellow";
                    MainWindowModel.ColorBarColorNeg = "LawnGreen";
                }
                else if (MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_RGB)
                {
                    MainWindowModel.ColorBarColorPos = "Red";
                    MainWindowModel.ColorBarColorHalfPos = "Yellow";
                    MainWindowModel.ColorBarColorZero = "LawnGreen";
                    MainWindowModel.ColorBarColorHalfNeg = "Cyan";
                    MainWindowModel.ColorBarColorNeg = "Blue";
                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Computes, for each input point, its distance to the named feature by casting to the
        /// matching feature class and calling its PointCloudDistance. Feature types not in the
        /// switch return an empty list.
        /// </summary>
        public List<double> GetFeatureDistances(string featureName, List<Point3d> points)
        {
            List<double> distances = new List<double>();
            try
            {
                var feature = GetFeature(featureName);
                // If GetFeature returns null, this line throws, and the catch returns the empty
                // list.
                switch (feature.FeatureDetails.Featuretype)
                {
                    case FeatureType.Sphere:
                        distances = (feature as Sphere).PointCloudDistance(points);
                        break;
                    case FeatureType.Circle:
                        distances = (feature as Circle3d).PointCloudDistance(points);
                        break;
                    case FeatureType.Cone:
                        distances = (feature as ConeFeature).PointCloudDistance(points);
                        break;
                    case FeatureType.Cylinder:
                        distances = (feature as CylinderFeature).PointCloudDistance(points);
                        break;
                    case FeatureType.Plane:
                        distances = (feature as Plane3d).PointCloudDistance(points);
                        break;
                    case FeatureType.Line:
                        distances = (feature as Segment3d).PointCloudDistance(points);
                        break;
                    case FeatureType.Rectangle:
                        distances = (feature as PolygonFeature).PointCloudDistance(points);
                        break;
                    case FeatureType.Slot:
                        distances = (feature as SlotFeature).PointCloudDistance(points);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The catch also ends the "Create Colormap" command as failed and hides the
                // loading animation. The caller gets an empty list and must not report the command
                // as finished a second time.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Colormap", false);
                LoadingAnimationModel.Instance.HideAnimation();
            }
            return distances;
            
        }

        /// <summary>
        /// Restores the point clouds' normal colors for the given colormaps, or for every key when
        /// resetAll is set, and removes their project files. The colormaps stay in the container,
        /// and the tree is not saved. Returns true only when the whole loop completes.
        /// </summary>
        public async Task<bool> ResetColormapVisibility(List<string> names, bool resetAll = false)
        {
            bool success = false;
            try
            {
                List<string> names_toReset = new List<string>();

                if (resetAll)
                {
                    // The null check guards only the resetAll path. With a name list and a null
                    // container, IsDataPresent throws, and the catch returns false.
                    if (ColorMapContainer == null)
                    {
                        return success;
                    }

                    // Copies the keys into a new list first, so the loop does not walk the
                    // container's key collection while the calls below run.
                    names_toReset = ColorMapContainer.Keys.ToList();
                }
                else
                {
                    // The caller's list is used as it is and is not copied.
                    names_toReset = names;
                }

                foreach (var name in names_toReset)
                {
                    if (ColorMapContainer.IsDataPresent(name))
                    {
                        var cm = GetColormap(name);
                        var colormapViz = cm.IsVisible;
                        List<string> pcsToRemove = new List<string>();
                        string previousPCName = "";
                        foreach (var point in cm.PointData)
                        {
                            if (previousPCName != point.PCName)
                            {
                                pcsToRemove.Add(point.PCName);
                                previousPCName = point.PCName;
                            }
                        }
                        foreach (string pcname in pcsToRemove)
                        {
                            var pc = GetPointCloud(pcname);
                            if (pc != null)
                            {
                                var distances = new List<double>();
                                var indices = new List<ulong>();
                                foreach (var point in cm.PointData)
                                {
                                    if (point.PCName == pcname)
                                    {
                                        distances.Add(point.Distance);
                                        indices.Add((ulong)point.PCIndex);
                                    }
                                }

                                // Each cloud's recoloring runs on the thread pool and is awaited
                                // before the next one starts, so the calls for one colormap run in
                                // order.
                                await Task.Run(() => VisualizeUtilities.ShowOrHideColormap(pcname, distances, false, cm.minValue, cm.maxValue, indices, pc.DisplayColor));
                            }
                        }

                        // Only the project file goes. The container entry and IsVisible are left
                        // as they are, which is the difference from DeleteColorMaps.
                        DeleteColorMapProjectFile(name, "", false);
                    }
                }

                success = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Fills the five color bar labels evenly from max down to min and sets the five colors
        /// from the point cloud colormap setting. For example, min 0 and max 10 give a step of 2.5
        /// and labels 10, 7.5, 5, 2.5, 0. If max is below min, the step is negative and the labels
        /// rise from top to bottom.
        /// </summary>
        public void SetScaleBarSettings(double min, double max)
        {
            // Four equal steps give five labels, including both ends. The labels are formatted
            // with plain ToString, so they use the current culture's number format.
            double steps = (max - min) / 4;
            MainWindowModel.ColorBarScalePos = max.ToString();
            MainWindowModel.ColorBarScale2 = (max-steps).ToString();
            MainWindowModel.ColorBarScale3 = (max - steps*2).ToString();
            MainWindowModel.ColorBarScale4 = (max - steps * 3).ToString();
            MainWindowModel.ColorBarScaleNeg = min.ToString();

            if (MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_GrayScale)
            {
                MainWindowModel.ColorBarColorPos = "Black";
                MainWindowModel.ColorBarColorHalfPos = "DarkGray";
                MainWindowModel.ColorBarColorZero = "Gray";
                MainWindowModel.ColorBarColorHalfNeg = "LightGray";
                MainWindowModel.ColorBarColorNeg = "White";
            }
            else if (MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_Multiple)
            {
                MainWindowModel.ColorBarColorPos = "Red";
                MainWindowModel.ColorBarColorHalfPos = "Orange";
                MainWindowModel.ColorBarColorZero = "Yellow";
                MainWindowModel.ColorBarColorHalfNeg = "GreenYellow";
                MainWindowModel.ColorBarColorNeg = "LawnGreen";
            }
            else if (MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_RGB)
            {
                MainWindowModel.ColorBarColorPos = "Red";
                MainWindowModel.ColorBarColorHalfPos = "Yellow";
                MainWindowModel.ColorBarColorZero = "LawnGreen";
                MainWindowModel.ColorBarColorHalfNeg = "Cyan";
                MainWindowModel.ColorBarColorNeg = "Blue";
            }
        }




        /// <summary>
        /// Returns the colormap names as GetAllColorMapNamesFromTreeview gives them, or an empty
        /// list if that call throws.
        /// </summary>
        public List<string> GetAllColorMapNamesOrdered()
        {
            List<string> names = new List<string>();
            try
            {
                names = GetAllColorMapNamesFromTreeview();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return names;
        }





        /// <summary>
        /// Creates a nominal point feature at the given coordinates and inserts it under name. On
        /// success it reports the command with its arguments; on an exception it reports failure.
        /// </summary>
        public MPError.ErrorCode ScriptCreatePointNumerical(string name, double x, double y, double z)
        {
            var errorcode=MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails details = new FeatureDetails(name, FeatureType.Point);
                // A point typed in by value has no source feature, so its nominal type is set to
                // Nominal here. The other creators copy it from a source feature.
                details.UpdateFeatureNominalType(FeatureNominalType.Nominal);
                
                PointFeature point = new PointFeature(details, x, y, z);
                // Every script creator calls InsertPoint with an empty string and the flags false
                // and true.
                InsertPoint(point, name, "", false, true);
                errorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
                // On success, CommandFinished gets the same arguments the method was called with,
                // in the same order. A failure is reported with only the command name and false.
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point Numerically", new object[] { name, x,y,z},true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point Numerically", false);
            }
            return errorcode;
        }

        /// <summary>
        /// Creates a point at the center of any feature and copies that feature's nominal type. A
        /// missing feature makes the property access throw, and the catch reports failure.
        /// </summary>
        public MPError.ErrorCode ScriptCreatePointCenters(string name, string featureName)
        {
            var errorcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails details = new FeatureDetails(name, FeatureType.Point);
                var feature = GetFeature(featureName);
                var center=feature.GetCenter();
                details.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType);
                PointFeature point = new PointFeature(details, center.X, center.Y, center.Z);
                InsertPoint(point, name, "", false, true);
                errorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Feature Center Point", new object[] { name, featureName }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Feature Center Point", false);
            }
            return errorcode;
        }

        /// <summary>
        /// Creates two points at a line's two endpoints, both under the same name, and copies the
        /// line's nominal type to each. If featureName is not a Segment3d, the cast throws and the
        /// command is reported as failed.
        /// </summary>
        public MPError.ErrorCode ScriptCreatePointLineEndpoints(string name, string featureName)
        {
            var errorcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails details = new FeatureDetails(name, FeatureType.Point);
                var feature = (Segment3d)GetFeature(featureName);
                details.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType);
                var p = feature.Point1;
                PointFeature point = new PointFeature(details, p.X, p.Y, p.Z);
                InsertPoint(point, name, "", false, true);

                p = feature.Point2;
                // A second FeatureDetails is built for the second point rather than reusing the
                // first one. If this insert fails, the first point stays inserted even though the
                // command is reported as failed.
                FeatureDetails details2 = new FeatureDetails(name, FeatureType.Point);
                details2.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType);
                PointFeature point2 = new PointFeature(details2, p.X, p.Y, p.Z);
                InsertPoint(point2, name, "", false, true);

                errorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Line Endpoints", new object[] { name, featureName }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Line Endpoints", false);
            }
            return errorcode;
        }

        /// <summary>
        /// Creates a point midway between two point features using AveragePoints. The nominal type
        /// comes from the first feature only.
        /// </summary>
        public MPError.ErrorCode ScriptCreatePointAverage(string name, string featureName1, string featureName2)
        {
            var errorcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails details = new FeatureDetails(name, FeatureType.Point);
                var feature1 = GetPointFeature(featureName1);
                var feature2 = GetPointFeature(featureName2);
                details.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType);
                Point3d center = feature1.Center.AveragePoints(feature2.Center);
                PointFeature point = new PointFeature(details, center.X,center.Y,center.Z);
                InsertPoint(point, name, "", false, true);
                errorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Average Point", new object[] { name, featureName1, featureName2 },true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Average Point", false);
            }
            return errorcode;
        }

        /// <summary>
        /// Moves the first point feature along the axis or normal of the second feature by the
        /// given offset. The nominal type comes from the second feature, not from the point being
        /// moved.
        /// </summary>
        public MPError.ErrorCode ScriptCreatePointOffset(string name, string featureName1, string featureName2,double offset)
        {
            var errorcode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                FeatureDetails details = new FeatureDetails(name, FeatureType.Point);
                var feature1 = GetPointFeature(featureName1);
                var feature2 = GetFeature(featureName2);
                details.UpdateFeatureNominalType(feature2.FeatureDetails.FeatureNominalType);
                Vector3D axis = feature2.GetFeatureAxisNormal();


                // The zero test is done after conversion to float, since OffsetPoint takes a
                // float. A very small offset such as 1e-50 becomes 0 and is rejected. This return
                // gives MP_INPUTS_INVALID_PARAMETER without calling CommandFinished, unlike the
                // other failure paths.
                if ((float)offset == 0)
                {
                    errorcode = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    return errorcode;
                }
                // The offset is rounded to float precision before use. The full double value is
                // what gets reported to CommandFinished.
                Point3d center = feature1.Center.OffsetPoint(axis,(float)offset);
                PointFeature point = new PointFeature(details, center.X, center.Y, center.Z);
                InsertPoint(point, name, "", false, true);
                errorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Offset Point", new object[] { name, featureName1, featureName2, offset }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Offset Point", false);
            }
            return errorcode;
        }

        /// <summary>
        /// Creates a point where two lines intersect. Both features must be Segment3d, or the cast
        /// throws and the failure path runs. The nominal type comes from the first line.
        /// </summary>
        public MPError.ErrorCode ScriptIntersectPointLine(string name, string featureName1, string featureName2)
        {
            var errorcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails details = new FeatureDetails(name, FeatureType.Point);
                var feature1 = (Segment3d)GetFeature(featureName1);
                var feature2 = (Segment3d)GetFeature(featureName2);
                details.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType);
                Point3d center = feature1.IntersectionPoint(feature2);
                // A null result from IntersectionPoint means the lines do not meet. It returns
                // MP_FEATURE_CREATION_NO_INTERSECTION and reports the command as failed, and no
                // point is inserted.
                if (center != null)
                {
                    PointFeature point = new PointFeature(details, center.X, center.Y,center.Z);
                    InsertPoint(point, name, "", false, true);
                    errorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
                    MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point From Line Intersection", new object[] { name, featureName1, featureName2 },true);
                }
                else
                {
                    errorcode = MPError.ErrorCode.MP_FEATURE_CREATION_NO_INTERSECTION;
                    MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point From Line Intersection", false);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point From Line Intersection", false);
            }
            return errorcode;
        }

        /// <summary>
        /// Creates the point shared by three planes. All three features must be Plane3d. The
        /// nominal type comes from the first plane.
        /// </summary>
        public MPError.ErrorCode ScriptIntersectPointPlane(string name, string featureName1, string featureName2, string featureName3)
        {
            var errorcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails details = new FeatureDetails(name, FeatureType.Point);
                var feature1 = (Plane3d)GetFeature(featureName1);
                var feature2 = (Plane3d)GetFeature(featureName2);
                var feature3 = (Plane3d)GetFeature(featureName3);
                details.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType);
                // IntersectionWith returns a value that is cast to Point3d. A null result means no
                // single shared point and takes the no-intersection branch, while a result of
                // another type throws and is reported as failure.
                Point3d center = (Point3d)feature1.IntersectionWith(feature2,feature3);
                if (center != null)
                {
                    PointFeature point = new PointFeature(details, center.X, center.Y, center.Z);
                    InsertPoint(point, name, "", false, true);
                    errorcode = MPError.ErrorCode.MP_TASK_SUCCESS;
                    MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point From Plane Intersection", new object[] { name, featureName1, featureName2, featureName3 },true);
                }
                else
                {
                    errorcode = MPError.ErrorCode.MP_FEATURE_CREATION_NO_INTERSECTION;
                    MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point From Plane Intersection", false);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Create Point From Plane Intersection", false);
            }
            return errorcode;
        }
    }

}
