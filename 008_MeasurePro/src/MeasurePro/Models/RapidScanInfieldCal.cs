/*
 * Wraps native functions in RapidScanInfieldCal.dll, and each public method forwards its arguments
 * unchanged to one import. The only managed state is calculatedResults, which Calculate hands to
 * the native Solve to fill, so any ordering between initializing, loading, solving and deleting is
 * left to the native library and the caller.
 */
using System.Runtime.InteropServices;

namespace MeasurePro.Models
{
    public class RapidScanInfieldCal
    {
        [DllImport("RapidScanInfieldCal.dll")]
        static extern void InitializeRsInfieldSolver();

        [DllImport("RapidScanInfieldCal.dll")]
        static extern void DeleteRsInfieldSolver();

        [DllImport("RapidScanInfieldCal.dll")]
        static extern void LoadPointClouds(double[] allpts, int ptLength, int[] ptCount, int nCount);

        [DllImport("RapidScanInfieldCal.dll")]
        static extern void LoadSMRs(float[] smrPos, int nSMRCount, int shotNum);

        [DllImport("RapidScanInfieldCal.dll")]
        static extern void Solve([Out] float[] results);

        [DllImport("RapidScanInfieldCal.dll")]
        static extern bool TransformCalculation(double[] srcCoords, double[] dstCoords, int num, [In] [Out] double[] matrix);

        /// <summary>
        /// Thirteen-element buffer that the native Solve writes into through [Out]; the same array
        /// is reused, so each Calculate overwrites the previous results in place.
        /// </summary>
        public float[] calculatedResults = new float[13];

        public void Initialize()
        {
            InitializeRsInfieldSolver();
        }

        public void Delete()
        {
            DeleteRsInfieldSolver();
        }

        public void LoadSpherePts(double[] allpts, int ptLength, int[] ptCount, int nCount)
        {
            LoadPointClouds(allpts, ptLength, ptCount, nCount);
        }

        public void LoadMeasuredSmrs(float[] smrPos, int nSMRCount, int shotNum)
        {
            LoadSMRs(smrPos, nSMRCount, shotNum);
        }

        public void Calculate()
        {
            Solve(calculatedResults);
        }

        /// <summary>
        /// Allocates a fresh 16-element matrix for the native call to fill through [In][Out] and
        /// returns the native function's bool unchanged.
        /// </summary>
        public bool CalculateTransform(double[] srcCoords, double[] dstCoords, int num, out double[] matrix)
        {
            matrix = new double[16];
            return TransformCalculation(srcCoords, dstCoords, num, matrix);
        }
    }
}
