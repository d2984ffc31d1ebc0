/*
 * Drives a seven-step new-part wizard on a MainWindowM by showing one step panel at a time, and
 * does the work behind those steps: starting RoboDK, converting a chosen robot .LS program,
 * launching external tools and writing the part's RobotTeach.xml. TransferPath must run before
 * DefineSkippedStep. ChangeLS, called during the transfer, fills bScanStep, and WriteRobotTeach
 * turns every false entry into a SkipStep. The static CurrentRobotPath, set from the chosen file
 * name, is the program name that AddPart and ConfirmPartAutoMeasure pass on. The static
 * iCurrentPartId picks the part folder the teach file goes to.
 */
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Views;
using Microsoft.Win32;
using System;
using System.Configuration;
using System.IO;

using System.Text;
using System.Windows;
using System.Xml.Linq;

namespace MeasurePro.Models
{
    public class NewPartGuide
    {
        private MainWindowM MainWinM;
        /// <summary>
        /// Number of the panel shown, from 1 to iLastStep. NextStep goes from 1 straight to 4, and
        /// PreviousStep goes from 4 straight back to 1.
        /// </summary>
        private int CurrentStep;
        private int iLastStep = 7;
        private RoboDKM RoboDKControl;
        /// <summary>
        /// Base name of the selected robot program, without folder or extension. It is static, so
        /// every guide shares it, and it stays null until TransferPathThread sets it.
        /// </summary>
        public static string CurrentRobotPath;
        /// <summary>
        /// Transfer folder in which ReadTrackerLogFile looks for the simulation log; only
        /// TransferPathThread assigns it.
        /// </summary>
        private string sRobotPathFolder;
        /// <summary>
        /// Id of the part whose folder receives RobotTeach.xml. It is static, and each new guide
        /// resets it to -1.
        /// </summary>
        public static int iCurrentPartId;
        /// <summary>
        /// One flag per program step, index i for step i+1, in the same 9999 entries as MAX_STEP in
        /// RobotPathPlan.AutoPart; true marks an inspection step.
        /// </summary>
        public bool[] bScanStep;
        //tracker teach var
        public float fTrackerJogAz;
        public float fTrackerJogEl;
        //-------------------------------------------------------

        public NewPartGuide(MainWindowM _MainWinM)
        {
            // Only step 1 is shown at first. The widths match the collapsed set that ShowDetails
            // restores.
            MainWinM = _MainWinM;
            MainWinM.Step1Visibility = Visibility.Visible;
            MainWinM.Step2Visibility = Visibility.Hidden;
            MainWinM.Step3Visibility = Visibility.Hidden;
            MainWinM.Step4Visibility = Visibility.Hidden;
            MainWinM.Step5Visibility = Visibility.Hidden;
            MainWinM.Step6Visibility = Visibility.Hidden;
            MainWinM.Step7Visibility = Visibility.Hidden;
            CurrentStep = 1;
            MainWinM.ExtensionWidth = 0;
            MainWinM.NewPartGuideNormalWidth = 600;
            MainWinM.NewPartGuideMaxWidth = 800;
            MainWinM.NewPartGuideMinWidth = 200;
            iCurrentPartId = -1;
            bScanStep = new bool[9999];
        }

