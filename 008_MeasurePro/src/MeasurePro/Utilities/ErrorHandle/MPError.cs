/*
 * Defines the status codes that operations return, as one nested enum inside a static holder
 * class. Each code has a fixed integer, numbered without gaps from 0 to 94, and an EnumMember
 * attribute that carries a readable message for that code. Codes are grouped by area: general task
 * results, files and inputs, project and data tree, instruments, feature extraction and creation,
 * alignment, GD&T, scripts, linear rail, external processes and coordinate frames. Not every
 * nonzero code is a failure, because some of them report a state such as a started task or a
 * connected instrument.
 */
using MeasurePro.Utilities.Logging;
using MeasurePro.Utilities.Logging.Events;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MeasurePro.Utilities.ErrorHandle
{
    /// <summary>
    /// Static holder for the ErrorCode enum, so callers write MPError.ErrorCode.MP_TASK_SUCCESS and
    /// never create an instance of the class.
    /// </summary>
    public static class MPError
    {
        /// <summary>
        /// Every member has an explicit number, and the numbers run from 0 to 94 without gaps.
        /// Stored or compared integers depend on these numbers, so a new code takes the next free
        /// number instead of shifting existing ones. A serializer that honours EnumMember writes
        /// the attribute text in place of the member name.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Zero is the enum default, so an ErrorCode variable or field left unassigned reads as
            /// success.
            /// </summary>
            [EnumMember(Value = "Task Completed Successfully")]
            MP_TASK_SUCCESS = 0,
            [EnumMember(Value = "Task Failed")]
            MP_TASK_FAILED = 1,
            /// <summary>
            /// Not a final result: the work goes on in another thread, so a caller must not read
            /// this code as either success or failure.
            /// </summary>
            [EnumMember(Value = "Task has been started in a separate thread to run.")]
            MP_TASK_STARTED = 2,
            [EnumMember(Value = "Task has been cancelled by user.")]
            MP_TASK_CANCELLED = 3,
            [EnumMember(Value = "Task has already been started.")]
            MP_TASK_ALREADY_STARTED = 4,
            [EnumMember(Value = "Task timed out.")]
            MP_TASK_TIMEOUT = 5,
            [EnumMember(Value = "Task does not exist as a command.")]
            MP_TASK_DOES_NOT_EXIST = 6,
            [EnumMember(Value = "Current Mode Is Not None")]
            MP_TASK_CURRENT_MODE_NOT_NONE = 7,
            [EnumMember(Value = "Operation Not Supported On This Item.")]
            MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM = 8,
            [EnumMember(Value = "File Not Found")]
            MP_FILE_NOT_FOUND = 9,
            [EnumMember(Value = "File Format is inconsistent. Please check the format and try again.")]
            MP_FILE_FORMAT_WRONG = 10,
            [EnumMember(Value = "File is not accessible. Please check the location and also check if the file is open in other applications.")]
            MP_FILE_NOT_ACCESSIBLE = 11,
            [EnumMember(Value = "Dll or its dependent dlls not found")]
            MP_DLL_NOT_FOUND = 12,
            /// <summary>
            /// The message names no particular exception, so any detail of what was thrown has to
            /// be passed on or logged separately.
            /// </summary>
            [EnumMember(Value = "An Exception Was Thrown")]
            MP_THREW_EXCEPTION = 13,
            [EnumMember(Value = "Save Location Invalid")]
            MP_SAVE_LOCATION_INVALID = 14,
            [EnumMember(Value = "Input Values size doesn't match. Please make sure all the inputs are of same size.")]
            MP_INPUTS_SIZE_NOT_SAME = 15,
            [EnumMember(Value = "Parameter set to invalid result.")]
            MP_INPUTS_INVALID_PARAMETER = 16,
            [EnumMember(Value = "Input Is Not Withing Limits.")]
            MP_INPUTS_INVALID_OUT_OF_BOUNDS = 17,
            [EnumMember(Value = "Input pointcloud does not have calculated normals.")]
            MP_INPUTS_INVALID_NORMALS = 18,
            [EnumMember(Value = "Not Enough Data to perform this operation.")]
            MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION = 19,
            [EnumMember(Value = "Too Much Data to perform this operation.")]
            MP_TOO_MUCH_DATA_TO_PERFORM_OPERATION = 20,
            /// <summary>
            /// Close in meaning to MP_TASK_CANCELLED (3) but a different number, so a cancellation
            /// check that may see either code has to test for both.
            /// </summary>
            [EnumMember(Value = "User Cancelled The Operation.")]
            MP_USER_CANCELLED_THE_OPERATION = 21,

            //Project/Data Management
            [EnumMember(Value = "Project is not loaded. Show Save prompt")]
            MP_PROJECT_SAVE = 22,
            /// <summary>
            /// Codes 22 and 23 report which save path applies, a prompt when no project is loaded
            /// or an autosave when one is. Neither is a failure of the save itself.
            /// </summary>
            [EnumMember(Value = "Project is loaded. Auto save in progress")]
            MP_PROJECT_AUTOSAVING = 23,
            [EnumMember(Value = "Project is in the process of saving. Please wait for MeasurePro to finish before saving again")]
            MP_PROJECT_ALREADY_SAVING = 24,
            [EnumMember(Value = "Input size doesn't match")]
            MP_PROJECT_INPUT_SIZE_MISMATCH = 25,
            [EnumMember(Value = "Input does not exist in the project")]
            MP_PROJECT_INPUT_NOT_EXIST = 26,
            [EnumMember(Value = "The input is invalid")]
            MP_PROJECT_INPUT_INVALID = 27,
            [EnumMember(Value = "Project Directory Empty")]
            MP_PROJECT_DIRECTORY_EMPTY = 28,
            /// <summary>
            /// A nonzero code that reports success, so a test of the form code != MP_TASK_SUCCESS
            /// would count it as an error.
            /// </summary>
            [EnumMember(Value = "Project Files Copy Successful")]
            MP_PROJECT_COPY_FILES_SUCCESSFUL = 29,
            [EnumMember(Value = "No Enough Data or Data not found in the Data Container to perform this operation.")]
            MP_PROJECT_NOT_ENOUGH_DATA = 30,
            [EnumMember(Value = "Could not delete data. Data was never added or was deleted before.")]
            MP_PROJECT_DELETE_UNSUCCESSFUL = 31,

            /// <summary>
            /// Codes 32 and 33 concern the external application whose version is set in
            /// Preferences. 32 means no matching version was found, and 33 means the chosen version
            /// could not be opened.
            /// </summary>
            [EnumMember(Value = "Could not find an correct version of Polyworks set in Preferences")]
            MP_PROJECT_POLYWORKS_VERSION_MISMATCH = 32,
            [EnumMember(Value = "Could not open a the version of Polyworks specified")]
            MP_PROJECT_POLYWORKS_NOT_OPEN = 33,

            //Data Tree
            [EnumMember(Value = "Could not delete data. Data was never added or was deleted before.")]
            MP_TREE_DELETE_UNSUCCESSFUL = 34,
            /// <summary>
            /// MP_TREE_DELETE_UNSUCCESSFUL (34) has the same message text as
            /// MP_PROJECT_DELETE_UNSUCCESSFUL (31), so only the number tells a tree delete from a
            /// project delete.
            /// </summary>
            [EnumMember(Value = "Could not rename tree entry.")]
            MP_TREE_RENAME_UNSUCCESSFUL = 35,


            //Instrument
            [EnumMember(Value = "Laser Tracker Instrument not connected")]
            MP_LT_NOT_CONNECTED = 36,
            [EnumMember(Value = "Virtual Level Frame has incorrect size")]
            MP_INSTR_VIRTUAL_LEVEL_SIZE = 37,
            [EnumMember(Value = "SDK Call Failed")]
            MP_INSTR_SDK_FAILED = 38,
            [EnumMember(Value = "RMS Error above set limit")]
            MP_INSTR_RMS_ERROR = 39,
            /// <summary>
            /// Codes 40 to 42 describe connection state. 40 answers a connect request on a link
            /// that is already up, 41 a request that needs a link, and 42 is a plain status rather
            /// than an error.
            /// </summary>
            [EnumMember(Value = "Instrument is already connected.")]
            MP_INSTRUMENT_ALREADY_CONNECTED = 40,
            [EnumMember(Value = "Instrument is not connected.")]
            MP_INSTRUMENT_NOT_CONNECTED = 41,
            [EnumMember(Value = "Instrument is connected.")]
            MP_INSTRUMENT_CONNECTED = 42,
            [EnumMember(Value = "Instrument is not found.")]
            MP_INSTRUMENT_NOT_FOUND = 43,
            [EnumMember(Value = "Combo is already added.")]
            MP_INSTRUMENT_COMBO_ALREADY_ADDED = 44,
            [EnumMember(Value = "Instrument Ping Failed.")]
            MP_INSTRUMENT_PING_FAILED = 45,
            /// <summary>
            /// Its message tells the user to change the IP in settings, so it fits the case where
            /// the address is already held by another connection.
            /// </summary>
            [EnumMember(Value = "There Is An IP Conflict. The IP Is Already Connected. Please Go To Settings And Change IP And Try Again.")]
            MP_INSTRUMENT_IP_ALREADY_CONNECTED = 46,
            [EnumMember(Value = "Instrument Type Mismatch")]
            MP_INSTRUMENT_TYPE_MISMATCH = 47,
            /// <summary>
            /// Codes 48 to 50 cover a head's serial port: an empty port name, settings changed
            /// while the port is connected, and a port that is in use or cannot be reached.
            /// </summary>
            [EnumMember(Value = "Serial Comm Port Name Is Null.")]
            MP_INSTRUMENT_I360_HEAD_SERIAL_COMM_PORT_NAME_EMPTY = 48,
            [EnumMember(Value = "Cannot Change Settings When Serial Comm Is Connected.")]
            MP_INSTRUMENT_I360_HEAD_CONNECTED_CANNOT_UPDATE_SETTINGS = 49,
            [EnumMember(Value = "Selected Comm Port Is Either Already In Use Or Is Inaccessible.")]
            MP_INSTRUMENT_I360_COMM_PORT_NOT_ACCESSIBLE = 50,
            /// <summary>
            /// Codes 51 to 55 cover licence files, the licence dongle, the scanner and tracker
            /// connections, and the licence update for one scanner family.
            /// </summary>
            [EnumMember(Value = "License Files For iScan Magic/Lite/Nimble Could Not Be Found.")]
            MP_INSTRUMENT_ISCANMAGIC_ISCANLITE_ISCANNIMBLE_LICENSE_NOT_FOUND = 51,
            [EnumMember(Value = "License Dongle For iScan Instrument Mismatched.")]
            MP_INSTRUMENT_ISCAN_LICENSE_MISMATCH = 52,
            [EnumMember(Value = "iScan Scanner Could Not Be Connected.")]
            MP_INSTRUMENT_ISCAN_SCANNER_CONNECTION_FAIL = 53,
            [EnumMember(Value = "iScan Tracker Could Not Be Connected.")]
            MP_INSTRUMENT_ISCAN_TRACKER_CONNECTION_FAIL = 54,
            [EnumMember(Value = "Updating License File For iScan Instrument Failed.")]
            MP_INSTRUMENT_ISCAN_UPDATE_LICENSE_FAIL = 55,
            [EnumMember(Value = "Required Dlls or dependent dlls not found.")]
            MP_INSTRUMENT_DLLS_NOT_FOUND = 56,
            [EnumMember(Value = "Instrument Connection Failed.")]
            MP_INSTRUMENT_CONNECTION_FAILED = 57,
            [EnumMember(Value = "Instrument Other Task Running.")]
            MP_INSTRUMENT_OTHER_TASK_RUNNING = 58,

            //Feature Extraction
            [EnumMember(Value = "No points selected for feature extraction.")]
            MP_EXTRACT_FEATURE_NO_POINTS = 59,
            /// <summary>
            /// Feature extraction reports three separate cases: no input points (59), a failure
            /// inside the fit (60) and missing fitting libraries (61).
            /// </summary>
            [EnumMember(Value = "Feature extraction from point clouds failed inside fit algorithm.")]
            MP_EXTRACT_FEATURE_WRAPPER_FAILED = 60,

            [EnumMember(Value = "Extract DLLs or dependecies required for fitting not found. Please contact API Support")]
            MP_EXTRACT_FEATURES_DLL_NOT_FOUND = 61,

            //Alignment
            [EnumMember(Value = "Nominal And Measured Features size mismatch.")]
            MP_ALIGNMENT_FEATURES_SIZE_MISMATCH = 62,
            /// <summary>
            /// 62 is a count mismatch between the nominal and measured features, while 63 is a
            /// failure to pair them.
            /// </summary>
            [EnumMember(Value = "Nominal And Measured Features could not be matched.")]
            MP_ALIGNMENT_FEATURES_MATCH_NOT_FOUND = 63,

            //Features Creation
            [EnumMember(Value = "Intersection not found.")]
            MP_FEATURE_CREATION_NO_INTERSECTION = 64,
            /// <summary>
            /// Codes 64 to 66 are geometric refusals from feature creation: no intersection,
            /// features not in line, and identical inputs.
            /// </summary>
            [EnumMember(Value = "Features out of line.")]
            MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE = 65,
            [EnumMember(Value = "Inputs are the same values/features.")]
            MP_FEATURE_CREATION_SAME_VALUES = 66,

            //GD&T
            [EnumMember(Value = "GD&T Type not inplemented.")]
            MP_GDT_NOT_IMPLEMENTED = 67,
            [EnumMember(Value = "Error when calculating GD&T value.")]
            MP_GDT_CALCULATION_ERROR = 68,

            //Script Errors
            [EnumMember(Value = "Script handle not initialized.")]
            MP_SCRIPT_INITIALIZE_ERROR = 69,
            /// <summary>
            /// Script codes run from 69 to 74: handle not initialised, failure to start, then
            /// problems with variables and file format.
            /// </summary>
            [EnumMember(Value = "Error starting script.")]
            MP_SCRIPT_START_ERROR = 70,
            [EnumMember(Value = "Variable is empty or does not exist.")]
            MP_SCRIPT_NULL_VARIABLE = 71,
            [EnumMember(Value = "List Variable contents have been altered.")]
            MP_SCRIPT_VARIABLE_ALTERED = 72,
            [EnumMember(Value = "Variable name has been reserved and cannot be altered in this way.")]
            MP_SCRIPT_VARIABLE_CONFLICT = 73,
            [EnumMember(Value = "Selected file's format does not match required script format.")]
            MP_SCRIPT_FILE_FORMATTING_WRONG = 74,

            /// <summary>
            /// Codes 75 and 76 follow the script group but, as their names show, come from
            /// feature-distance measurement.
            /// </summary>
            [EnumMember(Value = "Features Are Intersecting Each Other")]
            MP_FEATURE_DISTANCE_FEATURES_INTERSECTING = 75,
            [EnumMember(Value = "Features Not Supported")]
            MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED = 76,

            //Linear Rail Errors
            [EnumMember(Value = "Linear Rail Start Session Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_START_SESSION_FAILED = 77,
            /// <summary>
            /// Codes 77 to 84 give each linear rail call its own code, so the number alone shows
            /// which call failed.
            /// </summary>
            [EnumMember(Value = "Linear Rail Disable User Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_DISABLE_USER_FAILED = 78,
            [EnumMember(Value = "Linear Rail Clear All Errors Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_CLEAR_ALL_ERRORS_FAILED = 79,
            [EnumMember(Value = "Linear Rail Stop All Daemons Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_STOP_ALL_DEMONS_FAILED = 80,
            [EnumMember(Value = "Linear Rail On Move ReportE Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_ON_MOVE_REPORTE_FAILED = 81,
            [EnumMember(Value = "Linear Rail Set Prop Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_SET_PROP_FAILED = 82,
            [EnumMember(Value = "Linear Rail Enable User Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_ENABLE_USER_FAILED = 83,
            [EnumMember(Value = "Linear Rail End Session Failed.")]
            MP_INSTRUMENT_LINEAR_RAIL_END_SESSION_FAILED = 84,

            //Errors
            [EnumMember(Value = "Could Not Find Installed Python Path.")]
            MP_PYTHON_INSTALLED_PATH_NOT_FOUND = 85,
            /// <summary>
            /// Codes 85 and 86 separate a missing Python install path from a failure to start the
            /// process.
            /// </summary>
            [EnumMember(Value = "Could Not Start Python Process.")]
            MP_PYTHON_COULD_NOT_START_PROCESS = 86,
            /// <summary>
            /// 87 is an address that is not a valid IP, while 88 is a valid address that does not
            /// answer a ping.
            /// </summary>
            [EnumMember(Value = "Not A Valid IP")]
            MP_IP_NOT_VALID = 87,
            [EnumMember(Value = "Cannot Ping IP")]
            MP_IP_CANNOT_PING = 88,

            [EnumMember(Value = "Transformation Matrix Is Invalid For Coordinate Frame.")]
            MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX = 89,

            [EnumMember(Value = "Simulation Failed.")]
            MP_INSTRUMENT_SIMULATION_FAILED = 90,
            /// <summary>
            /// 90 is a general simulation failure, while 91 is a supporting instrument that the
            /// simulation does not handle.
            /// </summary>
            [EnumMember(Value = "Unspoorted Supporting Instrument.")]
            MP_INSTRUMENT_SIMULATION_UNSUPPORTED_SUPPORTINGINSTRUMENT = 91,

            [EnumMember(Value = "Laser Tracker Probe Not Locked On.")]
            MP_INSTRUMENT_LASER_TRACKER_NOT_LOCKED_ON_TO_PROBE = 92,

            [EnumMember(Value = "Feature Is Not Nominal.")]
            MP_FEATURE_IS_NOT_NOMINAL = 93,
            /// <summary>
            /// Highest code in use, so the next new code would be 95.
            /// </summary>
            [EnumMember(Value = "Feature Is Not Meaured.")]
            MP_FEATURE_IS_NOT_MEASURED = 94,

        }


    }
}
