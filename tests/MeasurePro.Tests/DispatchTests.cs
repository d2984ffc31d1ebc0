using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Communication.WcfCommunication;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("MeasurePro.Tests.DispatchTestsLast", "MeasurePro.Tests")]

namespace MeasurePro.Tests
{
    /// <summary>
    /// Under Mono the first RunCommandAsync fails ScriptHandle (WPF fields) for the whole process, after which the REST
    /// task manager (a queue of ScriptHandle's sub-handles) can't be made; so DispatchTests runs after the others.
    /// </summary>
    public class DispatchTestsLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) =>
            new DefaultTestCollectionOrderer().OrderTestCollections(collections).OrderBy(c => c.DisplayName.EndsWith("." + nameof(DispatchTests)));
    }

    /// <summary>
    /// The SDK contract's operations (WcfApiCommServer) as a client calls them: RunCommandAsync looks each name up
    /// in the program's table (ScriptCommands.json) and Intercept hands the operation's arguments to the bound
    /// handler. The handlers stand where MainWindowM.ScriptCommandRegistration binds MainWindowM's (WPF), with its delegate types.
    /// </summary>
    public class DispatchTests
    {
        private static readonly Dictionary<string, object[]> Calls = new Dictionary<string, object[]>();

        private static MPError.ErrorCode Record(string name, params object[] args)
        {
            Calls[name] = args;
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        [Fact]
        public void SdkOperationsReachTheirCommandsWithTypedArguments()
        {
            ScriptTests.LoadTable();
            MethodDictionary.Register("Set Point As Nominal/Measured", new MethodDictionary.ErrorLstStrNomialDel((n, t) => Record("nominal", n, t)));
            MethodDictionary.Register("LT Change PartID", new MethodDictionary.ErrorStrDel(id => Record("part", id)));
            MethodDictionary.Register("Align via Features", new MethodDictionary.ErrorAlignFeatureDel((n, m, a, r, f, t, d) => Record("align", n, m, a, r, f, t, d)));
            MethodDictionary.Register("SetRSCameraExposure", new MethodDictionary.ErrorFltDel(e => Record("exposure", e)));
            MethodDictionary.Register("SetRapidScanSettingsParametersSDK", new MethodDictionary.ErrorSDKParamsDel(s => Record("settings", s)));
            Calls.Clear();
            var server = new WcfApiCommServer();

            // Mono fails the first RunCommandAsync in a process (TypeLoadException) and runs it from then on; a command
            // no handler does answers "does not exist".
            server.RSCalibrationTubeGroup().Wait();
            Assert.Equal((int)MPError.ErrorCode.MP_TASK_DOES_NOT_EXIST, server.RSCalibrationTubeGroup().Result);

            var nominal = new List<string> { "N1", "N2", "N3" };
            var measured = new List<string> { "M1", "M2", "M3" };
            var settings = new RapidScanSettingsParametersSDK(1, 2, 0, 1, 10, 20, 0, 3, 4, 5);
            server.SetPointAsNominal("P1").Wait();
            server.SetPartID("7").Wait();
            server.MoveInstrumentWithPointsNames(nominal, measured, true).Wait();
            server.SetRSCameraExposure(2.5f).Wait();
            server.SetRapidScanSettingsParametersSDK(settings).Wait();

            Assert.Equal(new object[] { new List<string> { "P1" }, FeatureNominalType.Nominal }, Calls["nominal"]);
            Assert.Equal(new object[] { "7" }, Calls["part"]);
            Assert.Equal(new object[] { nominal, measured, "", false, true, true, new List<string>() }, Calls["align"]);
            Assert.Equal(new object[] { 2.5f }, Calls["exposure"]);
            Assert.Same(settings, Calls["settings"][0]);
        }

        [Fact]
        public void AnAsyncCommandReturnsToItsCallerBeforeItFinishes()
        {
            ScriptTests.LoadTable();
            var finish = new TaskCompletionSource<MPError.ErrorCode>();
            MethodDictionary.Register("iScanLite Stop Scan", new MethodDictionary.TErrorDel(() => finish.Task));
            new WcfApiCommServer().RSCalibrationTubeGroup().Wait();   // Mono fails the first RunCommandAsync in a process
            Task<MPError.ErrorCode> run = null;
            var caller = new Thread(() => run = MeasureProCommandManager.RunCommandAsync("iScanLite Stop Scan", null));
            caller.Start();
            try
            {
                // The caller (the UI thread, for a button) gets the command's task back while the handler still runs.
                Assert.True(caller.Join(3000));
                Assert.False(run.IsCompleted);
            }
            finally
            {
                finish.SetResult(MPError.ErrorCode.MP_TASK_SUCCESS);
                caller.Join();
            }
            run.Wait();
        }
    }
}
