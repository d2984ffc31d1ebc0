// Stand-in for HPS.MatrixControl and HPS.ModellingMatrixControl: the modelling matrix kept on a segment.
namespace HPS
{
	public class ModellingMatrixControl : MatrixControl
	{
		internal ModellingMatrixControl(Node segment) : base(segment) { }
	}

	public class MatrixControl : Control
	{
		internal MatrixControl(Node segment) : base(segment) { }

		private MatrixKit Current { get { return Seg.TryAttr("ModellingMatrix", out MatrixKit m) ? m : MatrixKit.GetDefault(); } }

		private MatrixControl Store(MatrixKit m) { Seg.Attributes["ModellingMatrix"] = m; return this; }

		/// <summary>Applies in_kit after the segment's present matrix.</summary>
		public MatrixControl Concatenate(MatrixKit in_kit) { return Store(Current.Multiply(in_kit)); }

		public MatrixControl Translate(float in_x, float in_y, float in_z) { return Store(Current.Copy().Translate(in_x, in_y, in_z)); }

		public MatrixControl Scale(float in_x, float in_y, float in_z) { return Store(Current.Copy().Scale(in_x, in_y, in_z)); }

		/// <summary>Rotates about X, then Y, then Z (degrees).</summary>
		public MatrixControl Rotate(float in_x, float in_y, float in_z)
		{
			return Store(Current.Copy().RotateOffAxis(Vector.XAxis(), in_x).RotateOffAxis(Vector.YAxis(), in_y).RotateOffAxis(Vector.ZAxis(), in_z));
		}

		public MatrixControl SetElements(float[] in_elements) { return Store(new MatrixKit(in_elements)); }

		public bool Show(out MatrixKit out_kit)
		{
			bool set = Seg.Attributes.ContainsKey("ModellingMatrix");
			out_kit = Current.Copy();
			return set;
		}

		public bool ShowElements(out float[] out_elements)
		{
			bool set = Seg.Attributes.ContainsKey("ModellingMatrix");
			Current.ShowElements(out out_elements);
			return set;
		}

		public MatrixControl UnsetEverything() { Seg.Attributes.Remove("ModellingMatrix"); return this; }
	}
}
