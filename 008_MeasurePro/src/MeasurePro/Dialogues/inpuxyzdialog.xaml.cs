/*
 * A dialog for three values, X, Y and Z, each kept in the range 0 to 1. It can also show a group
 * with the current coordinates of a named point. The constructors bind the window to itself and
 * call InitializeUI, which seeds the three values from currentWeight, or from 1 when currentWeight
 * is null. OK sets OkClicked and closes. Window_Closing then copies the three values into
 * EnteredValues only if OkClicked is set, so a cancelled dialog leaves EnteredValues at its
 * default of (1, 1, 1).
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for inpuxyzdialog.xaml
    /// </summary>
    public partial class InpuXYZDialog : Window, INotifyPropertyChanged
    {
        #region Variables

        /// <summary>
        /// Checked by Window_Closing and by the caller. It is false for Cancel and for any other
        /// way of closing.
        /// </summary>
        public bool OkClicked = false; // To check if ok was pressed.
        public event PropertyChangedEventHandler PropertyChanged;

        private string _XLabelContent;
        /// <summary>
        /// The X, Y and Z backing fields start at 0 and are replaced by InitializeUI, unless a seed
        /// value falls outside 0 to 1.
        /// </summary>
        private double _XTextBoxContent;

        private string _YLabelContent;
        private double _YTextBoxContent;


        private string _ZLabelContent;
        private double _ZTextBoxContent;

        /// <summary>
        /// The current-point fields are only displayed. They are never copied into EnteredValues.
        /// </summary>
        private double _XCurrentPointTextBoxContent;
        private double _YCurrentPointTextBoxContent;

        private double _ZCurrentPointTextBoxContent;


        private string _GroupBoxHeaderText;
        private Visibility _PointValueGroupboxVisibility;



        #endregion

        #region Propertychanged
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Public variable to acces entered values.
        /// </summary>
        public Point3D EnteredValues = new Point3D(1, 1, 1);

        #endregion

        #region Constructors
        /// <summary>
        /// Contructor
        /// </summary>
        public InpuXYZDialog()
        {
            try
            {
                InitializeComponent();
                DataContext = this;

                // With no arguments, the weights become 1, 1, 1 and the point group stays
                // collapsed.
                InitializeUI();



            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Constructor for point values
        /// </summary>
        /// <param name="point3D"></param>
        /// <param name="currentWeight"></param>
        public InpuXYZDialog(Point3D point3D, Point3D currentWeight, string pointName)
        {
            try
            {
                InitializeComponent();
                DataContext = this;

                InitializeUI(point3D, currentWeight, pointName);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The steps run in order: collapse the group and set the default header, then override
        /// both only when a point is given. For example, currentWeight (0.5, 0.2, 1.5) shows 0.5
        /// and 0.2 for X and Y. Z stays at 0, because the setter rejects 1.5.
        /// </summary>
        private void InitializeUI(Point3D point3D = null, Point3D currentWeight = null, string pointName = "")
        {
            try
            {
                PointValueGroupboxVisibility = Visibility.Collapsed;
                XLabelContent = Properties.Resources.X;
                YLabelContent = Properties.Resources.Y;
                ZLabelContent = Properties.Resources.Z;

                // A null currentWeight falls back to full weight, 1, on every axis.
                if (currentWeight == null)
                {
                    XTextBoxContent = 1;
                    YTextBoxContent = 1;
                    ZTextBoxContent = 1;
                }
                else
                {
                    XTextBoxContent = currentWeight.X;
                    YTextBoxContent = currentWeight.Y;
                    ZTextBoxContent = currentWeight.Z;
                }

                // This default header survives only when no point is supplied.
                GroupBoxHeaderText = Properties.Resources.Point;

                if (point3D != null) // if we got values show them
                {
                    PointValueGroupboxVisibility = Visibility.Visible;
                    XCurrentPointTextBoxContent = point3D.X;
                    YCurrentPointTextBoxContent = point3D.Y;
                    ZCurrentPointTextBoxContent = point3D.Z;

                    // An empty pointName, the default, leaves the group header blank even though
                    // the group is visible.
                    GroupBoxHeaderText = pointName;


                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        #endregion Constructors

        #region Variables

        public string XLabelContent
        {
            get { return _XLabelContent; }
            set
            {
                _XLabelContent = value;
                RaisedPropertyChanged(nameof(XLabelContent));
            }
        }

        public double XTextBoxContent
        {
            get { return _XTextBoxContent; }
            set
            {
                // Values outside [0, 1] are dropped silently, with no message and no change
                // notification. For example, 1.2 leaves the previous value in place.
                if(value >=0 && value <=1)
                {
                    _XTextBoxContent = value;
                    RaisedPropertyChanged(nameof(XTextBoxContent));
                }
               
            }
        }

        public string YLabelContent
        {
            get { return _YLabelContent; }
            set
            {
                _YLabelContent = value;
                RaisedPropertyChanged(nameof(YLabelContent));
            }
        }

        public double YTextBoxContent
        {
            get { return _YTextBoxContent; }
            set
            {
                // The range rule is the same as for X.
                if (value >= 0 && value <= 1)
                {
                    _YTextBoxContent = value;
                    RaisedPropertyChanged(nameof(YTextBoxContent));
                }

            }
        }


        public string ZLabelContent
        {
            get { return _ZLabelContent; }
            set
            {
                _ZLabelContent = value;
                RaisedPropertyChanged(nameof(ZLabelContent));
            }
        }
        public double ZTextBoxContent
        {
            get { return _ZTextBoxContent; }
            set
            {
                // The range rule is the same as for X. Both 0 and 1 are accepted.
                if (value >= 0 && value <= 1)
                {
                    _ZTextBoxContent = value;
                    RaisedPropertyChanged(nameof(ZTextBoxContent));
                }
            }
        }

        /// <summary>
        /// The current-point coordinates have no range check, so any double is shown.
        /// </summary>
        public double XCurrentPointTextBoxContent
        {
            get { return _XCurrentPointTextBoxContent; }
            set
            {
                _XCurrentPointTextBoxContent = value;
                RaisedPropertyChanged(nameof(XCurrentPointTextBoxContent));
            }
        }

        public double YCurrentPointTextBoxContent
        {
            get { return _YCurrentPointTextBoxContent; }
            set
            {
                _YCurrentPointTextBoxContent = value;
                RaisedPropertyChanged(nameof(YCurrentPointTextBoxContent));
            }
        }
        public double ZCurrentPointTextBoxContent
        {
            get { return _ZCurrentPointTextBoxContent; }
            set
            {
                _ZCurrentPointTextBoxContent = value;
                RaisedPropertyChanged(nameof(ZCurrentPointTextBoxContent));
            }
        }


        public string GroupBoxHeaderText
        {
            get { return _GroupBoxHeaderText; }
            set
            {
                _GroupBoxHeaderText = value;
                RaisedPropertyChanged(nameof(GroupBoxHeaderText));
            }
        }
        /// <summary>
        /// Bound to the point group's visibility. InitializeUI switches it between Collapsed and
        /// Visible.
        /// </summary>
        public Visibility PointValueGroupboxVisibility
        {
            get { return _PointValueGroupboxVisibility; }
            set
            {
                _PointValueGroupboxVisibility = value;
                RaisedPropertyChanged(nameof(PointValueGroupboxVisibility));
            }
        }


        #endregion Variables

        #region Functions


        /// <summary>
        /// Ok Click function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OK does no validation here, because the setters have already rejected out-of-range
            // values.
            OkClicked = true;
            Close();
        }

        /// <summary>
        /// Cancel Function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            OkClicked = false;
            Close();
        }

        /// <summary>
        /// As a closing handler, this runs on every close path, so the OkClicked check decides
        /// whether the typed values are kept.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if(OkClicked)
            {
                // The values are read at close time, so only the last accepted value for each axis
                // reaches the caller.
                EnteredValues = new Point3D(XTextBoxContent, YTextBoxContent, ZTextBoxContent);
            }
        }
        #endregion Functions
    }
}
