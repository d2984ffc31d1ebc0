/*
 * Wraps linear rail, i360 head, SPC and PolyWorks operations as commands. Each command looks up
 * its instrument, runs the call and reports the outcome to
 * MeasureProCommandManager.CommandFinished. Most methods turn a missing or disconnected instrument
 * into MP_INSTRUMENT_NOT_CONNECTED, and they log and swallow exceptions, leaving the default
 * MP_TASK_FAILED. The SPC wait is asynchronous: WaitForSPC starts a background task that blocks on
 * the shared "SPC" AutoResetEvent, AbortWaitForSPC cancels its token and sets that event, and the
 * outcome arrives later through CommandFinished rather than as a return value. Point clouds reach
 * PolyWorks by starting the inspector process if needed, loading a version-specific wrapper DLL by
 * reflection and sending flattened coordinate, normal and color lists per cloud. The two move
 * methods combine the active alignment frame with a per-instrument stitch matrix and apply the
 * result to the instrument's CAD.
 */
using API.Globals;
using log4net.Core;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models.IxdaVia;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.Win32;
using SuperSimpleTcp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Media3D;
using Unity;
using System.Windows.Documents;
using MeasurePro.Dialogues;
using System.Management;
using MathNet.Numerics.Providers.LinearAlgebra;
using ScottPlot.Plottables;
using Newtonsoft.Json;
using MathNet.Numerics.LinearAlgebra.Complex;
using ScottPlot;
using Newtonsoft.Json.Linq;

namespace MeasurePro.Models
{
	public partial class TreeModel

	{
		#region USER DEFINED FUNCION

		/// <summary>
		/// Turns the rail's rotary axes to the given values, passing rotaryAxes.Axes and
		/// rotaryAxes.Values through unchanged. On an exception the error stays MP_TASK_FAILED. The
		/// catch does not return, so CommandFinished is reached on the not-connected, success and
		/// exception paths alike.
		/// </summary>
		public MPError.ErrorCode GoToRotatry(RotaryPositionInformation rotaryAxes)
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				// The rail is fetched through MainWindowModel.TreeModel with an empty name. A null
				// result, or an instrument that is not a LinearRail, makes the as cast yield null,
				// and both cases land in the not-connected branch.
				LinearRail linearRailM = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail;
				if (linearRailM != null && linearRailM.IsDeviceConnected)
				{
					error = linearRailM.GoToRotatry(rotaryAxes.Axes, rotaryAxes.Values);
				}
				else
				{
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10000, "GoToRotatry");
					error = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			// Success is reported only for MP_TASK_SUCCESS; MP_INSTRUMENT_NOT_CONNECTED and every
			// other code report failure.
			MeasureProCommandManager.CommandFinished("LR Multi-Axis Turn To", error == MPError.ErrorCode.MP_TASK_SUCCESS);
			return error;
		}

