using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace API
{
	namespace Globals
	{
		/// <summary>
		/// A class that stores all necessary information for statistics to be used in report generation.
		/// </summary>
		[Serializable]
		public class Statistics : IReportable
		{
			/// <summary>
			/// Type of statistics calculation to be made
			/// </summary>
			public StatisticsType StatisticsType { get; private set; }

			/// <summary>
			/// Result of statistics calculation.
			/// </summary>
			public double Value { get; private set; }

			/// <summary>
			/// List of the names of the items/data included in statistics calculation ie. points names, part names, distances, etc
			/// </summary>
			public List<string> ItemNames { get; private set; }

			/// <summary>
			/// List of data included in statistics calculation ie. measurements, deviations from nominal, etc
			/// </summary>
			public List<double> Data { get; private set; }

			/// <summary>
			/// Property/subsequent deviations of data included in statistics calculation.
			/// </summary>
			public ReportItemProperty ReportItemProperty { get; private set; }

			/// <summary>
			/// Name of the display panel where this plot was created.
			/// </summary>
			public string ControlName { get; private set; }

			/// <summary>
			/// Name of the nominal item used for nominal based data properties. 
			/// </summary>
			public string NominalItem { get; private set; }

			/// <summary>
			/// LSL inputed, if applicable.
			/// </summary>
			public double LSL { get; private set; }
			/// <summary>
			/// USL inputed, if applicable.
			/// </summary>
			public double USL { get; private set; }

			/// <summary>
			/// Constructor for how to create a statistic and automatically run the calculations.
			/// </summary>
			/// <param name="names">List of the names of the items/data included in statistics calculation ie. points names, part names, distances, etc</param>
			/// <param name="property">Property/subsequent deviations of data included in statistics calculation.</param>
			/// <param name="controlName">Name of the display panel where this plot was created.</param>
			/// <param name="type">Type of statistics calculation to be made</param>
			/// <param name="data">List of data included in statistics calculation ie. measurements, deviations from nominal, etc</param>
			/// <param name="lsl">LSL input, if applicable</param>
			/// <param name="usl">USL inputed, if applicable</param>
			/// <param name="nominalName">Name of the nominal item used for nominal based data properties.</param>
			public Statistics(List<string> names, ReportItemProperty property, string controlName, StatisticsType type, List<double> data, double lsl, double usl, string nominalName = null)
			{
				try
				{
					ItemNames = names;
					Data = data;
					ReportItemProperty = property;
					ControlName = controlName;
					NominalItem = nominalName;
					StatisticsType = type;
					LSL = lsl;
					USL = usl;
					// Value is computed once, here. The lists are stored by reference, so later
					// changes the caller makes show in Data but not in Value.
					Value = CalculateStatistics(type, data, lsl, usl);
				}
				catch (Exception e)
				{
					LogError.logger.Error("Exception Message: " + e.Message);
					LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				}
			}

			/// <summary>
			/// Calculates the statistics value
			/// </summary>
			/// <param name="type">Type of statistics calculation to be made</param>
			/// <param name="data">List of data included in statistics calculation ie. measurements, deviations from nominal, etc</param>
			/// <param name="lsl">LSL input, if applicable</param>
			/// <param name="usl">USL inputed, if applicable</param>
			/// <returns></returns>
			public static double CalculateStatistics(StatisticsType type, List<double> data, double lsl, double usl)
			{
				try
				{
					switch (type)
					{
						case StatisticsType.NumItems:
							return data.Count;
						case StatisticsType.PerOutTol:
							{
								double count = 0;
								foreach (var d in data)
								{
									// A NaN value compares false both ways, so it is counted in
									// neither percentage, and PerOutTol plus PerInTol can fall
									// short of 100.
									if (d > usl || d < lsl)
									{
										count++;
									}
								}
								// Empty data gives 0 / 0, which is NaN as a double rather than an
								// exception. For {1, 5, 9} with LSL 2 and USL 8, 2 of 3 are out,
								// giving 66.67.
								return (count / data.Count) * 100;
							}
						case StatisticsType.PerInTol:
							{
								double count = 0;
								foreach (var d in data)
								{
									// Limits are inclusive: a value equal to LSL or USL counts as
									// in tolerance.
									if (d <= usl && d >= lsl)
									{
										count++;
									}
								}
								return (count / data.Count) * 100;
							}
						case StatisticsType.Mean:
							return data.Average();
						case StatisticsType.Min:
							return data.Min();
						case StatisticsType.Max:
							return data.Max();
						case StatisticsType.Range:
							return data.Max() - data.Min();
						case StatisticsType.StdDev:
							{
								double mean = data.Average();
								double standardDevSum = 0;
								foreach (var d in data)
								{
									standardDevSum += (d - mean) * (d - mean);
								}
								// Sample standard deviation, dividing by n - 1. For {1, 2, 3}:
								// mean 2, squared sum 2, 2 / 2 = 1, result 1. A single item
								// divides 0 by 0 and gives NaN.
								standardDevSum /= data.Count - 1;
								return Math.Sqrt(standardDevSum);
							}
						case StatisticsType.Cp:
							{
								double mean = data.Average();
								double standardDevSum = 0;
								foreach (var d in data)
								{
									standardDevSum += (d - mean) * (d - mean);
								}
								// Unlike StdDev, Cp divides by n. For {1, 2, 3}: 2 / 3, sigma
								// about 0.816; with LSL 0 and USL 6, Cp = 6 / 4.9 ≈ 1.22.
								standardDevSum /= data.Count;
								return (usl - lsl) / (6 * Math.Sqrt(standardDevSum));
							}
						case StatisticsType.Cpk:
							{
								double mean = data.Average();
								double standardDevSum = 0;
								foreach (var d in data)
								{
									standardDevSum += (d - mean) * (d - mean);
								}
								// Cpk also divides by n, like Cp.
								standardDevSum /= data.Count;
								double usl_ = (usl - mean) / (3 * Math.Sqrt(standardDevSum));
								double lsl_ = (mean - lsl) / (3 * Math.Sqrt(standardDevSum));
								// The nearer limit decides. For {1, 2, 3} with LSL 0 and USL 6,
								// the upper side is 4 / 2.45 ≈ 1.63 and the lower side is 2 / 2.45
								// ≈ 0.82, so Cpk ≈ 0.82.
								return Math.Min(usl_, lsl_);
							}
						case StatisticsType.Pp:
						case StatisticsType.Cm:
							{
								// Pp and Cm take the n - 1 deviation from StdDev, so with more
								// than one distinct value they come out lower than Cp (1 versus
								// 1.22 for {1, 2, 3}).
								double stdDev = CalculateStatistics(StatisticsType.StdDev, data, lsl, usl);
								return (usl - lsl) / (6 * stdDev);
							}
						case StatisticsType.Ppk:
						case StatisticsType.Cmk:
							{
								double mean = data.Average();
								double stdDev = CalculateStatistics(StatisticsType.StdDev, data, lsl, usl);
								double usl_ = (usl - mean) / (3 * stdDev);
								double lsl_ = (mean - lsl) / (3 * stdDev);
								return Math.Min(usl_, lsl_);
							}
					}
				}
				catch (Exception e)
				{
					LogError.logger.Error("Exception Message: " + e.Message);
					LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				}
				// Reached for any type not listed above, and after a caught exception such as
				// Average, Min or Max on an empty list.
				return -1;
			}


			/// <summary>
			/// Retrives a grid with the contents of what needs to be displayed on the report, as well as the html string of that grid.
			/// </summary>
			/// <param name="verticalOrHorizontal">True if vertical, false if horizontal orientation.</param>
			/// <param name="combineWithOthers">Whether to add a space or not in the html</param>
			/// <returns>Grid with display</returns>
			public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
			{
				try
				{
					Grid grid = new Grid();
					grid.RowDefinitions.Add(new RowDefinition { Height = new System.Windows.GridLength(Constants.ReportGridRowHeight) });
					string html = "";
					// Only the vertical layout is filled. Horizontal returns the one-row grid with
					// no columns and an empty html string.
					if (verticalOrHorizontal)
					{
						grid.ColumnDefinitions.Add(new ColumnDefinition());
						grid.ColumnDefinitions.Add(new ColumnDefinition());
						MeasureProUtilities.AddLabelToGrid(grid, MeasureProUtilities.StatisticsTypeToString(StatisticsType), 0, 0);
						html += "<tr><td>" + MeasureProUtilities.StatisticsTypeToString(StatisticsType);
						// The count is shown as a plain integer. Every other type uses the display
						// precision; for example, precision 3 gives "F3", and 1.23456 becomes
						// "1.235".
						if (StatisticsType == StatisticsType.NumItems)
						{
							MeasureProUtilities.AddLabelToGrid(grid, Value.ToString(), 0, 1);
							html += "<td>" + Value.ToString();
						}
						else
						{
							MeasureProUtilities.AddLabelToGrid(grid, Value, 0, 1, true, false, null, false);
							html += "<td>" + Value.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString());
						}
						html += "</tr>";
					}
					return (grid, html);
				}
				catch (Exception e)
				{
					LogError.logger.Error("Exception Message: " + e.Message);
					LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				}
				return (null, null);
			}
		}
	}
}
