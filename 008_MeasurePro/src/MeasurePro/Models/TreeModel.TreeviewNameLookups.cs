/*
 * Gives the rest of TreeModel read-only lists of names for each kind of tree item, such as point
 * clouds, points, paths, CAD, features, device positions and frames, coordinate frames,
 * instruments, relationships, color maps, reports, mesh data and nodes, by passing each request to
 * the matching query on TreeViewModel. Each lookup starts from a new empty list and returns it
 * unchanged when TreeViewModel is null or the query throws, so failures become an empty result
 * plus a log entry rather than an exception. Most lookups log a warning for a null TreeViewModel;
 * the mesh-data and node lookups skip that check. The event section forwards a feature-selection
 * notice from the visualization to subscribers of FeatureSelectedOnVizEvent.
 */
using MeasurePro.Models.Instruments;
using System;
using System.Collections.Generic;
using System.Windows;
using MPPoint = System.Windows.Point;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.ErrorHandle.LogError;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Diagnostics;
using MathNet.Numerics.LinearAlgebra.Solvers;
using MeasurePro.Hoops;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using Microsoft.Office.Interop.Excel;
using ScottPlot.Plottables;
using System.Windows.Controls.Primitives;
using MessagePack;
using Option = System.Windows.Controls.MenuItem;
using API.Globals;
using System.Drawing;
using ColorMap = API.Globals.ColorMap;



namespace MeasurePro.Models
{
    /// <summary>
    /// The TreeModel class defines the domain-specific (non-GUI) functionality
    /// for the TreeWindow window.
    /// </summary>
    public partial class TreeModel 
    {
        #region METHODS

