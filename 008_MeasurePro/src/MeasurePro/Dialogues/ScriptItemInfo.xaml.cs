/*
 * Shows a script command's name and arguments in an editable text box and writes the edited values
 * back into that command's InputParameters when the button is pressed. The text is split on
 * semicolons, with one piece per parameter in order. Each piece is converted according to that
 * parameter's current runtime type. The window closes after the button whether or not the update
 * succeeded.
 */
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for ScriptItemInfo.xaml
	/// </summary>
	public partial class ScriptItemInfo : Window
	{
		private ScriptItemNew sItemNew;
		private Stack<ScriptLoopDetails> InternalLoops;

		public ScriptItemInfo()
		{
			try
			{
				InitializeComponent();
				
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public ScriptItemInfo(ScriptItemNew _sItem, Stack<ScriptLoopDetails> _InternalLoops)
		{
			try
			{
				InitializeComponent();
				sItemNew = _sItem;
				InternalLoops = _InternalLoops;
				ScriptName.Text = sItemNew.Name;

				 // Commands with no parameters get a fixed message instead of an argument string.
				 if(sItemNew.InputParameters != null && sItemNew.InputParameters.Count > 0)
                {
					ScriptArgument.Text = sItemNew.InputParamsToString();
				}
				 else
                {
					ScriptArgument.Text = "No arguments needed for this command."; 
				}

			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (sItemNew.InputParameters.Count > 0)
				{
					// Warns, without stopping the update, when a Loop Start argument is edited
					// while loops are on the stack.
					if (ScriptArgument.Text != sItemNew.InputParameters[0].ToString() && sItemNew.Name == "Loop Start" && InternalLoops.Count != 0)
					{
						MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
																	 MeasurePro.Properties.Resources.DialoguePleaseRerunStartLoopForChangesToTakeEffect,
																	 MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle);
					}

					// For example, "A;x,y;Fast" for a string, a List<string> and an enum parameter
					// yields "A", the list [x, y], and the enum member parsed case-insensitively
					// from Fast.
					string[] cNewValues = ScriptArgument.Text.Split(';');

					int i = 0;
					foreach (string x in cNewValues)
					{
						if (sItemNew.InputParameters[i].GetType().IsEnum)
						{
							Type enumType = sItemNew.InputParameters[i].GetType();
							Object convertedObject = Enum.Parse(enumType, x, true);
							sItemNew.InputParameters[i] = Convert.ChangeType(convertedObject, enumType);
						}
						else if (sItemNew.InputParameters[i] is IList && sItemNew.InputParameters[i].GetType().IsGenericType)
						{
							// ChangeType returns the new list only when the parameter is itself a
							// List<string>; any other generic list type throws and reaches the
							// catch.
							sItemNew.InputParameters[i] = Convert.ChangeType(x.Split(',').ToList<string>(), sItemNew.InputParameters[i].GetType());
						}
						else if (sItemNew.InputParameters[i] is String)
						{
							sItemNew.InputParameters[i] = Convert.ChangeType(x, sItemNew.InputParameters[i].GetType());
						}
						// Parameters of other types keep their old value. Supplying more pieces
						// than parameters runs the index past the list and throws, after the
						// earlier parameters have already been replaced.
						i++;
					}
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
															 MeasurePro.Properties.Resources.DialogueValuesCannotBeChangedRightNow,
															 MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle);
			}

			this.Close();
		}
	}
}
