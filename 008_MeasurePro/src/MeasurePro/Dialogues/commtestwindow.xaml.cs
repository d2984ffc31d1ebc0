/*
 * Device test window that runs either one chosen check or an automatic sequence. Each run executes
 * on a new worker thread that connects through MainWinM.RapidScanControl and then calls the
 * per-device test methods. Click handlers disable the controls directly on the UI thread. The
 * worker threads re-enable them, update the status label and move the progress bar by posting to
 * the application Dispatcher, because they cannot touch WPF controls themselves. The checkboxes
 * write into TestProcedure, and AutoTestThread divides the bar's 100 units among the iterations of
 * the selected steps.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CommTestWindow.xaml
    /// </summary>
    public partial class CommTestWindow : Window
    {
        /// <summary>
        /// Supplies RapidScanControl, the connection that both worker threads open before testing.
        /// </summary>
        private MainWindowM MainWinM;


        private bool bConnectedInTestWindow = false;

        /// <summary>
        /// The beeper step repeats iLessTestLoop times. The other steps use iTestLoop, which
        /// AutoTest_Click overwrites from LoopText before each automatic run.
        /// </summary>
        public int iLessTestLoop = 3;
        public int iTestLoop = 20;

        /// <summary>
        /// Read once from the static MainWindowM.RapidScanCapturePath when the window is created. A
        /// later change to that static value does not reach this field.
        /// </summary>
        public string CaptureDirectory = MainWindowM.RapidScanCapturePath;

        /// <summary>
        /// Step switches: index 0 beeper, 1 range LED, 2 LED frame, 3 projector. The array has 100
        /// entries, but AutoTestThread counts and runs only indices 0 to 3.
        /// </summary>
        public bool[] TestProcedure;

        public CommTestWindow(MainWindowM _MainWinM)
        {
            try
            {
                InitializeComponent();
                MainWinM = _MainWinM;

                // Every step starts enabled, which matches the four checkboxes ticked below.
                TestProcedure = new bool[100];
                for (int i = 0; i < 100; i++)
                {
                    TestProcedure[i] = true;
                }
                BeeperCheck.IsChecked = true;
                RangeCheck.IsChecked = true;
                LEDCheck.IsChecked = true;
                ProjectorCheck.IsChecked = true;

                AutoProcess.Value = 0;
                // Matches the default iTestLoop of 20.
                LoopText.Text = "20";
            }
            catch (Exception ex)
            {
                // Failures during setup are only logged, so the window can still open partly
                // initialised.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void SingleTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Maps the selected list entry to the mode number that SingleTestThread switches
                // on. With nothing selected, or an entry not listed here, the mode stays -1. That
                // matches no case, so the thread only connects and re-enables the controls.
                int iModeSelected = -1;
                if (SeperateFunc.SelectedItem == FuncBeeper)
                {
                    iModeSelected = 0;
                }
                else if (SeperateFunc.SelectedItem == FuncRange)
                {
                    iModeSelected = 1;
                }
                else if (SeperateFunc.SelectedItem == FuncLEDF)
                {
                    iModeSelected = 2;
                }
                else if (SeperateFunc.SelectedItem == FuncProj1)
                {
                    iModeSelected = 3;
                }
                else if (SeperateFunc.SelectedItem == FuncProj2)
                {
                    iModeSelected = 4;
                }
                else if (SeperateFunc.SelectedItem == FuncProj3)
                {
                    iModeSelected = 5;
                }
                else if (SeperateFunc.SelectedItem == FuncProj4)
                {
                    iModeSelected = 6;
                }
                else if (SeperateFunc.SelectedItem == FuncProj5)
                {
                    iModeSelected = 7;
                }
                else if (SeperateFunc.SelectedItem == FuncReadNum)
                {
                    iModeSelected = 8;
                }
                else if (SeperateFunc.SelectedItem == FuncOff)
                {
                    iModeSelected = 9;
                }

                // Controls are disabled before the thread starts, so a second run cannot be
                // launched meanwhile. The worker re-enables them when it finishes or fails.
                DisableGUI();
                Thread tFetch = new Thread(() => SingleTestThread(iModeSelected));
                tFetch.Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void AutoTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Disabled first, so every early return below must call EnableGUI again.
                DisableGUI();

                AutoProcess.Value = 0;

                try
                {
                    // Accepts 1 to 100 loops inclusive. A non-integer lands in the catch below.
                    int iTemp = int.Parse(LoopText.Text);
                    if (iTemp >= 1 && iTemp <= 100)
                    {
                        iTestLoop = iTemp;
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupLoopsShouldBeBetween1And100,
                            Properties.Resources.PopupMeasureProCommTestHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "AutoTest_Click", true);
                        // The run does not start. The controls are re-enabled and iTestLoop keeps
                        // its previous value.
                        EnableGUI();
                        return;
                    }

                }
                catch (Exception ex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupLoopsNumberShouldBeAnInteger,
                        Properties.Resources.PopupMeasureProCommTestHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AutoTest_Click", true);
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    EnableGUI();
                    return;
                }

                // The thread uses the iTestLoop just stored and the current TestProcedure flags.
                // The checkboxes are disabled, so those flags cannot change during the run.
                Thread tFetch = new Thread(() => AutoTestThread());
                tFetch.Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void AutoTestThread()
        {
            try
            {
                // Connects and then waits one second before any step runs.
                MainWinM.RapidScanControl.ConnectDevice();
                Thread.Sleep(1000);

                // Counts the iterations of the selected steps. The beeper adds iLessTestLoop, the
                // range LED and LED frame each add iTestLoop, and the projector adds five times
                // iTestLoop for its five projectors. Indices above 3 add nothing. With defaults 3
                // and 20 and all four selected: 3 + 20 + 20 + 100 = 143.
                int iTotalTaskCount = 0;
                for (int i = 0; i < 100; i++)
                {
                    if (TestProcedure[i])
                    {
                        if (i == 0)  // beeper
                            iTotalTaskCount += iLessTestLoop;
                        else if (i <= 2)  // range, LED
                            iTotalTaskCount += iTestLoop;
                        else if (i == 3)  // Projection
                            iTotalTaskCount += iTestLoop * 5;
                    }
                }

                // Progress-bar share per iteration, for example 100 / 143 ≈ 0.70. With no step
                // selected the count is 0, and float division then gives positive infinity instead
                // of throwing.
                float fEachTask = 100f / iTotalTaskCount;

                // 0 - beeper
                if (TestProcedure[0])
                {
                    ShowMessage("Step 1: Start Beeper test");
                    TestBeeper(iLessTestLoop, fEachTask);
                }
                // 1 - range LED
                if (TestProcedure[1])
                {
                    ShowMessage("Step 2: Start Range LED Test");
                    TestRange(iTestLoop, fEachTask);
                }
                // 2 - LED frame
                if (TestProcedure[2])
                {
                    ShowMessage("Step 3: Start LED Frame Test");
                    TestLedFrame(iTestLoop, fEachTask);
                }
                // 3 - projector
                if (TestProcedure[3])
                {
                    // Projectors are numbered 1 to 5 and each gets iTestLoop iterations, which
                    // matches the five-fold count above.
                    for (int i = 1; i <= 5; i++)
                    {
                        ShowMessage("Step 4: Start Laser Projector" + i.ToString() + " Test");
                        TestProjector(i, iTestLoop, fEachTask);
                    }
                }

                // Sets the bar to exactly 100 rather than relying on the accumulated shares to add
                // up.
                MoveProcessBar(100);
                ShowMessage("Auto Test Finished");
                EnableGUI();
                
            }
            catch (Exception ex)
            {
                // On failure the controls are still re-enabled, but the progress bar and status
                // message are left as they were.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                EnableGUI();

            }
        }

        

        /// <summary>
        /// Runs one check once with a progress share of 0, so the bar does not move. Mode 8 only
        /// connects, and there is no one-second wait as in the automatic run.
        /// </summary>
        private void SingleTestThread(int iMode)
        {
            try
            {
                MainWinM.RapidScanControl.ConnectDevice();

                switch (iMode)
                {
                    case 0:
                        TestBeeper(1, 0);
                        break;
                    case 1:
                        TestRange(1, 0);
                        break;
                    case 2:
                        TestLedFrame(1, 0);
                        break;
                    case 3:
                        TestProjector(1, 1, 0);
                        break;
                    case 4:
                        TestProjector(2, 1, 0);
                        break;
                    case 5:
                        TestProjector(3, 1, 0);
                        break;
                    case 6:
                        TestProjector(4, 1, 0);
                        break;
                    case 7:
                        TestProjector(5, 1, 0);
                        break;
                    case 8:
                        break;
                    case 9:
                        TestTurnOff();
                        break;
                }
                EnableGUI();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                EnableGUI();
            }
        }

        /// <summary>
        /// Each test body receives the iteration count and the per-iteration progress share
        /// computed by its caller.
        /// </summary>
        private void TestBeeper(int iLoop, float iTaskEach)
        {
        }

        private void TestRange(int iLoop, float iTaskEach)
        {
        }

        private void TestLedFrame(int iLoop, float iTaskEach)
        {
        }

        private void TestProjector(int ProjNum, int iLoop, float iTaskEach)
        {
        }

        private void TestTurnOff()
        {
        }

        /// <summary>
        /// Posts the text change to the UI thread without waiting, so worker threads can call it.
        /// The lambda is cast to the Windows Forms MethodInvoker delegate because BeginInvoke needs
        /// a concrete delegate type.
        /// </summary>
        private void ShowMessage(string sMessage)
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                (MethodInvoker)(() => CommMessage.Content = sMessage));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the flag from IsChecked, so the same handler gives the right value whether the box
        /// was ticked or cleared. Comparing with true treats the indeterminate null state as off.
        /// </summary>
        private void BeeperCheck_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (BeeperCheck.IsChecked == true)
                    TestProcedure[0] = true;
                else
                    TestProcedure[0] = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same pattern as BeeperCheck_Checked, for index 1 (range LED).
        /// </summary>
        private void RangeCheck_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (RangeCheck.IsChecked == true)
                    TestProcedure[1] = true;
                else
                    TestProcedure[1] = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same pattern, for index 2 (LED frame).
        /// </summary>
        private void LEDCheck_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LEDCheck.IsChecked == true)
                    TestProcedure[2] = true;
                else
                    TestProcedure[2] = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same pattern, for index 3 (projector, covering all five in an automatic run).
        /// </summary>
        private void ProjectorCheck_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ProjectorCheck.IsChecked == true)
                    TestProcedure[3] = true;
                else
                    TestProcedure[3] = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the controls directly, so it must run on the UI thread. Both click handlers call it
        /// there before starting a worker.
        /// </summary>
        private void DisableGUI()
        {
            try
            {
                AutoTest.IsEnabled = false;
                BeeperCheck.IsEnabled = false;
                RangeCheck.IsEnabled = false;
                LEDCheck.IsEnabled = false;
                ProjectorCheck.IsEnabled = false;
                LoopText.IsEnabled = false;
                SeperateFunc.IsEnabled = false;
                SingleTest.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Called from worker threads, so each control is re-enabled through its own Dispatcher
        /// post. The posts share one priority and run in order on the UI thread after the caller
        /// has moved on.
        /// </summary>
        private void EnableGUI()
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                (MethodInvoker)(() => AutoTest.IsEnabled = true));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                (MethodInvoker)(() => BeeperCheck.IsEnabled = true));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                (MethodInvoker)(() => RangeCheck.IsEnabled = true));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    (MethodInvoker)(() => LEDCheck.IsEnabled = true));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    (MethodInvoker)(() => ProjectorCheck.IsEnabled = true));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    (MethodInvoker)(() => LoopText.IsEnabled = true));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    (MethodInvoker)(() => SeperateFunc.IsEnabled = true));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    (MethodInvoker)(() => SingleTest.IsEnabled = true));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A value of exactly 100 fills the bar. Any other value is added to the current value on
        /// the UI thread, so queued increments accumulate in order.
        /// </summary>
        private void MoveProcessBar(float fEach)
        {
            try
            {
                if (fEach == 100)
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        (MethodInvoker)(() => AutoProcess.Value = 100));
                else
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        (MethodInvoker)(() => AutoProcess.Value += fEach));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #region Constructor and Destructor

        private void OnClosing(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
