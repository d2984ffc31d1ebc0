using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace MeasurePro.Utilities.ErrorHandle
{
    /// <summary>
    /// This is a static holder, so the nested enum is referenced as MPError.ErrorCode.
    /// </summary>
    public static class MPError
    {
        /// <summary>
        /// No value in this enum is assigned explicitly. Each member's number is its position,
        /// starting at 0. Inserting or reordering members changes the number of every member after
        /// it, so persisted or interop numeric codes stop matching. Add new codes at the end only.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary> Generic Success.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Task Completed Successfully")]
            MP_TASK_SUCCESS,
            /// <summary> Generic Fail.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Task Failed")]
            MP_TASK_FAILED,
            /// <summary>Task has started in a separate thread.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Task has been started in a separate thread to run.")]
            MP_TASK_STARTED,
            /// <summary>Task has been cancelled by the user.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Task has been cancelled by user.")]
            MP_TASK_CANCELLED,
            /// <summary>Task already started. Application was atempting to start the same task more than once.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Task has already been started.")]
            MP_TASK_ALREADY_STARTED,
            /// <summary> Task has timed out at the core level. Please try again and contact support if same issue persists.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Task timed out.")]
            MP_TASK_TIMEOUT,
            /// <summary> Task does not exist in the registry. Please check the name and try again or contact support</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Task does not exist as a command.")]
            MP_TASK_DOES_NOT_EXIST,
            /// <summary> Mode is not set to none before trying to start a mode.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Current Mode Is Not None")]
            MP_TASK_CURRENT_MODE_NOT_NONE,
            /// <summary> Operation (a task) not supported on this item. (Quick Fix Errors, Menu Greyed out, isEnabled() == false, etc.) </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Operation Not Supported On This Item.")]
            MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM,

            /// <summary>File for IO missing or not found</summary>
            [System.Runtime.Serialization.EnumMember(Value = "File Not Found")]
            MP_FILE_NOT_FOUND,
            /// <summary>File format is inconsistent</summary>
            [System.Runtime.Serialization.EnumMember(Value = "File Format is inconsistent. Please check the format and try again.")]
            MP_FILE_FORMAT_WRONG,
            /// <summary>File is not accessible</summary>
            [System.Runtime.Serialization.EnumMember(Value = "File is not accessible. Please check the location and also check if the file is open in other applications.")]
            MP_FILE_NOT_ACCESSIBLE,
            /// <summary>Cannot find required dll in the system path or directory</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Dll or its dependent dlls not found")]
            MP_DLL_NOT_FOUND,
            /// <summary>An exceptions was thrown which was not catched by any other module. Please contact support</summary>
            [System.Runtime.Serialization.EnumMember(Value = "An Exception Was Thrown")]
            MP_THREW_EXCEPTION,

            /// <summary>Save Location invalid</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Save Location Invalid")]
            MP_SAVE_LOCATION_INVALID,

            /// <summary>Input values are not all of the same size</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Input Values size doesn't match. Please make sure all the inputs are of same size.")]
            MP_INPUTS_SIZE_NOT_SAME,
            /// <summary>Input is an invalid parameter</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Parameter set to invalid result.")]
            MP_INPUTS_INVALID_PARAMETER,
            /// <summary>Input is an invalid parameter out of bounds</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Input Is Not Withing Limits.")]
            MP_INPUTS_INVALID_OUT_OF_BOUNDS,
            /// <summary>Input point cloud has no calculated normals</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Input pointcloud does not have calculated normals.")]
            MP_INPUTS_INVALID_NORMALS,

            /// <summary>Not Enough Data to perform task</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Not Enough Data to perform this operation.")]
            MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION,
            /// <summary>Too much data to perform task</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Too Much Data to perform this operation.")]
            MP_TOO_MUCH_DATA_TO_PERFORM_OPERATION,
            /// <summary>
            /// This has no summary. The EnumMember text is the only description, and that text is
            /// what serializers emit.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "User Cancelled The Operation.")]
            MP_USER_CANCELLED_THE_OPERATION,

            /// <summary>Project is not loaded and requires a save prompt</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Project is not loaded. Show Save prompt")]
            MP_PROJECT_SAVE,
            /// <summary>Project is loaded and currently auto saving is in progress</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Project is loaded. Auto save in progress")]
            MP_PROJECT_AUTOSAVING,
            /// <summary>Project is in the process of autosaving and the user manually saved so another save attempt</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Project is in the process of saving. Please wait for MeasurePro to finish before saving again")]
            MP_PROJECT_ALREADY_SAVING,
            /// <summary>InputSize doesn't match</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Input size doesn't match")]
            MP_PROJECT_INPUT_SIZE_MISMATCH,
            /// <summary>Input does not exist in the project</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Input does not exist in the project")]
            MP_PROJECT_INPUT_NOT_EXIST,
            /// <summary>The input is invalid</summary>
            [System.Runtime.Serialization.EnumMember(Value = "The input is invalid")]
            MP_PROJECT_INPUT_INVALID,
            /// <summary>
            /// This is a status code rather than an error. It sits among the failures, so callers
            /// must not treat every non-zero code as a failure without checking.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Project Directory Empty")]
            MP_PROJECT_DIRECTORY_EMPTY,
            /// <summary>
            /// This code signals success even though it is not MP_TASK_SUCCESS. Callers that only
            /// test for MP_TASK_SUCCESS will read it as a failure.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Project Files Copy Successful")]
            MP_PROJECT_COPY_FILES_SUCCESSFUL,

            /// <summary>Not Enough Data to perform task</summary>
            [System.Runtime.Serialization.EnumMember(Value = "No Enough Data or Data not found in the Data Container to perform this operation.")]
            MP_PROJECT_NOT_ENOUGH_DATA,
            /// <summary>No ID Found, cannot delete</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Could not delete data. Data was never added or was deleted before.")]
            MP_PROJECT_DELETE_UNSUCCESSFUL,

            /// <summary>
            /// This code and the one after it depend on the external application's configured
            /// version. They report a failure to find or open that version, not a project data
            /// fault.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Could not find an correct version of Polyworks set in Preferences")]
            MP_PROJECT_POLYWORKS_VERSION_MISMATCH,
            [System.Runtime.Serialization.EnumMember(Value = "Could not open a the version of Polyworks specified")]
            MP_PROJECT_POLYWORKS_NOT_OPEN,
            /// <summary>
            /// This message text is the same as the one on MP_PROJECT_DELETE_UNSUCCESSFUL. The user
            /// sees the same wording for both, so tell the two apart by code, not by text.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Could not delete data. Data was never added or was deleted before.")]
            MP_TREE_DELETE_UNSUCCESSFUL,
            /// <summary>
            /// A tree rename failure has its own code, separate from the delete failure above.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Could not rename tree entry.")]
            MP_TREE_RENAME_UNSUCCESSFUL,
            /// <summary>The Instrument is Not connected</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Laser Tracker Instrument not connected")]
            MP_LT_NOT_CONNECTED,
            /// <summary>Virtual Level Frame size is incorrect</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Virtual Level Frame has incorrect size")]
            MP_INSTR_VIRTUAL_LEVEL_SIZE,
            /// <summary>SDK call failed</summary>
            [System.Runtime.Serialization.EnumMember(Value = "SDK Call Failed")]
            MP_INSTR_SDK_FAILED,
            /// <summary>The RMS Error is above the Set Limit</summary>
            [System.Runtime.Serialization.EnumMember(Value = "RMS Error above set limit")]
            MP_INSTR_RMS_ERROR,


            /// <summary>Instrument is already connected.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument is already connected.")]
            MP_INSTRUMENT_ALREADY_CONNECTED,
            /// <summary>Instrument is not connected.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument is not connected.")]
            MP_INSTRUMENT_NOT_CONNECTED,
            /// <summary>Instrument is connected.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument is connected.")]
            MP_INSTRUMENT_CONNECTED,
            /// <summary>Instrument is not found.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument is not found.")]
            MP_INSTRUMENT_NOT_FOUND,
            /// <summary>Combo is already added.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Combo is already added.")]
            MP_INSTRUMENT_COMBO_ALREADY_ADDED,
            /// <summary>Instrument ping failed.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument Ping Failed.")]
            MP_INSTRUMENT_PING_FAILED,
            /// <summary>
            /// This message tells the user to change the IP in Settings. Keep the wording in line
            /// with the settings screen if that screen changes.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "There Is An IP Conflict. The IP Is Already Connected. Please Go To Settings And Change IP And Try Again.")]
            MP_INSTRUMENT_IP_ALREADY_CONNECTED,
            /// <summary>
            /// Returned when the connected instrument is not the type that was requested.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument Type Mismatch")]
            MP_INSTRUMENT_TYPE_MISMATCH,
            /// <summary>Serial Comm Port name is not valid</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Serial Comm Port Name Is Null.")]
            MP_INSTRUMENT_I360_HEAD_SERIAL_COMM_PORT_NAME_EMPTY,
            /// <summary>
            /// Settings can only change while the serial link is closed. Callers must disconnect
            /// first.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Cannot Change Settings When Serial Comm Is Connected.")]
            MP_INSTRUMENT_I360_HEAD_CONNECTED_CANNOT_UPDATE_SETTINGS,
            /// <summary>
            /// The port may be held by another process or may be unavailable. This code does not
            /// tell the two cases apart.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Selected Comm Port Is Either Already In Use Or Is Inaccessible.")]
            MP_INSTRUMENT_I360_COMM_PORT_NOT_ACCESSIBLE,

            /// <summary>License Files For iScan Magic/Lite/Nimble Could Not Be Found.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "License Files For iScan Magic/Lite/Nimble Could Not Be Found.")]
            MP_INSTRUMENT_ISCANMAGIC_ISCANLITE_ISCANNIMBLE_LICENSE_NOT_FOUND,
            /// <summary>License Dongle For iScan Instrument Missmatched.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "License Dongle For iScan Instrument Mismatched.")]
            MP_INSTRUMENT_ISCAN_LICENSE_MISMATCH,
            /// <summary>Scanner Could Not Be Connected.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "iScan Scanner Could Not Be Connected.")]
            MP_INSTRUMENT_ISCAN_SCANNER_CONNECTION_FAIL,
            /// <summary>Scanner Tracker Could Not Be Connected.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "iScan Tracker Could Not Be Connected.")]
            MP_INSTRUMENT_ISCAN_TRACKER_CONNECTION_FAIL,
            /// <summary>Update license for Iscan Instruments Failed</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Updating License File For iScan Instrument Failed.")]
            MP_INSTRUMENT_ISCAN_UPDATE_LICENSE_FAIL,
            /// <summary>Required dlls or dependent dlls not found.</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Required Dlls or dependent dlls not found.")]
            MP_INSTRUMENT_DLLS_NOT_FOUND,
            /// <summary>Instrument Connection Failed</summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument Connection Failed.")]
            MP_INSTRUMENT_CONNECTION_FAILED,

            /// <summary>
            /// Returned when another instrument task is already running. The new task is refused
            /// rather than queued.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Instrument Other Task Running.")]
            MP_INSTRUMENT_OTHER_TASK_RUNNING,

            //Following are for Extract Features
            [System.Runtime.Serialization.EnumMember(Value = "No points selected for feature extraction.")]
            MP_EXTRACT_FEATURE_NO_POINTS,
            /// <summary>
            /// The fit algorithm itself failed. This differs from MP_EXTRACT_FEATURE_NO_POINTS,
            /// which is raised before fitting when the input is empty.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Feature extraction from point clouds failed inside fit algorithm.")]
            MP_EXTRACT_FEATURE_WRAPPER_FAILED,
            /// <summary>
            /// This message asks the user to contact support, because missing fit libraries cannot
            /// be fixed from inside the application.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Extract DLLs or dependecies required for fitting not found. Please contact API Support")]
            MP_EXTRACT_FEATURES_DLL_NOT_FOUND,

            /// <summary>
            /// The nominal and measured feature lists must have the same length before matching is
            /// tried. MP_ALIGNMENT_FEATURES_MATCH_NOT_FOUND covers lists of equal length that still
            /// do not match.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Nominal And Measured Features size mismatch.")]
            MP_ALIGNMENT_FEATURES_SIZE_MISMATCH,
            [System.Runtime.Serialization.EnumMember(Value = "Nominal And Measured Features could not be matched.")]
            MP_ALIGNMENT_FEATURES_MATCH_NOT_FOUND,

            /// <summary>
            /// The codes from here to MP_FEATURE_CREATION_SAME_VALUES describe geometric inputs
            /// that cannot produce the feature. They are not internal faults.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Intersection not found.")]
            MP_FEATURE_CREATION_NO_INTERSECTION,
            [System.Runtime.Serialization.EnumMember(Value = "Features out of line.")]
            MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE,
            [System.Runtime.Serialization.EnumMember(Value = "Inputs are the same values/features.")]
            MP_FEATURE_CREATION_SAME_VALUES,
            /// <summary>
            /// This is returned for a GD&amp;T type the calculation does not handle. It is separate
            /// from a calculation that was tried and then failed.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "GD&T Type not inplemented.")]
            MP_GDT_NOT_IMPLEMENTED,
            [System.Runtime.Serialization.EnumMember(Value = "Error when calculating GD&T value.")]
            MP_GDT_CALCULATION_ERROR,

            /// <summary>
            /// The script codes run from here to MP_SCRIPT_FILE_FORMATTING_WRONG. The two
            /// feature-distance codes that follow belong to feature measurement, not scripting.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Script handle not initialized.")]
            MP_SCRIPT_INITIALIZE_ERROR,
            [System.Runtime.Serialization.EnumMember(Value = "Error starting script.")]
            MP_SCRIPT_START_ERROR,
            /// <summary>
            /// This covers both an empty variable and a missing one. Callers cannot tell the two
            /// apart from the code alone.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Variable is empty or does not exist.")]
            MP_SCRIPT_NULL_VARIABLE,
            [System.Runtime.Serialization.EnumMember(Value = "List Variable contents have been altered.")]
            MP_SCRIPT_VARIABLE_ALTERED,
            /// <summary>
            /// Reserved variable names cannot be overwritten this way. The code reports the
            /// conflict and does not rename anything.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Variable name has been reserved and cannot be altered in this way.")]
            MP_SCRIPT_VARIABLE_CONFLICT,
            [System.Runtime.Serialization.EnumMember(Value = "Selected file's format does not match required script format.")]
            MP_SCRIPT_FILE_FORMATTING_WRONG,
            [System.Runtime.Serialization.EnumMember(Value = "Features Are Intersecting Each Other")]
            MP_FEATURE_DISTANCE_FEATURES_INTERSECTING,
            [System.Runtime.Serialization.EnumMember(Value = "Features Not Supported")]
            MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED,

            /// <summary>
            /// Each linear rail code names the single rail step that failed, so the log shows where
            /// in the session sequence the failure happened.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail Start Session Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_START_SESSION_FAILED,
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail Disable User Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_DISABLE_USER_FAILED,
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail Clear All Errors Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_CLEAR_ALL_ERRORS_FAILED,
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail Stop All Daemons Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_STOP_ALL_DEMONS_FAILED,
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail On Move ReportE Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_ON_MOVE_REPORTE_FAILED,
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail Set Prop Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_SET_PROP_FAILED,
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail Enable User Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_ENABLE_USER_FAILED,
            [System.Runtime.Serialization.EnumMember(Value = "Linear Rail End Session Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_END_SESSION_FAILED,

            /// <summary>
            /// The Python path could not be found, so no process was started.
            /// MP_PYTHON_COULD_NOT_START_PROCESS covers a path that was found but failed to launch.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Could Not Find Installed Python Path.")]
            MP_PYTHON_INSTALLED_PATH_NOT_FOUND,

            [System.Runtime.Serialization.EnumMember(Value = "Could Not Start Python Process.")]
            MP_PYTHON_COULD_NOT_START_PROCESS,

            /// <summary>
            /// The text could not be read as an IP. MP_IP_CANNOT_PING covers a valid IP that did
            /// not answer.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Not A Valid IP")]
            MP_IP_NOT_VALID,
            [System.Runtime.Serialization.EnumMember(Value = "Cannot Ping IP")]
            MP_IP_CANNOT_PING,

            /// <summary>
            /// Returned when the matrix given for a coordinate frame fails validation.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Transformation Matrix Is Invalid For Coordinate Frame.")]
            MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX,

            [System.Runtime.Serialization.EnumMember(Value = "Simulation Failed.")]
            MP_INSTRUMENT_SIMULATION_FAILED,
            /// <summary>
            /// The simulation does not accept the supporting instrument that was chosen.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Unspoorted Supporting Instrument.")]
            MP_INSTRUMENT_SIMULATION_UNSUPPORTED_SUPPORTINGINSTRUMENT,
            [System.Runtime.Serialization.EnumMember(Value = "Laser Tracker Probe Not Locked On.")]
            MP_INSTRUMENT_LASER_TRACKER_NOT_LOCKED_ON_TO_PROBE,
            /// <summary>
            /// This code and the last one report a feature that is not in the state the operation
            /// needs, nominal or measured. Because it is the final member, new codes belong after
            /// MP_FEATURE_IS_NOT_MEASURED.
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = "Feature Is Not Nominal.")]
            MP_FEATURE_IS_NOT_NOMINAL,
            [System.Runtime.Serialization.EnumMember(Value = "Feature Is Not Meaured.")]
            MP_FEATURE_IS_NOT_MEASURED
        }
    }
}
