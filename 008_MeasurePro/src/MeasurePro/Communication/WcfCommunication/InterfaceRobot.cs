using System.ServiceModel;

namespace MeasurePro.Communication.WcfCommunication
{
    /// <summary>
    /// This enum defines a set of error code for the robot crash, this is a static copy of ErrorStatus defined in API.Globals
    /// </summary>
    public enum RobotErrorCode
    {
        /// <summary>
        /// Numbers are explicit and must match the copied enum.
        /// </summary>
        ERROR_NONE = 0,
        ERROR_ROBOT_UNCONNECTED = 1,          /* robot is not connected */
        ERROR_ROBOT_ERRORSTATUS = 2,          /* robot controller has error status */
        ERROR_ROBOT_RECOVERING = 3,                 /* module is recovering */
        ERROR_UNKNOWN = 4,           /* error code unknown */
    };

    /// <summary>
    /// This enum defines a set of error code for the rs2510 module crash, this is a static copy of ErrorStatus defined in API.Globals
    /// </summary>
    public enum RSErrorCode
    {
        /// <summary>
        /// Numbers are explicit and must match the copied enum; ERROR_UNKNOWN is 11.
        /// </summary>
        ERROR_NONE = 0,
        ERROR_RS_RECOVERING = 1,                 /* module is recovering */
        ERROR_RS_CAMERA_FAIL = 2,           /* camera has error status */
        ERROR_RS_CAPTURE_FAIL = 3,          /* camera failed to capture image */
        ERROR_RS_COMM_FAIL = 4,             /* usb communication error */
        ERROR_RS_USB_UNPLUGED = 5,          /* robot usb cable is unplugged */
        ERROR_RS_KINECT_FAIL = 6,           /* kinect module has error status */
        ERROR_RS_LED_RING_FAIL = 7,         /* led module has error status*/
        ERROR_RS_RANGER_FAIL = 8,           /* ranger module has error status */
        ERROR_RS_WEDGE_MOTOR_FAIL = 9,      /* wedge motor has error status */
        ERROR_RS_ETHERNET_FAIL = 10,         /* ethernet communication error */
        ERROR_UNKNOWN = 11,           /* error code unknown */
    };

    /// <summary>
    /// Robot control contract. Some calls report success as a bool and others return an int code.
    /// </summary>
    [ServiceContract]
    public interface InterfaceRobot
    {
        [OperationContract]
        bool goHome();

        [OperationContract]
        bool setPlan(string planName);

        /// <summary>
        /// Defaults to false, so an ordinary run is not a cube calibration.
        /// </summary>
        [OperationContract]
        bool execPlan(bool bCubeCalib = false);

        [OperationContract]
        bool stepRun();

        [OperationContract]
        bool stopPlan();

        [OperationContract]
        int getNumOfStepsofPlan();

        [OperationContract]
        int CheckExecStatus();

        [OperationContract]
        int GetExecLineNumber();

        [OperationContract]
        int getErrorCode();

        /// <summary>
        /// Index selects which device's error code is returned.
        /// </summary>
        [OperationContract]
        int getDeviceError(int index);

        [OperationContract]
        int AutoLeftRight();

        [OperationContract]
        int Calibration();

        [OperationContract]
        bool RestartIxteVioCamera();

        [OperationContract]
        bool RestartIxteVioApp();

        [OperationContract]
        bool RestartIxteVioSBC();

        [OperationContract]
        bool RSLoadSettings();

        /// <summary>
        /// Open-ended calls whose meaning comes from param and option.
        /// </summary>
        [OperationContract]
        string ReservedInterce1(string param, int option);

        [OperationContract]
        double ReservedInterce2(string param, int option);

    }

}
