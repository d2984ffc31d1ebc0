/*
 * Backs the PLC settings dialog. It keeps a working PLCSettings object for the selected PLC type,
 * loaded as a copy from the shared MeasureProSetting.PLCSettingsDict. Each editable bound property
 * setter writes its value both into a backing field and into that working object. Changing the
 * selected type swaps in a copy of the stored entry for that type and pushes its values through
 * the other setters so the view refreshes. OkClick stores a copy of the working object back under
 * its type, and CancelClick reloads the working object from the dictionary. The constructor and
 * the named methods catch exceptions and log the message and stack trace rather than rethrowing.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace MeasurePro.ViewModels
{
	public class PLCViewModel : WithNotification
	{
		/// <summary>
		/// Backing fields for the bound properties; each editable one mirrors a member of
		/// PLCSettings, and the setters keep the two in step.
		/// </summary>
		private string _PLCIPText;
		private int _PLCPortText;
		private int _PLCTypeSelected;
		private DelegateCommand _OkClickCommand;
		private DelegateCommand _CancelClickCommand;
		private ObservableCollection<string> _PLCTypes;
		private Visibility _PLCPortVisibility;
		private int _PLCTimeoutText;
		/// <summary>
		/// Working object edited by the dialog. It is never the instance stored in PLCSettingsDict,
		/// so edits reach the dictionary only through OkClick.
		/// </summary>
		public API.Globals.PLCSettings PLCSettings { get; private set; }
		private Visibility _PythonApplicationWelleraVisibility;
		private bool _UsePythonApplicationChecked;
		private string _PythonApplicationWelleraPathText;
		private DelegateCommand _PythonApplicationDirectoryChoose;
        public PLCViewModel()
        {
			try
			{
				PLCSettings = new API.Globals.PLCSettings();
				InitialGUIUpdates();
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}


		/* Methods */
		/********************************************************************************/
		private void InitialGUIUpdates()
		{
			try
			{
				// Starts from a default instance tagged with the last used type; that instance is
				// only kept when no stored entry exists for the type.
				PLCSettings = new API.Globals.PLCSettings();
				PLCSettings.PLCType = MeasureProSetting.MPSettings.LastPLCTypeUsed;
				// When an entry exists, the dialog edits a new instance built from it, so it works
				// on its own object until OkClick writes it back. With no entry, a copy of this new
				// instance is added, so the dialog still works on its own object.
				if (MeasureProSetting.PLCSettingsDict.ContainsKey(PLCSettings.PLCType))
				{
					PLCSettings = new API.Globals.PLCSettings(MeasureProSetting.PLCSettingsDict[PLCSettings.PLCType]);
				}
				else
				{
					MeasureProSetting.PLCSettingsDict.Add(PLCSettings.PLCType, new API.Globals.PLCSettings(PLCSettings));
				}
				// Fill the PLC Type List
				string[] PLCTypeNames = Enum.GetNames(typeof(API.Globals.PLCType));

				// Each enum name is shown with underscores replaced by spaces, so the list holds
				// display text, not names that can be parsed back.
				PLCTypes = new ObservableCollection<string>();
				foreach (string s in PLCTypeNames)
				{
					PLCTypes.Add(s.Replace('_', ' '));
				}
				// These setters write the same values back into PLCSettings, so the data does not
				// change; the effect is to fill the backing fields and raise change notifications.
				PLCIPText = PLCSettings.IPAddress;
				PLCPortText = PLCSettings.Port;
                // Set collapsed first; the PLCTypeSelected setter below then makes it visible for
                // IxdaVia. Swapping these two lines would always leave it collapsed.
                PythonApplicationWelleraVisibility = Visibility.Collapsed;
                // PLCSettings.PLCType already equals this value, so the setter skips reloading and
                // only sets visibility and rewrites LastPLCTypeUsed. The value is the enum's
                // integer, which matches a position in PLCTypes only while the enum's values run
                // 0, 1, 2, ... in declaration order.
                PLCTypeSelected = (int)PLCSettings.PLCType;
				// Port visibility is set visible here, and no other shown code changes it.
				PLCPortVisibility = Visibility.Visible;
				PLCTimeoutText = PLCSettings.WaitTimeout;
				UsePythonApplicationChecked = PLCSettings.UsePythonApplication;
				PythonApplicationWelleraPathText = PLCSettings.PythonApplicationPLCPath;
				_PythonApplicationDirectoryChoose = new DelegateCommand(PythonApplicationDirectoryChooseFunc);
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}

		private void PythonApplicationDirectoryChooseFunc()
		{
			try
			{
				string savePath = Utilities.CFileHandle.OpenFileDialogGetFullFileLocation("Choose .exe or .py To Start When PLC Is Connected",
					"EXE Application (.EXE)|*.EXE|Python files (*.py)|*.py|All files (*.*)|*.*", true, "");
				// A null or empty result leaves the current path unchanged.
				if (string.IsNullOrEmpty(savePath))
				{
					return;
				}
				PythonApplicationWelleraPathText = savePath;
				LogError.logger.Info("PythonApplicationWelleraPathText: " + PythonApplicationWelleraPathText);
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}

		/// <summary>
		/// Stores a fresh copy of the working object under its current type, so later edits in the
		/// dialog do not reach the dictionary. Returns true on every path, including after a logged
		/// exception.
		/// </summary>
		public bool OkClick()
		{
			try
			{
				if (MeasureProSetting.PLCSettingsDict.ContainsKey(PLCSettings.PLCType))
				{
					MeasureProSetting.PLCSettingsDict[PLCSettings.PLCType] = new API.Globals.PLCSettings(PLCSettings);
				}
				else
				{
					MeasureProSetting.PLCSettingsDict.Add(PLCSettings.PLCType, new API.Globals.PLCSettings(PLCSettings));
				}
                LogError.logger.Info("Settings: " + PLCSettings.ToString());
            }
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return true;
		}

		/// <summary>
		/// Replaces the working object with a copy of the stored entry for its current type; if no
		/// entry exists, the working object is kept as it is.
		/// </summary>
		public void CancelClick()
		{
			try
			{
				if (MeasureProSetting.PLCSettingsDict.ContainsKey(PLCSettings.PLCType))
				{
					PLCSettings = new API.Globals.PLCSettings(MeasureProSetting.PLCSettingsDict[PLCSettings.PLCType]);
				}			
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}



		/* Properties */
		/********************************************************************************/
		public ICommand OkClickCommand { get => _OkClickCommand; }
		public ICommand CancelClickCommand { get => _CancelClickCommand; }
		public string PLCIPText
		{
			get => _PLCIPText;
			set
			{
				_PLCIPText = value;
				PLCSettings.IPAddress = value;
				// Inside a setter, GetCurrentMethod() returns the accessor name, e.g.
				// "set_PLCIPText"; Substring(4) drops the four-character "set_" prefix to give
				// "PLCIPText", the name the view binds to. Every other setter here uses the same
				// pattern.
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public int PLCPortText
		{
			get => _PLCPortText;
			set
			{
				_PLCPortText = value;
				PLCSettings.Port = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public int PLCTypeSelected
		{
			get => _PLCTypeSelected;
			// Besides the local field, this writes the type into PLCSettings and immediately into
			// the shared LastPLCTypeUsed. Cancel does not undo either write. It also shows the
			// helper-program controls only for IxdaVia.
			set
			{
				_PLCTypeSelected = value;
				// Reloads only when the type really changes and a stored entry exists. Switching
				// to a type with no entry keeps the current IP, port, timeout and helper-program
				// values and just relabels them with the new type, so a later OkClick adds them
				// under that type.
				if ((int)PLCSettings.PLCType != value && MeasureProSetting.PLCSettingsDict.ContainsKey((API.Globals.PLCType)value))
				{
					PLCSettings = new API.Globals.PLCSettings(MeasureProSetting.PLCSettingsDict[(API.Globals.PLCType)value]);
					// Each of these setters writes its value back into the freshly loaded
					// PLCSettings, so that object is unchanged while the backing fields and the
					// view catch up.
					PLCIPText = PLCSettings.IPAddress;
					PLCPortText = PLCSettings.Port;
					PLCTimeoutText = PLCSettings.WaitTimeout;
					UsePythonApplicationChecked = PLCSettings.UsePythonApplication;
					PythonApplicationWelleraPathText = PLCSettings.PythonApplicationPLCPath;
				}
				// Runs on every call, including when the type is unchanged.
				PLCSettings.PLCType = (API.Globals.PLCType)value;
				MeasureProSetting.MPSettings.LastPLCTypeUsed = PLCSettings.PLCType;
				if (PLCSettings.PLCType == API.Globals.PLCType.IxdaVia)
				{
					PythonApplicationWelleraVisibility = Visibility.Visible;
				}
				else
				{
					PythonApplicationWelleraVisibility = Visibility.Collapsed;
				}
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public ObservableCollection<string> PLCTypes
		{
			get => _PLCTypes;
			set
			{ _PLCTypes = value; RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4)); }
		}
		public Visibility PLCPortVisibility
		{
			get => _PLCPortVisibility;
			set
			{
				_PLCPortVisibility = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public int PLCTimeoutText
		{
			get => _PLCTimeoutText;
			set
			{
				_PLCTimeoutText = value;
				PLCSettings.WaitTimeout = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public Visibility PythonApplicationWelleraVisibility
		{
			get => _PythonApplicationWelleraVisibility;
			set
			{
				_PythonApplicationWelleraVisibility = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public bool UsePythonApplicationChecked
		{
			get => _UsePythonApplicationChecked;
			set
			{
				_UsePythonApplicationChecked = value;
				PLCSettings.UsePythonApplication = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public string PythonApplicationWelleraPathText
		{
			get => _PythonApplicationWelleraPathText;
			set
			{
				_PythonApplicationWelleraPathText = value;
				PLCSettings.PythonApplicationPLCPath = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public ICommand PythonApplicationDirectoryChoose { get => _PythonApplicationDirectoryChoose; }
		/// <summary>
		/// Reads and writes the shared display setting directly, with no working copy, so a change
		/// takes effect at once, without waiting for OkClick, and CancelClick does not undo it.
		/// </summary>
		public System.Windows.Media.Brush RectangleStrokeBrush
		{
			get => MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor;
			set { MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value; RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4)); }
		}
	}
}
