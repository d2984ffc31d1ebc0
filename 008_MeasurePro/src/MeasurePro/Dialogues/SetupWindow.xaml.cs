/*
 * Setup dialog for checking device connections, writing the SDK connection settings and swapping
 * calibration parameter files. Check IP derives IxteVioIp from the tracker address and the typed
 * last octet, then starts a thread running GetLocalIPAddress. That thread pings the tracker,
 * ixteVio and robot in turn and collects the remaining local addresses into SubnetIp. Every change
 * to the text box and the list is posted to the dispatcher. Set Up then offers that list through
 * SelectionWindow and writes the reader and writer settings files from the chosen address and
 * IxteVioIp. The Select buttons copy the current parameter file to a timestamped backup in
 * RSPARAMETERS before overwriting it with the chosen file.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for SetupWindow.xaml
    /// </summary>
    public partial class SetupWindow : Window
    {
        //********* Global variables *********
        private MainWindowM MainWinM;
        /// <summary>
        /// Taken from the robot settings in the constructor. It is pinged, and local addresses
        /// equal to it are kept out of SubnetIp.
        /// </summary>
        private string sCurrentRobotIP;
        /// <summary>
        /// Read from the tracker settings in the constructor.
        /// The constructor and CheckIp_Click take Substring of this value and call LastIndexOf on
        /// it, so it must hold a dotted address before they run.
        /// </summary>
        private string sCurrentRadianIP;
        /// <summary>
        /// Tracker address up to its last dot plus a last octet. The constructor sets a default,
        /// and each valid Check IP overwrites it. It feeds the ixteVio ping, the address filter and
        /// the reader settings file.
        /// </summary>
        private string IxteVioIp;
        /// <summary>
        /// Filled on the worker thread by GetLocalIPAddress and stays null until Check IP has run
        /// once; SetUpIxteVio_Click relies on that null to refuse early.
        /// </summary>
        private string[] SubnetIp;
        /// <summary>
        /// Number of filled slots in SubnetIp. It is reset on the worker thread, but increments
        /// happen in dispatched callbacks on the UI thread. Set Up therefore sees only the
        /// addresses whose callbacks have already run.
        /// </summary>
        private int iIp;
        //********* Global variables *********

        //********* Global variables for file management *********
        private string sStereoParam = Directory.GetCurrentDirectory() + @"\StereoCameraParam.xml";
        /// <summary>
        /// The backup fields are path prefixes: the handlers append "_Backup_", a
        /// MM_dd_yyyy_HH_mm_ss timestamp and the extension.
        /// </summary>
        private string sStereoParamBackup = Directory.GetCurrentDirectory() + @"\RSPARAMETERS\StereoCameraParam";
        private string sTop3Param = Directory.GetCurrentDirectory() + @"\top3smr.txt";
        private string sTop3ParamBackup = Directory.GetCurrentDirectory() + @"\RSPARAMETERS\top3smr";
        private string sAllSmrParam1 = Directory.GetCurrentDirectory() + @"\All_SMRs_RS.txt";
        /// <summary>
        /// This second copy lives under the tracker folder. SelectAllSMR_Click backs up only this
        /// one and then overwrites both copies.
        /// </summary>
        private string sAllSmrParam2 = Directory.GetCurrentDirectory() + @"\tracker\All_SMRs_RS.txt";
        private string sAllSmrParamBackup = Directory.GetCurrentDirectory() + @"\RSPARAMETERS\All_SMRs_RS";
        private string sSingleCameraLeftParam = Directory.GetCurrentDirectory() + @"\out_camera_dataL.xml";
        private string sSingleCameraLeftParamBackup = Directory.GetCurrentDirectory() + @"\RSPARAMETERS\out_camera_dataL";
        private string sSingleCameraRightParam = Directory.GetCurrentDirectory() + @"\out_camera_dataR.xml";
        private string sSingleCameraRightParamBackup = Directory.GetCurrentDirectory() + @"\RSPARAMETERS\out_camera_dataR";
        //********* Global variables *********

        public SetupWindow(MainWindowM _MainWinM)
        {
            InitializeComponent();
            MainWinM = _MainWinM;
            sCurrentRobotIP = MainWinM.RobotControl.RobotViewModel.RobotSettings.RobotIP;
            // The leading spaces only indent the shown address.
            RobotIPText.Text = "        " + sCurrentRobotIP;

            // The tracker view model reads and saves its address in the "Default" tracker settings.
            sCurrentRadianIP = DialoguesModels.MeasureProSetting.TrackerSettingsDict["Default"].TrackerIP;
            // After this, the constructor builds the default ixteVio address from this value:
            // everything through the last dot plus 236, so a.b.c.d becomes a.b.c.236. With no dot,
            // LastIndexOf gives -1, the prefix is empty and the result is just 236.
            RadianIPText.Text = "        " + sCurrentRadianIP;

            //set up default IxteVio IP
            IxteVioIp = sCurrentRadianIP.Substring(0, sCurrentRadianIP.LastIndexOf('.') + 1) + "236";
        }

        private void OnClosing(object sender, EventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Validates the typed last octet, rebuilds IxteVioIp, then hands the pings and the address
        /// scan to a new thread so the dialog stays responsive. For a tracker at a.b.c.d, typing 45
        /// gives a.b.c.45.
        /// </summary>
        private void CheckIp_Click(object sender, RoutedEventArgs e)
        {
            //handle the user input
            try
            {
                // int.Parse throws on empty text, non-digits or values beyond int. The catch below
                // then reports the error and returns, leaving IxteVioIp unchanged and starting no
                // thread.
                int iLastDigitOfIxteVioIp = int.Parse(IxteVioIpLast.Text);
                // Only the range 0 to 999 is checked here, so any value inside it is accepted.
                if (iLastDigitOfIxteVioIp < 0 || iLastDigitOfIxteVioIp > 999)
                {
                    MessageBox.Show(Properties.Resources.PopupPleaseTypeARightixteVioIP, Properties.Resources.MeasurePro);
                    return;
                }

                IxteVioIp = sCurrentRadianIP.Substring(0, sCurrentRadianIP.LastIndexOf('.') + 1) + iLastDigitOfIxteVioIp.ToString();
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.PopupPleaseTypeARightixteVioIP + "  " + Properties.Resources.PopupItsNotANumberNow, Properties.Resources.MeasurePro);
                return;
            }

            //ping the devices in a thread
            Thread PingDevicesThread = new Thread(GetLocalIPAddress);
            // Each click starts another foreground thread. A second click while one is running
            // resets SubnetIp and iIp under the first.
            PingDevicesThread.Start();
        }

        private void SetUpIxteVio_Click(object sender, RoutedEventArgs e)
        {
            // Null only until the first Check IP has run. After that the array exists even if no
            // address was found, and the picker then shows an empty list.
            if(SubnetIp == null)
            {
                MessageBox.Show(Properties.Resources.PopupPleaseCheckConnectionFirst, Properties.Resources.MeasurePro);
                return;
            }

            // Passing iIp limits the list to filled slots, so the unused null entries of the
            // 100-slot array are never added.
            SelectionWindow IpSelectionWindow = new SelectionWindow(SubnetIp, iIp)
            {Owner = MainWindow.Instance};

            IpSelectionWindow.ShowDialog();
            string IpForSetting = IpSelectionWindow.SelectedIp;
            // Empty covers Cancel, closing the picker without a button, and Select with no item
            // chosen.
            if(IpForSetting == "")
            {
                MessageShow.Text = Properties.Resources.PopupNoValidIPToUse;
                MessageShow.Foreground = Brushes.Red;
                return;
            }

            // The reader file targets IxteVioIp as last computed, so a changed last octet takes
            // effect only after Check IP.
            if(WriteReaderWriterFileForSDKConnection(IpForSetting))
            {
                MessageShow.Text = Properties.Resources.PopupTheCommunicationSettingsHaveBeenWrittenToHelpIxteVioConnection;
                MessageShow.Foreground = Brushes.Green;
            }
            else
            {
                MessageShow.Text = Properties.Resources.PopupTheCommunicationSettingsHaveNotBeenWritten;
                MessageShow.Foreground = Brushes.Red;
            }
        }

        /// <summary>
        /// Each Select handler follows the same order: pick a file, check its path, back up the
        /// current file, then overwrite it. If the current file is missing, the backup copy throws
        /// before anything is replaced.
        /// </summary>
        private void SelectStereo_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.InitialDirectory = Directory.GetCurrentDirectory() + "\\RSPARAMETERS";
            openFileDialog.Title = "Select StereoCameraParam.xml";
            openFileDialog.Multiselect = false;
            openFileDialog.DefaultExt = "xml";
            openFileDialog.Filter = "XML Files(*.xml)|*.XML|All files (*.*)|*.*";

            if (openFileDialog.ShowDialog() == true)
            {
                // The test is a case-sensitive substring match on the whole path, so a matching
                // folder name also passes.
                if(!openFileDialog.FileName.Contains("StereoCameraParam"))
                {
                    MessageBox.Show(Properties.Resources.PopupTheSelectedFile + openFileDialog.FileName + Properties.Resources.PopupIsNotStereoCameraParam, Properties.Resources.MeasurePro);
                    return;
                }

                //backup original file
                File.Copy(sStereoParam, sStereoParamBackup + "_Backup_" + $"{DateTime.Now:MM_dd_yyyy_HH_mm_ss}" + ".xml");
                
                //copy file
                File.Copy(openFileDialog.FileName, sStereoParam, true);

                //hint
                MessageShow.Text = Properties.Resources.PopupTheOldParameterIsBackedUpInRSParameters + "\n";
                // The first line replaces any earlier message, and this appends the second.
                MessageShow.Text += Properties.Resources.PopupTheSelectedParameterReplaceTheCurrentStereoCameraParam;
            }
        }

        /// <summary>
        /// Same flow as SelectStereo_Click, applied to the top3smr text file.
        /// </summary>
        private void SelectTop3_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.InitialDirectory = Directory.GetCurrentDirectory() + "\\RSPARAMETERS";
            openFileDialog.Title = "Select top3smr.txt";
            openFileDialog.Multiselect = false;
            openFileDialog.DefaultExt = "txt";
            openFileDialog.Filter = "TXT Files(*.txt)|*.TXT|All files (*.*)|*.*";

            if (openFileDialog.ShowDialog() == true)
            {
                if (!openFileDialog.FileName.Contains("top3smr"))
                {
                    MessageBox.Show(Properties.Resources.PopupTheSelectedFile + openFileDialog.FileName + Properties.Resources.PopupIsNotTop3smr, Properties.Resources.MeasurePro);
                    return;
                }

                //backup original file
                File.Copy(sTop3Param, sTop3ParamBackup + "_Backup_" + $"{DateTime.Now:MM_dd_yyyy_HH_mm_ss}" + ".txt");

                //copy file
                File.Copy(openFileDialog.FileName, sTop3Param, true);

                //hint
                MessageShow.Text = Properties.Resources.PopupTheOldParameterIsBackedUpInRSParameters + "\n";
                MessageShow.Text += Properties.Resources.PopupTheSelectedParameterReplaceTheCurrentTop3smr;
            }
        }

        /// <summary>
        /// Same flow, but the chosen file replaces two copies: one beside the program and one in
        /// the tracker folder.
        /// </summary>
        private void SelectAllSMR_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.InitialDirectory = Directory.GetCurrentDirectory() + "\\RSPARAMETERS";
            openFileDialog.Title = "Select All_SMRs_RS.txt";
            openFileDialog.Multiselect = false;
            openFileDialog.DefaultExt = "txt";
            openFileDialog.Filter = "TXT Files(*.txt)|*.TXT|All files (*.*)|*.*";

            if (openFileDialog.ShowDialog() == true)
            {
                if (!openFileDialog.FileName.Contains("All_SMRs_RS"))
                {
                    MessageBox.Show(Properties.Resources.PopupTheSelectedFile + openFileDialog.FileName + Properties.Resources.PopupIsNotAllSMRsRS, Properties.Resources.MeasurePro);
                    return;
                }

                //backup original file
                File.Copy(sAllSmrParam2, sAllSmrParamBackup + "_Backup_" + $"{DateTime.Now:MM_dd_yyyy_HH_mm_ss}" + ".txt");

                //copy file
                File.Copy(openFileDialog.FileName, sAllSmrParam1, true);
                // The tracker copy is the one backed up above. The copy beside the program is
                // overwritten without a backup.
                File.Copy(openFileDialog.FileName, sAllSmrParam2, true);

                //hint
                MessageShow.Text = Properties.Resources.PopupTheOldParameterIsBackedUpInRSParameters + "\n";
                MessageShow.Text += Properties.Resources.PopupTheSelectedParameterReplaceTheCurrentAllSMRsRS;
            }
        }

        private void SelectOutCameraData_Click(object sender, RoutedEventArgs e)
        {

        }

        private void OpenBackup_Click(object sender, RoutedEventArgs e)
        {
            // Opens Explorer on the folder that holds both the backups and the dialogs' starting
            // folder.
            Process.Start("explorer.exe", Directory.GetCurrentDirectory() + @"\RSPARAMETERS");
        }

        /// <summary>
        /// Runs on the calling worker thread and blocks there for the duration of PingHost. UI
        /// updates are queued with BeginInvoke at the same priority, so the "pinging" text is shown
        /// before the result text.
        /// </summary>
        private void PingRadianThread()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                MessageShow.Text += Properties.Resources.PopupPingingTracker + sCurrentRadianIP;
                MessageShow.Foreground = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            // Any code other than MP_TASK_SUCCESS is reported as FAILED.
            MPError.ErrorCode mpError = MeasureProUtilities.PingHost(sCurrentRadianIP);

            if (mpError == MPError.ErrorCode.MP_TASK_SUCCESS)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    MessageShow.Text += Properties.Resources.PopupPingingTracker + sCurrentRadianIP + "SUCCESS. \r\n";
                    MessageShow.Foreground = Brushes.Green;
                }), System.Windows.Threading.DispatcherPriority.Normal, null);
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    MessageShow.Text += Properties.Resources.PopupPingingTracker + sCurrentRadianIP + "FAILED. \r\n";
                    MessageShow.Foreground = Brushes.Red;
                }), System.Windows.Threading.DispatcherPriority.Normal, null);
            }
        }

        /// <summary>
        /// Same pattern as PingRadianThread. It reads IxteVioIp when it runs, so it pings the
        /// address set by the Check IP that started this scan.
        /// </summary>
        private void PingIxteVioThread()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                MessageShow.Text += Properties.Resources.PopupPingingTrackerIxteVio + IxteVioIp;
                MessageShow.Foreground = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            // Any code other than MP_TASK_SUCCESS is reported as FAILED.
            MPError.ErrorCode mpError = MeasureProUtilities.PingHost(IxteVioIp);

            if (mpError == MPError.ErrorCode.MP_TASK_SUCCESS)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    MessageShow.Text += Properties.Resources.PopupPingingTrackerIxteVio + IxteVioIp + "SUCCESS.\r\n";
                    MessageShow.Foreground = Brushes.Green;
                }), System.Windows.Threading.DispatcherPriority.Normal, null);
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    MessageShow.Text += Properties.Resources.PopupPingingTrackerIxteVio + IxteVioIp + "FAILED.\r\n";
                    MessageShow.Foreground = Brushes.Red;
                }), System.Windows.Threading.DispatcherPriority.Normal, null);
            }
        }

        /// <summary>
        /// Same pattern for the robot address read in the constructor.
        /// </summary>
        private void PingRobotThread()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                MessageShow.Text += Properties.Resources.PopupPingingRobot + sCurrentRobotIP;
                MessageShow.Foreground = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            // Any code other than MP_TASK_SUCCESS is reported as FAILED.
            MPError.ErrorCode mpError = MeasureProUtilities.PingHost(sCurrentRobotIP);

            if (mpError == MPError.ErrorCode.MP_TASK_SUCCESS)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    MessageShow.Text += Properties.Resources.PopupPingingRobot + sCurrentRobotIP + "SUCCESS.\r\n";
                    MessageShow.Foreground = Brushes.Green;
                }), System.Windows.Threading.DispatcherPriority.Normal, null);
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                {
                    MessageShow.Text += Properties.Resources.PopupPingingRobot + sCurrentRobotIP + "FAILED.\r\n";
                    MessageShow.Foreground = Brushes.Red;
                }), System.Windows.Threading.DispatcherPriority.Normal, null);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It resets the list, pings tracker, ixteVio and robot one after
        /// another, then gathers the local non-IPv6 addresses that match none of the three.
        /// </summary>
        public void GetLocalIPAddress()
        {

            // Uses = rather than += to clear the previous run's output. Later posts are queued
            // behind this one, so their appends land after it.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                MessageShow.Text = Properties.Resources.PopupCheckingIP + "\r\n";
                MessageShow.Foreground = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            //keep the IPs in this subnet for later use
            int MaxSubnetNumber = 100;
            // A fresh array and a zero count drop the previous scan's list. Set Up stops refusing
            // as soon as this assignment runs, even before any address is added.
            SubnetIp = new string[MaxSubnetNumber];
            // At most 100 addresses fit. A 101st would make the dispatched callback throw
            // IndexOutOfRangeException on the UI thread.
            iIp = 0;

            //ping and see if we have connection to radian
            PingRadianThread();
            
            //ping and see if we have connection to IxteVio
            PingIxteVioThread();
            
            //ping and see if we have connection to Robot
            PingRobotThread();

            //get local computer IP address to check if the IP address is in the same subnet
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                // GetAllNetworkInterfaces also returns the loopback interface, so its address is
                // found and listed like any other.
                foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
                {
                    //We only pay attention to IPV4 which can be easily got on the laptop
                    if (ip.Address.AddressFamily != AddressFamily.InterNetworkV6)
                    {
                        // This compares against a fixed literal address, not sCurrentRadianIP. A
                        // local address equal to it is reported but not added to the list.
                        if(ip.Address.ToString() == "192.168.1.168")
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                            {
                                MessageShow.Text += Properties.Resources.PopupFoundTracker + ip.Address.ToString() + "\r\n";
                            }), System.Windows.Threading.DispatcherPriority.Normal, null);
                        }
                        else if (ip.Address.ToString() == IxteVioIp)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                            {
                                MessageShow.Text += Properties.Resources.PopupFoundTrackerIxteVio + ip.Address.ToString() + "\r\n";
                            }), System.Windows.Threading.DispatcherPriority.Normal, null);
                        }
                        else if (ip.Address.ToString() == sCurrentRobotIP)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                            {
                                MessageShow.Text += Properties.Resources.PopupFoundRobot + ip.Address.ToString() + "\r\n";
                            }), System.Windows.Threading.DispatcherPriority.Normal, null);
                        }
                        else
                        {
                            // Addresses that match none of the tests are the candidates for the
                            // SDK writer side.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                            {
                                MessageShow.Text += Properties.Resources.PopupFoundIP + ip.Address.ToString() + "\r\n";
                                // The array write and the increment run inside the dispatched
                                // callback. SubnetIp and iIp therefore change only on the UI
                                // thread, the same thread that reads them in SetUpIxteVio_Click.
                                SubnetIp[iIp] = ip.Address.ToString();
                                iIp++;
                            }), System.Windows.Threading.DispatcherPriority.Normal, null);
                        }
                    }
                }
            }
        }

        //write configuration file for the SDK to find cameras
        public bool WriteReaderWriterFileForSDKConnection(string LocalIP)
        {
            // The reader side targets the camera unit at IxteVioIp and the writer side uses the
            // chosen local address; both use port 5002.
            string sTextReader = "/4 /p TCP /i " + IxteVioIp + " /e 5002";
            // Port 5002 is written as a literal in both strings.
            string sTextWriter = "/4 /p TCP /n " + LocalIP + " /e 5002";


            // Without the tracker folder, nothing is written and false is returned.
            // SetUpIxteVio_Click then shows the "not written" message.
            if (!System.IO.Directory.Exists(System.IO.Directory.GetCurrentDirectory() + "\\tracker\\"))
            {
                MessageBox.Show(Properties.Resources.PopupThereIsNoTrackerProgramInThePackage + Properties.Resources.PleaseContactAPISupport, Properties.Resources.MeasurePro);
                return false;
            }

            // WriteAllText replaces any existing file. The reader file is written first, so if the
            // writer write throws, only the reader file has been updated.
            File.WriteAllText(System.IO.Directory.GetCurrentDirectory() + "\\tracker\\" + "reader_setting.txt", sTextReader);
            File.WriteAllText(System.IO.Directory.GetCurrentDirectory() + "\\tracker\\" + "writer_setting.txt", sTextWriter);


            // True only after both files have been written.
            return true;
        }
    }
}
