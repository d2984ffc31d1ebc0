// Stand-in for HPS.CameraControl: the camera kept on a segment.
namespace HPS
{
	public class CameraControl : Control
	{
		internal CameraControl(Node segment) : base(segment) { }

		private CameraKit Kit
		{
			get
			{
				if (!Seg.TryAttr("Camera", out CameraKit c))
					Seg.Attributes["Camera"] = c = new CameraKit();
				return c;
			}
		}

		/// <summary>The camera in effect here: this segment's, else the nearest above, else the default.</summary>
		private CameraKit Effective { get { return Seg.Inherited("Camera", out CameraKit c) ? c.Completed() : CameraKit.Default(); } }

		public CameraControl SetPosition(Point in_position) { Kit.SetPosition(in_position); return this; }

		public CameraControl SetTarget(Point in_target) { Kit.SetTarget(in_target); return this; }

		public CameraControl SetUpVector(Vector in_up) { Kit.SetUpVector(in_up); return this; }

		public CameraControl SetField(float in_width, float in_height) { Kit.SetField(in_width, in_height); return this; }

		public CameraControl SetProjection(Camera.Projection in_projection) { Kit.SetProjection(in_projection); return this; }

		public bool ShowPosition(ref Point out_position) { return Effective.ShowPosition(out out_position); }

		public bool ShowTarget(ref Point out_target) { return Effective.ShowTarget(out out_target); }

		public bool ShowProjection(ref Camera.Projection out_projection) { return Effective.ShowProjection(out out_projection); }
	}
}