        /// <summary>
        /// Returns the names of all point clouds known to the tree, or an empty list if the tree
        /// view model is missing or its query fails.
        /// </summary>
        private List<string> GetAllPointCloudsNamesFromTreeview()
        {
            // Starting with an empty list means that every early exit (null model or caught
            // exception) still hands the caller a usable, empty collection.
            List<string> pointCloudNames = new();

            try
            {
                // TreeViewModel may not exist yet when this is called, for example before the tree
                // window is set up; checking first keeps that case a warning rather than a caught
                // exception.
                if (TreeViewModel != null)
                {
                    // The local is rebound to the list the tree view model returns, so the empty
                    // list made above is dropped on success and the caller receives the model's
                    // own list object.
                    pointCloudNames = TreeViewModel.GetAllPointCloudsNames();
                }
                else
                {
                    // A warning rather than an error, because a model that is not yet created is
                    // an expected state that yields an empty result.
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch(Exception ex) 
            {
                // Only the message and stack trace are logged and the exception is not rethrown,
                // so the caller sees the same empty list as in the uninitialized case and cannot
                // tell the two apart from the return value.
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pointCloudNames;
        }

        /// <summary>
        /// Returns every point name in the tree with no filtering; the overload below narrows the
        /// result by nominal type.
        /// </summary>
        private List<string> GetAllPointNamesFromTreeview()
        {
            List<string> pointNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    pointNames = TreeViewModel.GetAllPointNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex) 
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pointNames;
        }

        /// <summary>
        /// Overload that passes featureNominalType to the tree view model so only points of that
        /// nominal category are listed; on a null model or exception it returns an empty list, like
        /// the unfiltered version.
        /// </summary>
        private List<string> GetAllPointNamesFromTreeview(FeatureNominalType featureNominalType)
        {
            List<string> pointNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    pointNames = TreeViewModel.GetAllPointNames(featureNominalType);
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pointNames;
        }

        /// <summary>
        /// Returns the names of paths that were generated and are shown in the tree, or an empty
        /// list when the model is missing or throws.
        /// </summary>
        private List<string> GetAllGeneratedPathNamesFromTreeview()
        {
            List<string> pathNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    pathNames = TreeViewModel.GetAllGeneratedPathNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pathNames;
        }

        /// <summary>
        /// Returns the names of CAD items in the tree, using the same guard-and-catch pattern as
        /// the other lookups.
        /// </summary>
        private List<string> GetAllCADNamesFromTreeview()
        {
            List<string> cadNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    cadNames = TreeViewModel.GetAllCADNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return cadNames;
        }

        /// <summary>
        /// Returns all feature names without filtering; see the next overload for the version
        /// filtered by nominal type.
        /// </summary>
        private List<string> GetAllFeatureNamesFromTreeview()
        {
            List<string> featureNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    featureNames = TreeViewModel.GetAllFeatureNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return featureNames;
        }

        /// <summary>
        /// Feature lookup restricted to one FeatureNominalType; the filtering itself is done by
        /// TreeViewModel.GetAllFeatureNames.
        /// </summary>
        private List<string> GetAllFeatureNamesFromTreeview(FeatureNominalType featureNominalType)
        {
            List<string> featureNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    featureNames = TreeViewModel.GetAllFeatureNames(featureNominalType);
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return featureNames;
        }

        /// <summary>
        /// Returns the names of all device positions across every instrument; the overload below
        /// limits them to one instrument.
        /// </summary>
        private List<string> GetAllDevicePositionNamesFromTreeview()
        {
            List<string> positionNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    // The called member is spelled GetAllDevicePositonNames on the tree view model
                    // and must be referenced with that exact spelling.
                    positionNames = TreeViewModel.GetAllDevicePositonNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return positionNames;
        }

        /// <summary>
        /// Device-position lookup for a single instrument, identified by instrumentName; an
        /// unmatched or null name is passed through as given, and how it is handled is up to
        /// TreeViewModel.
        /// </summary>
        private List<string> GetAllDevicePositionNamesFromTreeview(string instrumentName)
        {
            List<string> positionNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    positionNames = TreeViewModel.GetAllDevicePositonNames(instrumentName);
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return positionNames;
        }

        /// <summary>
        /// Returns the frame names attached to device positions, as opposed to the
        /// coordinate-system frames returned by the next method.
        /// </summary>
        private List<string> GetAllDevicePositionFrameNamesFromTreeview()
        {
            List<string> deviceFrameNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    deviceFrameNames = TreeViewModel.GetAllDevicePositonFrameNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return deviceFrameNames;
        }        

        /// <summary>
        /// Returns the names of coordinate-system frames in the tree, or an empty list if the model
        /// is missing or its query throws.
        /// </summary>
        private List<string> GetAllCoordinateSystemFrameNamesFromTreeview()
        {
            List<string> coordinateFrameNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    coordinateFrameNames = TreeViewModel.GetAllCoordinateSystemFrameNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return coordinateFrameNames;
        }

        /// <summary>
        /// Returns every instrument name without a type filter; the two overloads further down
        /// filter by InstrumentType or SupportingInstrumentType.
        /// </summary>
        private List<string> GetAllInstrumentNamesFromTreeview()
        {
            List<string> instrumentNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    instrumentNames = TreeViewModel.GetAllInstrumentNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Returns the names of support instruments as one list, without choosing a
        /// SupportingInstrumentType.
        /// </summary>
        private List<string> GetAllSupportInstrumentNamesFromTreeview()
        {
            List<string> instrumentNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    instrumentNames = TreeViewModel.GetAllSupportInstrumentNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Returns the names of relationship items in the tree.
        /// </summary>
        private List<string> GetAllRelationshipNamesFromTreeview()
        {
            List<string> relationshipNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    relationshipNames = TreeViewModel.GetAllRelationshipNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return relationshipNames;
        }

        /// <summary>
        /// Returns the names of color maps listed in the tree.
        /// </summary>
        private List<string> GetAllColorMapNamesFromTreeview()
        {
            List<string> colorMapNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    colorMapNames = TreeViewModel.GetAllColorMapNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return colorMapNames;
        }

        /// <summary>
        /// Returns the names of reports listed in the tree.
        /// </summary>
        private List<string> GetAllReportNamesFromTreeview()
        {
            List<string> reportNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    reportNames = TreeViewModel.GetAllReportNames();
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return reportNames;
        }        

        /// <summary>
        /// Unlike most lookups here, this one does not check TreeViewModel for null first.
        /// </summary>
        private List<string> GetAllMeshDataNamesFromTreeview()
        {
            List<string> meshDataNames = new();

            try
            {
                // If TreeViewModel is null this dereference throws a NullReferenceException, which
                // the catch below logs as an error before the empty list is returned.
                meshDataNames = TreeViewModel.GetAllMeshDataNames();
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return meshDataNames;
        }

        /// <summary>
        /// The only public lookup in this group, so code outside TreeModel can ask for the names of
        /// all tree nodes; like the mesh-data lookup, it does no null check on TreeViewModel.
        /// </summary>
        public List<string> GetAllNodeNamesFromTreeview()
        {
            List<string> nodeNames = new();

            try
            {
                // A null TreeViewModel surfaces here as a caught exception, logged at error level,
                // and the method returns an empty list.
                nodeNames = TreeViewModel.GetAllNodeNames();
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return nodeNames;
        }

        /// <summary>
        /// Instrument lookup filtered by InstrumentType; it shares a name with the
        /// SupportingInstrumentType overload, and the compiler picks between them from the declared
        /// type of the argument.
        /// </summary>
        private List<string> GetAllInstrumentNamesFromTreeview(InstrumentType type)
        {
            List<string> instrumentNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    instrumentNames = TreeViewModel.GetAllInstrumentNames(type);
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Instrument lookup filtered by SupportingInstrumentType, for supporting instruments
        /// rather than main InstrumentType devices.
        /// </summary>
        private List<string> GetAllInstrumentNamesFromTreeview(SupportingInstrumentType type)
        {
            List<string> instrumentNames = new();

            try
            {
                if (TreeViewModel != null)
                {
                    // Overload resolution picks the TreeViewModel.GetAllInstrumentNames method
                    // that takes a SupportingInstrumentType here, because type has that static
                    // type.
                    instrumentNames = TreeViewModel.GetAllInstrumentNames(type);
                }
                else
                {
                    logger.Warn("TreeViewModel not initialized");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Public entry point that passes a feature selection made in the visualization to
        /// FeatureSelectedOnVizEvent subscribers, with this TreeModel as the sender.
        /// </summary>
        public void RaiseFeatureSelectedEvent(FeatureSelectedOnVizEventArgs featureSelectedOnVizEventArgs)
        {
            try
            {
                // A null argument is rejected before raising the event, so handlers never receive
                // null event args from this method.
                if (featureSelectedOnVizEventArgs == null)
                {
                    logger.Warn("featureSelectedOnVizEventArgs is null");
                    return;
                }

                // The null-conditional call skips raising when there are no subscribers. Handlers
                // run one after another on the calling thread, and if one throws, the ones after
                // it in the invocation list are not called.
                FeatureSelectedOnVizEvent?.Invoke(this, featureSelectedOnVizEventArgs);
            }
            catch(Exception ex)
            {
                // An exception thrown by any handler is logged and swallowed here, so the caller
                // does not learn that a handler failed.
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion
    }
}
