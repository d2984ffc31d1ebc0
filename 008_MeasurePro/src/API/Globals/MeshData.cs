/*
 * Wraps one DataInMesh with display and project state: name, color, visibility, edit and save
 * flags, and the names of the device position, alignment frame, point cloud and instrument. Every
 * constructor copies DisplayMeshNormals from the global scan settings, except the copy
 * constructor. The frame and coordinate updates pass through to the contained mesh. The reporting
 * members return empty results, so a mesh adds nothing to reports or string exports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using static MeasurePro.DialoguesModels.MeasureProSetting;

namespace API.Globals
{
    [System.Serializable]
    public class MeshData : IDisposable, IAPIDataType, IReportable
    {
        private bool _disposed;

        public string DevicePositionName { get; set; }
        public string AlignmentFrameName { get; set; }

        /// <summary>
        /// Copied through PointColor's copy constructor in MeshData(MeshData), so the copy does not
        /// share the color object.
        /// </summary>
        public PointColor DisplayColor { get; set; }

        // Data
        [field: NonSerialized]
        public DataInMesh DataInMesh { get; set; }

        // File
        public string DisplayName { get; set; }
        public bool WasEdited { get; set; }
        public bool IsSavedInProject { get; set; }
        /// <summary>
        /// All shown constructors except the copy constructor set this to false after the
        /// initializer runs, so a new mesh starts hidden.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public bool DisplayNormals { get; set; }
        public string PointCloudName { get; set; } = string.Empty;

        /// <summary>
        /// Each instance gets its own settings object, which the constructors then seed from the
        /// global settings.
        /// </summary>
        public MeshDataSettings MeshDataSettings { get; set; } = new MeshDataSettings();

        public string InstrumentName { get; set; } = string.Empty;

        /// <summary>
        /// Starts with an empty mesh, empty names and hidden, and copies DisplayMeshNormals from
        /// the global scan settings.
        /// </summary>
        public MeshData()
        {
            try
            {
                DisplayName = string.Empty;
                IsVisible = false;
                WasEdited = false;
                IsSavedInProject = false;
                DevicePositionName = string.Empty;
                AlignmentFrameName = string.Empty;
                DataInMesh = new DataInMesh();

                MeshDataSettings.DisplayMeshNormals = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.DisplayMeshNormals;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Deep-copies the given mesh, so later edits to the argument do not change this object.
        /// </summary>
        public MeshData(DataInMesh dataInMesh, string displayName)
        {
            try
            {
                DisplayName = displayName;
                IsVisible = false;
                WasEdited = false;
                IsSavedInProject = false;
                DevicePositionName = string.Empty;
                AlignmentFrameName = string.Empty;
                DataInMesh = new DataInMesh(dataInMesh);

                MeshDataSettings.DisplayMeshNormals = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.DisplayMeshNormals;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// The argument order differs from the DataInMesh constructor: face normals come before
        /// triangles here.
        /// </summary>
        public MeshData(MeasurePro.Wrappers.Point3[] vertices, MeasurePro.Wrappers.Vector3[] meshFaceNormals, List<int> triangles, string displayName)
        {
            try
            {
                DisplayName = displayName;
                IsVisible = false;
                WasEdited = false;
                IsSavedInProject = false;
                DevicePositionName = string.Empty;
                AlignmentFrameName = string.Empty;
                DataInMesh = new DataInMesh(vertices, triangles, meshFaceNormals);

                MeshDataSettings.DisplayMeshNormals = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.DisplayMeshNormals;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies geometry and state but not MeshDataSettings, which keeps its fresh default
        /// instead of the source's or the global value. A null or empty InstrumentName becomes an
        /// empty string.
        /// </summary>
        public MeshData(MeshData rhs)
        {
            try
            {
                DataInMesh = new DataInMesh(rhs.DataInMesh);
                    DisplayName = rhs.DisplayName;
                    IsVisible = rhs.IsVisible;
                    WasEdited = rhs.WasEdited;
                    IsSavedInProject = rhs.IsSavedInProject;
                    DevicePositionName = rhs.DevicePositionName;
                    AlignmentFrameName = rhs.AlignmentFrameName;
                    PointCloudName = rhs.PointCloudName;
                    DisplayColor = new PointColor(rhs.DisplayColor);
                    DisplayNormals = rhs.DisplayNormals;
                
                if (string.IsNullOrEmpty(rhs.InstrumentName))
                {
                    InstrumentName = string.Empty;
                }
                else
                {
                    InstrumentName = rhs.InstrumentName;
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The finalizer passes false, and Dispose passes true; the object holds no disposable
        /// fields.
        /// </summary>
        ~MeshData()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
        }

        /// <summary>
        /// SuppressFinalize after disposing stops the finalizer from running for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// The frame name is set before the geometry is transformed, so if the transform throws,
        /// the name already shows the new frame.
        /// </summary>
        public void UpdateDataToFrame(AlignmentFrame alignmentFrame)
        {
            try
            {
                AlignmentFrameName = alignmentFrame.DisplayName;
                DataInMesh.UpdateDataToFrame(alignmentFrame);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Unlike UpdateDataToFrame, this leaves AlignmentFrameName unchanged.
        /// </summary>
        public void UpdateDataToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                DataInMesh.UpdateDataToCoord(coordinateFrame);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public ObservableCollection<string> AllToStringCollection()
        {
            return new ObservableCollection<string>();
        }

        public string AllToReportHtmlTable(bool combineWithOthers = false)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns a null grid and a null string, so callers must handle nulls for meshes.
        /// </summary>
        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            return (null, null);
        }

        public string AllToString(string delimiter)
        {
            return string.Empty;
        }

    }
}
