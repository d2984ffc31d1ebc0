/*
 * Shows live probe positions as X, Y and Z strings in a readout grid and keeps a list of
 * coordinate frames the user can pick from. The constructor stores the probe handle and main
 * window model, subscribes to frame add and delete notifications, builds the DROGrid through the
 * UI dispatcher and then fills the initial labels and frame list. Frame changes flow through
 * TreeModel_CoordinateFrameAddedDeletedEvent into CoordFramesList and CoordFrameName.
 * UpdateRealTimeInfo reads CoordFrameName to choose the frame each live point is shown in.
 * UpdateRealTimeInfoInvalid replaces the readout with dashes.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using static MeasurePro.ResourceConverters.UnitsConverter;
using static MeasurePro.Utilities.MeasureProUtilities;
using API.Globals;
using MeasurePro.Views;

namespace MeasurePro.ViewModels
{
  public class ProGageViewModel : INotifyPropertyChanged, IProbeable
  {
    #region Private Models/Attributes
    /// <summary>
    /// Probe handle whose CoordinateFrame is inverted in UpdateRealTimeInfo, as the first step in
    /// moving a raw live point into the chosen frame.
    /// </summary>
    private ProGageHandle ProGageHandle;
    /// <summary>
    /// Source of the frame names, the active frame in the active device position, and frames looked
    /// up by name.
    /// </summary>
    private MainWindowM mainWindowM;
    #endregion

    #region Public Views
    public DROGrid ProGageDRO { get; private set; }
    #endregion

    #region Ctors
    public ProGageViewModel(ProGageHandle proGageHandle, MainWindowM mainWindowM)
    {
      try
      {
        ProGageHandle = proGageHandle;
        this.mainWindowM = mainWindowM;
        // Later frame additions and deletions reach TreeModel_CoordinateFrameAddedDeletedEvent,
        // which edits the list that InitialGUIUpdates builds below.
        TreeModel.CoordinateFrameAddedDeletedDelegate += new CoordinateFrameAddedDeletedDelegate(TreeModel_CoordinateFrameAddedDeletedEvent);
        // The grid is created inside InvokeUIAction at normal dispatcher priority and is handed
        // this view model.
        InvokeUIAction(() =>
        {
          ProGageDRO = new DROGrid(this);
        }, true, DispatcherPriority.Normal);
        // Fills labels, visibilities and the frame list once the grid has been created.
        InitialGUIUpdates();
      }
      catch (Exception e)
      {
        // Construction failures are logged and not rethrown, so the caller still gets an instance
        // even when later steps did not run.
        LogError.logger.Error("Exception Message: " + e.Message);
        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
      }
    }
    #endregion

    #region DRO Binding Attributes
    private string _DROXAxis;
    private string _DROYAxis;
    private string _DROZAxis;
    private string _TrackerXAxisLabel;
    private string _TrackerYAxisLabel;
    private string _TrackerZAxisLabel;
    private Visibility _FrameSelectionVisibility;
    private ObservableCollection<string> _CoordFramesList;
    private string _CoordFrameName;
    private string _GDTValue;
    private string _GDTLabel;
    private Visibility _TrackerGridvProbe;
    private Visibility _TrackerGridGDT;
    private Visibility _TrackerGridSixDOF;

    /// <summary>
    /// DROXAxis, DROYAxis and DROZAxis hold the latest live point as strings in the selected length
    /// unit, or dashes after UpdateRealTimeInfoInvalid.
    /// </summary>
    public string DROXAxis
    {
      get
      {
        return _DROXAxis;
      }
      set
      {
        _DROXAxis = value;
        RaisedPropertyChanged("DROXAxis");
      }
    }
    public string DROYAxis
    {
      get
      {
        return _DROYAxis;
      }
      set
      {
        _DROYAxis = value;
        RaisedPropertyChanged("DROYAxis");
      }
    }
    public string DROZAxis
    {
      get
      {
        return _DROZAxis;
      }
      set
      {
        _DROZAxis = value;
        RaisedPropertyChanged("DROZAxis");
      }
    }
    public string TrackerXAxisLabel
    {
      get
      {
        return _TrackerXAxisLabel;
      }
      set
      {
        _TrackerXAxisLabel = value;
        RaisedPropertyChanged("TrackerXAxisLabel");
      }
    }
    public string TrackerYAxisLabel
    {
      get
      {
        return _TrackerYAxisLabel;
      }
      set
      {
        _TrackerYAxisLabel = value;
        RaisedPropertyChanged("TrackerYAxisLabel");
      }
    }
    public string TrackerZAxisLabel
    {
      get
      {
        return _TrackerZAxisLabel;
      }
      set
      {
        _TrackerZAxisLabel = value;
        RaisedPropertyChanged("TrackerZAxisLabel");
      }
    }
    public Visibility FrameSelectionVisibility
    {
      get
      {
        return _FrameSelectionVisibility;
      }
      set
      {
        _FrameSelectionVisibility = value;
        RaisedPropertyChanged("FrameSelectionVisibility");
      }
    }
    public ObservableCollection<string> CoordFramesList
    {
      get
      {
        return _CoordFramesList;
      }
      set
      {
        _CoordFramesList = value;
        RaisedPropertyChanged("CoordFramesList");
      }
    }
    /// <summary>
    /// Name of the frame the readout is expressed in; UpdateRealTimeInfo looks the frame up by this
    /// name, and deleting that frame moves the selection to the first remaining entry.
    /// </summary>
    public string CoordFrameName
    {
      get
      {
        return _CoordFrameName;
      }
      set
      {
        _CoordFrameName = value;
        RaisedPropertyChanged("CoordFrameName");
      }
    }
    public string GDTValue
    {
      get
      {
        return _GDTValue;
      }
      set
      {
        _GDTValue = value;
        RaisedPropertyChanged("GDTValue");
      }
    }
    public string GDTLabel
    {
      get
      {
        return _GDTLabel;
      }
      set
      {
        _GDTLabel = value;
        RaisedPropertyChanged("GDTLabel");
      }
    }
    /// <summary>
    /// All three tracker grids start collapsed in InitialGUIUpdates.
    /// </summary>
    public Visibility TrackerGridvProbe
    {
      get
      {
        return _TrackerGridvProbe;
      }
      set
      {
        _TrackerGridvProbe = value;
        RaisedPropertyChanged("TrackerGridvProbe");
      }
    }
    public Visibility TrackerGridGDT
    {
      get
      {
        return _TrackerGridGDT;
      }
      set
      {
        _TrackerGridGDT = value;
        RaisedPropertyChanged("TrackerGridGDT");
      }
    }
    public Visibility TrackerGridSixDOF
    {
      get
      {
        return _TrackerGridSixDOF;
      }
      set
      {
        _TrackerGridSixDOF = value;
        RaisedPropertyChanged("TrackerGridSixDOF");
      }
    }
    /// <summary>
    /// Reads and writes the shared display setting directly, so a set here changes the brush for
    /// every user of that setting, but only this instance raises a change notification.
    /// </summary>
    public Brush RectangleStrokeBrush
    {
      get
      {
        return MeasurePro.DialoguesModels.MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor;
      }
      set
      {
        MeasurePro.DialoguesModels.MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value;
        RaisedPropertyChanged("RectangleStrokeBrush");
      }
    }
    #endregion

    #region Property Changed
    public event PropertyChangedEventHandler PropertyChanged;
    protected void RaisedPropertyChanged(string propertyName)
    {
      // The null check skips raising when no view has subscribed.
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    #region GUI Event Handler
    /// <summary>
    /// Initial GUI updates
    /// </summary>
    void InitialGUIUpdates()
    {
      try
      {
        TrackerXAxisLabel = "X";
        TrackerYAxisLabel = "Y";
        TrackerZAxisLabel = "Z";
        GDTLabel = Properties.Resources.FormError;
        TrackerGridvProbe = Visibility.Collapsed;
        TrackerGridGDT = Visibility.Collapsed;
        TrackerGridSixDOF = Visibility.Collapsed;
        // The names are gathered in a local collection and assigned once, so bindings see a single
        // CoordFramesList change instead of one per name.
        ObservableCollection<string> temp = new ObservableCollection<string>();
        foreach (string frameName in mainWindowM.TreeModel.GetAllCoordinateFrameNames())
        {
          temp.Add(frameName);
        }
        CoordFramesList = temp;
        // Starts on the tree model's active frame, so the first readout matches the active
        // coordinate frame.
        CoordFrameName = TreeModel.ActiveCoordinateFrame.DisplayName;
        // The frame picker appears only when there is a choice: one frame gives Collapsed, two or
        // more give Visible.
        FrameSelectionVisibility = (CoordFramesList.Count > 1) ? Visibility.Visible : Visibility.Collapsed;
      }
      catch (Exception e)
      {
        LogError.logger.Error("Exception Message: " + e.Message);
        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
      }
    }

    /// <summary>
    /// Event handler when coordinate frames been added or deleted
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void TreeModel_CoordinateFrameAddedDeletedEvent(object sender, CoordinateFrameAddedDeletedArgs e)
    {
      try
      {
        // List edits run on the UI dispatcher, where WPF expects a bound ObservableCollection to
        // be changed.
        InvokeUIAction(() =>
        {
          // AddedOrDeleted true means a frame was added; false means one was removed.
          if (e.AddedOrDeleted)
          {
            CoordFramesList.Add(e.FrameName);
          }
          else
          {
            // Checked before Remove, because afterwards the name is gone; with frames A, B, C, B
            // shown and B deleted, the selection falls back to A.
            bool currentSelectedFrameIsDeleted = (CoordFrameName == e.FrameName);
            CoordFramesList.Remove(e.FrameName);
            if (currentSelectedFrameIsDeleted)
            {
              CoordFrameName = CoordFramesList[0];
            }
          }
          // Recomputed after either change, so deleting one of two frames hides the picker.
          FrameSelectionVisibility = (CoordFramesList.Count > 1) ? Visibility.Visible : Visibility.Collapsed;
        }, true, DispatcherPriority.Normal);
      }
      catch (Exception r)
      {
        LogError.logger.Error("Exception Message: " + r.Message);
        LogError.logger.Error("Exception Stack Trace: " + r.StackTrace);
      }
    }
    #endregion

    #region Methods
    //Update Real Time Info into DRO
    public void UpdateRealTimeInfo(MeasurePro.Wrappers.POINT_DATA liveData)
    {
      try
      {
        Point3D point = new Point3D(liveData.Xe, liveData.Ye, liveData.Ze);

        // The point is converted with the inverse of the probe handle's frame, then with the
        // active frame in the active device position, then into the frame named by CoordFrameName;
        // each step works on the previous result, so the order cannot change.
        point.ConvertToCoord(ProGageHandle.CoordinateFrame.GetInverse4d());
        point.ConvertToFrame(mainWindowM.TreeModel.GetActiveFrameInActiveDevicePosition());
        point.ConvertToCoord(mainWindowM.TreeModel.GetCoordinateFrame(CoordFrameName));

        // Each coordinate is converted to the selected length unit and formatted separately, and
        // each set raises its own notification.
        DROXAxis = ConvertToSelectedLengthUnitAndToString(point.X);
        DROYAxis = ConvertToSelectedLengthUnitAndToString(point.Y);
        DROZAxis = ConvertToSelectedLengthUnitAndToString(point.Z);

      }
      catch (Exception e)
      {
        // On failure the readout keeps its previous values.
        LogError.logger.Error("Exception Message: " + e.Message);
        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
      }
    }
    public void UpdateRealTimeInfoInvalid()
    {
      try
      {
        // Dashes replace the numbers so that no earlier position stays on screen.
        DROXAxis = "-----";
        DROYAxis = "-----";
        DROZAxis = "-----";
      }
      catch (Exception e)
      {
        LogError.logger.Error("Exception Message: " + e.Message);
        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
      }

    }
    #endregion
  }
}
