/*
 * Backs the SPC settings dialog. It edits a working SPCSettings copy for the selected SPC type,
 * taken from the shared MeasureProSetting.SPCSettingsDict. Each editable property setter updates
 * both a backing field and that copy. Selecting another type replaces the copy and pushes its
 * values through the setters. OkClick stores a copy back into the dictionary, and CancelClick
 * reloads the working copy from it.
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
	public class SPCViewModel : WithNotification
	{
		private string _SPCIPText;
		private int _SPCPortText;
		private int _SPCTypeSelected;
		private DelegateCommand _OkClickCommand;
		private DelegateCommand _CancelClickCommand;
		private ObservableCollection<string> _SPCTypes;
		private Visibility _SPCPortVisibility;
		private int _SPCTimeoutText;
		/// <summary>
		/// Working object edited by the dialog; never the instance held in SPCSettingsDict, so the
		/// dictionary only changes in InitialGUIUpdates and OkClick.
		/// </summary>
		public API.Globals.SPCSettings SPCSettings { get; private set; }


		/* Constructor */
		/********************************************************************************/
		public SPCViewModel()
		{
			try
			{
				SPCSettings = new API.Globals.SPCSettings();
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
				SPCSettings = new API.Globals.SPCSettings();
				// Starts from a default instance tagged with the last used type; it is kept only
				// when the dictionary has no entry for that type.
				SPCSettings.SPCType = MeasureProSetting.MPSettings.LastSPCTypeUsed;
				// With an entry, the dialog edits a new instance built from it until OkClick.
				// Without one, a copy of this instance is added, so the dialog keeps its own object.
				if (MeasureProSetting.SPCSettingsDict.ContainsKey(SPCSettings.SPCType))
				{
					SPCSettings = new API.Globals.SPCSettings(MeasureProSetting.SPCSettingsDict[SPCSettings.SPCType]);
				}
				else
				{
					MeasureProSetting.SPCSettingsDict.Add(SPCSettings.SPCType, new API.Globals.SPCSettings(SPCSettings));
				}
				// Fill the SPC Type List
				string[] SPCTypeNames = Enum.GetNames(typeof(API.Globals.SPCType));

				SPCTypes = new ObservableCollection<string>();
				foreach (string s in SPCTypeNames)
				{
					SPCTypes.Add(s.Replace('_', ' '));
				}
				// These setters write the same values back into SPCSettings; SPCTypeSelected then
				// sees an unchanged type, so it does not reload and only records LastSPCTypeUsed.
				SPCIPText = SPCSettings.IPAddress;
				SPCPortText = SPCSettings.Port;
				SPCTypeSelected = (int)SPCSettings.SPCType;
				SPCPortVisibility = Visibility.Visible;
				SPCTimeoutText = SPCSettings.WaitTimeout;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}

		/// <summary>
		/// Stores a copy under the working object's type, so later edits do not leak into the
		/// dictionary. Returns true on every path, including after a logged exception.
		/// </summary>
		public bool OkClick()
		{
			try
			{
				if (MeasureProSetting.SPCSettingsDict.ContainsKey(SPCSettings.SPCType))
				{
					MeasureProSetting.SPCSettingsDict[SPCSettings.SPCType] = new API.Globals.SPCSettings(SPCSettings);
				}
				else
				{
					MeasureProSetting.SPCSettingsDict.Add(SPCSettings.SPCType, new API.Globals.SPCSettings(SPCSettings));
				}
                LogError.logger.Info("Settings: " + SPCSettings.ToString());
            }
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return true;
		}

		/// <summary>
		/// Reloads the working object from the stored entry for its type; without an entry, the
		/// working object is kept.
		/// </summary>
		public void CancelClick()
		{
			try
			{
				if (MeasureProSetting.SPCSettingsDict.ContainsKey(SPCSettings.SPCType))
				{
					SPCSettings = new API.Globals.SPCSettings(MeasureProSetting.SPCSettingsDict[SPCSettings.SPCType]);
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
		public string SPCIPText
		{
			get => _SPCIPText;
			set
			{
				_SPCIPText = value;
				SPCSettings.IPAddress = value;
				// Substring(4) strips "set_" from the accessor name, e.g. "set_SPCIPText" becomes
				// "SPCIPText".
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public int SPCPortText
		{
			get => _SPCPortText;
			set
			{
				_SPCPortText = value;
				SPCSettings.Port = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public int SPCTypeSelected
		{
			get => _SPCTypeSelected;
			set
			{
				_SPCTypeSelected = value;
				API.Globals.SPCType newType = (API.Globals.SPCType)value;
				// On a real type change the working object is replaced: by a copy of the stored
				// entry when one exists, otherwise by a default SPCSettings. Switching to a type
				// with no entry therefore resets IP, port and timeout to the defaults instead of
				// carrying the old values over.
				if (SPCSettings.SPCType != newType)
				{
					SPCSettings = MeasureProSetting.SPCSettingsDict.ContainsKey(newType)
						? new API.Globals.SPCSettings(MeasureProSetting.SPCSettingsDict[newType])
						: new API.Globals.SPCSettings();
					// A default instance carries its own type, so it is tagged before the values
					// are pushed through the setters to refresh the view.
					SPCSettings.SPCType = newType;
					SPCIPText = SPCSettings.IPAddress;
					SPCPortText = SPCSettings.Port;
					SPCTimeoutText = SPCSettings.WaitTimeout;
				}
				// Also runs when the type is unchanged; the shared LastSPCTypeUsed is written at
				// once, and CancelClick does not restore it.
				SPCSettings.SPCType = newType;
				MeasureProSetting.MPSettings.LastSPCTypeUsed = SPCSettings.SPCType;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public ObservableCollection<string> SPCTypes
		{
			get => _SPCTypes;
			set
			{ _SPCTypes = value; RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4)); }
		}
		public Visibility SPCPortVisibility
		{
			get => _SPCPortVisibility;
			set
			{
				_SPCPortVisibility = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
		public int SPCTimeoutText
		{
			get => _SPCTimeoutText;
			set
			{
				_SPCTimeoutText = value;
				SPCSettings.WaitTimeout = value;
				RaisedPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}
}
