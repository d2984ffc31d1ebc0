using System.Collections.Generic;
using System.ServiceModel;

using API.Globals;
namespace MeasurePro.Communication.WcfCommunication
{
    /*
     * This file declares a WCF interface class.
     */

    /// <summary>
    /// This enum defines a set of error code for the rs2510 module crash, this is a static copy of ErrorStatus defined in API.Globals
    /// </summary>
    public enum ErrorStatus
    {
        /// <summary>
        /// Explicit values must stay in step with the matching enum they copy, because the numbers
        /// are exchanged between processes.
        /// </summary>
        ERROR_NONE = 0,
        ERROR_MEASURESW_CRASH = 1,            /* MeasureSW module crash */
        ERROR_POlYWORKS_CRASH = 2,        /* Polyworks module crash */
        ERROR_RECOVERING = 3,                 /* module is recovering */
        ERROR_RECOVER_DONE = 4,               /* module has recovered */
        ERROR_RECOVERED_FAILED = 5,           /* module has recovered, and reconnect failed */
        ERROR_IXTEVIO_FAILED = 6,                    /* ixteVio failed */
        ERROR_UNKNOWN = 7,           /* error code unknown */
    };

    /// <summary>
    /// This enum defines a set of detail ixteVio failing multi-smr scanning error code, this is a static copy of IxteVioErrorCode defined in API.Globals
    /// </summary>
    public enum IxteVioErrorCode
    {
        /// <summary>
        /// Numbers are explicit and must match the copied enum; ERROR_UNKNOWN is the last value,
        /// 10.
        /// </summary>
        ERROR_NONE = 0,
        ERROR_IXTEVIO_MIS_SMR = 1,                  /* missed smr */
        ERROR_IXTEVIO_SERVO_OFF = 2,                /* servo off */
        ERROR_IXTEVIO_TILT_SMR = 3,                 /* smr too tilt */
        ERROR_IXTEVIO_CAM_REST = 4,                 /* camera modules restarting */
        ERROR_IXTEVIO_APP_REST = 5,                 /* ixteVio App restarting */
        ERROR_IXTEVIO_CAM_REST_SUCC = 6,            /* camera models restarted */
        ERROR_IXTEVIO_APP_REST_SUCC = 7,            /* ixteVio App restarted */
        ERROR_IXTEVIO_SBC_REST_SUCC = 8,            /* SBS restarted */
        ERROR_IXTEVIO_INIT_FAIL = 9,                /* ixteVio not well initialized */
        ERROR_UNKNOWN = 10,                         /* error code unknown */
    };

    /// <summary>
    /// Contract used by MeasurePro to push results to the API side. Each call returns whether the
    /// send worked.
    /// </summary>
    [ServiceContract]
    public interface IWcfMeasureproToAPIComm
    {
        /// <summary>
        /// This function sends back all the points in a point cloud after a lookforsmr (SMR scan on a railed serpentine path)
        /// </summary>
        /// <param name="points"> The points which, combined, comprise a point cloud </param>
        /// <param name="name"> The name of the pointcloud </param>
        /// <returns>Status of whether the sending worked (boolean)</returns>
        [OperationContract]
        bool SendBackPointClouds(List<PointInPointCloudWCF> points, string name);

        /// <summary>
        /// The operation says what happened to the named point clouds; names can list several
        /// clouds.
        /// </summary>
        [OperationContract]
        bool UpdatePointClouds(PointCloudOperation operation, List<string> names);

        /// <summary>
        /// This function sends back a singular SMR point after the single SMR measurement workflow finishes.
        /// </summary>
        /// <param name="point"> The point measured in the SMR scan </param>
        /// /// <param name="name"> The name of the point </param>
        /// <returns>Status of whether the sending worked (boolean)</returns>
        [OperationContract]
        bool SendBackSingleSMR(Point3D point, string name);

        /// <summary>
        /// This function sends a SDK app settings for RapidScan.
        /// </summary>
        [OperationContract]
        bool SendRapidScanSettingsParametersSDK(RapidScanSettingsParametersSDK rapidScanSettingsParametersSDK);

        /// <summary>
        /// This sends back a new frame that has been added to MeasurePro
        /// </summary>
        /// <param name="transformation_matix"> The matrix from the world frame to the frame </param>
        /// <param name="frame_name"> The name of the frame </param>
        /// <param name="is_this_frame_active"> Whether the sample should now be displayed in the frame that was added </param>
        /// <returns>Status of whether the sending worked (boolean)</returns>
        [OperationContract]
        bool SendNewFrameAdded(string transformation_matix, string frame_name, bool is_this_frame_active);

        /// <summary>
        /// Same pattern as UpdatePointClouds, applied to points and frames.
        /// </summary>
        [OperationContract]
        bool UpdatePoints(PointOperation operation, List<string> names);
        [OperationContract]
        bool UpdateFrames(FrameOperation operation, List<string> names);

        /// <summary>
        /// Returns true so the caller can check that the service is reachable before other calls.
        /// </summary>
        [OperationContract]
        bool KnockKnock();
    }

}
