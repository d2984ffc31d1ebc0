using System;
using System.Collections.Generic;
using System.IO;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Xunit;

namespace MeasurePro.Tests
{
    /// <summary>
    /// Scripts and the named-command table. The program loads the table in MainWindowM.InitializeScriptFunctionsList
    /// (ScriptCommands.json from the working directory through ScriptHandle.ReadFromScriptJSON, which is
    /// MethodDictionary.JSONDeserializer), writes a script file as ScriptHandle.SaveAs does (one
    /// MeasureProUtilities.Serialize(SerializableScriptItem) per line), reads it back as ScriptHandle.Load and
    /// SubScriptExecutionHandle.LoadScript do (MeasureProUtilities.XmlDeserializeFromString per line) and runs each line
    /// by name through MethodDictionary. MainWindowM, ScriptHandle, SubScriptExecutionHandle, TreeModel and ScriptItemNew
    /// hold WPF-typed fields or bases, so under Mono the tests stop at the table: the handlers bound here stand where
    /// TreeModel.ScriptCreatePointNumerical and MainWindowM.MeasureDistance are bound, with their delegate types.
    /// </summary>
    public class ScriptTests
    {
        private static readonly object Gate = new object();
        private static readonly List<object[]> Calls = new List<object[]>();

        // The table is static and JSONDeserializer adds with Dictionary.Add, so it is read once per test process.
        internal static void LoadTable()
        {
            lock (Gate)
            {
                if (MethodDictionary.MethodDict.Count > 0) return;
                // App.xaml.cs sets the working directory to the program's folder; the test project copies the file there.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                Assert.True(File.Exists("ScriptCommands.json"));
                MethodDictionary.JSONDeserializer("ScriptCommands.json");
            }
        }

        private static MPError.ErrorCode Record(params object[] args)
        {
            lock (Calls) Calls.Add(args);
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        private static string WriteScript(string file, params object[][] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), file);
            using (var writer = new StreamWriter(path))
                foreach (object[] line in lines)
                {
                    var args = new List<object>(line);
                    args.RemoveAt(0);
                    var types = args.ConvertAll(a => a.GetType());
                    writer.WriteLine(MeasureProUtilities.Serialize(new SerializableScriptItem((string)line[0], types, args, "")));
                }
            return path;
        }

        private static List<SerializableScriptItem> ReadScript(string path)
        {
            var items = new List<SerializableScriptItem>();
            foreach (string line in File.ReadAllLines(path))
                if (MeasureProUtilities.XmlDeserializeFromString(line, typeof(SerializableScriptItem)) is SerializableScriptItem item)
                    items.Add(item);
            return items;
        }

        [Fact]
        public void ScriptFileRunsLineByLineThroughTheTable()
        {
            LoadTable();
            MethodDictionary.Register("Create Point Numerically", new MethodDictionary.ErrorStrDblDblDblDel((n, x, y, z) => Record(n, x, y, z)));
            MethodDictionary.Register("Measure Distance", new MethodDictionary.ErrorStrStrStrDel((n, f1, f2) => Record(n, f1, f2)));
            MethodDictionary.Register("Create Pointcloud From Points", new MethodDictionary.ErrorLstStrDel(p => Record(p)));
            // Commands that take an enum or a class (MainWindowM.FitPlane, TreeModel.GenerateScanPathFromFeatureAndScan).
            MethodDictionary.Register("Fit Plane", new MethodDictionary.ErrorStrFTypeDbleDel((n, f, o) => Record(n, f, o)));
            MethodDictionary.Register("LD Generate Path and Scan Menu", new MethodDictionary.ErrorLstStrPathStrBlDel((f, s, n, b1, b2) => Record(f, s, n, b1, b2)));
            lock (Calls) Calls.Clear();

            string path = WriteScript("points-distance.apispt",
                new object[] { "Create Point Numerically", "P1", 0.0, 0.0, 0.0 },
                new object[] { "Create Point Numerically", "P2", 3.0, 4.0, 0.0 },
                new object[] { "Measure Distance", "D1", "P1", "P2" },
                new object[] { "Create Pointcloud From Points", new List<string> { "P1", "P2" } },
                new object[] { "Fit Plane", "PL1", FittingType.Max, 0.5 },
                new object[] { "LD Generate Path and Scan Menu", new List<string> { "PL1" }, new LADARPathGenerationSettings { ScanResolution = 0.25f, IsVerticalScanning = true }, "Path1", true, false });
            List<SerializableScriptItem> script = ReadScript(path);
            Assert.Equal(6, script.Count);
            foreach (SerializableScriptItem line in script)
            {
                Assert.True(MeasureProCommandManager.CommandExist(line.Name));
                Assert.Equal(MPError.ErrorCode.MP_TASK_SUCCESS, MethodDictionary.Intercept<MPError.ErrorCode>(line.Name, line.InputParameters.ToArray()));
            }

            Assert.Equal(new object[] { "P2", 3.0, 4.0, 0.0 }, Calls[1]);
            Assert.Equal(new object[] { "D1", "P1", "P2" }, Calls[2]);
            Assert.Equal(new List<string> { "P1", "P2" }, Calls[3][0]);
            // Enum and class arguments come back typed (SerializableScriptItem's XmlInclude list), so their lines ran.
            Assert.Equal(6, Calls.Count);
            Assert.Equal(new object[] { "PL1", FittingType.Max, 0.5 }, Calls[4]);
            var settings = Assert.IsType<LADARPathGenerationSettings>(Calls[5][1]);
            Assert.Equal(0.25f, settings.ScanResolution);
            Assert.True(settings.IsVerticalScanning);
            // Register took the parameter types from the bound delegate, by the table's parameter order.
            var point = MethodDictionary.GetDataPair("Create Point Numerically").Value;
            Assert.Equal(new List<string> { "name", "x", "y", "z" }, point.Parameters.ConvertAll(p => p.ParameterName));
            Assert.Equal(typeof(double), point.Parameters[3].ParameterType);
        }

        [Fact]
        public void UnknownCommandInAScriptIsNotFoundAndNotRun()
        {
            LoadTable();
            lock (Calls) Calls.Clear();
            // The file loads (the name is checked only when the line runs) ...
            SerializableScriptItem line = ReadScript(WriteScript("unknown.apispt", new object[] { "No Such Command", "P1" }))[0];
            Assert.Equal("No Such Command", line.Name);
            // ... registering a handler under a name the table lacks binds nothing ...
            MethodDictionary.Register(line.Name, new MethodDictionary.ErrorStrDel(n => Record(n)));
            // ... so the command manager's check (RunCommandAsync's MethodDict lookup, MP_TASK_DOES_NOT_EXIST) fails it,
            Assert.False(MeasureProCommandManager.CommandExist(line.Name));
            Assert.Null(MethodDictionary.GetDataPair(line.Name).Value.FunctionHandle);
            // and a direct dispatch returns default(T) without reaching any handler.
            MethodDictionary.Intercept<MPError.ErrorCode>(line.Name, line.InputParameters.ToArray());
            Assert.Empty(Calls);
            // A line that is not a serialized script item reads as "" and Load/LoadScript skip it.
            Assert.Equal(string.Empty, MeasureProUtilities.XmlDeserializeFromString("Create Point Numerically P1 0 0 0", typeof(SerializableScriptItem)));
        }
    }
}
