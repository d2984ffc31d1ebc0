/*
 * Tree node for one script step, holding its command name, argument types, input values, return
 * details and flags used for breakpoints and execution. A node links to a parent ScriptItemNew and
 * to a ScriptHandle. The ScriptHandle performs deletion and supplies the right-click menu; the
 * parameterless constructor sets none. The constructor that takes a parent adds the node to the
 * parent's Items and sets up its UI elements as a ScriptArgumentNode. Property setters raise
 * PropertyChanged so bindings re-read values, and LoopCount also writes its value into the node's
 * box label.
 */
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using LogError = MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.ViewModels
{
	public class ScriptItemNew : TreeNode, INotifyPropertyChanged
	{
		public ObservableCollection<ScriptItemNew> Children { get; set; }
		/// <summary>
		/// The setter raises PropertyChanged under the name OpacityValue rather than Enable, and
		/// raises it even when the value is unchanged.
		/// </summary>
		public bool Enable
		{
			get
			{
				return bEnable;
			}
			set
			{
				bEnable = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OpacityValue"));
			}
		}
		public string LoopCount
		{
			get
			{
				return loopCount;
			}
			set
			{
				loopCount = value;
				// The label update goes through MeasureProUtilities.InvokeUIAction with the new
				// value captured in the lambda; PropertyChanged for LoopCount is raised after that
				// call.
				MeasureProUtilities.InvokeUIAction(() =>
				{
					this.TreeNodeDetails.TreeNodeUIElements.BoxLabel.Content = value;
				});
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LoopCount"));
			}
		}
		public string BreakImage { get; set; }
		public int LoopIndentifier { get; set; }

		/// <summary>
		/// Lower-case wrapper over the private IsSelected field that raises PropertyChanged under
		/// the name isSelected.
		/// </summary>
		public bool isSelected
		{
			get
			{
				return this.IsSelected;
			}
			set
			{
				this.IsSelected = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("isSelected"));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public List<Type> ArgumentTypesArray;
		public List<object> InputParameters;
		public ScriptItemNew Parent;
		private string loopCount;
		//This is going to be filled by choosing the method
		public object ReturnType;
		public string CommandName;
		public bool bStop;
		public bool bHit;
		public bool bExecution;
		public string ReturnVariablename { get; set; } = string.Empty;
		public ScriptItemNew jumpPosition;
		private bool IsSelected;
		private bool bEnable = true;
		private ScriptHandle ScriptControl;

		#region constructor
		/// <summary>
		/// Every constructor starts ArgumentTypesArray, InputParameters and Children as empty
		/// collections, with ReturnType null and BreakImage empty.
		/// </summary>
		public ScriptItemNew()
		{
			try
			{
				ArgumentTypesArray = new List<Type>();
				InputParameters = new List<object>();
				ReturnType = null;
				Children = new ObservableCollection<ScriptItemNew>();
				BreakImage = "";
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		public ScriptItemNew(ScriptHandle _ScriptControl)
		{
			try
			{
				ArgumentTypesArray = new List<Type>();
				InputParameters = new List<object>();
				ReturnType = null;
				Children = new ObservableCollection<ScriptItemNew>();
				BreakImage = "";
				ScriptControl = _ScriptControl;
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// The node joins Parent.Items before its TreeNodeUIElements exist. A null parent is
		/// accepted and leaves the node unattached. The command name also becomes the node's
		/// non-unique name.
		/// </summary>
		public ScriptItemNew(ScriptHandle _ScriptControl, ScriptItemNew _parent, string _name)
		{
			try
			{
				ArgumentTypesArray = new List<Type>();
				InputParameters = new List<object>();
				ReturnType = null;
				Children = new ObservableCollection<ScriptItemNew>();
				BreakImage = "";
				ScriptControl = _ScriptControl;
				Parent = _parent;
				if(Parent != null)
					Parent.Items.Add(this);
				this.TreeNodeDetails.TreeNodeUIElements = new API.Globals.TreeNodeUIElements(API.Globals.NodeType.ScriptArgumentNode, API.Globals.FeatureNominalType.Measured);
				CommandName = _name;
				this.SetNonUniqueName(_name);
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		#endregion constructor

		#region Helpers
		public void Delete()
		{
			try
			{
				ScriptControl.DeleteScript(this);
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Flips bStop: true becomes false and false becomes true.
		/// </summary>
		public void ChangeBreak()
		{
			try
			{
				if(bStop)
				{
					bStop = false;
				}
				else
				{
					bStop = true;
				}
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Writes each parameter followed by ";". A List&lt;string&gt; is written as its elements
		/// joined by commas, and anything else as its string form, with null giving an empty
		/// string. Example: a list ["a","b"] and then 5 give "a,b;5;"; no parameters give "".
		/// </summary>
		public string InputParamsToString()
		{
			string paramstring = "";
			foreach(object param in this.InputParameters)
			{
				List<string> temp_list = param as List<string>;
				if(temp_list != null)
				{
					paramstring = paramstring + string.Join(",", new string[] { string.Join(",", temp_list) });
				}
				else
				{
					paramstring = paramstring + string.Join(",", new object[] { param });
				}
				paramstring += ";";
			}
			return paramstring;
		}
		#endregion Helpers
		/// <summary>
		/// Replaces this node's context menu with the one ScriptControl.RightClick builds on every
		/// right-button release.
		/// </summary>
		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			this.ContextMenu = ScriptControl.RightClick();
		}
	}
}
