/*
 * Represents a rigid-body transform that stores the rotation three ways, as a quaternion, a 3x3
 * matrix and a cached inverse matrix, plus an origin vector. The constructors fill all four, and
 * Transform, Rotate, the Euler, array and 4x4 conversions all read rotationMatrix. Composition
 * goes through MathNet 4x4 matrices that keep the rotation in the top-left 3x3 block and the
 * translation in the last column, and FromMatrix4d turns the product back into a frame. Multiply,
 * InverseMultiply and the RotationMatrix setter replace the matrix alone and leave the quaternion
 * and cached inverse as they were. Most members catch exceptions, log them through LogError, and
 * return a fallback such as identity, null, false or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals {
    /// <summary>
    /// Rigid body transform made of a rotation and a translation.
    /// </summary>
    [Serializable]
	public class Frame3d {

		/// <summary>
		/// Stores rotation matrix as a quartenion
		/// </summary>
		public Quaterniond rotation;
		/// <summary>
		/// Stores rotation matrix
		/// </summary>
		public Matrix3d rotationMatrix;
		/// <summary>
		/// Stores the position vector
		/// </summary>
		private Vector3D origin;
		/// <summary>
		/// Stores Inverse rotation matrix (cached so it does not need to be calculated again.)
		/// </summary>
		public Matrix3d rotationMatrixInverse;
		/// <summary>
		/// Default empty constructor. Initialized with rotation=I and translation=0
		/// </summary>
		public Frame3d() {
            try
            {
                rotation = Quaterniond.Identity;
                rotationMatrix = Matrix3d.Identity;
                origin = Vector3D.Zero;
                rotationMatrixInverse = Matrix3d.Identity;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        // ===================== Universal constructos ============================================
        /// <summary>
        /// Rotation and translation from a 4x4 Matrix represented by doubles
        /// </summary>
        public Frame3d(double[] matrix4x4) {
            try
            {
                rotationMatrix = new Matrix3d(matrix4x4);
                // The array is read row-major, so the translation sits at indices 3, 7 and 11, the
                // last entry of each of the first three rows; for example, an identity pose moved
                // by (5,6,7) holds 5, 6 and 7 there.
                Origin = new Vector3D(matrix4x4[3], matrix4x4[7], matrix4x4[11]);
                rotation = rotationMatrix.ToQuaternion;
                rotationMatrixInverse = rotationMatrix.Inverse();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Create a new frame object by copying an existing one
        /// </summary>
        /// <param name="copy"></param>
        public Frame3d(Frame3d copy) {
            try
            {
                rotation = copy.rotation.Copy();
                // The object cast forces a plain reference check, so no overloaded == on Matrix3d
                // takes part; when the source has no matrix, one is rebuilt from the quaternion.
                if ((object)copy.rotationMatrix == null ) {
                    rotationMatrix = rotation.ToRotationMatrix();
                }
                else
                {
                    // Building a new Matrix3d means this frame holds its own Matrix3d object
                    // rather than the source's reference.
                    rotationMatrix = new Matrix3d(copy.rotationMatrix);
                }
                origin = copy.origin.Copy();
                // The inverse is computed from the matrix just set, so the cache matches this
                // frame's own matrix.
                rotationMatrixInverse = rotationMatrix.Inverse();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rotation and translation
        /// </summary>
        /// <param name="origin"></param>
        public Frame3d(Vector3D origin) {
            try
            {
                rotationMatrix = new Matrix3d(true);
                // The quaternion is derived from the matrix built just above, so both rotation
                // forms agree.
                rotation = rotationMatrix.ToQuaternion;
                // The given Vector3D is stored as is, not wrapped in a new Vector3D as the
                // two-argument constructors do, so the caller and this frame share one origin
                // object.
                this.origin = origin;
                rotationMatrixInverse = rotationMatrix.Inverse();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public Frame3d(Vector3f origin)
        {
            try
            {
                rotationMatrix = new Matrix3d(true);
                rotation = rotationMatrix.ToQuaternion;
                // The single-precision vector goes through an explicit conversion to Vector3D.
                this.origin = (Vector3D)origin;
                rotationMatrixInverse = rotationMatrix.Inverse();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Rotation and translation
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="rotation"></param>
        public Frame3d(Vector3D origin, Matrix<double> rotation) {
            try
            {
                // The MathNet matrix is wrapped in a Matrix3d, and the quaternion and inverse are
                // then derived from that wrapper.
                rotationMatrix = new Matrix3d(rotation);
                this.rotation = rotationMatrix.ToQuaternion;
                this.origin = new Vector3D(origin);
                rotationMatrixInverse = rotationMatrix.Inverse();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public Frame3d(Vector3D origin, Matrix3d rotation)
        {
            try
            {
                rotationMatrix = new Matrix3d(rotation);
                this.rotation = rotationMatrix.ToQuaternion;
                this.origin = new Vector3D(origin);
                rotationMatrixInverse = rotationMatrix.Inverse();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Return double[] containing the transpose matrix pose (RoboDK format).
        /// </summary>
        /// <returns>A 16-element array holding the transposed 4x4 pose</returns>
        public double[] GetDoubleMatrixTranspose() {
            // Starting from identity means the array keeps identity entries past the point where
            // any exception stops the copy.
            double[] binData = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            try
            {
                // The layout is column-major: entry 4*c + r holds row r of column c, so the
                // rotation columns take indices 0-2, 4-6 and 8-10, zeros go to 3, 7 and 11, and
                // the origin goes to 12-14, with 1 at 15.
                binData[0] = this.rotationMatrix[0, 0];
                binData[1] = this.rotationMatrix[1, 0];
                binData[2] = this.rotationMatrix[2, 0];
                binData[3] = 0;
                binData[4] = this.rotationMatrix[0, 1];
                binData[5] = this.rotationMatrix[1, 1];
                binData[6] = this.rotationMatrix[2, 1];
                binData[7] = 0;
                binData[8] = this.rotationMatrix[0, 2];
                binData[9] = this.rotationMatrix[1, 2];
                binData[10] = this.rotationMatrix[2, 2];
                binData[11] = 0;
                binData[12] = Origin.x;
                binData[13] = Origin.y;
                binData[14] = Origin.z;
                binData[15] = 1;
                return binData;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return binData;
        }

        /// <summary>
        /// Return double[] containing the matrix pose in row-major order.
        /// </summary>
        /// <returns>A 16-element array holding the 4x4 pose</returns>
        public double[] GetDoubleMatrix()
        {
            double[] binData = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            try
            {
                // The layout is row-major, the same one the double[] constructor reads, with the
                // origin at 3, 7 and 11; the bottom row keeps 0,0,0,1 from the initializer.
                binData[0] = this.rotationMatrix[0, 0];
                binData[1] = this.rotationMatrix[0, 1];
                binData[2] = this.rotationMatrix[0, 2];
                binData[3] = Origin.x;
                binData[4] = this.rotationMatrix[1, 0];
                binData[5] = this.rotationMatrix[1, 1];
                binData[6] = this.rotationMatrix[1, 2];
                binData[7] = Origin.y;
                binData[8] = this.rotationMatrix[2, 0];
                binData[9] = this.rotationMatrix[2, 1];
                binData[10] = this.rotationMatrix[2, 2];
                binData[11] = Origin.z;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return binData;
		}

		/// <summary>Create a new frame object by copying the current transformation</summary>
		public Frame3d Copy() {
            // This identity frame is returned if building the copy throws.
            Frame3d frame3D = new Frame3d();
            // The initializer overwrites the identity fields with new objects built from this
            // frame's values, and it recomputes the inverse from the current matrix rather than
            // reusing the cached one.
            try { frame3D = new Frame3d() { rotation = new Quaterniond(this.rotation), rotationMatrix = new Matrix3d(this.rotationMatrix), origin = new Vector3D(this.origin), rotationMatrixInverse = this.rotationMatrix.Inverse() }; }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return frame3D;
        }

		/// <summary>
		/// Rotation matrix of the object
		/// </summary>
		/// <returns></returns>
		public Matrix3d RotationMatrix {
			get {
                // The matrix is built lazily from the quaternion when the field is null; the
                // object cast keeps the check a plain reference test.
                if ((object)this.rotationMatrix == null)
                    this.rotationMatrix = rotation.ToRotationMatrix();
                return rotationMatrix;
            }
			set {
                rotationMatrix = value;
            }
		}

        public Vector3D Origin
        {
            get { return origin;}
            set { origin = value; }
        }
		/// <summary>
		/// Position vector
		/// </summary>
		/// <returns></returns>
		public Vector3D Position() => Origin;

		/// <summary>
		/// Set the 3d spatial position for this rigid body transform. If needed, initialize the position vector
		/// </summary>
		/// <param name="xyz"></param>
		public void SetPosition(double[] xyz) => Origin = new Vector3D(xyz);

        public void SetPosition(double x, double y, double z) => Origin = new Vector3D(x, y, z);

		/// <summary>
		/// This reads the field directly, so unlike the property it does not rebuild a null matrix
		/// from the quaternion.
		/// </summary>
		public bool IsHomogeneous() => rotationMatrix.IsHomogeneous;

		// ==============================================================================
		// Pose vectors

		/// <summary>
		/// Vector pointing in the direction of X
		/// </summary>
		/// <returns></returns>
		public Vector3D X {
			
			get {
                // The property getter has already rebuilt a null matrix, so in practice the inner
                // RotMatrix storage decides which branch runs; column 0 of a rotation matrix is
                // the frame's X axis in parent coordinates.
                if ((object)this.RotationMatrix != null && (object)this.RotationMatrix.RotMatrix != null)
                {
                    return rotationMatrix.Column(0);
                }
                // When the matrix has no storage, X replaces it with one built from the quaternion
                // before answering from the quaternion; Y and Z only read the quaternion.
                RotationMatrix = new Matrix3d(rotation.ToRotationMatrix());
                return rotation.AxisX;
            }
		}

		/// <summary>
		/// Vector pointing in the direction of Y
		/// </summary>
		/// <returns></returns>
		public Vector3D Y {
			get {
                if ((object)this.RotationMatrix != null && (object)this.RotationMatrix.RotMatrix != null)
                {
                    return rotationMatrix.Column(1);
                }
                return rotation.AxisY;
            }
		}

		/// <summary>
		/// Vector pointing in the direction of Z
		/// </summary>
		/// <returns></returns>
		public Vector3D Z {
			get {
                if ((object)this.RotationMatrix != null && (object)this.RotationMatrix.RotMatrix != null)
                {
                    return rotationMatrix.Column(2);
                }
                return rotation.AxisZ;
            }
		}

		/// <summary>
		/// Transforms the given vector.
		/// </summary>
		/// <param name="orgVec">The org vec.</param>
		/// <returns></returns>
		public Vector3D Transform(Vector3D orgVec) {
            // A vector is mapped as R*v + origin; for example, with identity R and origin (1,2,3),
            // the vector (1,0,0) becomes (2,2,3).
            return this.rotationMatrix.Rotate(orgVec) + this.Origin;
        }

        public Point3D Transform(Point3D orgVec) {
            // The same rotate-then-translate mapping, with the origin turned into a Point3D so
            // point addition applies.
            return this.rotationMatrix.Rotate(orgVec) + new Point3D(this.Origin);
        }

		/// <summary>
		/// Rotates the given vector with this rotation transform.
		/// </summary>
		/// <param name="orgVec">The org vec.</param>
		/// <returns></returns>
		public Vector3D Rotate(Vector3D orgVec)
		{
            try
            {
                // Rotation only, with no translation; null comes back if the rotation throws.
                return this.rotationMatrix.Rotate(orgVec);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
		}

		/// <summary>
		/// Forms the vector between the point and this frame's origin, then multiplies it by the
		/// rotation matrix as a 3x1 column; the result is not translated back afterwards.
		/// </summary>
		public Point3D RotateNominal(Point3D point)
		{
            try
            {
                // convert point to vector from origin of alignment
                SpatialVector3d vector = new SpatialVector3d(point, this.origin.ToPoint);
                // convert to matrix
                Matrix<double> vectorInMatrix = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.OfRowArrays(new double[][] { new double[] { vector.X }, new double[] { vector.Y }, new double[] { vector.Z } });
                // get rotation
                Matrix<double> product = new Matrix3d(this.rotationMatrix) * vectorInMatrix;
                // The 3x1 product holds x, y and z in rows 0, 1 and 2 of column 0.
                return new Point3D(product[0, 0], product[1, 0], product[2, 0]);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

		// Calculates the inverse of this frame
		public Frame3d Inverse() {
            try
            {
                // For a rigid transform, inv(R, o) = (R^-1, -R^-1 o); the work is done on new
                // Matrix3d and Vector3D objects.
                Matrix3d matrix3D = new Matrix3d(rotationMatrix);
                Vector3D rotatedOrigin = new Vector3D(this.origin);
                // Multiply takes the vector by ref and writes the rotated result into it, which is
                // why a fresh Vector3D stands in for this.origin here.
                matrix3D.Inverse().Multiply(ref rotatedOrigin);
                // Negating after rotating gives the inverse translation; for example, identity R
                // with origin (1,2,3) yields origin (-1,-2,-3). The two-argument constructor fills
                // the quaternion and inverse cache of the result.
                return new Frame3d(-rotatedOrigin, this.rotationMatrix.Inverse());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Calculates the inverse of this frame without changing the origin stored in this frame.
        /// </summary>
        /// <returns></returns>
        public Frame3d InverseWithoutOriginShift()
        {
            try
            {
                Matrix3d matrix3D = new Matrix3d(rotationMatrix);
                Vector3D origin = new Vector3D(this.origin.x, this.origin.y, this.origin.z);
                // As in Inverse, only the local component copy is rotated in place, so this
                // frame's origin keeps its value.
                matrix3D.Inverse().Multiply(ref origin);
                return new Frame3d(-origin, this.rotationMatrix.Inverse());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        public bool EpsilonEqual(Frame3d f2, double epsilon = 0.00001)
        {
            try
            {
                // Only the origin and the rotation matrix are compared, within epsilon; the
                // quaternion is not. A null f2 raises a NullReferenceException on f2.origin, which
                // is logged, and false comes back.
                return (this.origin.EpsilonEqual(f2.origin, epsilon) && this.rotationMatrix.EpsilonEqual(f2.rotationMatrix, epsilon));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }
		public override string ToString() {
            try
            {
                // Prints the 4x4 homogeneous form using MathNet's default formatting, since format
                // and provider are both null.
                return ToMatrix4d().ToString(null, null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
                return "";
		}

		public string ToString(string fmt, Boolean string_as_xyzabc = true)
		{
            string fmtresult = "";
            try
            {
                // Text is built only when string_as_xyzabc is false; with the default true,
                // nothing runs and the empty string comes back, while an exception gives null.
                if (!string_as_xyzabc)
                    fmtresult = string.Format("[Frame3d: Origin={0},\n X={1},\n Y={2},\n Z={3}]", "" + this.Origin.ToString(fmt), this.X.ToString(fmt), this.Y.ToString(fmt), this.Z.ToString(fmt));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
            return fmtresult;
		}
        
		/// <summary>
		/// Convert Frame3d to XYZRPW.
		/// </summary>
		/// <param name="eulerType"></param>
		/// <returns></returns>
		public XYZRPW ToXYZRPW(EulerType eulerType = EulerType.EulerRxRypRzpp) {
			XYZRPW posout = new XYZRPW();
            try
            {
                double x = Origin.x;
                double y = this.Origin.y;
                double z = this.Origin.z;
                // The angles come from the rotation matrix in the convention that eulerType names;
                // if anything throws, the caller gets the XYZRPW as its default constructor left
                // it.
                RPW rpw = this.rotationMatrix.ToEulerAngles(eulerType);
                posout.X = x;
                posout.Y = y;
                posout.Z = z;
                posout.Roll = rpw.Roll;
                posout.Pitch = rpw.Pitch;
                posout.Yaw = rpw.Yaw;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return posout;
		}

		/// <summary>
		/// Returns a new 4x4 homogeneous matrix corresponding to this frame.
		/// </summary>
		/// <returns></returns>
		public MathNet.Numerics.LinearAlgebra.Double.Matrix ToMatrix4d() {
			// Starting from a 4x4 identity keeps the bottom row at 0,0,0,1; only the 3x3 rotation
			// block and the translation column are overwritten.
			Matrix<double> result = Matrix<double>.Build.DenseIdentity(4);
            try
            {
                Matrix3d orienation = new Matrix3d(this.rotationMatrix);
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        result[i, j] = orienation[i, j];
                result[0, 3] = origin.x;
                result[1, 3] = origin.y;
                result[2, 3] = origin.z;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (MathNet.Numerics.LinearAlgebra.Double.Matrix)result;
		}

		public static Frame3d FromMatrix4d(Matrix<double> mat4d) {
            try
            {
                // The translation is read from column 3 of the first three rows, and the nine
                // rotation entries are passed row by row; row 3 is never checked. A matrix too
                // small to index throws, which is logged, and null comes back.
                double x = mat4d[0, 3];
                double y = mat4d[1, 3];
                double z = mat4d[2, 3];
                Matrix3d orientation = new Matrix3d(mat4d[0, 0], mat4d[0, 1], mat4d[0, 2], mat4d[1, 0], mat4d[1, 1], mat4d[1, 2], mat4d[2, 0], mat4d[2, 1], mat4d[2, 2], false);
                return new Frame3d(new Vector3D(x, y, z), orientation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Multiplies this frame by another frame. (And stores the result inside this object).
        /// </summary>
        /// <param name="frame2">The frame.</param>
        public void Multiply(Frame3d frame2) {
            try
            {
                // The product this * frame2 applies frame2 first, so a point p maps to
                // this(frame2(p)), with frame2 expressed in this frame's coordinates.
                var result = this.ToMatrix4d() * frame2.ToMatrix4d();

                if (result.RowCount != 4 || result.ColumnCount != 4) {
                    throw new ArgumentException();
                }
                var orientation = new Matrix3d(result.SubMatrix(0, 3, 0, 3));
                double x = result[0, 3];
                double y = result[1, 3];
                double z = result[2, 3];

                // Both inputs come from ToMatrix4d with bottom row 0,0,0,1, so the product's
                // bottom row equals frame2's and passes the exact comparisons. A rotation that
                // fails IsHomogeneous throws before any field changes, so this frame stays as it
                // was.
                if (!orientation.IsHomogeneous || result[3, 0] != 0 || result[3, 1] != 0 || result[3, 2] != 0 || result[3, 3] != 1) {
                    throw new ArgumentException();
                }
                // Only the matrix and origin are replaced here; the quaternion and the cached
                // inverse still describe the earlier rotation.
                this.rotationMatrix = new Matrix3d(orientation);
                this.Origin = new Vector3D(x, y, z);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

		public static Frame3d Transl(double x, double y, double z) {
            // Builds an identity rotation with the given translation; for example, Transl(1,0,0)
            // maps (0,0,0) to (1,0,0).
            Frame3d f = new Frame3d();
            try
            {
                f.SetPosition(x, y, z);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return f;
        }

		public static Frame3d operator *(Frame3d frame1, Frame3d frame2) {
			// Both operands are copied before conversion, so neither frame changes. The result
			// comes through FromMatrix4d, which gives it a fresh quaternion and inverse, or null
			// if that conversion fails.
			return Frame3d.FromMatrix4d(frame1.Copy().ToMatrix4d() * frame2.Copy().ToMatrix4d());
        }

        public static Vector3D operator *(Frame3d f, Vector3D vin)
        {
            // The same as calling Transform: R*v + origin.
            return f.Transform(vin);
        }

        public static Point3D operator *(Frame3d f, Point3D vin)
        {
            return f.Transform(vin);
        }
		/// <summary>
		/// Computes the inverse of the given frame
		/// </summary>
		/// <param name="frame"></param>
		/// <returns></returns>
		public static Frame3d Inverse(Frame3d frame) {
			return frame.Inverse();
		}

		/// <summary>
		/// Computes the product frame1*inv(frame2)
		/// </summary>
		/// <param name="frame1"></param>
		/// <param name="frame2"></param>
		/// <returns></returns>
		public static Frame3d InverseMultiply(Frame3d frame1, Frame3d frame2) {
            // The result starts as an identity frame, so when a check below throws the caller gets
            // identity. On success, its quaternion and cached inverse also stay at identity,
            // because only the matrix and origin are set.
            Frame3d result = new Frame3d();
            try
            {
                // Computes frame1 * inv(frame2); for example, identity rotations with translations
                // (5,0,0) and (2,0,0) give a result origin of (3,0,0).
                var product = frame1.ToMatrix4d() * frame2.Inverse().ToMatrix4d();
                frame1.ToMatrix4d().Multiply(frame2.Inverse().ToMatrix4d());

                if (product.RowCount != 4 || product.ColumnCount != 4) {
                    throw new ArgumentException();
                }
                var orientation = new Matrix3d(product.SubMatrix(0, 3, 0, 3));
                double x = product[0, 3];
                double y = product[1, 3];
                double z = product[2, 3];

                if (!orientation.IsHomogeneous || product[3, 0] != 0 || product[3, 1] != 0 || product[3, 2] != 0 || product[3, 3] != 1) {
                    throw new ArgumentException();
                }

                result.rotationMatrix = new Matrix3d(orientation);
                result.Origin = new Vector3D(x, y, z);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
		}


        public static bool operator ==(Frame3d f1, Frame3d f2)
        {
            // Two nulls compare equal, and a null on only one side makes the frames compare
            // unequal.
            if ((object)f1 == null && (object)f2 == null)
                return true;
            if ((object)f1 == null || (object)f2 == null)
                return false;
            // Equality uses the default 0.00001 tolerance, so it is not transitive: frames a and b
            // and frames b and c can each compare equal while a and c do not.
            return f1.EpsilonEqual(f2);
        }

        public static bool operator !=(Frame3d f1, Frame3d f2)
        {
            return !(f1 == f2);
        }

        /// <summary>
        /// Builds a WPF grid and a matching HTML table of the 4x4 transform, but only when the
        /// AlignmentFrame report template has TransformationMatrix switched on; otherwise, and on
        /// any exception, both parts come back null.
        /// </summary>
        public (System.Windows.Controls.Grid, string) AllToReportGridAndHtml()
        {
            try
            {

                System.Windows.Controls.Grid allList = new System.Windows.Controls.Grid();
                string html = MeasurePro.Models.ReportModel.TableHeader;
                Dictionary<ReportItemProperty, bool> alignmentTemplate = MeasurePro.ViewModels.ReportSettingsViewModel.ReportTemplates[ReportItemType.AlignmentFrame];
                // Checking ContainsKey before the indexer avoids a KeyNotFoundException for
                // templates that do not list this property.
                if (alignmentTemplate.ContainsKey(ReportItemProperty.TransformationMatrix) && alignmentTemplate[ReportItemProperty.TransformationMatrix])
                {
                    //adding columns to the list
                    for (int i = 0; i < 4; i++)
                    {
                        allList.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                    }
                    //adding rows to the list
                    for (int i = 0; i < 5; i++)
                    {
                        // The grid has five rows: the title, three rotation rows, and one
                        // translation row; each row gets the fixed report row height.
                        allList.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new System.Windows.GridLength(Constants.ReportGridRowHeight) });

                    }
                    var transformationMatrixTitle = MeasurePro.Utilities.MeasureProUtilities.MakeLabel(MeasurePro.Properties.Resources.ReportTransformationMatrix, new System.Windows.Thickness(1), true, System.Windows.HorizontalAlignment.Center);
                    MeasurePro.Utilities.MeasureProUtilities.AddItemToGrid(allList, transformationMatrixTitle, 0, 0, 1, 4);

                    var rotationTitle = MeasurePro.Utilities.MeasureProUtilities.MakeLabel(MeasurePro.Properties.Resources.ReportRotation, new System.Windows.Thickness(1, 0, 1, 1), true, System.Windows.HorizontalAlignment.Center);
                    // The rotation label spans the three rotation rows in column 0, as rowspan='3'
                    // does in the HTML, leaving columns 1-3 for the matrix values.
                    MeasurePro.Utilities.MeasureProUtilities.AddItemToGrid(allList, rotationTitle, 1, 0, 3, 1);
                    html += "<tr><th colspan='4'>" + MeasurePro.Properties.Resources.ReportTransformationMatrix + "</th></tr>";
                    var mat = this.ToMatrix4d();
                    for (int i = 0; i < 3; i++)
                    {
                        if (i == 0)
                            html += "<tr><td rowspan='3' >" + MeasurePro.Properties.Resources.ReportRotation;
                        else
                            html += "<tr>";
                        for (int j = 0; j < 3; j++)
                        {
                            // Rotation entries are unitless and use fixed-point format at the
                            // display precision; for example, precision 3 shows 0.70710678 as
                            // 0.707.
                            MeasurePro.Utilities.MeasureProUtilities.AddLabelToGrid(allList, mat[i, j].ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision), i + 1, j + 1, true);
                            html += "<td>" + mat[i, j].ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision);
                        }
                        html += "</tr>";
                    }
                    MeasurePro.Utilities.MeasureProUtilities.AddLabelToGrid(allList, MeasurePro.Properties.Resources.ReportTranslation, 4, 0, true);
                    html += "<tr><td>" + MeasurePro.Properties.Resources.ReportTranslation;
                    for (int i = 0; i < 3; i++)
                    {
                        // Translation values pass through the selected length unit conversion,
                        // unlike the rotation entries, and fill row 4 beside the translation
                        // label.
                        MeasurePro.Utilities.MeasureProUtilities.AddLabelToGrid(allList, MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(mat[i, 3]), 4, i + 1, true);
                        html += "<td>" + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(mat[i, 3]);
                    }
                    html += "</tr>";
                    // The HTML begins with ReportModel.TableHeader and ends with this closing tag,
                    // followed by a line break.
                    html += "</table><br>";
                    return (allList, html);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (null, null);
        }
    }
}
