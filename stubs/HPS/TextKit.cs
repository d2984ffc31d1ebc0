// Stand-in for HPS.TextKit: the string, position and look of inserted text.
using System;

namespace HPS
{
	[Serializable]
	public class TextKit : Kit
	{
		internal Point Position;
		internal string Text = "";
		internal RGBAColor? Color;
		internal string Font;
		internal float? Size;
		internal HPS.Text.SizeUnits SizeUnits;
		internal HPS.Text.Alignment? Alignment;
		internal HPS.Text.ReferenceFrame ReferenceFrame;
		internal HPS.Text.Justification Justification;
		internal bool Background;
		internal string BackgroundShape;
		internal bool Bold;
		internal Point[] Region;
		internal HPS.Text.RegionAlignment RegionAlignment;
		internal HPS.Text.RegionFitting RegionFitting;
		internal bool RegionAdjustDirection, RegionRelativeCoordinates, RegionWindowSpace;
		internal Point? LeaderLine;
		internal HPS.Text.LeaderLineSpace LeaderLineSpace;

		public TextKit() { }

		internal TextKit Copy() { return (TextKit)CopyKit(); }

		protected override void DeepenCopy() { Region = Kits.Copy(Region); }

		public TextKit SetPosition(Point in_position) { Position = in_position; return this; }

		public TextKit SetText(string in_string) { Text = in_string ?? ""; return this; }

		public TextKit SetColor(RGBAColor in_color) { Color = in_color; return this; }

		public TextKit SetFont(string in_font) { Font = in_font; return this; }

		public TextKit SetSize(float in_size, HPS.Text.SizeUnits in_units) { Size = in_size; SizeUnits = in_units; return this; }

		public TextKit SetAlignment(HPS.Text.Alignment in_alignment, HPS.Text.ReferenceFrame in_reference_frame = HPS.Text.ReferenceFrame.WorldAligned, HPS.Text.Justification in_justification = HPS.Text.Justification.Center)
		{
			Alignment = in_alignment;
			ReferenceFrame = in_reference_frame;
			Justification = in_justification;
			return this;
		}

		public TextKit SetBackground(bool in_state, string in_shape)
		{
			Background = in_state;
			BackgroundShape = in_shape;
			return this;
		}

		public TextKit SetRegion(Point[] in_region, HPS.Text.RegionAlignment in_region_alignment, HPS.Text.RegionFitting in_region_fitting, bool in_adjust_direction, bool in_relative_coordinates, bool in_window_space)
		{
			Region = Kits.Copy(in_region);
			RegionAlignment = in_region_alignment;
			RegionFitting = in_region_fitting;
			RegionAdjustDirection = in_adjust_direction;
			RegionRelativeCoordinates = in_relative_coordinates;
			RegionWindowSpace = in_window_space;
			return this;
		}
	}
}
