/*
 * Backs the point cloud selection panel, where three groups of check flags, for selection mode,
 * selection type and selection depth, mirror and write the shared
 * MeasureProSetting.MPSettings.PointCloudSelectionModeSettings. The constructor stores the main
 * window model, then InitialGUIUpdates sets the flag in each group that matches the stored
 * setting, which runs the same setter side effects a user click would. Setting a mode or type flag
 * to true writes the setting, clears any drawn polygon except when Polygon is chosen, and calls
 * MainWindowModel.CreateCursonIfSelectionModeIsOn. Depth flags write the setting and toggle the
 * visibility of the threshold input.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
  public class SelectionModeViewModel : WithNotification
  {
    /// <summary>
    /// Supplies the tool grid used when clearing a polygon and the cursor call; the flag setters
    /// use it, so it must be set before any flag is set.
    /// </summary>
    public MainWindowM MainWindowModel { get; private set; }
    public SelectionModeViewModel(MainWindowM _MainWindowModel)
    {
      try
      {
        // Assigned before InitialGUIUpdates because the flag setters it triggers call into
        // MainWindowModel.
        MainWindowModel = _MainWindowModel;

        InitialGUIUpdates();
      }
      catch (Exception e)
      {
        // Failures are logged and swallowed, so the panel may appear with some flags unset.
        LogError.logger.Error("Exception Message: " + e.Message);
        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
      }

    }
    /// <summary>
    /// Flags in one group are set true one at a time; setting a flag false only stores false, so
    /// each setting follows the last flag in its group that was set true.
    /// </summary>
    private bool _SelectionModeNoneChecked;
    private bool _SelectionModeSelectChecked;
    private bool _SelectionModeDeselectChecked;
    private bool _SelectionTypeBrushChecked;
    private bool _SelectionTypeRectangleChecked;
    private bool _SelectionTypePolygonChecked;
    private bool _SelectionDepthFullDepthChecked;
    private bool _SelectionDepthSurfaceDepthChecked;
    private string _PointCloudSelectionDepthSurfaceDeptThresholdLabel;
    private double _PointCloudSelectionDepthSurfaceDeptThresholdValue;
    /// <summary>
    /// Defaults to Visible, the zero value of Visibility, until a depth flag sets it.
    /// </summary>
    private Visibility _PointCloudSelectionDepthSurfaceDeptThresholdVisibility;



    /// <summary>
    /// Initial gui configuration
    /// </summary>
    public void InitialGUIUpdates()
    {
      try
      {
        // The threshold value is set first, and its setter writes the same value back to the
        // shared settings.
        PointCloudSelectionDepthSurfaceDeptThresholdLabel = "Surface Depth Threshold";
        PointCloudSelectionDepthSurfaceDeptThresholdValue = MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepthSurfaceDeptThreshold;

        // Any mode other than Deselect or None falls through to Select, so an unrecognised value
        // is both shown and stored as Select.
        if (DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode == PointCloudSelectionMode.Deselect)
        {
          SelectionModeDeselectChecked = true;
        }
        else if (DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode == PointCloudSelectionMode.None)
        {
          SelectionModeNoneChecked = true;
        }
        else
        {
          SelectionModeSelectChecked = true;
        }
        // Likewise, any type other than Polygon or Rectangle ends up stored as CircularBrush once
        // the brush flag's setter runs.
        if (DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == PointCloudSelectionType.Polygon)
        {
          SelectionTypePolygonChecked = true;
        }
        else if (DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == PointCloudSelectionType.Rectangle)
        {
          SelectionTypeRectangleChecked = true;
        }
        else
        {
          SelectionTypeBrushChecked = true;
        }
        // The surface-depth setter makes the threshold visible itself, but the full-depth setter
        // does not hide it, so it is collapsed here.
        if (DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth == PointCloudSelectionDepth.SurfaceOnly2D)
        {
          SelectionDepthSurfaceDepthChecked = true;
        }
        else
        {
          SelectionDepthFullDepthChecked = true;
          PointCloudSelectionDepthSurfaceDeptThresholdVisibility = Visibility.Collapsed;
        }
      }
      catch (Exception e)
      {
        LogError.logger.Error("Exception Message: " + e.Message);
        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
      }
    }

    /// <summary>
    /// Clear Polygon from viz window when different mode or different selction type is selected
    /// </summary>
    private void ClearPolygonFromViz()
    {
      try
      {
        // Runs at normal priority through the UI dispatcher, because it changes tool grid
        // properties and panel children.
        Utilities.MeasureProUtilities.InvokeUIAction(() =>
            {
              // Nothing is cleared unless PolygonSelectionPoints is non-null; in that case the
              // drawn points, the polygon operator's shared point list and the panel children are
              // reset together, so they stay in step.
              if (MainWindowModel.ToolGrid.PolygonSelectionPoints != null)
              {
                // Assigns a new empty collection instead of clearing the existing one.
                MainWindowModel.ToolGrid.PolygonSelectionPoints = new PointCollection();

                Hoops.Operators.PointCPolygonSelectOperImpl.pointsArray    = new System.Collections.Generic.List<HPS.Point>();
                if(MainWindowModel.ToolGrid.ShowSelectPanel.Children.Count > 0){
                  MainWindowModel.ToolGrid.ShowSelectPanel.Children.Clear();
                            }
              }
            }, false, DispatcherPriority.Normal);
      }
      catch (Exception e)
      {
        LogError.logger.Error("Exception Message: " + e.Message);
        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
      }
    }
    #region Public Method that trigger updates
    /// <summary>
    /// Setting true stores None, clears any drawn polygon and calls
    /// CreateCursonIfSelectionModeIsOn; setting false only updates the flag and raises the change.
    /// </summary>
    public bool SelectionModeNoneChecked
    {
      get { return _SelectionModeNoneChecked; }
      set
      {
        _SelectionModeNoneChecked = value;
        if (value == true)
        {
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode = PointCloudSelectionMode.None;
          ClearPolygonFromViz();
          MainWindowModel.CreateCursonIfSelectionModeIsOn();
        }
        RaisedPropertyChanged("SelectionModeNoneChecked");
      }
    }
    public bool SelectionModeSelectChecked
    {
      get { return _SelectionModeSelectChecked; }
      set
      {
        _SelectionModeSelectChecked = value;
        if (value == true)
        {
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode = PointCloudSelectionMode.Select;

          ClearPolygonFromViz();
          MainWindowModel.CreateCursonIfSelectionModeIsOn();
        }
        RaisedPropertyChanged("SelectionModeSelectChecked");
      }
    }
    public bool SelectionModeDeselectChecked
    {
      get { return _SelectionModeDeselectChecked; }
      set
      {
        _SelectionModeDeselectChecked = value;
        if (value == true)
        {
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode = PointCloudSelectionMode.Deselect;
          ClearPolygonFromViz();
          MainWindowModel.CreateCursonIfSelectionModeIsOn();
        }
        RaisedPropertyChanged("SelectionModeDeselectChecked");
      }
    }
    /// <summary>
    /// Brush and Rectangle clear any drawn polygon before the cursor call, the same as the mode
    /// flags.
    /// </summary>
    public bool SelectionTypeBrushChecked
    {
      get { return _SelectionTypeBrushChecked; }
      set
      {
        _SelectionTypeBrushChecked = value;
        if (value == true)
        {
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType = PointCloudSelectionType.CircularBrush;
          ClearPolygonFromViz();
          MainWindowModel.CreateCursonIfSelectionModeIsOn();
        }
        RaisedPropertyChanged("SelectionTypeBrushChecked");
      }
    }
    public bool SelectionTypeRectangleChecked
    {
      get { return _SelectionTypeRectangleChecked; }
      set
      {
        _SelectionTypeRectangleChecked = value;
        if (value == true)
        {
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType = PointCloudSelectionType.Rectangle;
          ClearPolygonFromViz();
          MainWindowModel.CreateCursonIfSelectionModeIsOn();
        }
        RaisedPropertyChanged("SelectionTypeRectangleChecked");
      }
    }
    /// <summary>
    /// Choosing Polygon does not call ClearPolygonFromViz, so points already drawn stay on screen
    /// and in the operator's list.
    /// </summary>
    public bool SelectionTypePolygonChecked
    {
      get { return _SelectionTypePolygonChecked; }
      set
      {
        _SelectionTypePolygonChecked = value;
        if (value == true)
        {
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType = PointCloudSelectionType.Polygon;
          MainWindowModel.CreateCursonIfSelectionModeIsOn();
        }
        RaisedPropertyChanged("SelectionTypePolygonChecked");
      }
    }
    /// <summary>
    /// Depth flags touch neither the polygon nor the cursor; setting this one true stores
    /// FullDepth3D.
    /// </summary>
    public bool SelectionDepthFullDepthChecked
    {
      get { return _SelectionDepthFullDepthChecked; }
      set
      {
        _SelectionDepthFullDepthChecked = value;
        if (value == true)
        {
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth = PointCloudSelectionDepth.FullDepth3D;
        }
        RaisedPropertyChanged("SelectionDepthFullDepthChecked");
      }
    }
    /// <summary>
    /// The threshold input is shown only with surface depth: true shows it and stores
    /// SurfaceOnly2D, and false hides it without changing the stored depth.
    /// </summary>
    public bool SelectionDepthSurfaceDepthChecked
    {
      get { return _SelectionDepthSurfaceDepthChecked; }
      set
      {
        _SelectionDepthSurfaceDepthChecked = value;
        if (value == true)
        {
          PointCloudSelectionDepthSurfaceDeptThresholdVisibility = Visibility.Visible;
          DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth = PointCloudSelectionDepth.SurfaceOnly2D;
        }
        else
        {
          PointCloudSelectionDepthSurfaceDeptThresholdVisibility = Visibility.Collapsed;
        }
        RaisedPropertyChanged("SelectionDepthSurfaceDepthChecked");
      }
    }
    public string PointCloudSelectionDepthSurfaceDeptThresholdLabel
    {
      get { return _PointCloudSelectionDepthSurfaceDeptThresholdLabel; }
      set { _PointCloudSelectionDepthSurfaceDeptThresholdLabel = value; RaisedPropertyChanged("PointCloudSelectionDepthSurfaceDeptThresholdLabel"); }
    }
    /// <summary>
    /// Each set is written to the shared settings as well as to the local field, so an edit takes
    /// effect at once.
    /// </summary>
    public double PointCloudSelectionDepthSurfaceDeptThresholdValue
    {
      get { return _PointCloudSelectionDepthSurfaceDeptThresholdValue; }
      set
      {
        _PointCloudSelectionDepthSurfaceDeptThresholdValue = value;

        DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepthSurfaceDeptThreshold = value;
        RaisedPropertyChanged("PointCloudSelectionDepthSurfaceDeptThresholdValue");
      }
    }
    public Visibility PointCloudSelectionDepthSurfaceDeptThresholdVisibility
    {
      get { return _PointCloudSelectionDepthSurfaceDeptThresholdVisibility; }
      set { _PointCloudSelectionDepthSurfaceDeptThresholdVisibility = value; RaisedPropertyChanged("PointCloudSelectionDepthSurfaceDeptThresholdVisibility"); }
    }
    #endregion
  }
}
