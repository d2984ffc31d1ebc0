/*
 * Keeps a process-wide command table that maps each command name to its category, description,
 * parameter metadata and the delegate that carries it out. JSONDeserializer fills the table from a
 * JSON file. Those entries hold names, descriptions and defaults but no delegate or parameter
 * types. Register then attaches a delegate to an existing entry, copies each parameter's CLR type
 * from the delegate's signature, and passes the name to MeasureProCommandManager. Intercept looks
 * a name up and runs its delegate through DynamicInvoke, so arguments are matched to the signature
 * only at run time. The many delegate types supply those signatures, and JSONSerializer writes the
 * table back out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using API.Globals;
using FeatureType = API.Globals.FeatureType;
using log4net;
using MeasurePro.CommandManager;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;
using Newtonsoft.Json;
using ConfigurationParameters = RapidScanInterfaceCSharpWrapper.ConfigurationParameters;

namespace MeasurePro.Utilities
{
    public static class MethodDictionary
    {
        /// <summary>
        /// Logger named after the declaring type, found through reflection; Intercept&lt;T&gt; and
        /// GetDataPair write to it.
        /// </summary>
        public static readonly log4net.ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Keyed by command name with the default string comparer, so lookups are case-sensitive
        /// and exact. Values are structs, so reading an entry yields a copy, and a changed copy has
        /// to be stored back through the indexer, as Register does.
        /// </summary>
        public static readonly Dictionary<string, CommandInformation> MethodDict = new Dictionary<string, CommandInformation>();
        public static readonly Dictionary<string, string> CategoryList = new Dictionary<string, string>();


        /// <summary>
        /// The delegate names spell out the signature: the prefix gives the return type (Error for
        /// MPError.ErrorCode, T for Task&lt;MPError.ErrorCode&gt;, Void, Int, Bl, Str), and the
        /// rest lists the parameter types in order. For example, ErrorStrDel takes one string and
        /// returns an error code.
        /// </summary>
        public delegate MPError.ErrorCode ErrorDel();

        public delegate MPError.ErrorCode ErrorStrDel(string name);

        public delegate MPError.ErrorCode ErrorLstStrDel(List<string> points);

        public delegate MPError.ErrorCode ErrorStrLstStrDel(string name, List<string> name2);

        public delegate MPError.ErrorCode ErrorLstStrLstStrDel(List<string> NomPoints, List<string> MeasPoints);

        public delegate MPError.ErrorCode ErrorLstStrStrBlDel(List<string> values, string value, bool check);

        public delegate MPError.ErrorCode ErrorStrLstStrBlDel(string name, List<string> values, bool value);

        public delegate MPError.ErrorCode ErrorStrStrSuppDeviceDel(string val1, string val2, SupportingInstrumentType device);

        public delegate MPError.ErrorCode ErrorStrStrDel(string name, string name2);

        public delegate MPError.ErrorCode ErrorStrStrDblDel(string name, string name2, double value);

        public delegate MPError.ErrorCode ErrorStrStrBlDel(string value, string value2, bool value3);

        public delegate MPError.ErrorCode ErrorStrStrDblDblDel(string name, string name2, double value, double value2);


        public delegate MPError.ErrorCode ErrorStrStrStrDel(string name, string name2, string name3);

        public delegate MPError.ErrorCode ErrorStrStrBlBlBlDel(string path, string name, bool v1, bool v2, bool v3);

        public delegate MPError.ErrorCode ErrorStrStrStrStrDel(string name, string name2, string name3, string value);

        public delegate MPError.ErrorCode ErrorStrStrStrBlDel(string name, string name2, string name3, bool val);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleLstStrDel(string name, FittingType fittingType, double value, List<string> names);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleDbleDel(string name, FittingType fittingType, double value, double value2);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleDbleStrDel(string name, FittingType fittingType, double value, double value2, string name2);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleDbleLstStrDel(string name, FittingType fittingType, double value, double value2, List<string> names);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleDbleStrStrDel(string name, FittingType fittingType, double value, double value2, string name2, string groupName);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleStrDel(string name, FittingType fittingType, double value, string groupName);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleDel(string name, FittingType fittingType, double value);

        public delegate MPError.ErrorCode ErrorStrFTypeDbleDbleStrLstStrDel(string name, FittingType fittingType, double value, double value2, string name2, List<string> names);

        public delegate MPError.ErrorCode ErrorStrStrStrAxisAlign(string value, string value1, string value2, AxisForAlignment axis, AlignmentInfo alignment);

        public delegate MPError.ErrorCode ErrorStrStrStrAxisInvAlign(string value, string value1, string value2, AxisForAlignment axis, InverseAlignmentAxis axisInverses, AlignmentInfo alignment);

        public delegate MPError.ErrorCode ErrorStrBlDel(string name, bool value);

        public delegate MPError.ErrorCode ErrorStrDblDblDblDblDel(string name, double x, double y, double z, double val);

        public delegate MPError.ErrorCode ErrorStrLstStrCMapTypeDel(string name, List<string> names, ColorMapType colorMapType);

        public delegate MPError.ErrorCode ErrorStrIntDel(string name, int val);

        public delegate MPError.ErrorCode ErrorStrVarTypStrBlDel(string name, VariableType type, string value, bool flag);

        public delegate MPError.ErrorCode ErrorStrVarTypStrDel(string name, VariableType type, string value);

        public delegate MPError.ErrorCode ErrorStrExtrFeatEnumDel(string message, ExtractFeaturesEnum feature);

        /// <summary>
        /// DynamicInvoke binds arguments by position only, so callers of Intercept must pass all
        /// seventeen values in exactly this order with matching types. A mismatch fails at run time
        /// with an exception that Intercept catches.
        /// </summary>
        public delegate MPError.ErrorCode ErrorFeaturePropDel(string name, bool val, bool val2, double val3, double val4, double val5, AutoFeatureExtractPCSelectionType val6, FittingType val7, List<string> val8, double val9, double val10, double val11, bool val12, double val13, double val14, AutoFeatureExtractPCSelectionType val15, List<string> val16);

        public delegate MPError.ErrorCode ErrorIntDel(int value);

        public delegate MPError.ErrorCode ErrorCommSettingsDel(string port, int baud, Parity parity);

        public delegate MPError.ErrorCode ErrorBlStrDel(bool val, string message);

        public delegate MPError.ErrorCode ErrorStrDblDblDblDel(string name, double x, double y, double z);

        public delegate MPError.ErrorCode ErrorStrBlBlDel(string message, bool val1, bool val2);

        public delegate MPError.ErrorCode ErrorStrBlDblDel(string name, bool val1, double val2);

        /// <summary>
        /// Unlike the other Error-prefixed delegates, this one returns a Task, so
        /// Intercept&lt;T&gt; callers must ask for Task&lt;MPError.ErrorCode&gt; and await it
        /// rather than read an error code directly.
        /// </summary>
        public delegate Task<MPError.ErrorCode> ErrorConnectDel(ConnectionType connect);

        public delegate MPError.ErrorCode ErrorStrSevenDblDel(string name, double x, double y, double z, double i, double j, double k, double l);

        public delegate MPError.ErrorCode ErrorStrEightDblDel(string name, double x, double y, double z, double i, double j, double k, double l, double m);

        public delegate MPError.ErrorCode ErrorStrHoopsDel(string name, HoopsSegmentKeyIdentifier key);

        public delegate MPError.ErrorCode ErrorStrNodeDel(string name, NodeType val);

        public delegate MPError.ErrorCode ErrorStrOrienDel(string name, FeatureInSpaceOrientation key);

        public delegate MPError.ErrorCode ErrorStrElevenDblDel(string name, double x, double y, double z, double i, double j, double k, double l, double m, double n, double o, double p);

        public delegate MPError.ErrorCode ErrorStrNineDblDel(string name, double x, double y, double z, double i, double j, double k, double l, double m, double n);

        public delegate MPError.ErrorCode ErrorStrSixDblDel(string name, double x, double y, double z, double i, double j, double k);

        public delegate MPError.ErrorCode ErrorStrConStrDel(string value1, ComparisonType comparison, string value2);

        public delegate MPError.ErrorCode ErrorStrConErrorDel(string value1, ErrorComparison comparison, MPError.ErrorCode value2);

        /// <summary>
        /// A void delegate makes DynamicInvoke return null. Intercept&lt;T&gt; with a value-type T
        /// then fails to unbox that null, logs, and returns default(T).
        /// </summary>
        public delegate void VoidLinearPosDel(LinearPositionInformation position);

        public delegate MPError.ErrorCode ErrorLTSettingsDel(int time, int size, double stable, double moving, SMRSize smr, double adm, int temporal, double spatial, double deviation, string name);

        public delegate MPError.ErrorCode ErrorLDSettingsDel(int val, bool bl, bool bl1, bool bl2, bool bl3, bool bl4, string str, double val1, double val2, double val3, double val4, double val5);

        public delegate MPError.ErrorCode ErrorLiteSettingsDel(double x, double y, IScanLiteLaserType l, IScanLiteMarkerSize m, bool a);

        public delegate MPError.ErrorCode ErrorRobotSettingsDel(string ip, string port, double move, double joint, RobotType type);

        public delegate MPError.ErrorCode ErrorDeviceDel(InstrumentType device);

        public delegate MPError.ErrorCode ErrorBlDblDel(bool val, double val2);

        public delegate MPError.ErrorCode ErrorBlLstStrDel(bool val, List<string> message);

        public delegate MPError.ErrorCode ErrorBlBlDel(bool val, bool val1);

        public delegate MPError.ErrorCode ErrorBlDel(bool val);

        public delegate MPError.ErrorCode ErrorStrDblBlDel(string message, double val1, bool val2);

        public delegate MPError.ErrorCode ErrorStrBlBlBlDel(string message, bool val1, bool val2, bool val3);

        public delegate MPError.ErrorCode ErrorDblDel(double value);

        public delegate MPError.ErrorCode ErrorFltDel(float value);

        public delegate MPError.ErrorCode ErrorDblDblDel(double value, double value2);

        public delegate MPError.ErrorCode ErrorDblBlDel(double value, bool value2);

        public delegate MPError.ErrorCode ErrorDblDblBlDel(double value, double value2, bool value3);


        public delegate MPError.ErrorCode ErrorLRAxesDblDel(LinearRailAxes axes, double value);

        public delegate MPError.ErrorCode ErrorRTAxesDblDel(RotaryTableAxes axes, double value);

        public delegate MPError.ErrorCode ErrorLRGoToDel(bool val, double x, bool val2, double y, bool val3, double z, bool val4, double r);

        public delegate MPError.ErrorCode ErrorGoToRotaryDel(bool val, double a, bool val2, double b);

        public delegate MPError.ErrorCode ErrorLstStrStrDel(List<string> messages, string value);

        public delegate MPError.ErrorCode ErrorLstStrBlStrDel(List<string> values, bool check, string value);

        public delegate MPError.ErrorCode ErrorStrAlign(string value, AlignmentInfo alignment);

        /// <summary>
        /// When a ref parameter runs through DynamicInvoke, the updated value is written back into
        /// the args array. The caller reads the result from that array slot, not from its own
        /// variable.
        /// </summary>
        public delegate MPError.ErrorCode ErrorRStrStrDel(ref string name, string name2);

        public delegate MPError.ErrorCode ErrorSuppDeviceDel(SupportingInstrumentType device);

        public delegate MPError.ErrorCode ErrorPointToDel(double x, double y, double z, string name);

        public delegate MPError.ErrorCode ErrorLstStrNomialDel(List<string> message, FeatureNominalType NomialType);

        public delegate MPError.ErrorCode ErrorCreateFrameDel(string name, string name1, string name2, AxisForAlignment axis, bool x, bool y, bool z, string name3, bool value3);

        public delegate MPError.ErrorCode ErrorPlaneLinePointDel(string name, string name1, string name2, AxisForAlignment axis, bool x, bool y, string name3, bool value2, bool value3, bool value4);

        public delegate MPError.ErrorCode ErrorLstStrBlDel(List<string> messages, bool value);

        public delegate MPError.ErrorCode ErrorAlignFeatureDel(List<string> nominal, List<string> measured, string name, bool report, bool active, bool tree, List<string> positions);

        public delegate MPError.ErrorCode ErrorAlignFeatureCADDel(List<string> nominal, List<string> measured, List<string> dp, string name, bool report, bool active, bool tree);

        public delegate MPError.ErrorCode ErrorGenPathAndScanDel(List<string> points, double value, double value1, bool value2, string name, bool value3, bool value4);

        public delegate MPError.ErrorCode ErrorGenPathDel(List<string> points, string name, double value, double value1, bool value2, bool value3);

        /// <summary>
        /// Int-returning delegates come back from Intercept&lt;int&gt; unboxed. A lookup or
        /// invocation failure also yields 0, so 0 alone does not prove the command ran.
        /// </summary>
        public delegate int IntStrDel(string message);

        public delegate int IntListStrBlDel(List<string> messages, bool value);

        public delegate int IntListStrDel(List<string> messages);

        public delegate int IntStrBlDel(string message, bool value);

        public delegate int IntStrExtrFeatEnumDel(string message, ExtractFeaturesEnum feature);

        public delegate MPError.ErrorCode ErrorRemoveOutDel(string name, OutlierRemovalMethod val, int val1, double val2);

        public delegate MPError.ErrorCode ErrorRSParamDel(int val, int val2, int val3, int val4, int val5, int val6, int val7, int val8, int val9, int val10);

        public delegate MPError.ErrorCode ErrorSDKParamsDel(RapidScanSettingsParametersSDK value);

        public delegate MPError.ErrorCode ErrorWindStateDel(ApplicationWindowState windowState);

        public delegate MPError.ErrorCode ErrorStrNomDel(string name, FeatureNominalType nom);

        public delegate MPError.ErrorCode ErrorLstStrPathStrBlDel(List<string> values, LADARPathGenerationSettings path, string name, bool value, bool value1);

        public delegate MPError.ErrorCode ErrorStrStrStrDblDblDel(string name, string name2, string name3, double value, double value2);

        public delegate MPError.ErrorCode ErrorStrStrStrDblDel(string name, string name2, string name3, double value);

        public delegate MPError.ErrorCode ErrorLstStrDblBlDel(List<string> points, double value, bool value1);

        public delegate MPError.ErrorCode ErrorLstStrDblDblDel(List<string> points, double value, double value1);

        public delegate MPError.ErrorCode ErrorLstStrDblDel(List<string> points, double value);

        public delegate MPError.ErrorCode ErrorLstStrDeviceDel(List<string> points, InstrumentType device);

        public delegate MPError.ErrorCode ErrorStrStrStrRType(string name1, string name2, string name3, RelationshipType type);

        public delegate MPError.ErrorCode ErrorStartProbingDel(string name, FeatureType fType, ProbingType pType, FittingType ftType, double error, int outlier, string plane, bool preview, double roffset, bool rroffset, double poffset, bool rpoffset);

        public delegate MPError.ErrorCode ErrorExportDataDel(List<string> values, string path, bool compress, ImportExportFileKind type, ExportDataFormat format, ExportFileExtension extension);

        public delegate MPError.ErrorCode ErrorExportMeshDel(string segment_name, ExportCADType exportCADType, STLExportFormat sTLExportFormat, string filePath);

        public delegate MPError.ErrorCode ErrorAddtoReportDel(List<string> values, bool createNew, string opName, string orgName, string email, string logoPath);

        public delegate bool BoolDel();

        public delegate bool BlListStrBlDel(List<string> messages, bool value);

        public delegate void VoidDel();

        public delegate int IntDel();

        public delegate void VoidListStrDel(List<string> messages);

        public delegate bool BlLstStrDel(List<string> names);

        public delegate void VoidStrDel(string message);

        public delegate void VoidExposureDel(RSExposureItem exposure);

        public delegate void VoidStrBlDel(string message, bool val);

        public delegate void VoidIntDel(int value);

        public delegate void VoidBlDel(bool val);

        public delegate void VoidLstStrPathGenSettingsDel(List<string> featureNames, LADARPathGenerationSettings pathGenerationSettings);

        public delegate void VoidLinearRailConnectDel(ConnectionType connection);

        public delegate void VoidRadianConnectDel(LaserTrackerType radian, ConnectionType connection);

        public delegate void VoidDblDel(double value);

        public delegate void VoidSDKParamsDel(RapidScanSettingsParametersSDK value);

        public delegate void VoidStrFTypeDbleDel(string name, FittingType fittingType, double value);

        public delegate void VoidStrFTypeDbleDbleDel(string name, FittingType fittingType, double value, double value2);

        public delegate void VoidStrFTypeDbleStrDel(string name, FittingType fittingType, double value, string groupName);

        public delegate void VoidStrFTypeDbleLstStrDel(string name, FittingType fittingType, double value, List<string> names);

        public delegate void VoidStrFTypeDbleDbleStrDel(string name, FittingType fittingType, double value, double value2, string name2);

        public delegate void VoidStrFTypeDbleDbleStrStrDel(string name, FittingType fittingType, double value, double value2, string name2, string groupName);

        public delegate void VoidStrFTypeDbleDbleStrLstStrDel(string name, FittingType fittingType, double value, double value2, string name2, List<string> names);

        public delegate void VoidConfParDel(ConfigurationParameters value);

        public delegate void VoidStrFTypeDbleDbleLstStrDel(string name, FittingType fittingType, double value, double value2, List<string> names);

        public delegate void VoidStrConStrDel(string value1, ComparisonType comparison, string value2);

        public delegate void VoidScanSettingsDel(LadarInterfaceCSharpWrapper.ScanSettings value, LADARSettings settings);

        public delegate void VoidStrVarTypStrDel(string name, VariableType type, string value);

        public delegate void VoidWindStateDel(ApplicationWindowState windowState);

        public delegate void VoidStrStrDel(string name, string type);

        public delegate void VoidStrStrStrDel(string name, string type, string value);

        public delegate void VoidRotaryPosDel(RotaryPositionInformation position);

        public delegate void VoidDeviceDel(InstrumentType device);

        public delegate void VoidLRAxesDblDel(LinearRailAxes axes, double value);

        public delegate void VoidRTAxesDblDel(RotaryTableAxes axes, double value);

        public delegate void VoidRBSettingsDel(RobotSettings settings);


        /// <summary>
        /// Unlike most delegates here, this one takes List&lt;Point3D&gt; rather than lists of
        /// names. The args passed to Intercept must be of those exact list types.
        /// </summary>
        public delegate int IntLstPointLstPointBlDel(List<Point3D> NomPoints, List<Point3D> MeasPoints, bool value);

        public delegate int IntLstStrLstStrBlDel(List<string> NomPoints, List<string> MeasPoints, bool value);

        public delegate int IntLstStrDeviceDel(List<string> points, InstrumentType device);

        public delegate int IntLstStrBlRprtUsrDetDel(List<string> FeatureNames, bool createNewReport, ReportUserDetails reportUserDetails);

        public delegate int IntBlRprtUsrDetDel(bool createNewReport, ReportUserDetails reportUserDetails);

        public delegate int IntBlDel(bool value);

        public delegate string StrStrRetentionPolicy(string name, NewProjectRetentionPolicy newProjectRetentionPolicy);

        public delegate string StrStrDel(string name);

        public delegate int IntStrStrStrRType(string name1, string name2, string name3, RelationshipType type);

        public delegate int IntStrListStrDel(string name, List<string> names);

        /// <summary>
        /// Task-returning delegates start their work when invoked. Intercept only returns the Task,
        /// and any exception thrown inside it surfaces when the caller awaits it, not in
        /// Intercept's catch.
        /// </summary>
        public delegate Task<MPError.ErrorCode> TErrorLstStrDblDblBlDel(List<string> points, double value, double value1, bool value2);

        public delegate Task<MPError.ErrorCode> TErrorLstStrDblDblBlBlDel(List<string> points, double value, double value1, bool value2, bool value3);

        public delegate Task<MPError.ErrorCode> TErrorNomDel(FeatureNominalType type);

        public delegate Task<MPError.ErrorCode> TErrorStrBlDel(string name, bool value);

        public delegate Task<MPError.ErrorCode> TErrorStrDel(string value);

        public delegate Task<MPError.ErrorCode> TErrorDel();

        public delegate Task<MPError.ErrorCode> TErrorBlDel(bool value);

        public delegate Task<MPError.ErrorCode> TErrorBlStrDel(bool value, string name);

        public delegate Task<MPError.ErrorCode> TErrorBlLstStrDel(bool name, List<string> value);

        public delegate Task<MPError.ErrorCode> TErrorConnectDel(string name, ConnectionType connect);

        public delegate Task<MPError.ErrorCode> TErrorISScanDel(IScanLiteScanMode mode);

        public delegate Task<MPError.ErrorCode> TErrorLinearRailConnectDel(ConnectionType connection);

        /// <summary>
        /// One command-table entry. Being a struct, it is copied on every read from MethodDict, but
        /// copies share the same Parameters and VariableReturns list objects.
        /// </summary>
        public struct CommandInformation
        {
            public CommandInformation(Delegate function, string category, List<string> parameterLabel, List<string> parameterDescriptions, List<string> commandDescriptions,
                bool menuVisible, bool recordable)
            {
                Recordable = true;
                FunctionHandle = function;
                Category = category;
                // Starts empty. Register indexes into this list by parameter position, so an entry
                // built here and then registered with a delegate that has parameters throws in
                // Register unless the list is filled first.
                Parameters = new List<ParameterInformation>();
                MenuVisible = menuVisible;
                // Takes only the first description, so commandDescriptions must hold at least one
                // element or this throws.
                CommandDescription = commandDescriptions[0];
                Recordable = true;
                // Stays null until set; nothing in this class fills it.
                VariableReturns = null;
            }

            /// <summary>
            /// Not written to JSON, so every entry loaded by JSONDeserializer has a null handle
            /// until Register supplies one. Intercept on such an entry throws and takes its failure
            /// path.
            /// </summary>
            [JsonIgnore]
            public Delegate FunctionHandle { get; set; }

            public string Category { get; set; }

            public List<ParameterInformation> Parameters { get; set; }

            public string CommandDescription { get; set; }

            public bool MenuVisible { get; set; }

            public bool Recordable { get; set; }

            public List<Returns> VariableReturns { get; set; }
        }

        /// <summary>
        /// Describes one parameter of a command by position. Its order in Parameters must match the
        /// order of the delegate's parameters for Register and Intercept to line up.
        /// </summary>
        public struct ParameterInformation
        {
            public ParameterInformation(string name, Type type, string description, bool visibility, object defaultvalue, bool required = true)
            {
                ParameterName = name;
                ParameterType = type;
                ParameterDescription = description;
                ParameterVisibility = visibility;
                ParameterRequired = required;
                DefaultValue = defaultvalue;
            }

            public string ParameterName { get; set; }

            /// <summary>
            /// Excluded from JSON because Type does not round-trip. It is null after loading and
            /// filled by Register from the delegate's signature.
            /// </summary>
            [JsonIgnore]
            public Type ParameterType { get; set; }

            public string ParameterDescription { get; set; }

            public bool ParameterVisibility { get; set; }

            public bool ParameterRequired { get; set; }

            /// <summary>
            /// Typed as object, so after a Newtonsoft load a number comes back as long or double
            /// and a nested object as a JSON token, not as the parameter's own type.
            /// </summary>
            public Object DefaultValue { get; set; }
        }


        /// <summary>
        /// Describes a value a command returns. Its Type is a string, unlike ParameterType, so it
        /// survives the JSON round trip.
        /// </summary>
        public struct Returns
        {
            public string Name { get; set; }

            public string Description { get; set; }

            public string Type { get; set; }

            public Returns(string name, string description, string type)
            {
                Name = name;
                Description = description;
                Type = type;
            }
        }

        public static void Initialize()
        {
        }

        /// <summary>
        /// Binds a delegate to a command that already exists in MethodDict and refreshes its
        /// parameter types, then registers the name with the command manager. Errors are logged
        /// rather than thrown.
        /// </summary>
        public static void Register(string command, Delegate function)
        {
            try
            {
                if (MethodDict.ContainsKey(command) == true)
                {
                    // This is a copy; the FunctionHandle change below only takes effect once the
                    // copy is stored back.
                    CommandInformation InCommand = MethodDict[command];
                    InCommand.FunctionHandle = function;
                    // Parameters are matched to stored metadata by index. A delegate with three
                    // parameters updates entries 0, 1 and 2, and any extra stored entries keep
                    // their old values.
                    var parameters = function.Method.GetParameters();
                    int i = 0;
                    foreach (var param in parameters)
                    {
                        // Only the type comes from the delegate. Name, description, visibility,
                        // default and required flag are carried over from the loaded entry. For
                        // ErrorStrBlDel, entry 0 gets typeof(string) and entry 1 typeof(bool).
                        ParameterInformation value = new ParameterInformation(InCommand.Parameters[i].ParameterName, param.ParameterType, 
                            InCommand.Parameters[i].ParameterDescription, InCommand.Parameters[i].ParameterVisibility, InCommand.Parameters[i].DefaultValue,
                            InCommand.Parameters[i].ParameterRequired);
                        // Writes into the list object shared by the stored entry, so these type
                        // updates are visible even before the write-back below.
                        InCommand.Parameters[i] = value;
                        ++i;
                    }
                    // Required to keep the new FunctionHandle, since the struct copy is otherwise
                    // discarded.
                    MethodDict[command] = InCommand;
                }
                else
                {
                    // Unknown names are only logged. Control still reaches AddCommand, so the
                    // manager learns the name even though MethodDict has no delegate for it.
                    LogError.logger.Error("Command Name " + command + " was not found in the registered commands. Command does not exist in JSON file.");
                }
                // Runs only if no exception came first. If the delegate has more parameters than
                // the stored list, indexing throws, and the command is neither written back nor
                // added.
                MeasureProCommandManager.AddCommand(command);
            }
            catch (Exception ex)
            {
                // The exception is swallowed; the caller gets no signal that registration failed
                // beyond the log.
                LogError.logger.Error("Exception While Adding : " + command);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Runs a registered command and casts its result to T. Any failure (unknown name, null
        /// handle, wrong arguments, an exception in the command or a bad cast) is logged and turned
        /// into default(T).
        /// </summary>
        public static T Intercept<T>(string command, params object[] args)
        {
            try
            {
                CommandInformation commandInfo;
                // The return value is ignored. For an unknown name commandInfo stays default, its
                // FunctionHandle is null, and the next line throws a NullReferenceException that
                // the catch handles.
                MethodDict.TryGetValue(command, out commandInfo);
                // An exception thrown by the command itself arrives wrapped in
                // TargetInvocationException, so the logged message is the wrapper's, not the inner
                // one. The cast also fails when the result type is not T.
                return (T)(commandInfo.FunctionHandle.DynamicInvoke(args));
            }
            catch (Exception ex)
            {
                // Minus one marks that args itself was null, as distinct from an empty argument
                // list.
                int argCount = -1;
                if (args != null)
                {
                    argCount = args.Length;
                }
                LogError.LogInfo(log, "Intercept<T>: With Function Name: " + command + " and with " + argCount + " Number of Arguements Threw Exception: " + ex.Message);
                return default(T);

            }
        }

        /// <summary>
        /// Untyped variant of Intercept. It returns the raw result object, or null for void
        /// commands, and reports a failure in a message box rather than the log.
        /// </summary>
        public static object Intercept(string command, params object[] args)
        {
            try
            {
                CommandInformation commandInfo;
                MethodDict.TryGetValue(command, out commandInfo);
                return commandInfo.FunctionHandle.DynamicInvoke(args);
            }
            catch (Exception ex)
            {
                // The failure message is raised through InvokeUIAction so the message box is shown
                // from the UI path even when Intercept is called from another thread.
                MeasureProUtilities.InvokeUIAction(() => {
                    MeasureProUtilities.DisplayMessageBox(null, MethodInfo.GetCurrentMethod().Name, "Command Name: " + command + "\n Error:" + ex.Message,
               MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error,true,"Intercept");
                });
                // Returns a boxed int -1 on failure. Callers have to compare against that value,
                // and a command that itself returns -1 cannot be told apart from a failure.
                return -1;
            }
        }

        /// <summary>
        /// Extension that parses XML text into a T with XmlSerializer. It builds a new serializer
        /// on each call and throws on malformed XML or a type mismatch instead of returning a
        /// default.
        /// </summary>
        public static T XmlDeserialize<T>(this string toDeserialize)
        {
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (StringReader textReader = new StringReader(toDeserialize))
            {

                return (T)xmlSerializer.Deserialize(textReader);
            }
        }

        /// <summary>
        /// Extension that writes any T as an XML string, the inverse of XmlDeserialize. The output
        /// round-trips through that method for types XmlSerializer can handle.
        /// </summary>
        public static string XmlSerialize<T>(this T toSerialize)
        {
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, toSerialize);
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// Writes the whole table as JSON, overwriting the file. Delegates and parameter types are
        /// omitted, so reloading needs Register again to make commands callable.
        /// </summary>
        public static void JSONSerializer(string file_path)
        {
            var MethodDictionaryJSON = Newtonsoft.Json.JsonConvert.SerializeObject(MethodDict);
            File.WriteAllText(file_path, MethodDictionaryJSON);
        }

        /// <summary>
        /// Loads command entries from a JSON file and merges them into MethodDict. It must run
        /// before Register, which only updates entries that already exist.
        /// </summary>
        public static void JSONDeserializer(string file_path)
        {
            var MethoDictionaryFile = System.IO.File.ReadAllText(file_path);
            Dictionary<string, CommandInformation> cmdInfoDict =
                Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, CommandInformation>>(MethoDictionaryFile);
            foreach (var item in cmdInfoDict)
            {
                // Add throws on a name already present, so a second load without clearing stops at
                // the first repeated key, leaving earlier entries of that load added.
                MethodDict.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Returns the name paired with its entry. An unknown name still yields a pair with that
        /// name and a default entry whose handle and Parameters are null, so callers must check
        /// those fields.
        /// </summary>
        public static KeyValuePair<string, CommandInformation> GetDataPair(string name)
        {
            KeyValuePair<string, CommandInformation> value = new KeyValuePair<string, CommandInformation>();
            try
            {
                CommandInformation commandInfo;
                // TryGetValue throws only for a null name. That case lands in the catch and
                // returns a pair whose key and value are both defaults.
                MethodDict.TryGetValue(name, out commandInfo);

                value = new KeyValuePair<string, CommandInformation>(name, commandInfo);

                LogError.LogDebug(log, "GetData: Retrieved data for: " + name);
            }
            catch (Exception ex)
            {

                LogError.LogException(log, "GetData: Retrieving all from DataContainer threw exception: " + ex.StackTrace);
                LogError.LogDebug(log, "GetData: Could not Retriev data: " + ex.Message);

                LogError.LogInfo(log, "GetData: Could not Retriev data: ");

                return value;
            }
            return value;
        }

        /// <summary>
        /// Copies the current command names into a new array in the dictionary's enumeration order.
        /// Later registrations or loads do not change an array already returned.
        /// </summary>
        public static string[] GetMethodDictionaryKeys()
        {
            string[] methodDictKeys = new string[MethodDict.Count];
            int ind = 0;
            foreach (string key in MethodDict.Keys)
            {
                methodDictKeys[ind] = key;
                ind++;
            }
            return methodDictKeys;
        }

        /// <summary>
        /// Same naming scheme as the delegates above: Bl-prefixed delegates return bool, which
        /// Intercept&lt;bool&gt; yields as false on any failure.
        /// </summary>
        public delegate bool BlBlStrDel(bool val, string message);

        public delegate bool BlPointDeviceDel(Point3D point, InstrumentType device);

        public delegate bool BlStrBlDel(string message, bool value);

        public delegate bool BlStrDel(string message);

        /// <summary>
        /// Takes the RapidScan wrapper's ConfigurationParameters through the alias at the top of
        /// the file, not a type from API.Globals.
        /// </summary>
        public delegate MPError.ErrorCode ErrorConfParDel(ConfigurationParameters value);

        public delegate MPError.ErrorCode ErrorDblDblBlDblDblDel(double value, double value2, bool value3, double value4, double value5);

        public delegate MPError.ErrorCode ErrorExposureDel(RSExposureItem exposure);

        public delegate MPError.ErrorCode ErrorImportDataDel(List<string> values, ImportExportFileKind kind, ImportFileFormat format, FeatureNominalType nominal, ColorFormat colors, LengthUnitType unit, string positionName, string groupName);

        public delegate MPError.ErrorCode ErrorIntBlDel(int value, bool val);

        public delegate MPError.ErrorCode ErrorLstStrLstStrBlDel(List<string> NomPoints, List<string> MeasPoints, bool value);

        public delegate MPError.ErrorCode ErrorMakeFrameDel(List<string> values, string name, bool val, bool val2, bool val3, string position);

        public delegate MPError.ErrorCode ErrorSerialCommDel(SerialCommSettings settings);

        public delegate MPError.ErrorCode ErrorStrDbleDbleDel(string name, double val1, double val2);

        public delegate MPError.ErrorCode ErrorStrFourDblDel(string name, double x, double y, double z, double i);

        public delegate MPError.ErrorCode ErrorStrPointDblDel(string segmentName, Point3D origin, double diameter);

        /// <summary>
        /// Eleven booleans follow the path and are bound by position only, so their order in
        /// Intercept's args must match this declaration exactly.
        /// </summary>
        public delegate MPError.ErrorCode ErrorStrTenBlDel(string path, bool value, bool value1, bool value2, bool value3, bool value4, bool value5, bool value6, bool value7, bool value8, bool value9, bool value10);
    }
}
