using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Utilities;
using ScottPlot;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace API
{
	namespace Globals
	{
		/// <summary>
		/// A class that stores all necessary information for graphs to be used in report generation.
		/// </summary>
		[Serializable]
		public class ReportGraph : IReportable
		{
			/// <summary>
			/// List of the names of the items included in graph ie. point names, part names, distances, etc
			/// </summary>
			public List<string> ItemNames { get; private set; }

			/// <summary>
			/// List of data included in graph ie. measurements, deviations from nominal, etc
			/// </summary>
			public List<double> Data { get; private set; }

			/// <summary>
			/// Property/subsequent deviations of data included in the graph.
			/// </summary>
			public ReportItemProperty ReportItemProperty { get; private set; }

			/// <summary>
			/// Name of the display panel where this plot was created.
			/// </summary>
			public string ControlName { get; private set; }

			/// <summary>
			/// Title of the plot.
			/// </summary>
			public string Title { get; private set; }

			/// <summary>
			/// Plot image shown on the display.
			/// </summary>
			[field: NonSerialized]
			public ScottPlot.Plot Plot { get; private set; }

			/// <summary>
			/// Bytes to store the image of the plot in a higher resolution.
			/// </summary>
			public byte[] HigherResImageBytes { get; private set; }

			/// <summary>
			/// Bytes to store the image of the plot in a lower resolution.
			/// </summary>
			public byte[] LowerResImageBytes { get; private set; }

			/// <summary>
			/// Constructor to create a ReportGraph and automatically generated the bytes for the plot.
			/// </summary>
			/// <param name="names">List of the names of the items included in graph ie. point names, part names, distances, etc</param>
			/// <param name="data">List of data included in graph ie. measurements, deviations from nominal, etc</param>
			/// <param name="property">Property/subsequent deviations of data included in the graph.</param>
			/// <param name="controlName">Name of the display panel where this plot was created.</param>
			/// <param name="title">Title of the plot.</param>
			/// <param name="plot">Plot image shown on the display.</param>
			public ReportGraph(List<string> names, List<double> data, ReportItemProperty property, string controlName, string title, ScottPlot.Plot plot)
			{
				try
				{
					ItemNames = names;
					Data = data;
					ReportItemProperty = property;
					ControlName = controlName;
					Title = title;
					SetGraph(plot);
				}
				catch (Exception e)
				{
					LogError.logger.Error("Exception Message: " + e.Message);
					LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				}
			}

			/// <summary>
			/// Used in copying the <see cref="ReportGraph"/>, makes a copy of the gievn graph.
			/// </summary>
			/// <param name="plot">Plot image shown on the display.</param>
			public void SetGraph(ScottPlot.Plot plot)
			{
				try
				{
					// If plot is null, this assignment succeeds but the next line throws. The
					// exception is logged and the image bytes keep their earlier values.
					Plot = plot;
					// Order matters. The higher-res image is rendered at scale 2, then the scale
					// goes back to 1 before the lower-res image so that it fits the 500 x 300
					// size. The caller's plot, held by reference, is also left at scale 1.
					plot.ScaleFactor = 2;
					HigherResImageBytes = plot.GetImageBytes(1000, 600, ImageFormat.Png);
					plot.ScaleFactor = 1;
					LowerResImageBytes = plot.GetImageBytes(500, 300, ImageFormat.Png);
				}
				catch (Exception e)
				{
					LogError.logger.Error("Exception Message: " + e.Message);
					LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				}
			}

			/// <summary>
			/// Retrives a grid with the contents of what needs to be displayed on the report, as well as the html string of that grid.
			/// </summary>
			/// <param name="verticalOrHorizontal">True if vertical, false if horizontal orientation.</param>
			/// <param name="combineWithOthers">Whether to add a space or not in the html</param>
			/// <returns>Grid with display</returns>
			public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal = true, bool combineWithOthers = false)
			{
				try
				{
					// Row 0 holds the title and row 1 holds the plot image.
					Grid grid = new Grid { RowDefinitions = { new RowDefinition(), new RowDefinition() }};
					string html = "<center><strong>" + Title + "</strong></center>";
					// HTML does not break on "\n", so line breaks in the title become <br> to
					// match the wrapped TextBlock.
					html = html.Replace("\n", "<br>");


					TextBlock txt = new TextBlock() { Text = Title, TextWrapping = TextWrapping.Wrap, FontSize = 16, FontWeight = FontWeights.Bold, TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
					MeasureProUtilities.AddItemToGrid(grid, txt, 0, 0, 1, 1);
					System.Windows.Controls.Image plt = new System.Windows.Controls.Image();
					// The WPF grid uses the higher-res bytes and the HTML uses the lower-res ones.
					// Null bytes make this line throw; the exception is logged and (null, null) is
					// returned.
					MemoryStream s = new MemoryStream(HigherResImageBytes);
					BitmapImage image1 = new BitmapImage();
					image1.BeginInit();
					image1.StreamSource = s;
					image1.EndInit();
					plt.Source = image1;
					MeasureProUtilities.AddItemToGrid(grid, plt, 1, 0, 1, 1);

					html += "<center>" + ImageOperations.GetImageHtml(LowerResImageBytes, "png") + "</center>";

					// The bottom margin keeps stacked report items 10 units apart.
					grid.Margin = new Thickness(0, 0, 0, 10);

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
