/*
 * Starts the desktop application and wires up process-wide error logging. On startup it installs
 * exception handlers, adds subfolders of the executable's directory to the process PATH, makes
 * that directory the working directory, records the executable path in the current user's
 * registry, ensures file associations, and then constructs MeasureProSplash with the first
 * command-line argument. All handlers log through LogError.LogInfo, and dispatcher and task
 * exceptions are marked handled so they do not end the process. The file also holds a ribbon menu
 * subclass and a Unity setup that gives Web API its dependency resolver.
 */
using log4net;
using MeasurePro.Communication.APICommunication;
using MeasurePro.Dialogues;
using MeasurePro.ProjectManagement;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Owin;
using Owin;
using Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace MeasurePro
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Each setup step runs inside one try, so a failure is logged and the steps after it are
        /// skipped rather than crashing startup.
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            try
            {

                // Handlers are installed first so that failures anywhere in the application after
                // this point are logged.
                SetupExceptionHandling();

                AppDomain currentDomain = AppDomain.CurrentDomain;
                // The directory is taken by cutting the entry assembly path at its last backslash,
                // e.g. C:\Apps\MeasurePro\MeasurePro.exe gives C:\Apps\MeasurePro.
                string location = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\'));

                var dirs = new List<string>();

                dirs.Add(location + @"\Hoops");
                dirs.Add(location + @"\API\LT");
                dirs.Add(location + @"\API\LADAR");
                dirs.Add(location + @"\API\LaserTracker");
                dirs.Add(location + @"\API\Others");
                dirs.Add(location + @"\API\Rapidscan");
                dirs.Add(location + @"\Others");

                // PATH is changed only for this process, which lets libraries in these folders be
                // located while it runs.
                foreach (var dir in dirs)
                    Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + ";" + dir);

                // Relative file paths are then resolved against the executable's folder, whatever
                // folder the app was launched from.
                Directory.SetCurrentDirectory(Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')));

                string startupFileName = "";

                // Only the first argument is used; with no arguments the empty string is passed
                // on.
                if (e.Args != null && e.Args.Length != 0)
                {
                    startupFileName = e.Args[0];
                }

                UpdateCurrentAppPathInRegistry();

                int count = e.Args.Length;

                FileAssociations.EnsureAssociationsSet();

                new MeasureProSplash(startupFileName);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, without its stack trace.
                MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "App_Startup: threw exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Setting Handled keeps the dispatcher running after the exception has been logged.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "MeasurePro App level DispatcherUnhandled exceptions: " + e.Exception?.ToString());
            e.Handled = true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // When IsTerminating is true the runtime ends the process anyway, so this handler can
            // only record the failure.
            MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "MeasurePro App level CurrentDomain_UnhandledException exceptions IsTerminating: " + e.IsTerminating.ToString());
            MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "MeasurePro App level CurrentDomain_UnhandledException exceptions: " + e.ExceptionObject?.ToString());

        }

        private void SetupExceptionHandling()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) => LogUnhandledException((Exception)e.ExceptionObject, "AppDomain.CurrentDomain.UnhandledException");

            DispatcherUnhandledException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "Application.Current.DispatcherUnhandledException");
                // Without this, an exception on the UI thread would shut the application down.
                e.Handled = true;
            };

            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "TaskScheduler.UnobservedTaskException");
                // SetObserved stops the runtime from applying its unobserved-exception policy to
                // the faulted task.
                e.SetObserved();
            };
        }

        /// <summary>
        /// On success the message holds the assembly name, the version and the exception message
        /// but not the source. If building it throws, the source-only text is kept. Because of the
        /// finally block, exactly one line is logged either way.
        /// </summary>
        private void LogUnhandledException(Exception exception, string source)
        {
            string message = "Unhandled exception (" + source + ")";

            try
            {
                System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                message = string.Format("Unhandled exception in:{0}, v:{1}, Exception:{2} ",
                    assemblyName.Name, assemblyName.Version, exception.Message);
            }
            catch (Exception)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "Exception in LogUnhandledException");
            }
            finally
            {
                MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), message);
            }
        }

        private void UpdateCurrentAppPathInRegistry()
        {
            try
            {
                // The key is opened writable. When it is missing, it is created below, so later
                // starts overwrite the stored path.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Northwind Instruments\MeasurePro\ExeLocation", true))
                {
                    if (key != null)
                    {
                        // The full path of the running executable is stored in a value named
                        // ExeLocation, inside a subkey that has the same name.
                        key.SetValue("ExeLocation", Process.GetCurrentProcess().MainModule.FileName);
                        key.Close();

                    }
                    else
                    {
                        using (Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Northwind Instruments\MeasurePro\ExeLocation", true))
                        {
                            if (key1 != null)
                            {
                                key1.SetValue("ExeLocation", Process.GetCurrentProcess().MainModule.FileName);
                                key1.Close();

                            }
                        }

                    }
                }

            }

            catch (Exception exception)
            {
                // Registry failures, such as missing access rights, are logged with message and
                // stack and do not stop startup.
                MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "Exception Message: " + exception.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "Exception Stack: " + exception.StackTrace);
            }


        }

    }

    public class CustomRibbonApplicationMenu : System.Windows.Controls.Ribbon.RibbonApplicationMenu
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as cast yields null if the template has no part of that name or the part is not
            // a ContentPresenter.
            System.Windows.Controls.ContentPresenter element = this.GetTemplateChild("PART_AuxiliaryPaneContentPresenter") as System.Windows.Controls.ContentPresenter;

        }
    }


    public static class UnityConfig
    {
        /// <summary>
        /// Each call creates a new container. HierarchicalLifetimeManager gives one
        /// APIRequestInterface per child container, and the Web API resolver creates a child
        /// container for each request scope.
        /// </summary>
        public static void Register(System.Web.Http.HttpConfiguration config)
        {
            var container = new Unity.UnityContainer();

            container.RegisterType<Communication.APICommunication.IAPIRequestInterface, Communication.APICommunication.APIRequestInterface>(new Unity.Lifetime.HierarchicalLifetimeManager());

            config.DependencyResolver = new Unity.WebApi.UnityDependencyResolver(container);
        }
    }
}
