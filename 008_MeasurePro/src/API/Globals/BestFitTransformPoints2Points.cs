/*
 * Finds the rotation, translation and optional uniform scale that best map the source points onto
 * the reference points in the least-squares sense. The constructor or either list setter stores
 * the two lists and clears the processed flag. Fit then checks them, centres both sets, and takes
 * the SVD of their 3×3 cross-covariance to get the rotation. From that it derives scale and
 * translation, then computes the per-point residuals and sets the flag. Until a Fit succeeds, the
 * getters return neutral defaults instead of stale results.
 */
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;

namespace API.Globals
{
    public class BestFitTransformPoints2Points
    {
        private bool _isProcessed;
        private Matrix3d _rotation;
        private Vector3D _translation;
        private double _bestFitScaleFactor;
        /// <summary>
        /// List of 3D points that is the reference points that the srcPts will be transformed to be best fit.
        /// </summary>
        private List<Point3D> _referencePts;
        /// <summary>
        /// List of 3D points that is the source points that will be transformed to be best fit with respect to reference points (destPts)
        /// </summary>
        private List<Point3D> _correspondingPts;
        /// <summary>
        /// Residual error after best fit
        /// </summary>
        private List<Vector3D> _residualError = null;

        /// <param name="destPts">Destination points (points that you want scrPts to best fit to)</param>
        /// <param name="srcPts">Source points (points that you want best fit to destPts)</param>
        public BestFitTransformPoints2Points(List<Point3D> destPts, List<Point3D> srcPts)
        {
            // Both lists must be non-null. Lists of different lengths are never stored, so a later
            // Fit stops at the null check and returns false.
            if (destPts.Count != srcPts.Count)
                return;
            ReferencePts = destPts;
            CorrespondingPts = srcPts;
        }

        public List<Point3D> ReferencePts 
        { 
            get => _referencePts;
            set
            {
                _referencePts = value;
                _isProcessed = false;
            }
        }
        
        public List<Point3D> CorrespondingPts 
        { 
            get => _correspondingPts;
            set
            {
                _correspondingPts = value;
                _isProcessed = false;
            }
        }

        /// <summary>
        /// Before a successful fit this returns a zero matrix, not the identity.
        /// </summary>
        public Matrix3d GetRotation() => _isProcessed? _rotation :  Matrix3d.Zero;

        public Vector3D GetTranslation() => _isProcessed ? _translation : Vector3D.Zero;

        /// <summary>
        /// The scale defaults to 1 so that an unfitted result applies no scaling.
        /// </summary>
        public double GetScaleFactor() => _isProcessed? _bestFitScaleFactor : 1;

        public List<Vector3D> GetBestFitError() => _isProcessed? _residualError : new List<Vector3D>();



