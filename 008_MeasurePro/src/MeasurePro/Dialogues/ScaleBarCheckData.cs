/*
 * Holds one scale bar check row: two point features, the distance relationship built between them
 * in the feature tree, and the formatted measured length, deviation, tolerance and pass/fail brush
 * shown for it. Points arrive one at a time through AssignPoint. Setting the second point name
 * triggers CreateRelationship, which resolves both features by name, rebuilds the relationship and
 * compares it with the owning ScaleBarCheckModel's nominal, uncertainty and tolerance mode. Public
 * methods log exceptions instead of throwing and report through an ErrorCode. Setters raise
 * PropertyChanged so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Hoops;
using API.Globals;

using System.Web.Http;
using RobotInterface;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Reflection.Emit;
using MeasurePro.Models;
using MathNet.Numerics.Optimization;
using MeasurePro.DialoguesModels;
using ErrorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode;

namespace MeasurePro.Dialogues
{
    public class ScaleBarCheckData : INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// The pair being measured. AssignPoint fills point1 first and point2 second; the model's
        /// event handlers test point2 for null to decide whether this row still has an open slot.
        /// </summary>
        public APIFeatureBase point1;
        public APIFeatureBase point2;
        private RelationshipDetails _relationship;
        /// <summary>
        /// The tree relationship currently owned by this row, or null before both points exist.
        /// CreateRelationship replaces it, and the model only recalculates rows where it is set.
        /// </summary>
        public RelationshipDetails relationship { get => _relationship; set { _relationship = value; RaisedPropertyChanged("relationship"); } }



        /// <summary>
        /// The owning model, which supplies the tree, the nominal, the uncertainty and the
        /// tolerance mode.
        /// </summary>
        private ScaleBarCheckModel scaleBarM;

        private string _Point1Name;
        private string _Point2Name;
        private string _MeasuredLen;
        private string _Tolerance;
        private string _Deviation;

        /// <summary>
        /// Red when the deviation exceeds the tolerance in use, green when within it, black when a
        /// nominal is set but the manual uncertainty is zero.
        /// </summary>
        private Brush _BigDeviation;

        /// <summary>
        /// Text distances for each feature. The model can copy them into the relationship, where
        /// the device tolerance formula parses them.
        /// </summary>
        private string _Distance1;
        private string _Distance2;
        #endregion Variables
        #region Constructor
        public ScaleBarCheckData(ScaleBarCheckModel scaleModel)
        {
            try
            {
                point1 = null;
                point2 = null;
                relationship = null;
                scaleBarM = scaleModel;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        #endregion Constructor
        #region MeasureProException

        #endregion MeasureProException

        #region Functions

        /// <summary>
        /// This creates and calculates a distance relationship for the two points selected
        /// </summary>
        /// <returns> ErrorCode containing success or failed status </returns>
        public ErrorCode CreateRelationship()
        {
            // Starts as failed, so an exception caught below returns MP_TASK_FAILED.
            ErrorCode success = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Features are looked up by the current names, not taken from point1/point2, so a
                // name typed into the row replaces an assigned point.
                point1 = scaleBarM.mainWindowM.TreeModel.GetFeature(Point1Name);
                point2 = scaleBarM.mainWindowM.TreeModel.GetFeature(Point2Name);

                if (point1 == null || point2 == null)
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;

                string rDisplayName = "ScaleBarLength";
                // When rebuilding, the old relationship is removed from the tree first and its
                // display name is reused, so the row keeps one relationship under a stable name
                // instead of adding a new one each time.
                if (relationship != null)
                {
                    rDisplayName = relationship.DisplayName;
                    List<string> rNames = new List<string>();
                    rNames.Add(relationship.DisplayName);
                    scaleBarM.mainWindowM.TreeModel.DeleteRelationshipAndNode(rNames);

                }
                scaleBarM.mainWindowM.TreeModel.CalculateRelationshipAndAdd(point1, point2, rDisplayName, RelationshipType.Distance);
                // Reads back the relationship just added, using the tree's record of the last
                // created relationship name.
                relationship = scaleBarM.mainWindowM.TreeModel.GetRelationship(scaleBarM.mainWindowM.TreeModel.GetLastCreatedRelationship());
                // Formats with a fixed number of decimals from the settings. With precision 3,
                // 1.23456 becomes "1.235".
                this.MeasuredLen = relationship.value.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                double nominal = scaleBarM.Nominal;
                // Nominal is -1 when the model could not resolve the nominal text, so only the
                // measured length is refreshed in that case. Deviation, tolerance and colour keep
                // their previous values.
                if (nominal > 0)
                {
                    relationship.Nominal = nominal;
                    relationship.Deviation = relationship.value - nominal;
                    this.Deviation = relationship.Deviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                    // Takes the absolute value, so a negative uncertainty entry acts as its
                    // positive counterpart.
                    double uncertianty = Math.Abs(scaleBarM.Uncertainty);
                    this.Tolerance = uncertianty.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                    if (uncertianty != 0)
                    {
                        relationship.Tolerance = uncertianty;
                        if (Math.Abs(relationship.Deviation) > uncertianty)
                            this.BigDeviation = Brushes.Red;
                        else
                            this.BigDeviation = Brushes.Green;
                    }
                    else
                    {
                        this.BigDeviation = Brushes.Black;
                    }
                    // In device mode the manual tolerance set above is replaced by one computed
                    // from the connected instrument's settings entry.
                    if (scaleBarM.DeviceTolerance)
                    {
                        double deviceUncertainty = 0;
                        DeviceTolerances toleranceDevice = new DeviceTolerances();
                        LADARHandle ladar = this.scaleBarM.mainWindowM.GetActiveLADAR();
                        // Entries are checked in order, so a connected tracker with a matching
                        // model overrides the LADAR entry. With neither, the default-constructed
                        // DeviceTolerances is used.
                        if (ladar != null && ladar.IsDeviceConnected)
                        {
                            toleranceDevice = MeasureProSetting.MPSettings.Tolerances["LADAR"];
                        }
                        LaserTrackerHandle tracker = this.scaleBarM.mainWindowM.GetActiveLaserTracker("LaserTracker");
                        if (tracker != null && tracker.IsDeviceConnected)
                        {
                            if (tracker.LTDevice.device_model == api_csharp.lt.DeviceModel.API_PAPA_DEVICE_TYPE)
                                toleranceDevice = MeasureProSetting.MPSettings.Tolerances["iLT"];
                            if (tracker.LTDevice.device_model == api_csharp.lt.DeviceModel.API_RADIAN_PLUS_DEVICE_TYPE)
                                toleranceDevice = MeasureProSetting.MPSettings.Tolerances["RadianPlus"];
                            if (tracker.LTDevice.device_model == api_csharp.lt.DeviceModel.API_RADIAN_PRO_DEVICE_TYPE)
                                toleranceDevice = MeasureProSetting.MPSettings.Tolerances["RadianPro"];
                        }
                        // Combines the two per-point errors, each BaseError + EPM × that feature's
                        // distance, as a root sum of squares. Example: BaseError 10, EPM 5,
                        // distances "2" and "4" give terms 20 and 30, and sqrt(400 + 900) ≈ 36.06.
                        deviceUncertainty = Math.Sqrt(Math.Pow(toleranceDevice.BaseError + toleranceDevice.EPM * Double.Parse(relationship.Feature1Distance), 2) + Math.Pow(toleranceDevice.BaseError + toleranceDevice.EPM * Double.Parse(relationship.Feature2Distance), 2));


                        // A zero result is reported as no instrument. The early return skips the
                        // annotation and tree update below.
                        if (deviceUncertainty == 0)
                            return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                        // The device figure is in units 1000 times smaller than the relationship
                        // value. In the example, 36.06 becomes a tolerance of 0.03606, and a
                        // deviation of 0.05 (50 after scaling) is shown red.
                        relationship.Tolerance = deviceUncertainty / 1000;
                        this.Tolerance = relationship.Tolerance.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                        if (Math.Abs(relationship.Deviation * 1000) > deviceUncertainty)
                            this.BigDeviation = Brushes.Red;
                        else
                            this.BigDeviation = Brushes.Green;

                    }

                }

                // Pushes the updated values to the relationship's 3D annotation and its tree
                // entry.
                VisualizeUtilities.UpdateNewAnnotation(relationship, true);
                scaleBarM.mainWindowM.TreeModel.UpdateRelationshipInfo(relationship.DisplayName);
                success = ErrorCode.MP_TASK_SUCCESS;

                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Assigns point to be used for distance calculation 
        /// </summary>
        /// <param name="point"> The point being assigned </param>
        /// <returns> ErrorCode containing success or failed status </returns>
        public ErrorCode AssignPoint(APIFeatureBase point)
        {
            ErrorCode success = ErrorCode.MP_TASK_FAILED;
            try
            {

                // Fills the first empty slot. If both slots are already set, the point is ignored
                // and success is still returned.
                if (point1 == null)
                {
                    point1 = point;
                    // Setting a name goes through the property setter, which runs
                    // CreateRelationship once the other name is non-empty. So the second
                    // assignment computes the distance.
                    this.Point1Name = point1.FeatureDetails.FeatureName;
                }
                else if (point2 == null)
                {
                    point2 = point;
                    this.Point2Name = point2.FeatureDetails.FeatureName;
                }
                success = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return success;
        }
        /// <summary>
        /// Deletes relationship created when removing scalebartest from view
        /// </summary>
        /// <returns> ErrorCode containing success or failed status </returns>
        public ErrorCode DeleteRelationship()
        {
            ErrorCode success = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Removes this row's relationship and its tree node by display name. With no
                // relationship nothing is touched.
                if (relationship != null)
                {
                    List<string> rNames = new List<string>();
                    rNames.Add(relationship.DisplayName);
                    scaleBarM.mainWindowM.TreeModel.DeleteRelationshipAndNode(rNames);

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return success;
        }
        #endregion Functions
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies bindings that the named property changed. Nothing happens when no handler is
        /// attached.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion Events

        #region Properties
        public string Point1Name
        {
            get => this._Point1Name;
            set
            {
                this._Point1Name = value;
                // The field is stored before recalculating, because CreateRelationship reads both
                // names through the getters.
                if (Point2Name != null && Point2Name != string.Empty)
                    CreateRelationship();
                // Notification is raised after the recalculation, so listeners see the name only
                // once the relationship has been rebuilt.
                this.RaisedPropertyChanged("Point1Name");
            }
        }
        public string Point2Name
        {
            get => this._Point2Name;
            set
            {
                this._Point2Name = value;
                if (Point1Name != null && Point1Name != string.Empty)
                    CreateRelationship();
                this.RaisedPropertyChanged("Point2Name");
            }
        }

        public string MeasuredLen
        {
            get => this._MeasuredLen;
            set
            {
                this._MeasuredLen = value;
                this.RaisedPropertyChanged("MeasuredLen");
            }

        }
        public string Tolerance
        {
            get => this._Tolerance;
            set
            {
                this._Tolerance = value;
                this.RaisedPropertyChanged("Tolerance");
            }

        }
        public string Deviation
        {
            get => this._Deviation;
            set
            {
                this._Deviation = value;
                this.RaisedPropertyChanged("Deviation");
            }

        }

        public Brush BigDeviation
        {
            get => this._BigDeviation;
            set
            {
                this._BigDeviation = value;
                this.RaisedPropertyChanged("BigDeviation");
            }

        }

        public string Distance1
        {
            get => this._Distance1;
            set
            {
                this._Distance1 = value;
                this.RaisedPropertyChanged("Distance1");
            }
        }
        public string Distance2
        {
            get => this._Distance2;
            set
            {
                this._Distance2 = value;
                this.RaisedPropertyChanged("Distance2");
            }
        }



        #endregion Properties
    }
}
