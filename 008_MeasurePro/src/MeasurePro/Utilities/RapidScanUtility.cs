/*
 * Static helpers for starting, running and stopping external processes, testing whether a file is
 * locked, remembering the last folder a user picked, and summarizing robot transformation
 * matrices. In the matrix path, AnalyzeTransformationMatrix visits each subfolder that holds
 * RobotMatrix.txt. AnalyzeMatrixFile appends each file's translation to the dev lists, and
 * MatrixDecomposeYawPitchRoll appends its angles to the ang lists. These parallel static lists are
 * then written row by row to MatrixInfo.csv. StepNumber should be set before that call, and
 * exitCode is shared by StartApplication and ExecuteCommand, so it reflects whichever ran last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace MeasurePro.Utilities
{
    class RapidScanUtility
    {
        private static Mutex monitorMutex = new Mutex();
        /// <summary>
        /// A ManualResetEvent stays signalled after Set until Reset is called, so every thread
        /// waiting on it sees the stop request.
        /// </summary>
        private static ManualResetEvent StopMonitorEvent = new ManualResetEvent(false);

        private static Thread monitorThread = null;
        private static Thread updateThread = null;

        public static API.Globals.DeviceStatusCode appStatus = API.Globals.DeviceStatusCode.UnMonitored;
        public static int[] statusList = new int[4];
        public static int[] DeviceStatus = new int[3];

        public delegate void UpdateDelegate(API.Globals.DeviceStatusCode status, int[] statusList);
        static UpdateDelegate updateFun = null;

        /// <summary>
        /// Exit code of the last process that StartApplication waited for or ExecuteCommand ran;
        /// ExecuteCommand resets it to 0 before starting.
        /// </summary>
        public static int exitCode = 0;
        /// <summary>
        /// Signals the stop event, then polls each thread every 100 ms until it is no longer alive
        /// before dropping the reference; a thread that never reacts to the event keeps this call
        /// waiting indefinitely.
        /// </summary>
        public static void StopMonitorDevices()
        {
            StopMonitorEvent.Set();

            if (monitorThread != null)
            {
                while (monitorThread.IsAlive)
                {
                    Thread.Sleep(100);
                }
                monitorThread.Abort();
                monitorThread = null;
            }

            if (updateThread != null)
            {
                while (updateThread.IsAlive)
                {
                    Thread.Sleep(100);
                }

                updateThread.Abort();
                updateThread = null;
            }
        }

        /// <summary>
        /// Starts Path + ExeName with a hidden window, elevated through the runas verb when bAdmin
        /// is true. Path is joined without a separator, so it must end in one, e.g. "C:\Tools\" +
        /// "app.exe". With bWait the call blocks until the process exits and records its exit code.
        /// </summary>
        public static bool StartApplication(string Path, string ExeName, bool bWait = false, string arg = null, bool bAdmin = true)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.Arguments = arg;
            procStartInfo.FileName = Path + ExeName;
            procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            procStartInfo.CreateNoWindow = false;
            if (bAdmin)
            {
                procStartInfo.Verb = "runas";
            }
            using (System.Diagnostics.Process process = Process.Start(procStartInfo))
            {
                if (bWait)
                {
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }

                // Without bWait, a null from Process.Start falls through to the return false
                // below.
                if (process != null) return true;
            }

            return false;
        }

        /// <summary>
        /// Runs command through cmd.exe /c in the given working directory and blocks until cmd
        /// exits, then stores cmd's exit code in exitCode.
        /// </summary>
        public static void ExecuteCommand(string command, string path, bool bHide = true)
        {
            exitCode = 0;
            ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd.exe", "/c " + command);

            // CreateNoWindow is honoured only when UseShellExecute is false, so hiding the window
            // needs both settings; the visible mode goes through the shell instead.
            if(bHide)
            {
                procStartInfo.CreateNoWindow = true;
                procStartInfo.UseShellExecute = false;
            }
            else 
            {
                procStartInfo.CreateNoWindow = false;
                procStartInfo.UseShellExecute = true;
            }

            procStartInfo.RedirectStandardError = false;//If "false", the output cannot display normally, no output.
            procStartInfo.RedirectStandardOutput = false;
            procStartInfo.WorkingDirectory = path;

            Process proc = Process.Start(procStartInfo);
            proc.WaitForExit();
            exitCode = proc.ExitCode;
            proc.Close();
        }

        /// <summary>
        /// ExeName is the process name without ".exe", as GetProcessesByName expects. Each instance
        /// is first asked to close its main window, with a 1 s pause after each. Any survivors get
        /// 5 s more, then are killed. Exceptions are shown in a message box instead of propagating.
        /// </summary>
        public static void KillApplication(string ExeName)
        {
            try
            {
                foreach (Process p in Process.GetProcessesByName(ExeName))
                {
                    p.CloseMainWindow();
                    Thread.Sleep(1000);
                }

                if (Process.GetProcessesByName(ExeName).Length != 0)
                    Thread.Sleep(5000);

                foreach (Process p in Process.GetProcessesByName(ExeName))
                {
                    p.Kill();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the file for reading with FileShare.None, which fails while any other handle is
        /// open. A missing file raises FileNotFoundException, an IOException, so it also reports
        /// true. Other exceptions such as UnauthorizedAccessException propagate.
        /// </summary>
        public static bool IsFileLocked(string FullPath)
        {
            FileInfo file = new FileInfo(FullPath);
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is: still being written to or being processed by another thread
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }


        /// <summary>
        /// With sInput null it returns the folder stored on the first line of
        /// SavedDir&lt;type&gt;.txt in the current directory, if that folder still exists, and
        /// otherwise returns the current directory. With a path it saves the folder part of that
        /// path and returns an empty string.
        /// </summary>
        public static string GetOpenFolder(String sInput, String type)
        {
            //get and save the correct directory that user selected
            string sResult = "";
            string SavedDir = Directory.GetCurrentDirectory() + "\\SavedDir" + type + ".txt";

            try
            {
                if (sInput == null)
                {
                    if (File.Exists(SavedDir))
                    {
                        string sDefaultFolder = File.ReadLines(SavedDir).First();
                        if (Directory.Exists(sDefaultFolder))
                        {
                            return sDefaultFolder;
                        }
                    }

                    return Directory.GetCurrentDirectory();
                }

                // Keeps everything up to and including the last backslash: "C:\data\scan.csv"
                // gives "C:\data\". With no backslash, pos is 0, SaveDir is empty,
                // Directory.Exists fails and nothing is saved.
                int pos = sInput.LastIndexOf('\\') + 1;
                string SaveDir = sInput.Substring(0, pos);
                if (Directory.Exists(SaveDir))
                {
                    File.WriteAllText(SavedDir, SaveDir);
                }
                
                return sResult;
            }
            catch (Exception ex)
            {
                // Any failure, such as an empty saved file making First throw, falls back to the
                // current directory.
                return Directory.GetCurrentDirectory();
            }
        }

        /// <summary>
        /// Parallel lists: index i in each of them describes the same RobotMatrix.txt, and rows of
        /// MatrixInfo.csv are written by that index.
        /// </summary>
        static List<string> matrixFolder;
        static List<double> devX;
        static List<double> devY;
        static List<double> devZ;

        static List<double> angXAll;
        static List<double> angYAll;
        static List<double> angZAll;
        /// <summary>
        /// Text parsed into the cycle length for the Index column of MatrixInfo.csv.
        /// </summary>
        public static string StepNumber = null;
        public static void AnalyzeTransformationMatrix(string mainDir)
        {
            matrixFolder = new List<string>();
            devX = new List<double>();
            devY = new List<double>();
            devZ = new List<double>();

            angXAll = new List<double>();
            angYAll = new List<double>();
            angZAll = new List<double>();

            // Stays 999999 when StepNumber is null or not an integer, because the parse exception
            // is caught.
            int nStepIndex = 999999; //This is a big number, used for single path inspection, when all path are found in one folder
            try
            {
                nStepIndex = int.Parse(StepNumber);
            }
            catch(Exception e)
            { }

            DirectoryInfo dir = new DirectoryInfo(mainDir);
            // Only immediate subfolders are searched, in the order the file system returns them.
            foreach (DirectoryInfo dirInfo in dir.EnumerateDirectories())
            {
                if (File.Exists(mainDir + "\\" + dirInfo.Name + "\\RobotMatrix.txt"))
                {
                    // A file adds to the lists only after all three rows parse, so a growth in
                    // devX's count shows whether to record this folder, which keeps matrixFolder
                    // aligned with the value lists.
                    int count = devX.Count;
                    AnalyzeMatrixFile(mainDir + "\\" + dirInfo.Name + "\\RobotMatrix.txt");
                    if (devX.Count > count)
                        matrixFolder.Add(dirInfo.Name + "\\RobotMatrix.txt");
                }
            }

            // Creates or overwrites MatrixInfo.csv in mainDir.
            using (StreamWriter writer = new StreamWriter(mainDir + "\\MatrixInfo.csv"))
            {
                writer.WriteLine("Folder, Index, X, Y, Z, angle X, angle Y, angle Z");
                for (int i = 0; i < matrixFolder.Count; i++)
                {
                    int stepnumber = 999999;
                    // Only values from 1 to 999998 take effect; with StepNumber "3", rows get
                    // Index 0, 1, 2, 0, 1, 2. Zero, negative or unparsable values leave the
                    // divisor at 999999, so Index is just the row number.
                    if (nStepIndex > 0 && nStepIndex < 999999)
                    {
                        stepnumber = nStepIndex;
                    }
                    writer.WriteLine(matrixFolder[i] + ", " + (i % stepnumber).ToString()
                        + ", " + devX[i].ToString("F6") + ", " + devY[i].ToString("F6") + ", " + devZ[i].ToString("F6")
                        + ", " + angXAll[i].ToString("F6") + ", " + angYAll[i].ToString("F6") + ", " + angZAll[i].ToString("F6"));
                }
            }

            // Clears the data after writing; the next call also allocates fresh lists at its
            // start.
            matrixFolder.Clear();
            devX.Clear();
            devY.Clear();
            devZ.Clear();

            angXAll.Clear();
            angYAll.Clear();
            angZAll.Clear();
        }

        /// <summary>
        /// Reads the first three lines as the top three rows of a 4x4 homogeneous transform. Each
        /// line needs at least four numbers separated by comma, semicolon, space or tab, with '.'
        /// as the decimal point; extra values are ignored. A missing line, a short line or any
        /// parse error returns without adding anything, since every Add comes after the third row
        /// is read.
        /// </summary>
        private static void AnalyzeMatrixFile(string oneFile)
        {
            string s;
            char[] charSeparators = new char[] {',', ';', ' ', '\t'};

            double p0, p1, p2, p3;  //get the first line data
            double A, B, C, D;      //target variable
            double E, F, G, H;
            double I, J, K, L;

            using (System.IO.StreamReader file = new System.IO.StreamReader(oneFile)) //read in file
            {
                try
                {

                    s = file.ReadLine();
                    if(s == null)
                    {
                        return;
                    }

                    string[] parts = s.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length<4)
                    {
                        return;
                    }
                    p0 = Convert.ToDouble(parts[0], CultureInfo.InvariantCulture);
                    p1 = Convert.ToDouble(parts[1], CultureInfo.InvariantCulture);
                    p2 = Convert.ToDouble(parts[2], CultureInfo.InvariantCulture);
                    p3 = Convert.ToDouble(parts[3], CultureInfo.InvariantCulture);

                    A = p0;
                    B = p1;
                    C = p2;
                    D = p3;

                    s = file.ReadLine();
                    if (s == null)
                    {
                        return;
                    }
                    parts = s.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 4)
                    {
                        return;
                    }

                    p0 = Convert.ToDouble(parts[0], CultureInfo.InvariantCulture);
                    p1 = Convert.ToDouble(parts[1], CultureInfo.InvariantCulture);
                    p2 = Convert.ToDouble(parts[2], CultureInfo.InvariantCulture);
                    p3 = Convert.ToDouble(parts[3], CultureInfo.InvariantCulture);

                    E = p0;
                    F = p1;
                    G = p2;
                    H = p3;

                    s = file.ReadLine();
                    if (s == null)
                    {
                        return;
                    }
                    parts = s.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 4)
                    {
                        return;
                    }
                    p0 = Convert.ToDouble(parts[0], CultureInfo.InvariantCulture);
                    p1 = Convert.ToDouble(parts[1], CultureInfo.InvariantCulture);
                    p2 = Convert.ToDouble(parts[2], CultureInfo.InvariantCulture);
                    p3 = Convert.ToDouble(parts[3], CultureInfo.InvariantCulture);

                    I = p0;
                    J = p1;
                    K = p2;
                    L = p3;

                    // The fixed bottom row 0, 0, 0, 1 completes the homogeneous matrix expected by
                    // MatrixDecomposeYawPitchRoll.
                    double[,] dMatrix = new double[4, 4] {{A, B, C, D}, 
                                                          {E, F, G, H},
                                                          {I, J, K, L},
                                                          {0.0,0.0,0.0,1.0}};

                    // The fourth column holds the translation, so D, H and L are X, Y and Z; a
                    // line "1 0 0 12.5" yields X = 12.5.
                    devX.Add(D);
                    devY.Add(H);
                    devZ.Add(L);
                    double[] results;
                    // Called for its side effect: with bAddInMemory left true it appends the three
                    // angles, keeping the ang lists aligned with the dev lists; results is not
                    // used here.
                    MatrixDecomposeYawPitchRoll(dMatrix, out results);
                }
                catch (Exception e)
                {
                }
            }
        }


        /// <summary>
        /// Splits the rotation part of a 4x4 transform into three angles in degrees and copies the
        /// translation column, filling results as x, y, z, angle X, angle Y, angle Z. As a check,
        /// the identity gives all zeros, and a 90° turn about z (M[1,0] = 1, M[0,0] = 0) gives
        /// angle X 0, angle Y 90, angle Z 0. When bAddInMemory is true, AnalyzeTransformationMatrix
        /// must already have created the ang lists.
        /// </summary>
        public static void MatrixDecomposeYawPitchRoll(double[,] Matrix, out double[] results, Boolean bAddInMemory = true)
        {
            //input dMatrix is 4x4
            //output is T[6] X,Y,Z,angle x, angle y, angle z
            double dPitchY, dYawZ, dT;
            double fSinYaw, fSinPitch, fSinT;
            double fCosYaw, fCosPitch, fCosT;

            results = new double[6];

            ///////////////////////////////////////////////

            fSinYaw = Matrix[2, 0];
            // Math.Asin returns NaN for a value outside [-1, 1], so M[2,0] must lie in that range.
            dYawZ = -Math.Asin(fSinYaw);
            fCosYaw = Math.Cos(dYawZ);

            // While the cosine of this first angle is above 0.0001, the other two come from atan2
            // of the first column and of the bottom row.
            if (fCosYaw > 0.0001)
            {
                dPitchY = Math.Atan2(Matrix[1, 0], Matrix[0, 0]);

                fSinT = Matrix[2, 1];
                double fCost = Matrix[2, 2];

                dT = Math.Atan2(fSinT, fCost);
            }
            else
            {
                // Near M[2,0] = ±1 the two remaining rotations cannot be separated, so one is
                // fixed at 0 and the other is taken from the first row.
                dPitchY = 0.0;

                // dYawZ is close to +π/2 when M[2,0] is close to -1; the opposite case negates
                // both first-row entries before atan2.
                if (Math.Abs(dYawZ - Math.PI / 2.0) < 0.1)
                {
                    fSinT = Matrix[0, 1];
                    fCosT = Matrix[0, 2];

                    dT = Math.Atan2(fSinT, fCosT);
                }
                else
                {
                    fSinT = -Matrix[0, 1];
                    fCosT = -Matrix[0, 2];

                    dT = Math.Atan2(fSinT, fCosT);
                }

            }

            double x, y, z, X_angle, Y_angle, Z_angle;

            X_angle = dYawZ;
            Y_angle = dPitchY;
            Z_angle = dT;

            ///////////////////////////////////////////////
            //Convert
            X_angle = X_angle / Math.PI * 180.0;
            Y_angle = Y_angle / Math.PI * 180.0;
            Z_angle = Z_angle / Math.PI * 180.0;

            // Passing false lets a caller decompose a matrix without touching the shared angle
            // lists.
            if (bAddInMemory)
            {
                angXAll.Add(X_angle);
                angYAll.Add(Y_angle);
                angZAll.Add(Z_angle);
            }
            x = Matrix[0, 3];
            y = Matrix[1, 3];
            z = Matrix[2, 3];

            results[0] = x;
            results[1] = y;
            results[2] = z;

            results[3] = X_angle;
            results[4] = Y_angle;
            results[5] = Z_angle;
        }
    }
}