        /// <param name="withScale">are you allowing scale change when best fitting</param>
        public bool Fit(out ResidualStatistics statistics, bool withScale = false)
        {
            statistics = new ResidualStatistics();
            try
            {
                if (ReferencePts == null || CorrespondingPts == null)
                {
                    LogError.logger.Warn($"Either ReferencePts or CorrespondingPts is null");
                    return false;
                }

                if (ReferencePts.Count != CorrespondingPts.Count)
                {
                    LogError.logger.Warn($"ReferencePts.Count != CorrespondingPts.Count, ReferencePts.Count: {ReferencePts.Count}, CorrespondingPts.Count: {CorrespondingPts.Count}");
                    return false;
                }
                if (ReferencePts.Count < 3)
                {
                    LogError.logger.Warn($"ReferencePts.Count < 3{ReferencePts.Count}");
                    return false;
                }
                // After the transpose, each column is one point and the three rows are X, Y and Z.
                var x = ConvertToMathNetMatrix(CorrespondingPts).Transpose();   // first point set p
                var y = ConvertToMathNetMatrix(ReferencePts).Transpose();       // second point set q

                // Adding a row of ones catches degenerate input. Three collinear points such as
                // (0,0,0), (1,0,0) and (2,0,0) give rank 2 and are rejected, while three
                // non-collinear points give rank 3. InsertRow returns a new matrix, so x keeps
                // three rows.
                if (x.InsertRow(3, Vector<double>.Build.Dense(x.ColumnCount, 1.0)).Rank() < 3)
                {
                    LogError.logger.Warn($"x.Rank() < 3");
                    return false;
                }

                // These objects are created once and reused by later fits, which overwrite their
                // values.
                if (_rotation == null || _translation == null)
                {
                    _rotation = new Matrix3d(true);
                    _translation = new Vector3D();
                }
                // Summing each row and dividing by the point count gives the centroid of each set.
                var meanOfX = x.RowSums() / x.ColumnCount;
                var meanOfY = y.RowSums() / y.ColumnCount;
                // The random fill does not matter, because the loop below overwrites every column
                // with centred coordinates.
                var p = Matrix<double>.Build.Random(x.RowCount, x.ColumnCount);
                var q = Matrix<double>.Build.Random(y.RowCount, y.ColumnCount);
                for (var i = 0; i < x.ColumnCount; i++)
                {
                    p.SetColumn(i, x.Column(i) - meanOfX);
                    q.SetColumn(i, y.Column(i) - meanOfY);

                }
                // calculate singular values
                Svd<double> svdResult = (q * p.Transpose()).Svd(true);
                //--- General best fit transformation calculations on point sets surface(Rigid body transformation)
                Matrix<double> reflectionMatrix = Matrix<double>.Build.DenseIdentity(3);
                // construction of reflection matrix
                reflectionMatrix.SetDiagonal(new double[] {1, 1, Math.Sign(svdResult.U.Determinant() * svdResult.VT.Transpose().Determinant())});
                // The third diagonal entry is -1 when U and V have opposite orientation. This
                // flips the last axis so that the result is a proper rotation rather than a mirror
                // image.
                var rotationMatrix = svdResult.U * reflectionMatrix * svdResult.VT;
                _rotation.SetMatrix(rotationMatrix);
                // Scale factor est
                if (withScale)
                {
                    // The scale is the sum of the adjusted singular values divided by the spread
                    // of the centred source points. For example, if the reference is the source
                    // rotated and doubled, with a spread of 10, the singular values sum to 20 and
                    // the scale is 2.
                    var trace_SigmaR = (svdResult.W * reflectionMatrix).Trace();
                    var trace = 0.0;
                    for (var i = 0; i < x.ColumnCount; i++)
                        trace += p[0, i] * p[0, i] + p[1, i] * p[1, i] + p[2, i] * p[2, i];
                    _bestFitScaleFactor = trace_SigmaR / trace;
                }
                else
                {
                    _bestFitScaleFactor = 1;
                }

                // The translation maps the scaled, rotated source centroid onto the reference
                // centroid. For example, with no rotation, a scale of 1 and centroids (1,1,1) and
                // (3,1,1), t is (2,0,0).
                var t = meanOfY - _bestFitScaleFactor * rotationMatrix * meanOfX;              // translation estimation
                _translation.x = t[0];
                _translation.y = t[1];
                _translation.z = t[2];

                if (_residualError == null)
                {
                    _residualError = new List<Vector3D>();
                }
                else
                {
                    _residualError.Clear();
                }
                for (var i = 0; i < x.ColumnCount; i++)
                {
                    // Each residual is the reference point minus the transformed source point, in
                    // reference coordinates.
                    var e = y.Column(i) - (_bestFitScaleFactor * rotationMatrix * x.Column(i) + t);
                    _residualError.Add(new Vector3D(e[0], e[1], e[2]));
                }
                _isProcessed = true;
                // Built through GetBestFitError after the flag is set, so it sees the residuals
                // just computed.
                statistics = new ResidualStatistics(GetBestFitError());
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return false;
        }

        /// <summary>
        /// Returns one row per point, with columns X, Y and Z. The random initial values are all
        /// overwritten.
        /// </summary>
        MathNet.Numerics.LinearAlgebra.Matrix<double> ConvertToMathNetMatrix(List<Point3D> points)
        {
            var numPoints = points.Count;
            var pointsMatrix = Matrix<double>.Build.Random(numPoints, 3);

            for (var i = 0; i < numPoints; i++)
            {
                pointsMatrix[i, 0] = points[i].X;
                pointsMatrix[i, 1] = points[i].Y;
                pointsMatrix[i, 2] = points[i].Z;
            }
            return pointsMatrix;
        }
    }
}
