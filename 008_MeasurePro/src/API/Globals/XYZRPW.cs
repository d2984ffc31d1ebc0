/*
 * Holds a six-value pose (X, Y and Z position plus roll, pitch and yaw) as a serializable value
 * type, with array export, a tolerance comparison and a fixed-format string.
 */
using System;

namespace API.Globals
{
	[Serializable()]
	public struct XYZRPW
	{
		/// <summary>
		/// Chaining to this() zero-initializes every backing field, so the property setters can be
		/// called inside the struct constructor.
		/// </summary>
		public XYZRPW(double x, double y, double z, double rx, double ry, double rz) : this()
		{
			X = x;
			Y = y;
			Z = z;
			Roll = rx;
			Pitch = ry;
			Yaw = rz;
		}
		#region Properties
		private double x;
		public double X
		{
			get { return this.x; }
			set { this.x = value; }
		}

		private double y;
		public double Y
		{
			get { return this.y; }
			set { this.y = value; }
		}

		private double z;
		public double Z
		{
			get { return this.z; }
			set { this.z = value; }
		}

		private double roll;
		public double Roll
		{
			get { return this.roll; }
			set { this.roll = value; }
		}

		private double pitch;
		public double Pitch
		{
			get { return this.pitch; }
			set { this.pitch = value; }
		}

		private double yaw;
		public double Yaw
		{
			get { return this.yaw; }
			set { this.yaw = value; }
		}

		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Values come out in constructor order: x, y, z, roll, pitch, yaw.
		/// </summary>
		public double[] ToArray()
		{
			return new double[] { x, y, z, roll, pitch, yaw };
		}

		/// <summary>
		/// Each of the six components must differ by at most epsilon, inclusive, and the same
		/// tolerance applies to positions and angles. Example: X values 1.0 and 1.00001 match at
		/// the default 1e-5.
		/// </summary>
		public bool EpsilonEqual(XYZRPW pose2, double epsilon = 1e-05)
		{
			return (Math.Abs(this.X - pose2.X) <= epsilon) &&
				(Math.Abs(this.Y - pose2.Y) <= epsilon) &&
					(Math.Abs(this.Z - pose2.Z) <= epsilon) &&
						(Math.Abs(this.Roll - pose2.Roll) <= epsilon) &&
							(Math.Abs(this.Pitch - pose2.Pitch) <= epsilon) &&
								(Math.Abs(this.Yaw - pose2.Yaw) <= epsilon);
		}

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Prints every component with four decimals, so 1.23456 appears as 1.2346.
        /// </summary>
        public override string ToString()
			=> ToString("F4");

		private string ToString(string fmt)
            => string.Format(@"[XYZRPW(x, y, z, roll, pitch, yaw): {0}, {1}, {2}, {3}, {4}, {5}]", X.ToString(fmt), Y.ToString(fmt), Z.ToString(fmt), Roll.ToString(fmt), Pitch.ToString(fmt), Yaw.ToString(fmt));
        #endregion Private Methods
    }

}
