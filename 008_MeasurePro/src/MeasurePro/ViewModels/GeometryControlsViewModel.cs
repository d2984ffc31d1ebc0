/*
 * Holds the fixed sequence in which each report item type's properties are listed. Each list
 * carries the same properties, in the same sequence, as the matching entry of
 * AnnotationPropertiesViewModel.DefaultAnnotationTemplate. RMS is appended last for every type
 * except Point, Distance and Angle. Apart from that static table, the class only keeps a reference
 * to the main window model passed to its constructor.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
    #region options
    /// <summary>
    /// Plain class with no change notification; its only instance state is the main window model.
    /// </summary>
    public class GeometryControlsViewModel
    {
        #region members

        /// <summary>
        /// Set once by the constructor.
        /// </summary>
        private MainWindowM MainWindow { get; set; }

        /// <summary>
        /// A List keeps a fixed order, which enumerating the Dictionary of defaults does not
        /// promise. Because this table and the defaults table are kept separately, a property added
        /// for a type needs an entry in both. Example: Circle lists Center, Normal, Diameter and
        /// then RMS, matching the three defaults plus the RMS entry the annotation view model adds
        /// at runtime.
        /// </summary>
        public static readonly Dictionary<ReportItemType, List<ReportItemProperty>> GeometryControlsOrder =
                    new Dictionary<ReportItemType, List<ReportItemProperty>>
                    {
                        {
                            ReportItemType.Circle,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center, ReportItemProperty.Normal, ReportItemProperty.Diameter, ReportItemProperty.RMS
                            }
                        },
                        {
                            ReportItemType.Cylinder,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center, ReportItemProperty.Axis, ReportItemProperty.Diameter, ReportItemProperty.Height, ReportItemProperty.RMS,
                            }
                        },
                        {   ReportItemType.Cone,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Apex, ReportItemProperty.Axis,ReportItemProperty.Height, ReportItemProperty.DistanceToApex, ReportItemProperty.ApexAngle, ReportItemProperty.RMS
                            }
                        },
                        {   ReportItemType.Line,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center, ReportItemProperty.Axis, ReportItemProperty.Length, ReportItemProperty.RMS,
                            }
                        },
                        {    ReportItemType.Point,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center
                            }
                        },
                        {    ReportItemType.Plane,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center, ReportItemProperty.Normal, ReportItemProperty.RMS
                            }
                        },
                        {    ReportItemType.Sphere,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center, ReportItemProperty.Diameter, ReportItemProperty.RMS
                            }
                        },
                        {    ReportItemType.Slot,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center, ReportItemProperty.Normal, ReportItemProperty.Axis, ReportItemProperty.Length, ReportItemProperty.Width, ReportItemProperty.RMS

                            }
                        },
                        {    ReportItemType.Rectangle,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Center, ReportItemProperty.Normal, ReportItemProperty.Axis, ReportItemProperty.Length, ReportItemProperty.Width, ReportItemProperty.RMS
                            }
                        },
                        {    ReportItemType.Distance,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Distance, ReportItemProperty.XDistance, ReportItemProperty.YDistance, ReportItemProperty.ZDistance
                            }
                        },
                        {    ReportItemType.Angle,
                            new List<ReportItemProperty>
                            {
                                ReportItemProperty.Angle, ReportItemProperty.XYAngle, ReportItemProperty.YZAngle, ReportItemProperty.XZAngle
                            }
                        },
                    };
        #endregion members

        /// <summary>
        /// Only stores the main window model. Any exception is logged and not rethrown, so
        /// construction always completes.
        /// </summary>
        public GeometryControlsViewModel(MainWindowM mainWindowM)
        {
            try
            {
                MainWindow = mainWindowM;
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }
    }
    #endregion options
}
