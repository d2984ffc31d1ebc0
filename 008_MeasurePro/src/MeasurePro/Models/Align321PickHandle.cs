/*
 * Runs an interactive Align321 alignment in two phases. First it collects six nominal points
 * picked on the CAD model, then six measured points, and pairs the nth measured point with the nth
 * nominal for display. The constructor you call decides which TreeModel.PointFeatureAddedEvent
 * handler is hooked up: the two-argument one finishes by opening the results dialog or calling
 * TreeModel.Align321, and the one-argument one only collects points. Pressing Z calls Undo, which
 * walks back through the measured points first and then the nominals. Destroy must be called to
 * unhook both events and reset the operation mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using API.Globals;

using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Views;

using Point = API.Globals.PointFeature;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models;

public class Align321PickHandle
{
    /// <summary>
    /// Owner of the overlay visibility and step text shown to the user, and the source of the
    /// TreeModel used for instruments, point deletion and the final alignment.
    /// </summary>
    private MainWindowM mainWindow;
    /// <summary>
    /// Set to 6 in both constructors. Each phase ends when its collection reaches this count, and
    /// the progress messages are built from it.
    /// </summary>
    private int MaxPointsCount;
    private double[] PointOffset;
    /// <summary>
    /// Phase switch for the event handlers. While false, only nominal features are accepted; once
    /// six nominals exist it becomes true and only non-nominal features are accepted. Undo can set
    /// it back to false.
    /// </summary>
    private bool IsNominalPointCollectionDone;
    /// <summary>
    /// Created only when the two-argument constructor was given true and all twelve points are in.
    /// Destroy closes it.
    /// </summary>
    private Dialogues.Alignment321 Align321Window;
    /// <summary>
    /// Only the two-argument constructor assigns it, so it stays false for the one-argument
    /// constructor, whose handler never reads it anyway.
    /// </summary>
    private readonly bool ShowResultsWindowAtTheEnd;

    #region Properties

    /// <summary>
    /// Keyed by feature name. Dictionary.Add throws on a repeated name; the handler's catch logs
    /// it, and because the throw happens before the name list is updated, both collections stay in
    /// step.
    /// </summary>
    private Dictionary<string, Point> NominalPoints { get; set; }
    /// <summary>
    /// Keeps pick order. The handlers look up the nominal paired with a measured point by indexing
    /// this list with MeasuredPoints.Count - 1.
    /// </summary>
    private List<string> NominalPointsNames { get; set; }

    /// <summary>
    /// Passed through to VisualizeUtilities.AddPointTarget for each measured marker. It stays empty
    /// unless a caller sets it.
    /// </summary>
    public string CADSelectedName { get; set; } = string.Empty;

    /// <summary>
    /// Keyed by the tree node display name, not by the feature name used for nominals.
    /// </summary>
    private Dictionary<string, Point> MeasuredPoints { get; set; }

    #endregion

    #region User Functions

    /// <summary>
    /// Starts a session that ends in a calculation. Any exception here is only logged, so the
    /// object can be left half set up, for example with its collections still null.
    /// </summary>
    public Align321PickHandle(MainWindowM windowM, bool showResultsWindowAtTheEnd)
    {
        try
        {
            this.mainWindow = windowM;
            this.mainWindow.VizOverlayContentVis = Visibility.Visible;
            this.UpdateText(Resources.VizMessToStartPleasePickANominalPointFromCADRightClickOnDesiredPositionOnCADToPick);
            TreeModel.MPCurrentOperationMode = MPOperationMode.Align321Pick;
            TreeModel.PointFeatureAddedEvent += this.TreeModel_PointFeatureAddedEvent;
            ToolGrid.ToolGridKeyboardPressEvent += this.ToolGrid_ToolGridKeyboardPressEvent;

            // MaxPointsCount is assigned before PointOffset so that the array gets six slots;
            // swapping these two lines would create an empty array.
            this.MaxPointsCount = 6;
            this.NominalPoints = new Dictionary<string, Point>();
            this.NominalPointsNames = new List<string>();
            this.MeasuredPoints = new Dictionary<string, Point>();
            this.IsNominalPointCollectionDone = false;
            this.Align321Window = null;
            this.ShowResultsWindowAtTheEnd = showResultsWindowAtTheEnd;
            this.PointOffset = new double[this.MaxPointsCount];
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Starts a collect-only session: it hooks the handler without a final step and also sets
    /// VisualizeUtilities.EnableHoopsViewUpdate to false, which the other constructor does not do.
    /// </summary>
    public Align321PickHandle(MainWindowM windowM)
    {
        try
        {
            this.mainWindow = windowM;
            this.mainWindow.VizOverlayContentVis = Visibility.Visible;
            this.UpdateText(Resources.VizMessToStartPleasePickANominalPointFromCADRightClickOnDesiredPositionOnCADToPick);
            TreeModel.MPCurrentOperationMode = MPOperationMode.Align321Pick;
            TreeModel.PointFeatureAddedEvent += this.TreeModel_PointFeatureAddedEventWoEnd;
            ToolGrid.ToolGridKeyboardPressEvent += this.ToolGrid_ToolGridKeyboardPressEvent;

            this.MaxPointsCount = 6;
            this.NominalPoints = new Dictionary<string, Point>();
            this.NominalPointsNames = new List<string>();
            this.MeasuredPoints = new Dictionary<string, Point>();
            this.IsNominalPointCollectionDone = false;
            this.Align321Window = null;
            this.PointOffset = new double[this.MaxPointsCount];
            VisualizeUtilities.EnableHoopsViewUpdate = false;
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Tears the session down. Both handlers are removed because the class does not record which
    /// one was added, and removing a delegate that was never added has no effect in C#.
    /// IsNominalPointCollectionDone is not reset here.
    /// </summary>
    public void Destroy()
    {
        try
        {
            if (this.Align321Window != null)
            {
                this.Align321Window.Close();
                this.Align321Window = null;
            }

            this.mainWindow.VizOverlayContentVis = Visibility.Collapsed;
            // An empty string clears the step text that UpdateText writes to the main window.
            this.UpdateText(string.Empty);

            this.NominalPoints.Clear();
            this.NominalPointsNames.Clear();
            this.MeasuredPoints.Clear();
            TreeModel.MPCurrentOperationMode = MPOperationMode.None;
            TreeModel.PointFeatureAddedEvent -= this.TreeModel_PointFeatureAddedEvent;
            TreeModel.PointFeatureAddedEvent -= this.TreeModel_PointFeatureAddedEventWoEnd;

            ToolGrid.ToolGridKeyboardPressEvent -= this.ToolGrid_ToolGridKeyboardPressEvent;
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Returns the internal list itself rather than a copy, so a caller that modifies it changes
    /// the pick order the handlers rely on.
    /// </summary>
    public List<string> GetNominalPoints()
    {
        var nomPoints = new List<string>();
        try
        {
            nomPoints = this.NominalPointsNames;
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }

        return nomPoints;
    }

    /// <summary>
    /// Returns a new list of measured keys, so changing it does not affect this object.
    /// </summary>
    public List<string> GetMeasuredPoints()
    {
        var measPoints = new List<string>();
        try
        {
            measPoints = this.MeasuredPoints.Keys.ToList();
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }

        return measPoints;
    }

    #endregion

    #region Internal Functions

    /// <summary>
    /// Reacts to the Z key without checking modifiers, so any keypress the ToolGrid reports with
    /// Key.Z triggers Undo.
    /// </summary>
    private void ToolGrid_ToolGridKeyboardPressEvent(object sender, ToolGridKeyboardPressArgs e)
    {
        try
        {
            if (e.e.Key == System.Windows.Input.Key.Z)
            {
                this.Undo();
            }
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Handler used by the two-argument constructor, called once for each point feature added to
    /// the tree. In the nominal phase, non-nominal features are ignored; in the measured phase,
    /// nominal features are ignored.
    /// </summary>
    private void TreeModel_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
    {
        try
        {
            var point = e.SinglePointFeature;
            if (!this.IsNominalPointCollectionDone)
            {
                if (e.SinglePointFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                    this.NominalPoints.Count <= this.MaxPointsCount)
                {
                    this.NominalPoints.Add(e.SinglePointFeature.FeatureDetails.FeatureName, point);
                    this.NominalPointsNames.Add(e.SinglePointFeature.FeatureDetails.FeatureName);
                    var add = string.Empty;
                    // After the third and fifth nominal picks, the user is asked to move to a
                    // different surface. For example, after the fifth pick the text reads "1/6. "
                    // followed by that prompt.
                    if (this.NominalPoints.Count == 3 || this.NominalPoints.Count == 5)
                    {
                        add = Resources.VizMessPickPointsOnADifferentSurfaceOfTheSameCAD;
                    }

                    // Remaining is MaxPointsCount minus the count. After four picks this gives 6 -
                    // 4 = 2, shown as "2/6. " with an empty suffix.
                    this.UpdateText(Resources.VizMessNominalPointsRemaining + (this.MaxPointsCount - this.NominalPoints.Count) + "/" + this.MaxPointsCount + ". " + add);
                }

                // When the sixth nominal arrives, the phase flips and probing starts on the active
                // instrument. A laser tracker with its beam locked starts continuous probing, an
                // unlocked one gets stable probing, and a LADAR opens its window.
                if (this.NominalPoints.Count == this.MaxPointsCount)
                {
                    this.IsNominalPointCollectionDone = true;
                    if (this.mainWindow.TreeModel.AnyInstrumentConnected())
                    {
                        this.UpdateText(Resources.VizMessNominalPointsCompletedPleaseMoveTargetOnThePartAndMeasurePoints);
                        // The inner try keeps an instrument failure local: it is logged, while the
                        // phase flip and message already applied remain in effect.
                        try
                        {
                            var activeInstrument = this.mainWindow.TreeModel.GetActiveInstrument();
                            if (activeInstrument is LaserTrackerHandle laserTracker && laserTracker.IsDeviceConnected)
                            {
                                if (laserTracker.IsBeamLockedOnAcc())
                                {
                                    this.mainWindow.LaserTrackerStartContiProbingCommandFunc(laserTracker.DisplayName);
                                }
                                else
                                {
                                    this.mainWindow.LaserTrackerStableProbingFunc(laserTracker.DisplayName);
                                }
                            }
                            else if (activeInstrument is LADARHandle ladar && ladar.IsDeviceConnected)
                            {
                                this.mainWindow.LDOpenixteVioWindow(ladar.DisplayName);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }
                    else
                    {
                        this.UpdateText(Resources.VizMessNominalPointsCompletedPleaseConnectAnInstrumentMoveTargetOnThePartAndMeasurePoint);
                    }
                }
            }
            else
            {
                // Measured phase: each non-nominal point is stored under its node display name and
                // counted down.
                if (e.SinglePointFeature.FeatureDetails.FeatureNominalType != FeatureNominalType.Nominal && this.MeasuredPoints.Count <= this.MaxPointsCount)
                {
                    this.MeasuredPoints.Add(e.NodeDisplayName, point);
                    this.UpdateText(Resources.VizMessMeasuredPointsRemaining + (this.MaxPointsCount - this.MeasuredPoints.Count) + "/" + this.MaxPointsCount);

                    Vector3D normalVector = null;
                    // A normal is passed on only when all three components are nonzero. A normal
                    // such as (0, 0, 1) therefore counts as absent, and the marker gets null.
                    if (e.SinglePointFeature.GetNormal() != null && e.SinglePointFeature.GetNormal().X != 0 && e.SinglePointFeature.GetNormal().Y != 0 && e.SinglePointFeature.GetNormal().Z != 0)
                    {
                        normalVector = new Vector3D(this.MeasuredPoints[e.NodeDisplayName].GetNormal().X, this.MeasuredPoints[e.NodeDisplayName].GetNormal().Y, this.MeasuredPoints[e.NodeDisplayName].GetNormal().Z);
                    }

                    // The marker is drawn at the centre of the nominal with the same pick index.
                    // For example, the second measured point uses NominalPointsNames[1].
                    VisualizeUtilities.AddPointTarget(this.NominalPoints[this.NominalPointsNames[this.MeasuredPoints.Count - 1]].Center, e.NodeDisplayName, FeatureNominalType.Measured, normalVector, this.CADSelectedName);
                }

                // The calculation starts only when both collections hold exactly six points.
                if (this.MeasuredPoints.Count == this.MaxPointsCount &&
                    this.NominalPoints.Count == this.MeasuredPoints.Count &&
                    this.NominalPoints.Count == this.MaxPointsCount)
                {
                    this.UpdateText(Resources.VizMessNominalAndMeasuredPointsCollectionCompletedCalculatingNow);

                    if (this.ShowResultsWindowAtTheEnd)
                    {
                        // The dialog is constructed and shown inside the action handed to
                        // InvokeUIAction, with the main window as its owner.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // The dialog takes the nominal list first and the measured list
                            // second.
                            this.Align321Window = new Dialogues.Alignment321(this.mainWindow, this.NominalPoints.Values.ToList(), this.MeasuredPoints.Values.ToList())
                            { Owner = MainWindow.Instance };
                            this.Align321Window.Show();
                        });
                    }
                    else
                    {
                        // Without the dialog, the alignment is run directly. Note that
                        // TreeModel.Align321 receives measured first and nominal second, the
                        // reverse of the dialog's order, with a default AlignmentInfo.
                        this.mainWindow.TreeModel.Align321(this.MeasuredPoints.Values.ToList(), this.NominalPoints.Values.ToList(), new AlignmentInfo());
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Same two phases as TreeModel_PointFeatureAddedEvent, but reaching six measured points
    /// triggers nothing further. The caller is expected to read the results through
    /// GetNominalPoints and GetMeasuredPoints.
    /// </summary>
    private void TreeModel_PointFeatureAddedEventWoEnd(object sender, PointFeatureAddedEventArgs e)
    {
        try
        {
            var point = e.SinglePointFeature;
            if (!this.IsNominalPointCollectionDone)
            {
                if (e.SinglePointFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                    this.NominalPoints.Count <= this.MaxPointsCount)
                {
                    this.NominalPoints.Add(e.SinglePointFeature.FeatureDetails.FeatureName, point);
                    this.NominalPointsNames.Add(e.SinglePointFeature.FeatureDetails.FeatureName);
                    var add = string.Empty;
                    if (this.NominalPoints.Count == 3 || this.NominalPoints.Count == 5)
                    {
                        add = Resources.VizMessPickPointsOnADifferentSurfaceOfTheSameCAD;
                    }

                    this.UpdateText(Resources.VizMessNominalPointsRemaining + (this.MaxPointsCount - this.NominalPoints.Count) + "/" + this.MaxPointsCount + ". " + add);
                }

                if (this.NominalPoints.Count == this.MaxPointsCount)
                {
                    this.IsNominalPointCollectionDone = true;
                    if (this.mainWindow.TreeModel.AnyInstrumentConnected())
                    {
                        this.UpdateText(Resources.VizMessNominalPointsCompletedPleaseMoveTargetOnThePartAndMeasurePoints);
                        try
                        {
                            var activeInstrument = this.mainWindow.TreeModel.GetActiveInstrument();
                            if (activeInstrument is LaserTrackerHandle laserTracker && laserTracker.IsDeviceConnected)
                            {
                                if (laserTracker.IsBeamLockedOnAcc())
                                {
                                    this.mainWindow.LaserTrackerStartContiProbingCommandFunc(laserTracker.DisplayName);
                                }
                                else
                                {
                                    this.mainWindow.LaserTrackerStableProbingFunc(laserTracker.DisplayName);
                                }
                            }
                            else if (activeInstrument is LADARHandle ladar && ladar.IsDeviceConnected)
                            {
                                this.mainWindow.LDOpenixteVioWindow(ladar.DisplayName);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }
                    else
                    {
                        this.UpdateText(Resources.VizMessNominalPointsCompletedPleaseConnectAnInstrumentMoveTargetOnThePartAndMeasurePoint);
                    }
                }
            }
            else
            {
                if (e.SinglePointFeature.FeatureDetails.FeatureNominalType != FeatureNominalType.Nominal && this.MeasuredPoints.Count <= this.MaxPointsCount)
                {
                    this.MeasuredPoints.Add(e.NodeDisplayName, point);
                    this.UpdateText(Resources.VizMessMeasuredPointsRemaining + (this.MaxPointsCount - this.MeasuredPoints.Count) + "/" + this.MaxPointsCount);

                    Vector3D normalVector = null;
                    // Reads the normal back from the stored entry, which is the same object as
                    // e.SinglePointFeature. The same all-components-nonzero rule applies.
                    if (this.MeasuredPoints[e.NodeDisplayName].GetNormal() != null && this.MeasuredPoints[e.NodeDisplayName].GetNormal().X != 0 && this.MeasuredPoints[e.NodeDisplayName].GetNormal().Y != 0 && this.MeasuredPoints[e.NodeDisplayName].GetNormal().Z != 0)
                    {
                        normalVector = new Vector3D(this.MeasuredPoints[e.NodeDisplayName].GetNormal().X, this.MeasuredPoints[e.NodeDisplayName].GetNormal().Y, this.MeasuredPoints[e.NodeDisplayName].GetNormal().Z);
                    }

                    VisualizeUtilities.AddPointTarget(this.NominalPoints[this.NominalPointsNames[this.MeasuredPoints.Count - 1]].Center, e.NodeDisplayName, FeatureNominalType.Measured, normalVector, this.CADSelectedName);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// The single place that writes the step text. A failure while writing is logged and swallowed,
    /// so callers continue.
    /// </summary>
    private void UpdateText(string val)
    {
        try
        {
            this.mainWindow.VizStepsContent = val;
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Removes the most recent point, taking measured points first so that the nominal/measured
    /// pairing by index stays consistent. It also deletes the point's marker and its tree entry.
    /// </summary>
    private void Undo()
    {
        try
        {
            if (this.MeasuredPoints.Count > 0)
            {
                // Last() takes the final entry in the dictionary's enumeration order, which the
                // handlers fill in pick order.
                var toRemove = this.MeasuredPoints.Last();
                this.MeasuredPoints.Remove(toRemove.Key);

                // Unlike the handlers, this message has no "/6" suffix. For example, removing the
                // fourth measured point shows 6 - 3 = 3.
                this.UpdateText(Resources.VizMessMeasuredPointsRemaining + (this.MaxPointsCount - this.MeasuredPoints.Count));
                VisualizeUtilities.DeletePointTarget(toRemove.Key);

                this.mainWindow.TreeModel.DeletePoints(toRemove.Key, false);
            }
            else if (this.NominalPoints.Count > 0)
            {
                var toRemove = this.NominalPoints.Last();
                this.NominalPoints.Remove(toRemove.Key);
                // List.Remove deletes the first matching name. Names are unique here because the
                // dictionary would have rejected a duplicate.
                this.NominalPointsNames.Remove(toRemove.Key);

                var add = string.Empty;
                if (this.NominalPoints.Count == 3 || this.NominalPoints.Count == 5)
                {
                    add = Resources.VizMessPickPointsOnADifferentSurfaceOfTheSameCAD;
                }

                // After a removal, the nominal count is below six whenever the collection held at
                // most six, so the else branch is the one normally taken.
                if (this.NominalPoints.Count == this.MaxPointsCount)
                {
                    this.IsNominalPointCollectionDone = true;
                    if (this.mainWindow.TreeModel.AnyInstrumentConnected())
                    {
                        this.UpdateText(Resources.VizMessNominalPointsCompletedPleaseMoveTargetOnThePartAndMeasurePoints);
                    }
                    else
                    {
                        this.UpdateText(Resources.VizMessNominalPointsCompletedPleaseConnectAnInstrumentMoveTargetOnThePartAndMeasurePoint);
                    }
                }
                else
                {
                    // Returning to the nominal phase means the next nominal pick is accepted
                    // again. For example, undoing from six nominals and no measured points leaves
                    // five, so the text shows 1 remaining plus the different-surface prompt.
                    this.IsNominalPointCollectionDone = false;
                    this.UpdateText(Resources.VizMessNominalPointsRemaining + (this.MaxPointsCount - this.NominalPoints.Count) + ". " + add);
                }

                // The marker and the tree point are deleted after the text update. The second
                // argument to DeletePoints is false, the same as in the measured branch.
                VisualizeUtilities.DeletePointTarget(toRemove.Key);
                this.mainWindow.TreeModel.DeletePoints(toRemove.Key, false);
            }
        }
        catch (Exception ex)
        {
            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }

    #endregion
}