		/// <summary>
		/// Ends the rail session with the same lookup, not-connected handling and reporting as
		/// GoToRotatry, under the command name "LR End Session".
		/// </summary>
		public MPError.ErrorCode LinearRailEndSession()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				LinearRail linearRailM = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail;
				if (linearRailM != null && linearRailM.IsDeviceConnected)
				{
					error = linearRailM.EndSession();
				}
				else
				{
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10000, "LinearRailEndSession");
					error = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			MeasureProCommandManager.CommandFinished("LR End Session", error == MPError.ErrorCode.MP_TASK_SUCCESS);
			return error;
		}

		/// <summary>
		/// Homes the rail with the same lookup, not-connected handling and reporting pattern, under
		/// "LR Home".
		/// </summary>
		public MPError.ErrorCode LinearRailHome()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				LinearRail linearRailM = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail;
				if (linearRailM != null && linearRailM.IsDeviceConnected)
				{
					error = linearRailM.Home();
				}
				else
				{
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10000, "LinearRailHome");
					error = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			MeasureProCommandManager.CommandFinished("LR Home", error == MPError.ErrorCode.MP_TASK_SUCCESS);
			return error;
		}

		/// <summary>
		/// Besides the rail call, keeps MainWindowModel.LinearRailEnableUserChecked in step with
		/// the outcome. The flag is true only after EnableUser returns MP_TASK_SUCCESS, and false
		/// on any other code or when the rail is not connected. If an exception is thrown, the flag
		/// is left as it was.
		/// </summary>
		public MPError.ErrorCode LinearRailEnableUser()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				LinearRail linearRailM = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail;
				if (linearRailM != null && linearRailM.IsDeviceConnected)
				{
					error = linearRailM.EnableUser();
					if (error == MPError.ErrorCode.MP_TASK_SUCCESS)
					{
						MainWindowModel.LinearRailEnableUserChecked = true;
					}
					else
					{
						MainWindowModel.LinearRailEnableUserChecked = false;
					}
				}
				else
				{
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10000, "LinearRailEnableUser");
					MainWindowModel.LinearRailEnableUserChecked = false;
					error = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			MeasureProCommandManager.CommandFinished("LR Enable User", error == MPError.ErrorCode.MP_TASK_SUCCESS);

			return error;
		}

		/// <summary>
		/// Calls AbortE on the rail with the same lookup, not-connected handling and reporting
		/// pattern, under "LR AbortE".
		/// </summary>
		public MPError.ErrorCode LinearRailAbortE()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				LinearRail linearRailM = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail;
				if (linearRailM != null && linearRailM.IsDeviceConnected)
				{
					error = linearRailM.AbortE();
				}
				else
				{
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10000, "LinearRailAbortE");
					error = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			MeasureProCommandManager.CommandFinished("LR AbortE", error == MPError.ErrorCode.MP_TASK_SUCCESS);

			return error;
		}

		/// <summary>
		/// Scan results go on to the PLC only when the last SPC type used is IxdaVia and
		/// a Wellera PLC is connected; in every other case the payload is dropped without any
		/// message.
		/// </summary>
		private void SPCHandleM_PLCCommUpdateEvent(object sender, ScanResultPayload e)
		{
			try
			{
				if (MeasureProSetting.MPSettings.LastSPCTypeUsed == SPCType.IxdaVia)
				{
					try
					{
						PLCHandleWelleraM plcM = GetInstrument(SupportingInstrumentType.PLC, "") as PLCHandleWelleraM;
						if (plcM != null && plcM.IsDeviceConnected)
						{
							plcM.SendScanResult(e);
						}
					}
					catch (Exception ex)
					{
						LogError.logger.Error("Exception Message StartRedoScan: " + ex.Message);
						LogError.logger.Error("Exception Stack Trace StartRedoScan: " + ex.StackTrace);
					}
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Starts WaitForSPCTh on a new task and returns MP_TASK_STARTED at once; WaitForSPCTh
		/// reports the wait's result later through CommandFinished("SPC Wait", ...). A second call
		/// while the task's status is Running returns MP_TASK_ALREADY_STARTED and leaves the
		/// running wait and its token source untouched.
		/// </summary>
		public MPError.ErrorCode WaitForSPC()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;

			try
			{
				if (WaitForSPCTask == null || WaitForSPCTask.Status != TaskStatus.Running)
				{
					// Each new wait gets a fresh token source, so a cancel from an earlier
					// AbortWaitForSPC does not carry over; AbortWaitForSPC cancels whichever
					// source is current.
					SPCCancellationTokenSource = new CancellationTokenSource();
					WaitForSPCTask = new Task(() =>
					{
						WaitForSPCTh();
					});
					WaitForSPCTask.Start();
					error = MPError.ErrorCode.MP_TASK_STARTED;
				}
				else
				{
					LogError.logger.Warn("WaitForSPCTh already running");
					error = MPError.ErrorCode.MP_TASK_ALREADY_STARTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return error;
		}

		/// <summary>
		/// Runs on the task started by WaitForSPC and blocks on an inner subtask until the SPC
		/// signals, disconnects or the wait is cancelled. It reports false when the SPC is missing,
		/// on cancellation or on any exception, and true when the subtask ends normally.
		/// </summary>
		private void WaitForSPCTh()
		{
			try
			{
				SPCHandleM spcInstrument = GetInstrument(SupportingInstrumentType.SPC, "") as SPCHandleM;
				if (spcInstrument == null || spcInstrument.IsDeviceConnected == false)
				{
					LogError.logger.Warn("SPC not connected");
					MeasureProCommandManager.CommandFinished("SPC Wait", false);
					return;
				}

				// WaitTimeout is in minutes and is converted to milliseconds for WaitOne: a
				// setting of 5 gives 5 * 1000 * 60 = 300000 ms. If the lookup for this SPC's type
				// throws, the outer catch reports the wait as failed.
				int timeout = MeasureProSetting.SPCSettingsDict[spcInstrument.SPCType].WaitTimeout * 1000 * 60;

				CancellationToken token = SPCCancellationTokenSource.Token;
				Task subTask = Task.Run(() =>
				{
					// The token is checked before the loop starts and after every wake. Passing it
					// to Task.Run also stops the subtask from starting if a cancel has already been
					// requested.
					token.ThrowIfCancellationRequested();
					// The event is shared through InstrumentsAutoResetEventDict. Because it is
					// auto-reset, each Set releases a single WaitOne, and a Set with no waiter
					// stays signalled until the next wait consumes it.
					AutoResetEvent SPCAutoResetEvent = InstrumentsAutoResetEventDict["SPC"];
					// The loop keeps waiting as long as the SPC reports that it is connected and no
					// signal has arrived. Each WaitOne returns either on a Set of the shared "SPC"
					// event or when the timeout runs out.
					while (spcInstrument.IsDeviceConnected)
					{
						// A timeout returns false, and if the SPC is still connected the loop
						// waits again, so the timeout bounds each wait rather than the whole wait.
						// When the SPC disconnects, the loop ends without a signal and the wait is
						// still reported as successful. A WaitTimeout of 0 makes WaitOne return at
						// once, so the loop then polls without pausing.
						bool signalled = SPCAutoResetEvent.WaitOne(timeout);
						// Checking the token after waking, and before looking at signalled, lets
						// AbortWaitForSPC's Set end the wait as cancelled rather than as a normal
						// signal.
						token.ThrowIfCancellationRequested();
						if (signalled)
						{
							break;
						}
					}
				}, SPCCancellationTokenSource.Token);


				try
				{
					// Cancellation and any other failure inside the subtask surface here. Both
					// handlers report the wait as failed and return before the success report
					// below.
					subTask.Wait();
				}
				catch (OperationCanceledException ex)
				{
					LogError.logger.Error("OperationCanceledException Message: " + ex.Message);
					LogError.logger.Error("OperationCanceledException Stack Trace: " + ex.StackTrace);
					MeasureProCommandManager.CommandFinished("SPC Wait", false);
					return;
				}
				catch (Exception ex)
				{
					LogError.logger.Error("Exception Message: " + ex.Message);
					LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
					MeasureProCommandManager.CommandFinished("SPC Wait", false);
					return;
				}

				LogError.logger.Warn("WaitForSPCTh Exited!");
				MeasureProCommandManager.CommandFinished("SPC Wait", true);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("SPC Wait", false);
			}
		}

		/// <summary>
		/// Sends the scan-finished message to the SPC and reports the result as "SPC Send Scan
		/// Finished". A missing or disconnected SPC returns MP_INSTRUMENT_NOT_CONNECTED without the
		/// PLC being looked up.
		/// </summary>
		public MPError.ErrorCode SendScanFinishedToSPC()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				SPCHandleM spcInstrument = GetInstrument(SupportingInstrumentType.SPC, "") as SPCHandleM;
				if (spcInstrument == null || spcInstrument.IsDeviceConnected == false)
				{
					LogError.logger.Warn("SPC not connected");
					MeasureProCommandManager.CommandFinished("SPC Send Scan Finished", false);
					return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
				}

				// The SPC is told which part was scanned: the one the PLC asked for.
				PLCHandleWelleraM plcInstrument = GetInstrument(SupportingInstrumentType.PLC, "") as PLCHandleWelleraM;
				// When no PLC is found, or it has no current part, the payload update is skipped
				// and SendFinishedScan is called without it.
				if (plcInstrument != null && plcInstrument.CurrentPartBeingScanned != null)
				{
					spcInstrument.UpdateFinishedScanSPCPayload(plcInstrument.CurrentPartBeingScanned.ProductID, plcInstrument.CurrentPartBeingScanned.ModelID);
				}
				error = spcInstrument.SendFinishedScan();
				MeasureProCommandManager.CommandFinished("SPC Send Scan Finished", error == MPError.ErrorCode.MP_TASK_SUCCESS);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("SPC Send Scan Finished", false);
			}

			return error;
		}

		/// <summary>
		/// Cancel must come before Set. The woken loop in WaitForSPCTh checks the token right after
		/// WaitOne returns, so setting the event first could let it see no cancel and end as a
		/// normal signal. The abort reports success whether or not a wait was running; with no
		/// waiter, the Set stays on the auto-reset event and the next WaitOne returns immediately.
		/// </summary>
		public MPError.ErrorCode AbortWaitForSPC()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				SPCCancellationTokenSource.Cancel();
				InstrumentsAutoResetEventDict["SPC"].Set();

				MeasureProCommandManager.CommandFinished("SPC Abort Wait", true);
				error = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("SPC Abort Wait", false);
			}

			return error;
		}

		/// <summary>
		/// Moves the i360 head to value with the same lookup, not-connected handling and reporting
		/// pattern as the rail commands, under "i360 Go To".
		/// </summary>
		public MPError.ErrorCode I360HeadGoTo(double value)
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				I360Head i360HeadM = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.I360Head, "") as I360Head;
				if (i360HeadM != null && i360HeadM.IsDeviceConnected)
				{
					error = i360HeadM.GoTo(value);
				}
				else
				{
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect I360 Head.", StatusBarMessage.Failed, 10000, "I360HeadGoTo");
					error = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			MeasureProCommandManager.CommandFinished("i360 Go To", error == MPError.ErrorCode.MP_TASK_SUCCESS);
			return error;
		}

		/// <summary>
		/// Sends the named point clouds to a running PolyWorks inspector. A null or empty list, or
		/// the single entry "--all--", is replaced by every name from GetAllPCName. Names not found
		/// in the container are skipped with a warning. The everything flag only changes what is
		/// reported to the command manager: "--all--" instead of the resolved names.
		/// </summary>
		public MPError.ErrorCode SendPointCloudsToPolyWorks(List<string> names, bool everything = false)
		{
			try
			{
				if (names == null || names.Count < 1)
				{
					names = GetAllPCName();
				}
				else if (names.Count == 1 && names[0] == "--all--")
				{
					names = GetAllPCName();
				}

				LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

				// A null container returns MP_PROJECT_INPUT_NOT_EXIST without calling
				// CommandFinished, unlike the later failures.
				if (PointCloudContainer == null)
				{
					LogError.logger.Warn("No Point Clouds available");
					return MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
				}

				// StartPolyWorksProcess reports its own "Start PolyWorks" command and can block
				// for about a minute. Its result is not checked here, so the flow goes on to the
				// DLL load and the LoadPw check even after a failed start.
				if (MeasureProUtilities.CheckIfPolyWorksProcessIsRunning("iminspect") == false)
				{
					StartPolyWorksProcess();
				}

				// The wrapper folder is the entry assembly's directory plus Others\PolyWorks\ and
				// the configured PolyWorks version, e.g. <exe dir>\Others\PolyWorks\<version>. It
				// is recorded under the "PolyWorks" key in MeasureProSplash.AssemblyPaths,
				// replacing any earlier entry.
				string dllLoc = System.IO.Path.Combine(System.Reflection.Assembly.GetEntryAssembly().Location.Substring(0, System.Reflection.Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + "\\Others\\PolyWorks\\" + MeasureProSetting.MPSettings.PolyWorksVersionSettings);
				if (MeasureProSplash.AssemblyPaths.ContainsKey("PolyWorks"))
				{
					MeasureProSplash.AssemblyPaths["PolyWorks"] = dllLoc;
				}
				else
				{
					MeasureProSplash.AssemblyPaths.Add("PolyWorks", dllLoc);
				}
				LogError.logger.Info("PW Dlls Loaded From : " + dllLoc);

				string pwWrapper = System.IO.Path.Combine(dllLoc, "libmppolyworkshandle.dll");
				// A missing libmppolyworkshandle.dll for the configured version is reported as
				// MP_PROJECT_POLYWORKS_VERSION_MISMATCH after a message box.
				if (System.IO.File.Exists(pwWrapper) == false)
				{
					LogError.logger.Warn(MeasureProSetting.MPSettings.PolyWorksVersionSettings + " version dll not found.");
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProSetting.MPSettings.PolyWorksVersionSettings + " " + Resources.PopUpRequiredPWFilesNotFound + Resources.AndTryAgain,
						Resources.PopUpMeasureProPolyWorksHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, System.Reflection.MethodInfo.GetCurrentMethod().Name);
					MeasureProCommandManager.CommandFinished("Send PointClouds To PolyWorks", false);
					return MPError.ErrorCode.MP_PROJECT_POLYWORKS_VERSION_MISMATCH;
				}

				// The wrapper is bound only by reflection. PolyWorksControl is created with its
				// parameterless constructor, LoadPw must return true before any cloud is sent, and
				// every later call goes through that same instance.
				var pwAssembly = System.Reflection.Assembly.LoadFile(pwWrapper);
				Type pwControlType = pwAssembly.GetType("RenraBex.PolyWorksControl");

				var pwControl = Activator.CreateInstance(pwControlType);
				var loadPw = pwControlType.GetMethod("LoadPw");
				bool polyworksLoaded = (bool)loadPw.Invoke(pwControl, null);
				if (polyworksLoaded == false)
				{
					LogError.logger.Warn("PolyWorks IMInspector process is not opened or different version is running. Please make sure Polyworks version in Preferences match the one currently running.");
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPWVersionDoesntMatchInPrefAndRunning, Resources.PopUpMeasureProPolyWorksHandle,
							MessageBoxButton.OK, MessageBoxImage.Hand, false, System.Reflection.MethodInfo.GetCurrentMethod().Name);
					MeasureProCommandManager.CommandFinished("Send PointClouds To PolyWorks", false);
					return MPError.ErrorCode.MP_PROJECT_POLYWORKS_VERSION_MISMATCH;
				}

				// The loading animation starts only after every setup check has passed, and each
				// later exit path hides it again.
				LoadingAnimationModel.Instance.ShowAnimation(false);

				foreach (string pointCloudName in names)
				{
					if (PointCloudContainer.IsDataPresent(pointCloudName))
					{
						try
						{
							Stopwatch sw = Stopwatch.StartNew();
							MethodInfo sendPCMethod = pwControlType.GetMethod("SendPointCloudToPW");
							APIPointClouds pc = PointCloudContainer.GetData(pointCloudName);

							List<float> coordinates = new List<float>();
							List<float> normals = new List<float>();
							List<byte> color = new List<byte>();
							// Each point adds its values in order to one flat list: if a point
							// gives x, y, z, two points make six floats. Normals are added only
							// when IsNormalCalculated is set, so that list can be empty while the
							// coordinate list is not.
							for (int i = 0; i < pc.Points.Count; i++)
							{
								List<double> point = pc.Points[i].GetPointsAsAList();
								for (int j = 0; j < point.Count; j++)
								{
									coordinates.Add((float)point[j]);
								}

								if (pc.IsNormalCalculated)
								{
									List<double> normal = pc.Points[i].GetPointNormalsAsAList();
									for (int j = 0; j < normal.Count; j++)
									{
										normals.Add((float)normal[j]);
									}
								}

								try
								{
									// Per-point colors take precedence over the cloud's
									// DisplayColor, and a point with neither adds nothing. A color
									// failure is logged without stopping the cloud, so the color
									// list need not line up one-to-one with the points.
									if(pc.Points[i].PointCloudColors != null)
									{
										color.AddRange(pc.Points[i].PointCloudColors.GetColorAsList());
									}
                                    else if (pc.DisplayColor != null)
                                    {
                                        color.AddRange(pc.DisplayColor.GetColorAsList());
                                    }
                                }
                                catch (Exception e)
								{
									LogError.logger.Error("Exception For Color Input Details: Name: " + pointCloudName);
									LogError.logger.Error("Exception Message: " + e.Message);
									LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
								}
							}

							// The argument order must match the wrapper's SendPointCloudToPW
							// signature, since a reflection call is not checked at compile time.
							sendPCMethod.Invoke(pwControl, new object[] { pointCloudName, coordinates, normals, color, pc.pointCloudType });
							sw.Stop();
							LogError.logger.Info("Sending " + pointCloudName + " To Polyworks Took " + sw.ElapsedMilliseconds + "ms"
								+ ", Coordinate Size: " + coordinates.Count + ", Normals Size: " + normals.Count + ", Colors Size: " + color.Count
								+ ", PointCloudType: " + pc.pointCloudType);
						}
						catch (Exception e)
						{
							// A failure on one cloud stops the whole send. The animation is
							// hidden, failure is reported, PolyWorks is released if the wrapper
							// exposes ReleasePw, and the remaining names are not sent.
							LogError.logger.Error("Exception While Sending Each PC. Input Details: Name: " + pointCloudName);
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
							LoadingAnimationModel.Instance.HideAnimation();
							MeasureProCommandManager.CommandFinished("Send PointClouds To PolyWorks", false);

							var releasePW = pwControlType.GetMethod("ReleasePw");
							if (releasePW != null)
							{
								releasePW.Invoke(pwControl, null);
							}

							return MPError.ErrorCode.MP_TASK_FAILED;
						}
					}
					else
					{
						LogError.logger.Warn("Could not find Point cloud " + pointCloudName + " in the container.");
					}

				}

				// On the success path ReleasePw is called once, after all clouds have been sent.
				var releasePw = pwControlType.GetMethod("ReleasePw");
				releasePw.Invoke(pwControl, null);

				if (everything)
				{
					MeasureProCommandManager.CommandFinished("Send PointClouds To PolyWorks", new object[] { new List<string>() { "--all--" } }, true);
				}
				else
				{
					MeasureProCommandManager.CommandFinished("Send PointClouds To PolyWorks", new object[] { names }, true);
				}
				LoadingAnimationModel.Instance.HideAnimation();

				return MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + names);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				LoadingAnimationModel.Instance.HideAnimation();
				MeasureProCommandManager.CommandFinished("Send PointClouds To PolyWorks", false);
				return MPError.ErrorCode.MP_TASK_FAILED;
			}
		}

		/// <summary>
		/// Launches the configured PolyWorks executable when no iminspect process is running, then
		/// waits for that process to appear. The command manager gets true when PolyWorks was
		/// already running or appeared in time. It gets false on a start failure, a timeout or an
		/// exception.
		/// </summary>
		public MPError.ErrorCode StartPolyWorksProcess()
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;

			// This starts as true, so the "already running" case reports success to the command
			// manager.
			bool PolyWorksStarted = true;
			try
			{
				if (MeasureProUtilities.CheckIfPolyWorksProcessIsRunning("iminspect") == false)
				{
					ProcessStartInfo processStartInfo = new ProcessStartInfo
					{
						FileName = MeasureProSetting.MPSettings.PolyWorksExeLocation,
						Arguments = null
					};

					Process process = new Process
					{
						StartInfo = processStartInfo
					};

					PolyWorksStarted = process.Start();
					if (PolyWorksStarted)
					{
						int counter = 0;
						// Polls up to 20 times with a 3000 ms sleep after each miss, so the
						// calling thread can block for about 60 s. The counter reaches 20 only
						// when no check succeeded.
						while (counter < 20)
						{
							if (MeasureProUtilities.CheckIfPolyWorksProcessIsRunning("iminspect"))
							{
								break;
							}
							counter++;
							System.Threading.Thread.Sleep(3000);
						}

						if (counter >= 20)
						{
							LogError.logger.Warn("Timed out counter: " + counter);
							PolyWorksStarted = false;
							error = MPError.ErrorCode.MP_TASK_TIMEOUT;
						}
						else
						{
							error = MPError.ErrorCode.MP_TASK_SUCCESS;
						}
					}
				}
				else
				{
					LogError.logger.Info("PolyWorks Already Running");
					error = MPError.ErrorCode.MP_TASK_ALREADY_STARTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				PolyWorksStarted = false;
			}

			MeasureProCommandManager.CommandFinished("Start PolyWorks", PolyWorksStarted);

			return error;
		}

		/// <summary>
		/// Places the named instrument's CAD by combining a Copy of the active alignment frame with
		/// that instrument's stitch matrix, or with identity when none is stored. The transposed
		/// result is passed to MoveInstrumentCAD under the INSTRUMENTS segment.
		/// </summary>
		public void MoveChildInstrumentCAD(string displayName)
		{
			try
			{
				AlignmentFrame aframe = GetActiveFrameInActiveDevicePosition().Copy();

				double[] inputMarix = new double[] { 1, 0, 0, 0, // default(identity) matrix
										0, 1, 0, 0,
										0, 0, 1, 0,
										0, 0, 0, 1 };

				if (MeasureProUtilities.StitchTransformationMatrix.ContainsKey(displayName))
				{
					var stitchMatrix = MeasureProUtilities.StitchTransformationMatrix[displayName];

					// The stored stitch matrix is read transposed: inputMarix[r*4 + c] takes
					// stitchMatrix[c*4 + r], so inputMarix[1] gets stitchMatrix[4] and
					// inputMarix[4] gets stitchMatrix[1].
					inputMarix[0] = stitchMatrix[0 + 0];
					inputMarix[1] = stitchMatrix[0 + 4];
					inputMarix[2] = stitchMatrix[0 + 8];
					inputMarix[3] = stitchMatrix[0 + 12];
					inputMarix[4] = stitchMatrix[1 + 0];
					inputMarix[5] = stitchMatrix[1 + 4];
					inputMarix[6] = stitchMatrix[1 + 8];
					inputMarix[7] = stitchMatrix[1 + 12];
					inputMarix[8] = stitchMatrix[2 + 0];
					inputMarix[9] = stitchMatrix[2 + 4];
					inputMarix[10] = stitchMatrix[2 + 8];
					inputMarix[11] = stitchMatrix[2 + 12];
					inputMarix[12] = stitchMatrix[3 + 0];
					inputMarix[13] = stitchMatrix[3 + 4];
					inputMarix[14] = stitchMatrix[3 + 8];
					inputMarix[15] = stitchMatrix[3 + 12];
				}

				aframe.Concatenate(inputMarix);

				int i = 0;
				// The frame's transposed matrix is copied into 16 floats for HPS.MatrixKit, so the
				// copy expects exactly 16 values.
				float[] transpose = new float[16];
				foreach (var item in aframe.GetTransformationMatrixTranspose())
				{
					transpose[i] = (float)item;
					i++;
				}

				HPS.MatrixKit mkit = new HPS.MatrixKit(transpose);
				MoveInstrumentCAD(HoopsSegmentKeyIdentifier.INSTRUMENTS, displayName, mkit);

			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Places an instrument shown inside a combo. The frame comes from the combo's active
		/// device position, and the result is applied as doubles through
		/// VisualizeUtilities.ApplyMatrixToItem.
		/// </summary>
		public void MoveLDInstrumentInCombo(string displayName, string comboDIsplayName)
		{
			try
			{
				AlignmentFrame aframe = GetActiveFrameInActiveDevicePosition(comboDIsplayName).Copy();
				double[] inputMarix = new double[] { 1, 0, 0, 0, // default(identity) matrix
										0, 1, 0, 0,
										0, 0, 1, 0,
										0, 0, 0, 1 };

				if (MeasureProUtilities.StitchTransformationMatrix.ContainsKey(displayName))
				{
					// Here the stored stitch matrix replaces the identity as stored, without the
					// element reordering MoveChildInstrumentCAD applies.
					inputMarix = MeasureProUtilities.StitchTransformationMatrix[displayName];
				}

				aframe.Concatenate(inputMarix);
				
				VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.INSTRUMENTS, displayName, aframe.GetTransformationMatrixTranspose());
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		#endregion

	}
}
