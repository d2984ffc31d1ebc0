using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

using API.Globals;

namespace MeasurePro.Communication.WcfCommunication
{
    /// <summary>
    /// Contract the API uses to drive instruments and projects. Long actions return a task id
    /// straight away, and progress comes back through the callback contract.
    /// </summary>
    [ServiceContract]
    public interface IWcpAPICommInterface
    {
        /// <summary>
        /// Connect to radian tracker
        /// </summary>
        /// <param name="ProOrPlus">Tracker type(OnSys Pro or Plus)</param>
        /// <param name="connectionType">Connection type(Simulated or Tcp)</param>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RadianConnect(LaserTrackerType ProOrPlus, ConnectionType connectionType);

        /// <summary>
        /// Shortcut connect calls that fix the tracker type.
        /// </summary>
        [OperationContract]
        Task<int> ConnectRadianPro();

        [OperationContract]
        Task<int> ConnectRadianPlus();
        /// <summary>
        /// Disconnect the tracker
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> TrackerDisconnect();
        /// <summary>
        /// Restore the tracker to home
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> TrackerHome();
        /// <summary>
        /// Virtual leveling the tracker
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> TrackerPerformVirtualLevel();
        /// <summary>
        /// The tracker starts playing multiSMR music
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> TrackerStartMultiSMR();
        /// <summary>
        /// Point laser to one 3d coordinate
        /// </summary>
        /// <param name="point3D">The 3d coordinate need to be pointed at</param>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> PointTo(Point3D point3D);
        /// <summary>
        /// Name the lookForSMR point cloud
        /// </summary>
        /// <param name="id">The string name</param>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> SetPartID(string id);
        /// <summary>
        /// Reset the tracker into teach mode, restore the laser to default
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> ResetTrackerTeach();
        /// <summary>
        /// Name the contiProbing feature
        /// </summary>
        /// <param name="id">The string name</param>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> SetStepID(string id);
        /// <summary>
        /// Trigger one single SMR measurement
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> MeasureSingleSMR();
        /// <summary>
        /// Force the tracker to track(The laser is on continuously emitting)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> TrackerSwitchToTrack();
        /// <summary>
        /// Switch the tracker into idle mode(The laser stays on)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> TrackerSwitchToIdle();
        /// <summary>
        /// Switch on or off the camera helping searching the SMR
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> StartSingleSMRCameraSearch(bool status);
        /// <summary>
        /// Connect to RapidScan
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RSConnect();
        /// <summary>
        /// Disconnect from RapidScan
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RSDisconnect();
        /// <summary>
        /// Request RapidScan SDK settings and send to api
        /// Note that: RSConnect() is needed beforehand
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> GetRapidScanSettingsParametersSDK();
        /// <summary>
        /// Set the RapidScan SDK settings
        /// Note that: RSConnect() is needed beforehand
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> SetRapidScanSettingsParametersSDK(RapidScanSettingsParametersSDK rapidScanSettingsParametersSDK);
        /// <summary>
        /// Set Expotsure time to one option
        /// </summary>
        /// <param name="exp_val_in_ms">The double exposure value in mill seconds</param>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> SetRSCameraExposure(float exp_val_in_ms);
        /// <summary>
        /// Set the expotsure time by indicating the button type and factor
        /// </summary>
        /// <param name="rSExposureItem"></param>
        /// <returns></returns>
        [OperationContract]
        Task<int> SetRSExposureItem(RSExposureItem rSExposureItem);
        /// <summary>
        /// Take one image and process
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RSCalibrationImageCapture();
        /// <summary>
        /// Reconstruct one point cloud based on the captured image
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RSCalibrationReconstruct();
        /// <summary>
        /// Measure a single SMR using RapidScan (meaning high precision)
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RSCalibrationMeasureSinglePointSMR();
        /// <summary>
        /// Reset the indices and directory
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> RSCalibrationResetIndexAndDirectory();
        /// <summary>
        /// Take all the images for scanner calibration
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RSCalibrationTubeGroup();
        /// <summary>
        /// Reconstruct all the point clouds
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> RSCalibrationTubeMeasure();
        /// <summary>
        /// RapidScan calibration for camera calibration
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> RSScannerCalibrationCalculate();
        /// <summary>
        /// RapidScan raw calibration for distance calibration
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> RSScannerSMRCalibrationCalculate();
        /// <summary>
        /// RapidScan calibration extension calculate
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Task<int> RSExtenTubeCalibrationCalcule();
        /// <summary>
        /// Process the current frame into 3D points
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> Reconstruct();
        /// <summary>
        /// Process the current ixteVio frame into 3D points
        /// </summary>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> ReconstructIxtevio();
        /// <summary>
        /// Send the all the recorded pointclouds into polyworks
        /// </summary>
        /// <param name="name">The string name. If the input is null or string.Empty, it will send all the pointclouds into polyworks.</param>
        /// <returns>Return one task id</returns>
        [OperationContract]
        Task<int> SendSinglePointCloudToPolyWoks(List<string> name);
        /// <summary>
        /// Send all the pointclouds into Polyworks
        /// </summary>
        /// <returns>Return a task id</returns>
        [OperationContract]
        Task<int> SendAllPointCloudsToPolyWorks();
        ///<summary>
        /// Minimize Or Restore MeasurePro2
        /// </summary>
        [OperationContract]
        Task<int> MinimizeOrRestoreWindow(ApplicationWindowState applicationWindowState);
        /// <summary>
        /// This calls datum alignment to align the Instrument coordinate frame to a set of points and nominal points (points from a CAD model)
        /// </summary>
        /// <param name="nominal">The perfect model points</param>
        /// <param name="measured">The measured points from the instrument</param>
        /// <param name="use_this_frame">Whether the instrument should switch to this frame after aligning</param>
        /// <returns></returns>
        [OperationContract]
        Task<int> MoveInstrumentWithPoints(List<Point3D> nominal, List<Point3D> measured, bool use_this_frame);
        /// <summary>
        /// This calls datum alignment to align the Instrument coordinate frame to a set of points and nominal points (points from a CAD model)
        /// </summary>
        /// <param name="nominal">The perfect model points</param>
        /// <param name="measured">The measured points from the instrument</param>
        /// <param name="use_this_frame">Whether the instrument should switch to this frame after aligning</param>
        /// <returns></returns>
        [OperationContract]
        Task<int> MoveInstrumentWithPointsNames(List<string> nominal, List<string> measured, bool use_this_frame);
        /// <summary>
        /// Sets a point as a nominal reference point for datum alignment to move the instrument within the coordinate system
        /// </summary>
        /// <param name="point_name">Point name</param>
        /// <returns></returns>
        [OperationContract]
        Task<int> SetPointAsNominal(string point_name);
        /// <summary>
        /// Counterpart of SetPointAsNominal, supplying the measured side of the datum alignment
        /// pairs.
        /// </summary>
        [OperationContract]
        Task<int> SetPointAsMeasured(string point_name);
        [OperationContract]
        Task<int> SetFrameAsActive(string frame_name);
        [OperationContract]
        Task<int> SetWorldFrameActive();
        [OperationContract]
        Task<int> SaveProject(string file_path);
        [OperationContract]
        Task<int> OpenProject(string file_path);
        /// <summary>
        /// The flag decides whether a dialog opens to choose the directory.
        /// </summary>
        [OperationContract]
        Task<int> CreateNewProject(string file_path, bool ask_for_pop_to_choose_directory);
        [OperationContract]
        Task<int> RestartMeasureProClient();
        /// <summary>
        /// When SaveProject is true, save_file_path says where to save before closing.
        /// </summary>
        [OperationContract]
        Task<int> CloseMeasurePro(bool SaveProject, string save_file_path);
        [OperationContract]
        Task<int> ClearAllPointClouds();
        /// <summary>
        /// Add one instrument to the project
        /// </summary>
        /// <param name="type">The instrument type need to be added</param>
        /// <returns></returns>
        [OperationContract]
        Task<int> AddInstrument(InstrumentType type);

        /// <summary>
        /// Synchronous reachability check; unlike the other calls it returns no task id.
        /// </summary>
        [OperationContract]
        bool KnockKnock();
    }
    
    /// <summary>
    /// One-way callback, so the service never waits for the client; task progress arrives here as a
    /// string.
    /// </summary>
    public interface IWcpAPICommInterfaceCallBack
    {
        [OperationContract(IsOneWay = true)]
        void TaskUpdate(string update);
    }
}