        public void StartRoboDK()
        {
            // RoboDK is connected here only when the AutoIntegrateRoboDK setting is not TRUE,
            // compared case-insensitively; otherwise the method returns at once. Creating RoboDKM
            // kills any running RoboDK and opens a new connection.
            if (ConfigurationManager.AppSettings["AutoIntegrateRoboDK"].ToUpper()!= "TRUE")
                RoboDKControl = new RoboDKM(MainWinM);
            else
                return;
            if (!RoboDKControl.Check_RDK()) //Not connected to RoboDK, exit
            {
                MessageBox.Show("RoboDK fail");
                return;
            }
            try
            {
                // IntPtr.Zero as the new parent makes RoboDK's main window a top-level desktop
                // window again before it is restored to normal size.
                RoboDKM.SetParent(RoboDKControl.RDK.PROCESS.MainWindowHandle, IntPtr.Zero);
                RoboDKControl.RDK.setWindowState(RoboDKNs.FormWindowState.normal);
                // The project path is the working directory's parent plus the RobodkProjectFile
                // setting. Any exception in this block, including one from loading the file, is
                // ignored.
                string appPath = System.IO.Directory.GetCurrentDirectory();
                int lastInd = appPath.LastIndexOf('\\');
                appPath = appPath.Substring(0, lastInd);
                string pathToFile = appPath + ConfigurationManager.AppSettings["RobodkProjectFile"];
                if (System.IO.File.Exists(pathToFile))
                    RoboDKControl.RDK.AddFile(pathToFile);
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// The dialog runs on its own STA thread because Win32 file dialogs need a single-threaded
        /// apartment. The caller returns at once without waiting for the transfer.
        /// </summary>
        public void TransferPath()
        {
            System.Threading.Thread useTransferThread = new System.Threading.Thread(TransferPathThread);
            useTransferThread.SetApartmentState(System.Threading.ApartmentState.STA);
            useTransferThread.Start();
        }

        public void TransferPathThread()
        {

            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
            // appPath becomes the working directory's parent plus the RobodkPathTransferFolder
            // setting. The external tools below run with it as their working directory.
            string appPath = System.IO.Directory.GetCurrentDirectory();
            int lastInd = appPath.LastIndexOf('\\');
            appPath = appPath.Substring(0, lastInd);
            string pathToFile = ConfigurationManager.AppSettings["RobodkPathTransferFolder"];
            appPath += pathToFile;
            if (System.IO.File.Exists(appPath))
                sRobotPathFolder = appPath;
            // maketp.exe is looked for by plain concatenation, so the setting has to end with a
            // separator for the dialog to start in sRobotPathFolder.
            if (System.IO.File.Exists(appPath+"maketp.exe"))
            {
                openFileDlg.InitialDirectory = sRobotPathFolder;
            }
            openFileDlg.Title = "Select a robot program to transfer";
            openFileDlg.DefaultExt = "LS";
            openFileDlg.Filter = "LS Files(*.ls)|*.LS|All files (*.*)|*.*";
            if (openFileDlg.ShowDialog() == true)
            {
                // The loading animation is shown while the tools run and is hidden on both the
                // success path and the failure path.
                LoadingAnimationModel.Instance.ShowAnimation(false);
                try
                {
                    MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("setrobot.exe", appPath);
                    string fileName = openFileDlg.FileName;
                    // Example: a chosen ...\Programs\PART7.LS yields PART7. A name with no dot
                    // gives a negative length, and the resulting exception is reported as a failed
                    // transfer.
                    int lastInd1 = fileName.LastIndexOf('\\');
                    int lastInd2 = fileName.LastIndexOf('.');
                    fileName = fileName.Substring(lastInd1 + 1, lastInd2 - lastInd1 - 1);
                    CurrentRobotPath = fileName;
                    // ChangeLS writes PART7_RS.LS, relative to the process working directory, and
                    // flags the inspection steps in bScanStep. maketp and printtp then receive the
                    // selected file and PART7.TP.
                    ChangeLS(openFileDlg.FileName, CurrentRobotPath+"_RS.LS", null, null);
                    MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("maketp.exe \"" + openFileDlg.FileName + "\" \"" + fileName + ".TP\"", appPath);
                    MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("printtp.exe \"" + openFileDlg.FileName + "\" \"" + fileName + ".TP\"", appPath);
                }
                catch (Exception e)
                {
                    LoadingAnimationModel.Instance.HideAnimation();
                    System.Windows.MessageBox.Show("Program transfer failed: " + e.Message, "MeasurePro");
                    return;
                }
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }

        public void UploadRobotPath()
        {
            // Open FileZilla.exe from its configured location
            string appPath = ConfigurationManager.AppSettings["FileZillaLocation"];
            if (File.Exists(appPath))
            {
                int lastInd = appPath.LastIndexOf('\\');
                // The exe's own folder, trailing backslash included, becomes its working
                // directory.
                string exeFolder = appPath.Substring(0, lastInd + 1);
                MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("\"" + appPath + "\"", exeFolder);
            }
            else
            {
                System.Windows.MessageBox.Show("FileZilla.exe is not found.Please manually transfer TP program.", "MeasurePro");
            }

        }

        /// <summary>
        /// Returns false when the log is missing or a field is not a number in the current culture;
        /// nothing already parsed is undone. An empty log makes lines[0] throw outside the try.
        /// </summary>
        private bool ReadTrackerLogFile()
        {
            string fileName = sRobotPathFolder + @"\Simulation-Test-log.txt";
            if (File.Exists(fileName))
            {
                string[] lines = File.ReadAllLines(fileName);
                // Only focus on first one for now
                string[] line = lines[0].Split(',');
                try
                {
                    fTrackerJogAz = float.Parse(line[1]);
                    fTrackerJogEl = float.Parse(line[2]);
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// PartRead 1 lets RobotPathPlan.AutoPart.LoadRobotTeach accept the file, since it rejects
        /// -1. StepWait gives step 1 a wait of 500, and TrackerJog step 1 holds the two jog values
        /// joined by a comma. Any exception, including a failed save, is swallowed.
        /// </summary>
        private void WriteRobotTeach(string sXmlFile)
        {
            try {
                XNamespace xn = "http://www.partvendor.example";
                XElement xml = new XElement("Part",
                    new XAttribute(XNamespace.Xmlns + "name", xn),
                     new XElement("PartRead", "1"),
                     new XElement("StepWait", new XAttribute("Step", "1"), "500"));
                // Every false flag becomes a SkipStep with its 1-based step number. After one
                // ChangeLS on a program with three inspection calls, steps 4 to 9999 are all
                // written as skipped.
                for (int i = 0; i < 9999; i++)
                {
                    if (!bScanStep[i])
                        xml.Add(new XElement("SkipStep", (i + 1).ToString()));
                }
                // The floats are formatted in the current culture. LoadRobotTeach splits this text
                // at the comma and parses both halves with the invariant culture.
                xml.Add(new XElement("TrackerJog", new XAttribute("Step", "1"), fTrackerJogAz.ToString() + "," + fTrackerJogEl.ToString()));
                xml.Save(sXmlFile);
            }
            catch (Exception e) { }
        }

        public void AddPart(bool bNeedRobotPathInput)
        {
            // With bNeedRobotPathInput set, the part is created only if the ConfirmRobotPath
            // dialog returns true; otherwise BackendGUI_Lite starts at once. Both paths run from
            // the working directory and pass CurrentRobotPath in quotes, which becomes an empty
            // quoted argument when nothing was transferred.
            if (bNeedRobotPathInput)
            {
                ConfirmRobotPath confirmBox = new ConfirmRobotPath(this, false);
                bool? dr = confirmBox.ShowDialog();
                if (dr == true)
                {
                    MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("BackendGUI_Lite.exe NewPart \"" + CurrentRobotPath + "\"", System.IO.Directory.GetCurrentDirectory());
                }
            }
            else
            {
                MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("BackendGUI_Lite.exe NewPart \"" + CurrentRobotPath + "\"", System.IO.Directory.GetCurrentDirectory());
            }
        }

        /// <summary>
        /// Writes the robot teach file of the current part (its folder, else the working
        /// directory, where RobotPathPlan.LoadRobotTeach looks): every step that is no inspection
        /// is skipped, and the tracker jog comes from the simulation log.
        /// </summary>
        public void DefineSkippedStep()
        {
            // The result is ignored. Without a readable log, the jog fields keep their previous
            // values, which are 0 for a new guide.
            ReadTrackerLogFile();
            string appPath = Directory.GetCurrentDirectory();
            // While iCurrentPartId is still -1, the folder name ends in Part-1; unless that folder
            // exists, the file goes to the working directory.
            string partFolder = appPath.Substring(0, appPath.LastIndexOf('\\')) + ConfigurationManager.AppSettings["PartsFolder"] + "Part" + iCurrentPartId.ToString();
            WriteRobotTeach(Path.Combine(Directory.Exists(partFolder) ? partFolder : appPath, "RobotTeach.xml"));
        }

        public void ConfirmPartAutoMeasure()
        {

            ConfirmRobotPath confirmBox = new ConfirmRobotPath(this, false);
            bool? dr = confirmBox.ShowDialog();
            // Only a true result copies the transferred program name to the main window and starts
            // automatic measurement.
            if (dr == true)
            {
                MainWinM.RobotProgramText = NewPartGuide.CurrentRobotPath;
                MainWinM.AutoMeasure();
            }
        }

        public void ConfirmPartId()
        {
            // The dialog result is not used. ConfirmRobotPath receives true here, where the other
            // callers pass false.
            ConfirmRobotPath confirmBox = new ConfirmRobotPath(this, true);
            confirmBox.ShowDialog();
        }

        /// <summary>
        /// TrackerTeach and AdjustParams launch BackendGUI_Lite from the working directory in its
        /// TrackerTeach and RapidScanTeach modes.
        /// </summary>
        public void TrackerTeach()
        {
            MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("BackendGUI_Lite.exe TrackerTeach", System.IO.Directory.GetCurrentDirectory());
        }

        public void AdjustParams()
        {
            MeasurePro.Utilities.RapidScanUtility.ExecuteCommand("BackendGUI_Lite.exe RapidScanTeach", System.IO.Directory.GetCurrentDirectory());
        }

        /// <summary>
        /// The part's inspection script is a MeasurePro script: it is chosen and loaded for editing.
        /// </summary>
        public void InspecScript()
        {
            MainWinM.ExecuteUICommand("Load Script", new object[] { "" });
        }
        /// <summary>
        /// Copies a .LS program line by line from path to newpath. Lines outside the /MN to /POS
        /// section are copied unchanged. Inside that section, each line containing CALL INSPECT is
        /// dropped and counted in index, and every other line has the number in its first four
        /// characters lowered by the count dropped so far.
        /// </summary>
        private void ChangeLS(string path, string newpath, string LogPath, string newLogPath)
        {
            int index = 0;
            int tag = 0;
            int step;
            int preSteparam;
            //读取file文件中指定区间的内容
            System.IO.StreamReader file = new System.IO.StreamReader(path, System.Text.Encoding.Default);
            string line;
            string pre_line = " ";
            //创建一个文件写入new.file文件里面
            System.IO.FileStream newfile = new System.IO.FileStream(newpath, System.IO.FileMode.Create);
            System.IO.StreamWriter outputfile = new System.IO.StreamWriter(newfile);
            //按行读取数据
            while ((line = file.ReadLine()) != null)
            {
                // /MN and /POS must match the whole line exactly. /MN starts the rewriting and
                // /POS ends it, and both lines are copied.
                if (line == "/MN")
                {
                    tag = 1;
                    outputfile.Write(line + "\n");
                    pre_line = line;
                }
                else
                {
                    if (tag == 1)
                    {
                        if (line == "/POS")
                        {
                            tag = 0;
                            outputfile.Write(line + "\n");
                            pre_line = line;
                            continue;
                        }
                        if (line.Contains("CALL INSPECT"))
                        {
                            if (pre_line.Length >= 12)
                                int.TryParse((pre_line.Substring(9, 3)).Replace(']', ' '), out step);
                            // The n-th inspection call sets bScanStep[n-1], so the flags follow
                            // the count of calls rather than the step number each call had.
                            index++;
                            bScanStep[index - 1] = true;
                            pre_line = line;
                            continue;
                        }
                        // Example: with two inspection lines dropped so far, '  12:  J P[3] ...'
                        // gives 12 from its first four characters and is written as '  10:  J P[3]
                        // ...'. A number that fails to parse counts as 0.
                        int.TryParse(line.Substring(0, 4), out preSteparam);
                        int nextStepParam = preSteparam - index;
                        line = (("  " + nextStepParam.ToString()) + line.Remove(0, 4));
                        outputfile.Write(line + "\n");
                    }
                    else
                    {
                        outputfile.Write(line + "\n");
                    }
                    pre_line = line;
                }
            }
            //清空缓存区，写入文件中
            outputfile.Flush();
            //关闭文件
            outputfile.Close();
            newfile.Close();
            file.Close();
        }

        public void PreviousStep()
        {
            // Moves back one panel; at step 1 nothing changes.
            if (CurrentStep == 1)
                return;
            else if (CurrentStep == 2)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step2Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 3)
            {
                MainWinM.Step2Visibility = Visibility.Visible;
                MainWinM.Step3Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 4)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step4Visibility = Visibility.Hidden;
                // The extra -= 2 plus the decrement below turn 4 into 1, which mirrors NextStep's
                // jump from 1 to 4.
                CurrentStep -= 2;
            }
            else if (CurrentStep == 5)
            {
                MainWinM.Step4Visibility = Visibility.Visible;
                MainWinM.Step5Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 6)
            {
                MainWinM.Step5Visibility = Visibility.Visible;
                MainWinM.Step6Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 7)
            {
                MainWinM.Step6Visibility = Visibility.Visible;
                MainWinM.Step7Visibility = Visibility.Hidden;
            }
            CurrentStep--;
        }

        public void NextStep()
        {
            // At iLastStep, which is 7, nothing changes. From 1, the += 2 plus the increment below
            // land on 4.
            if (CurrentStep == iLastStep)
                return;
            else if (CurrentStep == 1)
            {
                MainWinM.Step1Visibility = Visibility.Hidden;
                MainWinM.Step4Visibility = Visibility.Visible;
                CurrentStep += 2;
            }
            else if (CurrentStep == 2)
            {
                MainWinM.Step2Visibility = Visibility.Hidden;
                MainWinM.Step3Visibility = Visibility.Visible;
            }
            else if (CurrentStep == 3)
            {
                MainWinM.Step3Visibility = Visibility.Hidden;
                MainWinM.Step4Visibility = Visibility.Visible;
            }
            else if (CurrentStep == 4)
            {
                MainWinM.Step4Visibility = Visibility.Hidden;
                MainWinM.Step5Visibility = Visibility.Visible;
            }
            else if (CurrentStep == 5)
            {
                MainWinM.Step5Visibility = Visibility.Hidden;
                MainWinM.Step6Visibility = Visibility.Visible;
            }
            else if (CurrentStep == 6)
            {
                MainWinM.Step6Visibility = Visibility.Hidden;
                MainWinM.Step7Visibility = Visibility.Visible;
            }
            CurrentStep++;
        }

        public void StartOver()
        {
            // Hides whichever panel is shown and shows step 1 again.
            if (CurrentStep == 1)
                return;
            else if (CurrentStep == 2)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step2Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 3)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step3Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 4)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step4Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 5)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step5Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 6)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step6Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 7)
            {
                MainWinM.Step1Visibility = Visibility.Visible;
                MainWinM.Step7Visibility = Visibility.Hidden;
            }
            CurrentStep = 1;
        }

        public void ShowDetails()
        {
            // An ExtensionWidth of 0 means collapsed. The first call opens the 400-wide extension
            // with wider limits, and the next call restores the constructor's widths.
            if (MainWinM.ExtensionWidth == 0)
            {
                MainWinM.ExtensionWidth = 400;
                MainWinM.NewPartGuideMinWidth = 332;
                MainWinM.NewPartGuideMaxWidth = 1332;
                MainWinM.NewPartGuideNormalWidth = 900;
            }
            else
            {
                MainWinM.ExtensionWidth = 0;
                MainWinM.NewPartGuideMinWidth = 200;
                MainWinM.NewPartGuideMaxWidth = 800;
                MainWinM.NewPartGuideNormalWidth = 600;
            }
        }

    }

}
