/*
 * Drives the scale bar check dialog: it keeps the list of point names, the collection of
 * ScaleBarCheckData rows, and the shared nominal, uncertainty and tolerance mode those rows read
 * during their calculation. Feature-added event handlers pair incoming points two at a time into
 * rows, filling the last row's open slot before starting a new one. Changing the nominal or
 * uncertainty saves it to MeasureProSetting, and changing any of these three recalculates every
 * row that already has a relationship.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.DialoguesModels;
using API.Globals;
using MeasurePro.Hoops;
using System.Windows;
using MeasurePro.Models;
using System.Reflection;
using ErrorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode;


namespace MeasurePro.Dialogues
{
    public class ScaleBarCheckModel : INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// Gives rows access to the feature tree and the active instruments.
        /// </summary>
        public MeasurePro.Models.MainWindowM mainWindowM = null;
        private ObservableCollection<ScaleBarCheckData> _ScaleBarCheckDataCollection = new ObservableCollection<ScaleBarCheckData>();
        private string _NominalLen;
        private double _Uncertainty;

        /// <summary>
        /// Numeric nominal used by rows. -1 marks nominal text that could not be resolved, and rows
        /// skip the deviation check unless it is above zero.
        /// </summary>
        public double Nominal = -1;

        private List<string> _PointNames;

        private bool _DeviceTolerance;

        private bool _ManualEntry;

        private Visibility _ManualEntryVis;

        private Visibility _DistanceVis;

        private bool _DistanceBool;
        #endregion Variables

        #region Constructor
        public ScaleBarCheckModel(MeasurePro.Models.MainWindowM mainwindow)
        {
            try
            {
                mainWindowM = mainwindow;

                // Clears the nominal first. The empty text doesn't resolve, so Nominal becomes -1
                // until the saved value is applied next.
                NominalLen = string.Empty;
                PointNames = mainWindowM.TreeModel.GetAllFeatureNamesOrdered();
                NominalLen = MeasureProSetting.MPSettings.ScaleBarTestNominalValue.ToString();
                // The Uncertainty and ManualEntry setters trigger recalculation, but the
                // collection is still empty here, so nothing is computed yet.
                Uncertainty = MeasureProSetting.MPSettings.ScaleBarTestDeviationValue;
                //tolerance false


                ManualEntry = true;
                // ManualEntry = true has already set this to false. This repeats that state
                // explicitly.
                DeviceTolerance = false;

                DistanceBool = false;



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
        #region Events


        public void TreeModel_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
        {
            ScaleBarCheckData newTestCheck;
            try
            {
                PointFeature newPointFeature = e.SinglePointFeature;
                if (newPointFeature != null)
                {
                    PointNames.Add(newPointFeature.FeatureDetails.FeatureName);

                    // Pairs points in arrival order. For points A, B, C: A starts row 1, B fills
                    // row 1's second slot and its distance is computed, and C starts row 2.
                    if (ScaleBarCheckDataCollection.Count > 0 && ScaleBarCheckDataCollection[ScaleBarCheckDataCollection.Count - 1].point2 == null)
                    {
                        ScaleBarCheckDataCollection[ScaleBarCheckDataCollection.Count - 1].AssignPoint(newPointFeature);
                        return;
                    }


                    newTestCheck = new ScaleBarCheckData(this);
                    // The row is added through the UI dispatcher because the bound
                    // ObservableCollection is changed from this event, which may be raised off the
                    // UI thread.
                    MeasureProUtilities.InvokeUIAction(() => { ScaleBarCheckDataCollection.Add(newTestCheck); });
                    // The point is assigned after the row is queued, so it lands in slot 1.
                    newTestCheck.AssignPoint(newPointFeature);



                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        public void TreeModel_FeatureAddedEvent(object sender, FeatureAddedEventArgs e)
        {
            try
            {
                // Resolves the feature from the node display name carried by the event. Unknown
                // names are ignored.
                APIFeatureBase feature = this.mainWindowM.TreeModel.GetFeature(e.NodeDisplayName);
                if (feature != null)
                {
                    PointNames.Add(feature.FeatureDetails.FeatureName);

                    if (ScaleBarCheckDataCollection.Count > 0 && ScaleBarCheckDataCollection[ScaleBarCheckDataCollection.Count - 1].point2 == null)
                    {
                        ScaleBarCheckDataCollection[ScaleBarCheckDataCollection.Count - 1].AssignPoint(feature);
                        return;
                    }

                    ScaleBarCheckData newCheck = new ScaleBarCheckData(this);
                    // Unlike the point handler, this adds to the collection directly on the
                    // calling thread.
                    ScaleBarCheckDataCollection.Add(newCheck);
                    newCheck.AssignPoint(feature);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }


        #endregion Events

        #region Functions
        /// <summary>
        /// Recalculates nominal and uncertainty values for all scale bar groups
        /// </summary>
        public void RecalulateRelationshipDeviation()
        {
            try
            {

                foreach (ScaleBarCheckData data in ScaleBarCheckDataCollection)
                {
                    // The nominal check is made inside the loop, but a null nominal text also
                    // passes it.
                    if (NominalLen != string.Empty)
                    {
                        // Only rows that already have a relationship are rebuilt. Rows still
                        // waiting for a second point are skipped.
                        if (data.relationship != null)
                        {
                            ErrorCode success = data.CreateRelationship();
                            // The first row that reports no instrument shows a message once and
                            // stops the loop, so later rows keep their previous values.
                            if (success == ErrorCode.MP_INSTRUMENT_NOT_CONNECTED)
                            {
                                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Inbuilt Device Tolerances are only added for Contoso LADAR and Contoso trackers. Please use a manual method.", "MeasurePro Error", MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "RecalulateRelationshipDeviation", true);
                                return;
                            }
                        }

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
        /// Checks if the nominal value is a relationship display name
        /// </summary>
        /// <param name="nom"> User input for nominal field</param>
        /// <returns> returns double of nominal value -1 if not found </returns>
        private double CheckNomRelationshipName(string nom)
        {
            double nomVal = -1;
            try
            {
                // Numeric text wins. For example, "500" returns 500 without consulting the tree.
                if (Double.TryParse(nom, out nomVal))
                    return nomVal;
                // TryParse leaves 0 in nomVal on failure, so the not-found marker is restored
                // before trying a relationship name.
                nomVal = -1;
                RelationshipDetails realtionship = mainWindowM.TreeModel.GetRelationship(nom);
                if (realtionship != null)
                {
                    // A relationship name is accepted only for distance relationships, whose
                    // measured value becomes the nominal. Any other type returns -1.
                    if (realtionship.RelationshipType == RelationshipType.Distance)
                        return realtionship.value;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return nomVal;

        }
        /// <summary>
        /// Updates the distance for the relationship 
        /// </summary>
        private void UpdateRelationshipDistances()
        {
            try
            {
                // DistanceBool decides whether the rows' entered distances feed the device
                // tolerance formula or are cleared. Each row is expected to already have a
                // relationship.
                foreach (ScaleBarCheckData ck in ScaleBarCheckDataCollection)
                {
                    if (DistanceBool)
                    {
                        ck.relationship.Feature1Distance = ck.Distance1;
                        ck.relationship.Feature2Distance = ck.Distance2;
                    }
                    else
                    {
                        ck.relationship.Feature1Distance = string.Empty;
                        ck.relationship.Feature2Distance = string.Empty;
                    }

                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        #endregion Functions

        #region Properties
        public ObservableCollection<ScaleBarCheckData> ScaleBarCheckDataCollection
        {
            get => this._ScaleBarCheckDataCollection;
            set
            {
                this._ScaleBarCheckDataCollection = value;
                this.RaisedPropertyChanged("ScaleBarCheckDataCollection");
            }
        }

        public string NominalLen
        {
            get => this._NominalLen;

            set
            {
                // Accepts a number or a distance relationship name. An input of exactly -1 is
                // treated as unresolved.
                double nomVal = CheckNomRelationshipName(value);
                if (nomVal != -1)
                {
                    this.Nominal = nomVal;
                    // The resolved value is saved to the settings, so the dialog starts from it
                    // next time.
                    MeasureProSetting.MPSettings.ScaleBarTestNominalValue = nomVal;
                    this._NominalLen = value;
                    // Rows are recalculated before the notification is raised, so bound views
                    // refresh after the new deviations exist.
                    RecalulateRelationshipDeviation();
                    this.RaisedPropertyChanged("NominalLen");
                }
                else
                {
                    // On unresolved text, the previous text and the property notification are
                    // kept, but Nominal drops to -1, so later recalculations skip deviation
                    // checks.
                    this.Nominal = -1;
                }

            }
        }

        public double Uncertainty
        {
            get => this._Uncertainty;

            set
            {
                this._Uncertainty = value;
                // Saved to the settings, then every built row is recomputed against the new value.
                MeasureProSetting.MPSettings.ScaleBarTestDeviationValue = value;
                RecalulateRelationshipDeviation();

                this.RaisedPropertyChanged("Uncertainty");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisedPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public List<string> PointNames
        {
            get => this._PointNames;
            set
            {
                this._PointNames = value;
                this.RaisedPropertyChanged("PointNames");
            }
        }

        public bool DeviceTolerance
        {
            get => this._DeviceTolerance;

            set
            {
                this._DeviceTolerance = value;

                this.RaisedPropertyChanged("DeviceTolerance");
            }
        }
        public bool ManualEntry
        {
            get => this._ManualEntry;
            set
            {
                this._ManualEntry = value;
                // Manual entry and device tolerance are kept as opposites, and the manual input
                // area is shown only in manual mode.
                if (value)
                {
                    ManualEntryVis = Visibility.Visible;
                    DeviceTolerance = false;
                }
                else
                {
                    ManualEntryVis = Visibility.Collapsed;
                    DeviceTolerance = true;
                }
                // Recalculating here applies the switched tolerance source to existing rows. In
                // device mode this may show the no-instrument message.
                RecalulateRelationshipDeviation();
                this.RaisedPropertyChanged("ManualEntry");

            }
        }
        public Visibility ManualEntryVis
        {
            get => this._ManualEntryVis;
            set
            {
                this._ManualEntryVis = value;
                this.RaisedPropertyChanged("ManualEntryVis");
            }
        }

        public Visibility DistanceVis
        {
            get => this._DistanceVis;

            set
            {
                this._DistanceVis = value;
                this.RaisedPropertyChanged("DistanceVis");

            }
        }

        public bool DistanceBool
        {
            get => this._DistanceBool;
            set
            {
                this._DistanceBool = value;
                // Toggles whether the distance inputs are shown. It does not by itself copy
                // distances into the relationships.
                if (this._DistanceBool)
                {
                    DistanceVis = Visibility.Visible;
                }
                else
                {
                    DistanceVis = Visibility.Collapsed;
                }
                this.RaisedPropertyChanged("DistanceBool");

            }
        }


        #endregion Properties
    }
}
