/*
 * Represents a 3x3 double matrix, mostly used as a rotation, by wrapping a MathNet dense matrix in
 * RotMatrix that every member reads or writes. Constructors build it from identity or zero,
 * arrays, three vectors, nine values, another MathNet matrix or another Matrix3d, and most of them
 * log and swallow exceptions instead of throwing. Operators and methods return new Matrix3d or
 * Vector3D results for scalar, matrix and vector products, sums and inner products, and Rotate and
 * the vector * operator share the Multiply path. Rotations are built from axis-angle or Euler
 * angles in degrees and read back as Euler angles through RPW or as a Quaterniond.
 */
using System;

namespace API.Globals
{
    [Serializable]
    public class Matrix3d
    {
        #region Data
        /// <summary>
        /// Row and column count that the constructors pass to MathNet and check against; loops and
        /// accessors elsewhere hard-code 3, so changing this value alone does not resize the class.
        /// </summary>
        public const int _size = 3;
        #endregion Data

        #region Properties
        /// <summary>
        /// Backing matrix for every member; it stays null if the identity/zero constructor throws
        /// before assigning it.
        /// </summary>
        public MathNet.Numerics.LinearAlgebra.Matrix<double> RotMatrix { get; set; } = null;
        #endregion Properties

        #region Constructors
        /// <summary>
        /// bIdentity true gives the identity, false an all-zero 3x3; the shared Identity and Zero
        /// instances are built this way.
        /// </summary>
        public Matrix3d(bool bIdentity = true)
        {
            try
            {
                RotMatrix = bIdentity ?
                    MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseIdentity(Matrix3d._size):
                    MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(Matrix3d._size, Matrix3d._size);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies the upper-left nine entries by value. Because RotMatrix starts as the identity,
        /// an rhs smaller than 3x3 stops the copy at the first missing index; the exception is
        /// logged and the remaining entries keep their identity values.
        /// </summary>
        public Matrix3d(double[,] rhs)
        {
            try
            {
                RotMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseIdentity(Matrix3d._size);
                RotMatrix[0, 0] = rhs[0, 0]; RotMatrix[0, 1] = rhs[0, 1]; RotMatrix[0, 2] = rhs[0, 2];
                RotMatrix[1, 0] = rhs[1, 0]; RotMatrix[1, 1] = rhs[1, 1]; RotMatrix[1, 2] = rhs[1, 2];
                RotMatrix[2, 0] = rhs[2, 0]; RotMatrix[2, 1] = rhs[2, 1]; RotMatrix[2, 2] = rhs[2, 2];
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads with a row stride of four, skipping indices 3 and 7, so rows come from rhs[0..2],
        /// rhs[4..6] and rhs[8..10], the upper-left 3x3 block of a row-major 4x4 array. rhs needs
        /// at least 11 elements; a shorter array ends the copy with the rest left at identity.
        /// </summary>
        public Matrix3d(double[] rhs)
        {
            try
            {
                RotMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseIdentity(Matrix3d._size);
                RotMatrix[0, 0] = rhs[0]; RotMatrix[0, 1] = rhs[1]; RotMatrix[0, 2] = rhs[2];
                RotMatrix[1, 0] = rhs[4]; RotMatrix[1, 1] = rhs[5]; RotMatrix[1, 2] = rhs[6];
                RotMatrix[2, 0] = rhs[8]; RotMatrix[2, 1] = rhs[9]; RotMatrix[2, 2] = rhs[10];
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each vector becomes a row first, and unless bRows is true the result is transposed, so
        /// by default v1, v2 and v3 are the columns: v1 = (1, 2, 3) is column 0 by default and row
        /// 0 with bRows true.
        /// </summary>
        public Matrix3d(Vector3D v1, Vector3D v2, Vector3D v3, bool bRows = false)
        {
            try
            {
                var a = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build;
                RotMatrix = a.DenseOfRowArrays(new double[3][]{new double[3] { v1.x, v1.y, v1.z },
                                                                    new double[3] { v2.x, v2.y, v2.z },
                                                                    new double[3] { v3.x, v3.y, v3.z }});
                if (!bRows) RotMatrix = RotMatrix.Transpose();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The nine values fill row 0, then row 1, then row 2 in the order passed, regardless of
        /// the parameter names; the scalar operators and AxisAngle pass entries row by row to
        /// match.
        /// </summary>
        public Matrix3d(double m00, double m10, double m20, double m01, double m11, double m21, double m02, double m12, double m22, bool bRows = false)
        {
            try
            {
                var a = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build;
                RotMatrix = a.DenseOfRowMajor(_size, _size, new double[] { m00, m10, m20, m01, m11, m21, m02, m12, m22 });
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Chaining to the parameterless constructor makes RotMatrix the identity first, so a
        /// matrix that is not 3x3 is only logged and the identity remains. A null rhs throws on
        /// RowCount, which the catch logs, again leaving the identity. Entries are copied, so rhs
        /// is not shared.
        /// </summary>
        public Matrix3d(MathNet.Numerics.LinearAlgebra.Matrix<double> rhs) : this()
        {
            try
            {
                if (rhs.RowCount == Matrix3d._size && rhs.ColumnCount == Matrix3d._size)
                {
                    RotMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseIdentity(Matrix3d._size);
                    RotMatrix[0, 0] = rhs[0, 0]; RotMatrix[0, 1] = rhs[0, 1]; RotMatrix[0, 2] = rhs[0, 2];
                    RotMatrix[1, 0] = rhs[1, 0]; RotMatrix[1, 1] = rhs[1, 1]; RotMatrix[1, 2] = rhs[1, 2];
                    RotMatrix[2, 0] = rhs[2, 0]; RotMatrix[2, 1] = rhs[2, 1]; RotMatrix[2, 2] = rhs[2, 2];
                }
                else
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("rhs.RowCount != _size or rhs.ColumnCount != _size. rhs.RowCount:  " + rhs.RowCount + ", _size: " + _size.ToString() + ",  rhs.ColumnCount: " + rhs.ColumnCount.ToString());
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies through rhs's indexer into a new matrix, so later changes to either object do not
        /// affect the other; a null rhs is logged and leaves the identity.
        /// </summary>
        public Matrix3d(Matrix3d rhs)
        {
            try
            {
                RotMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseIdentity(Matrix3d._size);
                RotMatrix[0, 0] = rhs[0, 0]; RotMatrix[0, 1] = rhs[0, 1]; RotMatrix[0, 2] = rhs[0, 2];
                RotMatrix[1, 0] = rhs[1, 0]; RotMatrix[1, 1] = rhs[1, 1]; RotMatrix[1, 2] = rhs[1, 2];
                RotMatrix[2, 0] = rhs[2, 0]; RotMatrix[2, 1] = rhs[2, 1]; RotMatrix[2, 2] = rhs[2, 2];
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion Constructors

        #region Default Instances
        /// <summary>
        /// Shared instance that IsIdentity compares against by reference; skipped by both binary
        /// and JSON serialization.
        /// </summary>
        [NonSerialized]
        [Newtonsoft.Json.JsonIgnore]
        public static readonly Matrix3d Identity = new Matrix3d(true);

        /// <summary>
        /// Shared all-zero instance that IsZero compares against by reference; also skipped by both
        /// serializers.
        /// </summary>
        [NonSerialized]
        [Newtonsoft.Json.JsonIgnore]
        public static readonly Matrix3d Zero= new Matrix3d(false);

        public static Matrix3d Random()
        {
            // Entries come from MathNet's random matrix builder; the matrix constructor copies
            // them into a new 3x3.
            return new Matrix3d(MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Random(_size, _size));
        }
        #endregion Default Instances

        #region Indexer
        [Newtonsoft.Json.JsonIgnore]
        public double this[int r, int c]
        {
            // Reads and writes RotMatrix directly, without the try/catch the constructors use, so
            // an index outside 0..2 throws to the caller.
            get { return RotMatrix[r, c]; }
            set
            {
                RotMatrix[r, c] = value;
            }
        }
        #endregion Indexer

        #region Converters to Vectors
        //From Row:
        public Vector3D Row(int i)
        {
            // Only the upper bound is checked here; a negative index reaches MathNet, which throws
            // its own exception.
            if (i >= 3) throw new IndexOutOfRangeException(string.Format("Index {0} is out of the matrix range", i));
            // Each component call builds the whole row vector again; the result is row i read left
            // to right.
            return new Vector3D(RotMatrix.Row(i)[0], RotMatrix.Row(i)[1], RotMatrix.Row(i)[2]);
        }

        //From Column:
        public Vector3D Column(int i)
        {
            // Same bound check as Row; the result is column i read top to bottom, e.g. column 0 of
            // the identity is (1, 0, 0).
            if (i >= 3) throw new IndexOutOfRangeException(string.Format("Index {0} is out of the matrix range", i));
            return new Vector3D(RotMatrix.Column(i)[0], RotMatrix.Column(i)[1], RotMatrix.Column(i)[2]);
        }
        #endregion

        #region Operations
        //Multiply by scalar:
        public static Matrix3d operator *(Matrix3d rhs, double f)
        {
            // Entries are passed row by row with bRows true, so the layout is kept; e.g. Identity
            // * 2 gives 2 on the diagonal and 0 elsewhere.
            return new Matrix3d(rhs[0, 0] * f, rhs[0, 1] * f, rhs[0, 2] * f,
                                rhs[1, 0] * f, rhs[1, 1] * f, rhs[1, 2] * f,
                                rhs[2, 0] * f, rhs[2, 1] * f, rhs[2, 2] * f, true);
        }
        
        //Multiply by scalar:
        public static Matrix3d operator *(double f, Matrix3d rhs)
        {
            // Same entries as the other scalar product, so f * m equals m * f.
            return new Matrix3d(rhs[0, 0] * f, rhs[0, 1] * f, rhs[0, 2] * f,
                                rhs[1, 0] * f, rhs[1, 1] * f, rhs[1, 2] * f,
                                rhs[2, 0] * f, rhs[2, 1] * f, rhs[2, 2] * f, true);
        }

        //Apply rotation:
        public static Vector3D operator *(Matrix3d rhs, Vector3D v)
        {
            // Goes through Multiply(Vector3D), so a failure inside yields null instead of
            // throwing.
            return rhs.Multiply(v);
        }

        //Concatenate rotations:
        public static Matrix3d operator *(Matrix3d mat1, Matrix3d mat2)
        {
            // Product mat1 times mat2, copied into a new Matrix3d. Order matters: applied to a
            // vector, the result applies mat2 first and mat1 second, which is how FromEulerAngles
            // chains RotX, RotY and RotZ.
            return new Matrix3d(mat1.RotMatrix.Multiply(mat2.RotMatrix));
        }

        //Concatenate rotations:
        public static MathNet.Numerics.LinearAlgebra.Matrix<double> operator *(Matrix3d mat1, MathNet.Numerics.LinearAlgebra.Matrix<double> mat2)
        {
            // Returns the raw MathNet product with no wrapping or size check, so mat2 may be 3xN
            // and the result is then 3xN.
            return mat1.RotMatrix * mat2;
        }

        //Multiply matrix with vector:
        public void Multiply(ref Vector3D v)
        {
            try
            {
                // Component r is row r of the matrix dotted with v. The new vector replaces the
                // caller's reference only on success; if the product throws, v keeps its old
                // value.
                v = new Vector3D(RotMatrix[0, 0] * v.x + RotMatrix[0, 1] * v.y + RotMatrix[0, 2] * v.z,
                                              RotMatrix[1, 0] * v.x + RotMatrix[1, 1] * v.y + RotMatrix[1, 2] * v.z,
                                              RotMatrix[2, 0] * v.x + RotMatrix[2, 1] * v.y + RotMatrix[2, 2] * v.z);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //Multiply matrix with vector:
        public Vector3D Multiply(Vector3D v)
        {
            try
            {
                // Same row-by-column product as the ref overload, e.g. RotZ(90) times (1, 0, 0)
                // gives (0, 1, 0) up to rounding.
                var vOut = new Vector3D(RotMatrix[0, 0] * v.x + RotMatrix[0, 1] * v.y + RotMatrix[0, 2] * v.z,
                                              RotMatrix[1, 0] * v.x + RotMatrix[1, 1] * v.y + RotMatrix[1, 2] * v.z,
                                              RotMatrix[2, 0] * v.x + RotMatrix[2, 1] * v.y + RotMatrix[2, 2] * v.z);
                return vOut;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Operator * and Rotate pass this null on to their callers, so results from those
                // paths can be null.
                return null;
            }
        }

        //Multiply matrix with vector:
        public void Multiply(ref Vector3D v, out Vector3D vOut)
        {
            // vOut is assigned before the try so the out parameter is set on every path; if the
            // product throws, the caller gets this fresh vector with whatever components were
            // already written.
            vOut = new Vector3D();
            try
            {
                vOut.x = RotMatrix[0, 0] * v.x + RotMatrix[0, 1] * v.y + RotMatrix[0, 2] * v.z;
                vOut.y = RotMatrix[1, 0] * v.x + RotMatrix[1, 1] * v.y + RotMatrix[1, 2] * v.z;
                vOut.z = RotMatrix[2, 0] * v.x + RotMatrix[2, 1] * v.y + RotMatrix[2, 2] * v.z;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //Addition:
        public static Matrix3d operator +(Matrix3d mat1, Matrix3d mat2)
        {
            // Element-wise sum into a plain array, then copied through the double[,] constructor.
            double[,] v = new double[3, 3];
            for (int i = 0; i < 3; ++i)
                for (int j = 0; j < 3; ++j)
                    v[i, j] = mat1[i, j] + mat2[i, j];
            return new Matrix3d(v);
        }

        //Substraction:
        public static Matrix3d operator -(Matrix3d mat1, Matrix3d mat2)
        {
            // Element-wise difference built the same way; m - m is all zeros, but as a new object
            // its IsZero is false.
            double[,] v = new double[3, 3];
            for (int i = 0; i < 3; ++i)
                for (int j = 0; j < 3; ++j)
                    v[i, j] = mat1[i, j] - mat2[i, j];
            return new Matrix3d(v);
        }

        //Inner Product:
        public double InnerProduct(ref Matrix3d m2)
        {
            // Sums the products of matching entries, the Frobenius inner product; e.g. Identity
            // with Identity gives 3. m2 is only read.
            double v = 0;
            for (int i = 0; i < 3; ++i)
                for (int j = 0; j < 3; ++j)
                    v += RotMatrix[i, j] * m2[i, j];
            return v;
        }
        #endregion

        #region Functions:
        //Determinant:
        [Newtonsoft.Json.JsonIgnore]
        public double Determinant
        {
            get
            {
                // Recomputed by MathNet on every access; IsOrthogonal reads it twice per call.
                return RotMatrix.Determinant();
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public double Trace
        {
            get
            {
                // Sum of the diagonal, 3 for the identity; for a rotation by angle a it equals 1 +
                // 2cos(a).
                return RotMatrix.Trace();
            }
        }

        public double Norm()
        {
            // MathNet's matrix L2Norm is the induced 2-norm, the largest singular value, not the
            // root of the summed squares; it is 1 for any rotation.
            return RotMatrix.L2Norm();
        }

        //Inverse:
        public Matrix3d Inverse()
        {
            // The MathNet inverse is copied into a new Matrix3d; for a rotation it equals
            // Transpose() up to rounding.
            return new Matrix3d(RotMatrix.Inverse());
        }

        public Matrix3d Transpose()
        {
            // Returns a new object and leaves RotMatrix unchanged.
            return new Matrix3d(RotMatrix.Transpose());
        }

        [Newtonsoft.Json.JsonIgnore]
        public Quaterniond ToQuaternion
        {
            // Builds a new Quaterniond from this matrix on every access, so store the result if it
            // is used repeatedly.
            get { return new Quaterniond(this); }
        }

        public RPW ToEulerAngles(EulerType eulerType = EulerType.EulerRxRypRzpp)
        {
            // Returns null, not an exception, when the determinant check fails, e.g. for the Zero
            // matrix.
            if (!IsHomogeneous)
                return null;

            var rpw = new RPW();
            switch (eulerType)
            {
                // Each extraction serves two types that FromEulerAngles builds into the same
                // product: RotX*RotY*RotZ for EulerRxRypRzpp and EulerRzRyRx, RotZ*RotY*RotX for
                // EulerRzRypRxpp and EulerRxRyRz.
                case EulerType.EulerRxRypRzpp:
                case EulerType.EulerRzRyRx:
                    rpw = RPW.Matrix3dToEulerXyz(this); break;
                case EulerType.EulerRzRypRxpp:
                case EulerType.EulerRxRyRz:
                    rpw = RPW.Matrix3dToEulerZyx(this); break;
                case EulerType.EulerRzRypRzpp:
                    rpw = RPW.Matrix3dToEulerZyz(this); break;
                case EulerType.EulerRzRxpRzpp:
                    rpw = RPW.Matrix3dToEulerZxz(this); break;
                // No extraction for these; the default-constructed RPW from above is returned.
                case EulerType.EulerQuaternion:
                default:
                    break;
            }
            return rpw;
        }
        #endregion Functions

        #region Check:
        /// <summary>
        /// The default tolerance is the double machine epsilon (2^-52), applied absolutely, so for
        /// entries near 1 or larger it means almost exact equality; pass a bigger epsilon to
        /// compare computed rotations. Any exception, such as from a null m2, is logged and
        /// reported as false.
        /// </summary>
        public bool EpsilonEqual(Matrix3d m2, double epsilon = 2.220446049250313e-16)
        {
            try
            {
                for (int i = 0; i < 3; ++i)
                    for (int j = 0; j < 3; ++j)
                        if (Math.Abs(RotMatrix[i, j] - m2[i, j]) > epsilon)
                            return false;
                return true;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsHomogeneous
        {
            // Same test as IsOrthogonal; ToEulerAngles uses it as its gate.
            get { return IsOrthogonal; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsOrthogonal
        {
            get
            {
                // True when |det| lies strictly between 0.9 and 1.1, so a reflection with det -1
                // passes too. Only the determinant is tested: diag(2, 0.5, 1) has det 1 and
                // passes.
                return Math.Abs(Determinant) - 1 < 0.1 && Math.Abs(Determinant) - 1 > -0.1;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsZero
        {
            get
            {
                // Reference test against the shared Zero instance, so an all-zero matrix built any
                // other way, e.g. new Matrix3d(false), gives false.
                return ReferenceEquals(this, Zero);
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsIdentity
        {
            get
            {
                // Likewise true only for the shared Identity object, not for new Matrix3d() or
                // RotZ(0).
                return ReferenceEquals(this, Identity);
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public double MaxNorm
        {
            get
            {
                // Largest absolute entry; for RotZ(90), whose entries are 0, 1 and -1 up to
                // rounding, it is 1.
                return Math.Max(Math.Max(Math.Max(Math.Max(Math.Abs(RotMatrix[0, 0]), Math.Abs(RotMatrix[0, 1])), Math.Abs(RotMatrix[0, 2])),
                                         Math.Max(Math.Max(Math.Abs(RotMatrix[1, 0]), Math.Abs(RotMatrix[1, 1])), Math.Abs(RotMatrix[1, 2]))),
                                         Math.Max(Math.Max(Math.Abs(RotMatrix[2, 0]), Math.Abs(RotMatrix[2, 1])), Math.Abs(RotMatrix[2, 2])));
            }
        }
        #endregion

        #region Convert to String:
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string newLine = Environment.NewLine;
            // Digits after the decimal point come from the application settings; a precision of 3
            // gives format F3, printing 1 as 1.000.
            var format = "F" + (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecisionOrientation).ToString();
            for (int i = 0; i < 3; ++i)
            {
                // One text line per row, entries separated by commas, and every row, the last
                // included, ends with a newline.
                sb.Append(RotMatrix[i, 0].ToString(format) + "," + RotMatrix[i, 1].ToString(format) + "," + RotMatrix[i, 2].ToString(format) + newLine);
            }
            return sb.ToString();
        }
        #endregion

        #region Comparisons:
        //Check equality:
        public static bool operator ==(Matrix3d mat1, Matrix3d mat2)
        {
            // A null operand is equal only to another null.
            if (ReferenceEquals(mat1, null)) return ReferenceEquals(mat2, null);
            // Tolerance is machine epsilon; a null mat2 makes EpsilonEqual log its exception and
            // return false.
            return mat1.EpsilonEqual(mat2, 2.220446049250313e-16);
        }

        //Check inequality:
        public static bool operator !=(Matrix3d mat1, Matrix3d mat2)
        {
            return !(mat1 == mat2);
        }
        #endregion

        #region Rotation Representations:
        public static Matrix3d AxisAngle(Vector3D axis, double angleDeg)
        {
            // Degrees in, radians for Cos and Sin. This is Rodrigues' formula, which gives a
            // rotation only for a unit-length axis, since the axis components are used as given.
            double angleRad = angleDeg * (Math.PI / 180.0);
            double c = Math.Cos(angleRad);
            double s = Math.Sin(angleRad);
            double t = 1.0f - c;

            double x2 = axis[0] * axis[0];
            double y2 = axis[1] * axis[1];
            double z2 = axis[2] * axis[2];
            double tmpxy = axis[0] * axis[1] * t;
            double tmpxz = axis[0] * axis[2] * t;
            double tmpyz = axis[1] * axis[2] * t;
            double tmpxs = axis[0] * s;
            double tmpys = axis[1] * s;
            double tmpzs = axis[2] * s;

            // Rows are passed in order with bRows true. Example: axis Z at 90 degrees gives c 0, s
            // 1, t 1 and rows (0, -1, 0), (1, 0, 0), (0, 0, 1), which turn the X axis into the Y
            // axis, counter-clockwise seen from +Z.
            return new Matrix3d(x2 * t + c,   tmpxy - tmpzs, tmpxz + tmpys,
                                 tmpxy + tmpzs, y2 * t + c,   tmpyz - tmpxs,
                                 tmpxz - tmpys, tmpyz + tmpxs, z2 * t + c, true);
        }

        public static Matrix3d FromEulerAngles(RPW rpw, EulerType eulerType = EulerType.EulerRxRypRzpp)
        {
            // For EulerQuaternion or an unknown type, this returns a new identity matrix.
            Matrix3d matRpw = new Matrix3d(true);
            // Angles are in degrees and go straight to RotX, RotY and RotZ.
            double roll  = rpw.Roll;
            double pitch = rpw.Pitch;
            double yaw   = rpw.Yaw;
            switch (eulerType)
            {
                // Products act right to left on a vector: here yaw about Z first, then pitch about
                // Y, then roll about X in fixed axes, the same matrix as intrinsic X, Y', Z''.
                case EulerType.EulerRxRypRzpp: matRpw = RotX(roll) * RotY(pitch) * RotZ(yaw); break;
                case EulerType.EulerRzRypRxpp: matRpw = RotZ(yaw)  * RotY(pitch) * RotX(roll);break;
                // For the Z-Y-Z and Z-X-Z types, roll and yaw are the first and third Z angles and
                // pitch is the middle one.
                case EulerType.EulerRzRypRzpp: matRpw = RotZ(roll) * RotY(pitch) * RotZ(yaw); break;
                case EulerType.EulerRzRxpRzpp: matRpw = RotZ(roll) * RotX(pitch) * RotZ(yaw); break;
                case EulerType.EulerRxRyRz:    matRpw = RotZ(yaw)  * RotY(pitch) * RotX(roll);break;
                case EulerType.EulerRzRyRx:    matRpw = RotX(roll) * RotY(pitch) * RotZ(yaw); break;
                default:        break;
            }
            return matRpw;
        }
        public static Matrix3d FromEulerAngles(double roll, double pitch, double yaw, EulerType eulerType = EulerType.EulerRxRypRzpp)
        {
            return FromEulerAngles(new RPW(roll, pitch, yaw), eulerType);
        }
        
        public static Matrix3d RotX(double angleDeg)
        {
            return Matrix3d.AxisAngle(Vector3D.AxisX, angleDeg);
        }
        public static Matrix3d RotY(double angleDeg)
        {
            return Matrix3d.AxisAngle(Vector3D.AxisY, angleDeg);
        }
        public static Matrix3d RotZ(double angleDeg)
        {
            return Matrix3d.AxisAngle(Vector3D.AxisZ, angleDeg);
        }
        #endregion Rotation Representations
        #region Setters:
        public void SetMatrix(MathNet.Numerics.LinearAlgebra.Matrix<double> rhs)
        {
            // A matrix that is not 3x3 is ignored without logging. Unlike the constructors, rhs is
            // stored rather than copied, so later edits to rhs change this matrix and the reverse.
            // A null rhs throws here, since there is no try/catch.
            if (rhs.RowCount == _size && rhs.ColumnCount == _size)
                RotMatrix = rhs;
        }
        #endregion

        #region Vector Rotation by Matrix Math:
        public Vector3D Rotate(Vector3D orgVec)
        {
            // Same as this * orgVec, so it returns null if the multiply fails.
            return this * orgVec;
        }

        public Point3D Rotate(Point3D orgVec)
        {
            return this * orgVec;
        }
        #endregion
    }
}
