/*
 * Shows a startup splash window, then opens the main window and optionally loads a file given at
 * launch. Before anything is shown, it looks for other running processes with the same name and
 * asks whether to end them, end this one, or carry on with several copies. It then builds a table
 * of subfolders under the install folder and hooks an assembly-resolve handler that searches those
 * folders, so the main window can find libraries outside the default probe path. The handler must
 * be hooked before the main window is first touched. Any startup failure is logged, shown in a box
 * and ends the process.
 */
using log4net;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;


namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for MeasureProSplash.xaml
    /// </summary>
    public partial class MeasureProSplash : Window
    {
        static List<string> assemblyPaths;
        public static Dictionary<string, string> AssemblyPaths;
        string currentDir;
        public MeasureProSplash(string fileName = "")
        {
            try
            {
                // Gathers every process sharing this program's name except the current one, by
                // comparing process ids.
                var otherMeasureProInstance = new List<Process>();
                var currentProcess = Process.GetCurrentProcess();
                foreach (var process in Process.GetProcessesByName("MeasurePro"))
                {
                    if (currentProcess.Id != process.Id)
                    {
                        otherMeasureProInstance.Add(process);
                    }
                }
                if (otherMeasureProInstance.Count > 0)
                {
                    var result = MeasureProUtilities.DisplayMessageBox(null, MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupAnotherInstanceOfMeasureProIsRunning+"\n\n"+Properties.Resources.PopupYesToKillOtherInstances+"\n"+Properties.Resources.PopupNoToKillCurrentInstance+"\n"+Properties.Resources.PopupCancelToProceedWithMultipleInstances, Properties.Resources.MeasurePro,
                      MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    // Yes ends every other copy, No ends this copy, and Cancel falls through so
                    // several copies run side by side.
                    if (result == MessageBoxResult.Yes)
                    {
                        foreach (var process in otherMeasureProInstance)
                        {
                            process.Kill();
                        }
                    }
                    else if(result==MessageBoxResult.No)
                    {
                        currentProcess.Kill();
                    }
                }
                InitializeComponent();
                MeasureProVersion.Content = API.Globals.Constants.MeasureProVersion;
                this.Show();
                Stopwatch stopwatch = Stopwatch.StartNew();
                var _currentDomain = AppDomain.CurrentDomain;
                // The cut length comes from the entry assembly's location up to its last
                // backslash, so the folder has no trailing separator: for a location
                // "C:\App\MeasurePro.exe" the index is 6, and a base directory "C:\App\" becomes
                // "C:\App".
                currentDir = _currentDomain.BaseDirectory.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\'));
                assemblyPaths = new List<string>()
                {
                    currentDir,
                    $"{currentDir}\\Others",
                    $"{currentDir}\\Hoops",
                    $"{currentDir}\\API\\LT",
                    $"{currentDir}\\API\\LADAR",
                    $"{currentDir}\\API\\LaserTracker",
                    $"{currentDir}\\API\\Others",
                    $"{currentDir}\\API\\Rapidscan",
                    $"{currentDir}\\Others\\PolyWorks\\2023",
                    $"{currentDir}\\Others\\PolyWorks\\2024"
                };

                // The resolve handler searches only this table's values and returns the first
                // folder holding a matching file, so the order of entries decides which copy of a
                // duplicated library wins.
                AssemblyPaths = new Dictionary<string, string>()
                {
                    { "Others", $"{currentDir}\\Others"},
                    { "Hoops", $"{currentDir}\\Hoops"},
                    { "APILT", $"{currentDir}\\API\\LT"},
                    { "APILD", $"{currentDir}\\API\\LADAR"},
                    { "APILTNew", $"{currentDir}\\API\\LaserTracker"},
                    { "APIOthers", $"{currentDir}\\API\\Others"},
                    { "APIRS", $"{currentDir}\\API\\Rapidscan"},
                    { "PolyWorks", $"{currentDir}\\Others\\PolyWorks\\2023"}
                };
                // Must be hooked before the main window is first used, or libraries it needs from
                // these subfolders would fail to load.
                _currentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // A failure while showing the main window is handled here rather than in
                        // the outer catch: it is logged, shown on the default desktop, and the
                        // process is ended.
                        MainWindow.Instance.Show();
                    }
                    catch (Exception ex)
                    {
                        LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), $"MeasureProSplash Constructor Threw Exception : {ex.Message}");
                        System.Windows.MessageBox.Show(ex.Message, "MeasurePro Startup Exception", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.DefaultDesktopOnly);
                        Process.GetCurrentProcess().Kill();
                    }
                });
                // The splash closes only after the main window is up, so one window stays on
                // screen throughout startup.
                Close();
                // The empty default means no file was passed, so the main window starts without
                // loading one.
                if (fileName != "")
                {
                    MainWindow.Instance.StartMPAndLoadFile(fileName);
                }
                stopwatch.Stop();
                LogError.logger.Info($"Loading time: {stopwatch.ElapsedMilliseconds}ms.");
            }
            catch (Exception ex)
            {
                LogError.LogInfo(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), $"MeasureProSplash Constructor Threw Exception : {ex.Message}");
                System.Windows.MessageBox.Show(ex.Message, "MeasurePro Startup Exception", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.DefaultDesktopOnly);
                Process.GetCurrentProcess().Kill();
            }
        }

        private Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var _assemblyName = new AssemblyName(args.Name);
            var check = $"Trying to load dll: {args.Name}";
            LogError.logger.Debug(check);
            foreach (var dllPaths in AssemblyPaths.Values.ToList())
            {
                var assemblyName = Path.Combine(dllPaths, _assemblyName.Name);
                if (!assemblyName.EndsWith(".dll"))
                {
                    assemblyName += ".dll";
                }
                try
                {
                    if (File.Exists(assemblyName))
                    {
                        return Assembly.LoadFrom(assemblyName);
                    }
                    LogError.logger.Debug($"{assemblyName}");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error($"Exception Message: {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                }
            }
            return null;
        }
        
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process, not just the splash, since startup cannot continue without
            // it.
            Process.GetCurrentProcess().Kill();
        }
    }
}
