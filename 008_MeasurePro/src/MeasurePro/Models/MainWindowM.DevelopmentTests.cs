/*
 * Development and test routines for the main window model, with a few shared static flags, a class
 * logger and a development-items visibility property that raises change notification. The
 * file-driven tests read comma-separated text, keep only lines with an exact field count, parse
 * coordinates with float.Parse and draw circles, spheres or lines through VisualizeUtilities. The
 * dialog-driven tests read semicolon-separated text from a RenamePopUpDialog and pass it on as
 * strings or parsed points. The remaining tests call tree-model, instrument, PLC, SPC and CAD
 * helpers of MainWindowM and mostly log any exception's message and stack trace through
 * LogError.logger. Two tests animate the view on a new background thread.
 */
using API.Globals;
using HPS;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Views.ToolGrid;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using ScottPlot.Plottables;
using SuperSimpleTcp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MeasurePro.Models
{
    /// <summary>
    /// Model class for the main window of MeasurePro software
    /// </summary>
    public partial class MainWindowM : WithNotification
    {
        #region Simulation Mode Support
        /// <summary>
        /// Static, so one value is shared by every MainWindowM instance and is readable without an
        /// instance.
        /// </summary>
        public static bool SimulationModeON { get; set; } = false;
        #endregion

        #region DEBUG METHODS
        /// <summary>
        /// Static and public, so any code can read or reassign this directory path for every
        /// instance at once.
        /// </summary>
        public static string RapidScanCapturePath = @"D:\RSCapture\";
        #endregion

        /// <summary>
        /// The logger is named after the declaring type, found by reflection on the running static
        /// initializer, so it resolves to MainWindowM.
        /// </summary>
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, shared by all instances and starts false; nothing in this file reads or writes
        /// it.
        /// </summary>
        public static bool LoadVisible = false;

        /// <summary>
        /// Visibility of the development items
        /// </summary>
        public System.Windows.Visibility DevelopmentItemsVisibility
        {
            // Returns the backing field directly, with no computation.
            get
            {
                return _DevelopmentItemsVisibility;
            }
            set
            {
                _DevelopmentItemsVisibility = value;
                // Notification is raised on every assignment, even when the new value equals the
                // old one, so bound views refresh each time.
                RaisedPropertyChanged("DevelopmentItemsVisibility");
            }
        }

        /// <summary>
        /// Test function to add circles from text file
        /// </summary>
        private void TestCircleAdd()
        {
            // Read the file and display it line by line.
            string line = string.Empty;
            // Nothing in this method increments this counter.
            int iCounter = 0;
            // A relative path resolves against the process's current working directory. A missing
            // file throws here, outside the try block, so the exception reaches the caller.
            using (StreamReader file = new StreamReader(@"circles_complete.txt"))
            {
                while ((line = file.ReadLine()) != null)
                {
                    // RemoveEmptyEntries drops empty fields, so "a,,b" yields two fields, not
                    // three; one blank field can push a line off the exact count checked below.
                    string[] sLine = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Only nine-field lines are drawn: field 2 is the radius, fields 3 to 5 the
                    // centre and 6 to 8 the normal. Fields 0 and 1 are not read.
                    if (sLine.Length == 9)
                    {
                        // float.Parse uses the current culture's number format; a field that fails
                        // to parse throws, the empty catch takes it, and only that line is
                        // skipped.
                        try
                        {
                            HPS.Point center = new HPS.Point(float.Parse(sLine[3]), float.Parse(sLine[4]), float.Parse(sLine[5]));
                            HPS.Vector normal = new HPS.Vector(float.Parse(sLine[6]), float.Parse(sLine[7]), float.Parse(sLine[8]));
                            float radius = float.Parse(sLine[2]);

                            VisualizeUtilities.AddCircleTest("testcircle" + iCounter.ToString(), center, normal, radius, "test1");
                        }
                        catch (Exception e)
                        {

                        }

                    }
                }
            }
        }


        /// <summary>
        /// Test function to add spheres from text file
        /// </summary>
        private void TestSphereAdd()
        {
            // Read the file and display it line by line.
            string line = string.Empty;
            int iCounter = 0;
            // Same pattern as the circle reader, but each valid line has four fields: X, Y, Z of
            // the centre, then the radius.
            using (StreamReader file = new StreamReader(@"spheres_complete.txt"))
            {
                while ((line = file.ReadLine()) != null)
                {
                    string[] sLine = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // A line such as "1,2,3,4" gives centre (1,2,3) and radius 4; lines with any
                    // other field count are passed over without notice.
                    if (sLine.Length == 4)
                    {
                        try
                        {
                            HPS.Point center = new HPS.Point(float.Parse(sLine[0]), float.Parse(sLine[1]), float.Parse(sLine[2]));
                            float radius = float.Parse(sLine[3]);

                            VisualizeUtilities.AddSphereTest("testsphere" + iCounter.ToString(), center, radius, "test1");
                        }
                        catch (Exception e)
                        {

                        }

                    }
                }
            }
        }


        /// <summary>
        /// Test function to add lines from text file
        /// </summary>
        private void TestLineAdd()
        {
            // Read the file and display it line by line.
            string line = string.Empty;
            int iCounter = 0;
            // The file is opened by relative path, so it must sit in the working directory; a
            // missing file throws before the try block.
            using (StreamReader file = new StreamReader(@"ART_SHTMTL_RC1_all_edges.txt"))
            {
                while ((line = file.ReadLine()) != null)
                {
                    string[] sLine = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Thirteen-field lines are accepted, but only fields 0 to 5 are used, as begin
                    // X,Y,Z and end X,Y,Z.
                    if (sLine.Length == 13)
                    {
                        try
                        {
                            HPS.Point begin = new HPS.Point(float.Parse(sLine[0]), float.Parse(sLine[1]), float.Parse(sLine[2]));
                            HPS.Point end = new HPS.Point(float.Parse(sLine[3]), float.Parse(sLine[4]), float.Parse(sLine[5]));

                            // The post-increment runs after both points parse, so the first good
                            // line becomes "testline0", the next "testline1". A line that fails to
                            // parse does not advance the counter, but a failure inside AddLineTest
                            // does, because the counter has already been incremented by then.
                            VisualizeUtilities.AddLineTest("testline" + (iCounter++).ToString(), begin, end);
                        }
                        catch (Exception e)
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Test function to read a slot position from the user
        /// </summary>
        private void TestSlotAdd()
        {
            try
            {
                // The rename dialog serves as a generic text prompt; its headline shows the
                // expected input format.
                RenamePopUpDialog inputDialog = new RenamePopUpDialog();
                inputDialog.SetHeadlineText("X;Y;Z");
                // Only a result equal to true goes on, so cancelling or closing the dialog ends
                // the method.
                if (inputDialog.ShowDialog() == true)
                {
                    // This split does not remove empty entries, so "1;2;" yields three fields with
                    // an empty last one, and float.Parse then throws, which the outer catch
                    // swallows.
                    string[] arrInput = inputDialog.ResponseText.Split(new char[] { ';' });
                    if (arrInput.Length == 3)
                    {
                        // The parsed point exists only inside this block and is not passed
                        // anywhere.
                        Point3D point = new API.Globals.Point3D(float.Parse(arrInput[0]), float.Parse(arrInput[1]), float.Parse(arrInput[2]));
                    }
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// test LADAR rectangle scan path generation.
        /// </summary>
        private void LADARPathReadTest()
        {
            RenamePopUpDialog inputDialog = new RenamePopUpDialog();
            inputDialog.SetHeadlineText("Enter X;Y;Z");
            if (inputDialog.ShowDialog() == true)
            {
                string[] arrInput = inputDialog.ResponseText.Split(new char[] { ';' });
                // Only input with exactly two fields is forwarded, as a list of strings; any other
                // count does nothing.
                if (arrInput.Length == 2)
                {
                    // There is no try block here, so an exception from path generation reaches the
                    // caller.
                    TreeModel.GenerateRectangleScanPath(arrInput.ToList());
                }
            }
        }

        /// <summary>
        /// Test the maker task
        /// </summary>
        private void AddMarkerTest()
        {
            RenamePopUpDialog inputDialog = new RenamePopUpDialog();
            inputDialog.SetHeadlineText("Enter Name;X;Y;Z");
            if (inputDialog.ShowDialog() == true)
            {
                string[] arrInput = inputDialog.ResponseText.Split(new char[] { ';' });
                // The four fields are passed as unparsed strings, so any numeric checking happens
                // inside AddMarkerTest.
                if (arrInput.Length == 4)
                {
                    VisualizeUtilities.AddMarkerTest(arrInput);
                }
            }
        }

        /// <summary>
        /// Add BullsEyeTest Point
        /// </summary>
        private void AddBullsEyeTest()
        {
            RenamePopUpDialog inputDialog = new RenamePopUpDialog();
            inputDialog.SetHeadlineText("Enter Name;X;Y;Z");
            if (inputDialog.ShowDialog() == true)
            {
                string[] arrInput = inputDialog.ResponseText.Split(new char[] { ';' });
                // Same flow as AddMarkerTest: four raw strings, no parsing here and no exception
                // handling.
                if (arrInput.Length == 4)
                {
                    VisualizeUtilities.AddBullEyeTest(arrInput);
                }
            }
        }

        /// <summary>
        /// Get Point From Hoops Test
        /// </summary>
        private void HoopsGetPointTest()
        {
            try
            {
                // point stays null when the dialog is cancelled or the field count is not three;
                // the check below uses that to stop early.
                Point3D point = null;
                RenamePopUpDialog inputDialog = new RenamePopUpDialog();
                inputDialog.SetHeadlineText("X;Y;Z");
                if (inputDialog.ShowDialog() == true)
                {
                    string[] arrInput = inputDialog.ResponseText.Split(new char[] { ';' });
                    if (arrInput.Length == 3)
                    {
                        point = new Point3D(float.Parse(arrInput[0]), float.Parse(arrInput[1]), float.Parse(arrInput[2]));
                    }
                }

                if (point == null)
                {
                    return;
                }

                PointFeature ptFeatureIn;
                bool bNewFound;
                // The two out values receive the matching point feature and a found flag; this
                // test does not use either.
                VisualizeSelection.GetSingleSelectedPoint(point, out ptFeatureIn, out bNewFound);
            }
            catch (Exception e)
            {

            }
        }

        private void TakeHoopsScreenshot()
        {
        }

        private void TreeSerializeTest()
        {
        }

        private void TestAddDeicePosition()
        {
        }

        private void TestLoopAdd()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            System.Windows.Forms.FolderBrowserDialog fdlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.RestoreDirectory = true;
            dlg.Title = Properties.Resources.SelectMPScriptToRun;
            dlg.Multiselect = false;
            dlg.DefaultExt = "apispt";
            dlg.Filter = "Txt Files (*.txt)|*.txt";
            // Only the folder browser is shown. Every *.txt file directly in the chosen folder is
            // read; Directory.EnumerateFiles with just a pattern does not search subfolders.
            if (fdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Read the file and display it line by line.
                string line = string.Empty;
                // Declared outside the file loop, so line names keep counting across all files and
                // stay distinct, for example testline0 to testline4 from the first file and
                // testline5 onwards from the second.
                int iCounter = 0;
                foreach (var filepath in Directory.EnumerateFiles(fdlg.SelectedPath, "*.txt"))
                {
                    using (StreamReader file = new StreamReader(filepath))
                    {
                        while ((line = file.ReadLine()) != null)
                        {
                            string[] sLine = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            // Accepted lines have sixteen fields; field 8 must parse as an integer
                            // and equal 1 for the line to be drawn.
                            if (sLine.Length == 16)
                            {
                                try
                                {
                                    var valid = int.Parse(sLine[8]);
                                    if (valid == 1)
                                    {
                                        // Fields 0 to 5 are the begin and end coordinates, as in
                                        // TestLineAdd.
                                        HPS.Point begin = new HPS.Point(float.Parse(sLine[0]), float.Parse(sLine[1]), float.Parse(sLine[2]));
                                        HPS.Point end = new HPS.Point(float.Parse(sLine[3]), float.Parse(sLine[4]), float.Parse(sLine[5]));

                                        VisualizeUtilities.AddLineTest("testline" + (iCounter++).ToString(), begin, end);
                                    }
                                }
                                catch (Exception e)
                                {

                                }
                            }
                        }
                    }
                }
            }
        }

        private void TestExtractLastFewLinesFromFileAndSaveAndZip()
        {
        }

        private void TestHPSExchangeInteractin()
        {
            try
            {
                // Any exception from the exchange interaction is caught and dropped without
                // logging.
                VisualizeUtilities.Exchange_Component_Interaction("");
            }
            catch (Exception e)
            {

            }
        }

        private void TestHpsVisualizeCADImport()
        {
            // Reads the segment key name of the canvas front view; the value is not used later in
            // this method.
            var name = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().Name();

            HPS.Exchange.ImportNotifier notifier = null;
            ExchangeImportDialog dlg = null;

            // The kit asks for both B-rep and tessellation, true colours, drawings and PMI with
            // black default colour and a substitution font, at standard accuracy and extra-high
            // level.
            var options = new HPS.Exchange.ImportOptionsKit();
            options.SetBRepMode(HPS.Exchange.BRepMode.BRepAndTessellation);
            options.SetTrueColorMode(true);
            options.SetSTEPFirstColorPreference(true);
            options.SetDrawings(true);
            options.SetPMI(true);
            options.SetTessellationAccuracy(HPS.Exchange.Tessellation.Accuracy.Standard);
            options.SetTessellationLevel(HPS.Exchange.Tessellation.Level.ExtraHigh);
            options.SetAnnotationCaptureFitting(HPS.Exchange.AnnotationCaptureFitting.ModelAndPMI);
            options.SetProESubpartPMI(true);
            options.SetPMIDefaultColor(new HPS.RGBColor(0, 0, 0), true);
            options.SetPMISubstitutionFont("ts3d", true);

            var fileName = @"D:\Data\CAD\VERISURF_MBD_DEMO_PART.stp";
            // The detected format is stored but not passed to the import call below.
            var fileFormat = HPS.Exchange.File.GetFormat(fileName);
            // Import returns a notifier at once; the loading itself is tracked through that
            // object.
            notifier = HPS.Exchange.File.Import(fileName, options);

            MeasureProUtilities.InvokeUIAction(() =>
            {
                // dlg is still null at this point, so this branch does not run.
                if (dlg != null)
                    dlg.Initialize(notifier);
            }, true);

            // Blocks the calling thread until the import finishes; only then does Status report
            // the result.
            notifier.Wait();

            var success = notifier.Status();
        }

        private void TestPLComm()
        {
            try
            {
                var activePlc = GetActivePLC();

                // When no active PLC is returned, nothing is sent and nothing is logged.
                if (activePlc != null)
                    activePlc.SendFinishedScan();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestSPCComm()
        {
            try
            {
                var spcM = GetActiveSPC();

                // Unlike the PLC test, a missing SPC is logged as a warning before returning.
                if(spcM == null)
                {
                    LogError.logger.Warn("SPC is not initialized.");
                    return;
                }

                spcM.SendFinishedScan();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void TestLoadRunScript()
        {
            try
            {
                // The script path is hard-coded; a missing file or a failure while loading or
                // running lands in the catch and is logged.
                LoadAndRunScript("D:\\Data\\MP_Scripts\\looTest.apispt");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestLinearRailComm()
        {
            try
            {
                
                var linearRailM = GetActiveLinearRail();
                if(linearRailM == null)
                {
                    // A new LinearRail is built only when none is active, from this model and a
                    // resource string; when one already exists the method does nothing.
                    new LinearRail(this, Properties.Resources.LinearRail);
                }
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestNewPorjectRetentionPolicy()
        {
            try
            {
                // Runs the new-project retention routine with a null first argument, an empty
                // string and an empty dictionary.
                this.TreeModel.RetainDataForNewProject(null, "", new Dictionary<string, List<string>>());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestAppendHTMLFileToReport()
        {
            try
            {
                string htmlFilePath = @"C:\Users\TestUser\Downloads\qvcReport.html";
                // Appends a fixed HTML file to the report; the meaning of the true flag is set by
                // AddHtmlFileToReport.
                this.TreeModel.AddHtmlFileToReport(htmlFilePath, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestI360Head()
        {
            try
            {
                var i360HeadM = GetActiveI360Head();
                if (i360HeadM == null)
                {
                    LogError.logger.Warn("I360 Head is not initialized.");
                    return;
                }

                // Unlike most tests here, a thrown exception is discarded without logging.
                i360HeadM.I360TestFunction();
            }
            catch (Exception ex)
            {

            }
        }

        private void TestInstrumentLaserLine()
        {
            try
            {
                // Start position of the animated point, in the same units the laser-line display
                // uses.
                float ZValue = 600f;
                float XValue = 500f;
                float YValue = 1000f;

                HPS.Point pointToDisplay = new HPS.Point(XValue, YValue, ZValue);

                // The lambda captures the three local values, so the thread changes them in place
                // while it runs; the try block only covers creating and starting the thread, not
                // exceptions thrown inside it.
                Thread th = new Thread(delegate ()
                {
                    // Twenty passes of one hundred steps: each step lowers Z by 5, from 600 down
                    // to 105, then Z resets and X moves 20, so X runs from 500 to 880 across the
                    // passes.
                    for (int j = 0; j < 20; j++)
                    {
                        for (int i = 0; i < 100; i++)
                        {
                            pointToDisplay = new HPS.Point(XValue, YValue, ZValue);
                            // Both the LADAR and the Radian laser lines get the same point at each
                            // step.
                            VisualizeUtilities.UpdateLaserLineDisplay("LADAR", pointToDisplay);
                            VisualizeUtilities.UpdateLaserLineDisplay("Radian", pointToDisplay);
                            ZValue -= 5f;
                            // A 10 ms pause per step makes each pass last at least about one
                            // second and the whole run at least about twenty seconds.
                            Thread.Sleep(10);
                        }
                        ZValue = 600f;
                        XValue += 20f;
                    }

                });

                th.Start();
            }
            catch( Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestLinkVLFixtureLD()
        {
            try
            {
                // If no active LADAR or no linear rail is found, reading DisplayName on null
                // throws, and the catch logs it.
                var instr = TreeModel.GetActiveInstrument(InstrumentType.LADAR).DisplayName;
                var linearRail = TreeModel.GetInstrument(SupportingInstrumentType.LinearRail).DisplayName;

                float[] flValues;
                // flValues is filled by the call; it is then passed through
                // MeasureProUtilities.GetRowMajorFromColumnMajor before it is used as the device
                // position or frame.
                VisualizeUtilities.TestLinkVLFixtureLD(instr, linearRail, out flValues);

                TreeModel.AddDevicePositionOrFrameWithInstrumentCADMove(instr, MeasureProUtilities.GetRowMajorFromColumnMajor(flValues));
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void TestMoveLDtoVLFixture()
        {
            try
            {
                var instr = TreeModel.GetActiveInstrument(InstrumentType.LADAR).DisplayName;
                var linearRail = TreeModel.GetInstrument(SupportingInstrumentType.LinearRail).DisplayName;

                // Links the active LADAR to the linear rail by display name, using the same
                // lookups as the test above.
                TreeModel.LinkInstrumentToAnSupportingInstrument(instr, linearRail, SupportingInstrumentType.LinearRail);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void TestConstructFrame3Points()
        {
            try
            {
                var tooBalls = TreeModel.GetAllPointFeature();
                // At least three point features are needed; only the first three centres, in list
                // order, are used.
                if(tooBalls != null && tooBalls.Count > 2)
                {
                    // A 4 by 4 identity matrix, written row by row, passed as the target frame.
                    double[] targetFrame = { 1, 0, 0, 0,
                                                    0, 1, 0, 0,
                                                    0, 0, 1, 0,
                                                    0, 0,0,1};
                    var res = TreeModel.ConstructFrameFrom3Points(tooBalls[0].Center, tooBalls[1].Center, tooBalls[2].Center, targetFrame);

                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void ImportInstrumentCADAndMergeAndExport()
        {
            try
            {
                var files = new List<string>() { "LD15-Body.hsf", "LD15-EL.hsf", "LD15-AZ.hsf" };
                // The three file names are relative, so they resolve against the current working
                // directory.
                VisualizeUtilities.ImportCadAndMergeAndExportAsHSF(files);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestInstrumentSimulation()
        {
            try
            {
                float ZValue = 0f;
                float XValue = 0;
                float YValue = 0;

                // The vector starts at zero on all three axes; Z never changes during the run.
                HPS.Vector vec = new HPS.Vector(XValue, YValue, ZValue);

                Thread th = new Thread(delegate ()
                {
                    // Twenty updates, one per second: X and Y go 0, 1, 2 up to 19 while Z stays 0,
                    // so the run lasts about twenty seconds.
                    for (int j = 0; j < 20; j++)
                    {
                            vec = new HPS.Vector(XValue, YValue, ZValue);
                            VisualizeUtilities.SimulateInstrumentAzElDisplay("LADAR", vec);
                            Thread.Sleep(1000);
                            XValue ++;
                            YValue ++;
                    }

                });

                th.Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }
        }



        /// <summary>
        /// Static call counter shared by all instances; its parity picks the next tool-ball offset.
        /// </summary>
        private static int count = 0;



        /// <summary>
        /// Static start position, so positions carry over between calls and across instances.
        /// </summary>
        private static double TestToolBallYValue = 2500;
        private static double TestToolBallXValue = 0;
        private void TestAddToolBall()
        {
            try
            {
                // The position is used before it changes. First call: (0, 2500), count 1 is odd,
                // so the position becomes (200, 2650). Second call: (200, 2650), count 2 is even,
                // so it becomes (150, 2550). Each pair of calls moves the position by +150 in X
                // and +50 in Y.
                this.TreeModel.AddMPToolBallCad("ToolBall", TestToolBallXValue, TestToolBallYValue, 300, 38.1);
                // The counter goes up even if adding the CAD throws afterwards? No: an exception
                // from the call above skips this increment and the position update, so a failed
                // add is retried at the same position.
                count++;
                if (count % 2 == 0)
                {
                    TestToolBallXValue -= 50;
                    TestToolBallYValue -= 100;
                }
                else
                {
                    TestToolBallXValue += 200;
                    TestToolBallYValue += 150;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
