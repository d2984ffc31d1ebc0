using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using MeasurePro.Communication.APICommunication;
using MeasurePro.Communication.WcfCommunication;
using MeasurePro.Utilities;
using Xunit;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace MeasurePro.Tests
{
    /// <summary>
    /// Mono has no WPF, so MainWindowM (System.Windows fields) can't be laid out, and once it has failed Mono refuses
    /// every class loaded later that holds a MainWindowM field. The classes the tests use that hold one are
    /// loaded first, then MainWindowM is failed once, here, before any test runs.
    /// </summary>
    internal static class MonoModelGuard
    {
        [ModuleInitializer]
        internal static void Run()
        {
            if (Type.GetType("Mono.Runtime") == null) return;
            foreach (Type t in new[] { typeof(APIStartUp), typeof(APIRequestInterface), typeof(APITaskManager), typeof(RScanMainWinControl), typeof(MeasureProCommControl), typeof(MeasurePro.CommandManager.MeasureProCommandManager), typeof(API.Globals.GDTModel), typeof(MeasurePro.Hoops.Operators.FeatureAnnotationOperator), typeof(MeasurePro.Hoops.Operators.MeasurementOperator) })
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                t.GetConstructors();
            }
            try { RuntimeHelpers.RunClassConstructor(typeof(MeasurePro.Models.MainWindowM).TypeHandle); }
            catch (TypeLoadException) { }
            // Listing the program's types, as Web API's controller discovery does, lets Mono then make the queue of
            // SubScriptExecutionHandle (a WPF field) that APITaskManager's constructor builds.
            try { typeof(APIStartUp).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException) { }
        }
    }

    /// <summary>
    /// The remote-control servers: the WCF hosts, started by the program's own start method and reached on 127.0.0.1
    /// (each test quits the hosts it opened on port 8000), and the REST service's commands controller.
    /// </summary>
    public class RemoteApiTests
    {
        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        static void WithHosts(Action call)
        {
            MeasurePro.Properties.Settings.Default.WcfHostName = "127.0.0.1";
            MeasureProWcfComm.InitCommHost(null);
            MeasureProRScanMainWinComm.InitCommHost(null);
            MeasureProWcfApiComm.InitCommHost(null);
            try { call(); }
            finally
            {
                MeasureProWcfComm.quitCommHost();
                MeasureProRScanMainWinComm.quitCommHost();
                MeasureProWcfApiComm.quitCommHost();
            }
        }

        [Fact]
        public void CommandsControllerRefusesAndReportsUnknownTasks()
        {
            // The controller behind POST /api/v1/Commands and GET /api/v1/Commands/{TaskID}, built as Unity builds it.
            APIStartUp.taskManager = APIStartUp.taskManager ?? new APITaskManager();
            var commands = new CommandsController(new APIRequestInterface());
            // The script item is made on the WPF dispatcher (InvokeUIAction): without one the command is refused.
            Assert.Null(commands.Post(new ScriptCommand("NoSuchCommand", new List<ScriptCommand.Parameter>())));
            CommandResponse status = commands.Get(4242); // nothing queued under that id
            Assert.Equal(MeasureProUtilities.ToEnumString(CommandStatus.DoesNotExist), status.Status);
            Assert.Equal(0, status.TaskID);
        }

        [Fact]
        public void EachDisplaySegmentArgumentIsFoundAgainByItsText()
        {
            // An enum argument (the segment of "Export Segment") arrives as its text and is read back through ToEnum.
            foreach (API.Globals.HoopsSegmentKeyIdentifier segment in Enum.GetValues(typeof(API.Globals.HoopsSegmentKeyIdentifier)))
                Assert.Equal(segment, MeasureProUtilities.ToEnum<API.Globals.HoopsSegmentKeyIdentifier>(MeasureProUtilities.ToEnumString(segment)));
        }

        [Fact]
        public void SdkHostAnswersKnockKnock() => WithHosts(() =>
        {
            var factory = new ChannelFactory<IWcpAPICommInterface>(new BasicHttpBinding(), "http://127.0.0.1:8000/MeasureProAPI/WcfApiCommService");
            Assert.True(factory.CreateChannel().KnockKnock());
            factory.Abort();
        });

        [Fact]
        public void RapidScanHostOpensAndItsControlReportsTheDevice() => WithHosts(() =>
        {
            // WSHttpBinding: Mono opens the host on the settings address but can't serve it (its path answers 500,
            // an unused path 400), so the contract's implementation is called directly.
            Assert.Equal(500, (int)Http.GetAsync("http://127.0.0.1:8000/RapidScanIntegration/?wsdl").Result.StatusCode);
            Assert.Equal(400, (int)Http.GetAsync("http://127.0.0.1:8000/NoSuchService/").Result.StatusCode);
            InterfaceRobot control = new MeasureProCommControl();
            RapidScanUtility.appStatus = API.Globals.DeviceStatusCode.Fail;
            RapidScanUtility.statusList[2] = 0;
            Assert.Equal((int)ErrorStatus.ERROR_IXTEVIO_FAILED, control.getErrorCode());
            RapidScanUtility.statusList[2] = 1;
            Assert.Equal((int)ErrorStatus.ERROR_RECOVERED_FAILED, control.getErrorCode());
            RapidScanUtility.appStatus = API.Globals.DeviceStatusCode.UnMonitored;
            Assert.Equal((int)ErrorStatus.ERROR_UNKNOWN, control.getErrorCode());
        });
    }
}
