/*
 * Backs the details panel of one mesh. InitialGUIUpdates copies the name, device position, vertex
 * count and sample percentage from the MeshData into bound properties. It must run before the
 * normals toggle or the sample command, because both read MeshData. Toggling normals updates the
 * setting and asks the tree model to show or hide them at once. The sample command sends the mesh
 * name and the current percentage to the tree model. Ok and Cancel share one handler that only
 * hides the panel, so neither commits nor reverts anything.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
    public class MeshDataDetailsViewModel : WithNotification
    {
        #region Properties

        public MainWindowM MainWindowModel { get; private set; }
        /// <summary>
        /// Null until InitialGUIUpdates runs.
        /// </summary>
        private MeshData MeshData { get; set; }

        private string _MeshDataNameInContent;
        private string _DevicePositionName;
        private int _MeshDataVerticesCount;
        private bool _NormalAvailableChecked;
        private bool _DisplayMeshNormalsChecked;
        private int _SamplePointCloudPercent;

        private DelegateCommand _OkCommand;
        private DelegateCommand _CancelCommand;
        private DelegateCommand _SamplePCCommand;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_MainWindowModel">Main window model</param>
        public MeshDataDetailsViewModel(MainWindowM _MainWindowModel)
        {
            try
            {
                MainWindowModel = _MainWindowModel;
                _OkCommand = new DelegateCommand(OkCancelCommandFunc);
                // Cancel is bound to the same function as Ok, so the two buttons behave
                // identically.
                _CancelCommand = new DelegateCommand(OkCancelCommandFunc);
                _SamplePCCommand = new DelegateCommand(SamplePCCommandFunc);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Updates the components which have to be initialized
        /// </summary>
        public void InitialGUIUpdates(MeshData meshData)
        {
            try
            {
                MeshData = meshData;

                MeshDataNameInContent = MeshData.DisplayName;
                DevicePositionName = MeshData.DevicePositionName;
                // The vertex count is read once here and not refreshed if the mesh later changes.
                MeshDataVerticesCount = MeshData.DataInMesh.Vertices.Count;
                // Set to true without looking at the mesh data.
                NormalAvailableChecked = true;
                // Starts from the stored sample percentage. Later edits stay in this property and
                // are not written back to the settings here.
                SamplePointCloudPercent = MeshData.MeshDataSettings.SamplePercentage;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event Handler for Ok and Cancel Button
        /// </summary>
        private void OkCancelCommandFunc()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction((() =>
                {
                    MainWindowModel.MainWin.MeshDetailsContent.Hide();
                }), true, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event fun for Sampling PC from mesh
        /// </summary>
        private void SamplePCCommandFunc()
        {
            try
            {
                // The display name identifies the mesh and the percentage is the currently bound
                // value; for example, typing 25 samples with 25.
                MainWindowModel.TreeModel.MeshSamplePoints(MeshData.DisplayName, SamplePointCloudPercent);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion Methods

        #region Getters and Setters

        public string MeshDataNameInContent
        {
            get { return _MeshDataNameInContent; }
            set
            {
                _MeshDataNameInContent = value;
                RaisedPropertyChanged("MeshDataNameInContent");
            }
        }

        public string DevicePositionName
        {
            get { return _DevicePositionName; }
            set
            {
                _DevicePositionName = value;
                RaisedPropertyChanged("DevicePositionName");
            }
        }

        public int MeshDataVerticesCount
        {
            get { return _MeshDataVerticesCount; }
            set
            {
                _MeshDataVerticesCount = value;
                RaisedPropertyChanged("MeshDataVerticesCount");
            }
        }

        public bool NormalAvailableChecked
        {
            get { return _NormalAvailableChecked; }
            set
            {
                _NormalAvailableChecked = value;
                RaisedPropertyChanged("NormalAvailableChecked");
            }
        }

        public bool DisplayMeshNormalsChecked
        {
            get { return _DisplayMeshNormalsChecked; }
            set
            {
                _DisplayMeshNormalsChecked = value;
                // The setting is updated before the tree call. The setter has no catch, so a null
                // MeshData before InitialGUIUpdates throws to the caller.
                MeshData.MeshDataSettings.DisplayMeshNormals = value;
                // MeshDataNameInContent holds the DisplayName copied in InitialGUIUpdates, so the
                // one-item list names this mesh.
                MainWindowModel.TreeModel.ShowOrHideMeshDataNormals(value, new List<string>(1) { MeshDataNameInContent });
                RaisedPropertyChanged("DisplayMeshNormalsChecked");
            }
        }

        public int SamplePointCloudPercent
        {
            get { return _SamplePointCloudPercent; }
            set
            {
                _SamplePointCloudPercent = value;
                RaisedPropertyChanged("SamplePointCloudPercent");
            }
        }

        public ICommand OkCommand
        {
            get { return _OkCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _CancelCommand; }
        }

        public ICommand SamplePCCommand
        {
            get { return _SamplePCCommand; }
        }

        #endregion Getters and Setters
    }
}
