// Stand-in for HPS.CameraKit: a camera (position, target, up vector, field, projection).
using System;

namespace HPS
{
	[Serializable]
	public class CameraKit : Kit
	{
		internal Point? Position, Target;
		internal Vector? UpVector;
		internal float? FieldWidth, FieldHeight;
		internal Camera.Projection? Projection;

		public CameraKit() { }

		internal CameraKit Copy() { return (CameraKit)CopyKit(); }

		/// <summary>The renderer's default camera: from (0,0,-5) at the origin, Y up, a 2 x 2 field, perspective.</summary>
		internal static CameraKit Default()
		{
			return new CameraKit { Position = new Point(0, 0, -5), Target = new Point(0, 0, 0), UpVector = new Vector(0, 1, 0), FieldWidth = 2, FieldHeight = 2, Projection = Camera.Projection.Perspective };
		}

		/// <summary>This camera with the unset parts taken from the default camera.</summary>
		internal CameraKit Completed()
		{
			CameraKit d = Default();
			return new CameraKit { Position = Position ?? d.Position, Target = Target ?? d.Target, UpVector = UpVector ?? d.UpVector, FieldWidth = FieldWidth ?? d.FieldWidth, FieldHeight = FieldHeight ?? d.FieldHeight, Projection = Projection ?? d.Projection };
		}

		public CameraKit SetPosition(Point in_position) { Position = in_position; return this; }

		public CameraKit SetTarget(Point in_target) { Target = in_target; return this; }

		public CameraKit SetUpVector(Vector in_up) { UpVector = in_up; return this; }

		public CameraKit SetField(float in_width, float in_height) { FieldWidth = in_width; FieldHeight = in_height; return this; }

		/// <summary>
		/// SetProjection is internal here, so only this assembly and MeasurementOperator can set a
		/// kit's projection, while the library's CameraKit offers SetProjection to every caller.
		/// </summary>
		internal CameraKit SetProjection(Camera.Projection in_projection) { Projection = in_projection; return this; }

		public bool ShowPosition(out Point out_position) { out_position = Position ?? default(Point); return Position.HasValue; }

		public bool ShowTarget(out Point out_target) { out_target = Target ?? default(Point); return Target.HasValue; }

		public bool ShowUpVector(out Vector out_up) { out_up = UpVector ?? default(Vector); return UpVector.HasValue; }

		public bool ShowField(out float out_width, out float out_height)
		{
			out_width = FieldWidth ?? 0;
			out_height = FieldHeight ?? 0;
			return FieldWidth.HasValue;
		}

		internal bool ShowProjection(out Camera.Projection out_projection)
		{
			out_projection = Projection ?? Camera.Projection.Perspective;
			return Projection.HasValue;
		}
	}
}
