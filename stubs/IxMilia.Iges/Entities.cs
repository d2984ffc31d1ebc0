// Stand-in for IxMilia.Iges.Entities (IxMilia.Iges library): the IGES entities MeasurePro exports, each with its parameter data.
using System.Collections.Generic;

namespace IxMilia.Iges.Entities
{
    public enum IgesSplineCurveType { Custom = 0, Line = 1, CircularArc = 2, EllipticalArc = 3, ParabolicArc = 4, HyperbolicArc = 5 }

    public abstract class IgesEntity
    {
        /// <summary>IGES entity type number (directory entry field 1).</summary>
        public abstract int EntityType { get; }
        public virtual int FormNumber => 0;
        /// <summary>Up to eight characters, written to directory entry field 18.</summary>
        public string EntityLabel { get; set; }
        /// <summary>Parameter data after the entity type number, in IGES order.</summary>
        internal abstract IEnumerable<object> Parameters();
    }

    /// <summary>Point (type 116).</summary>
    public class IgesLocation : IgesEntity
    {
        public IgesLocation(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public override int EntityType => 116;
        internal override IEnumerable<object> Parameters() => new object[] { X, Y, Z, 0 };
    }

    /// <summary>Unbounded plane A*X + B*Y + C*Z = D (type 108, form 0).</summary>
    public class IgesPlane : IgesEntity
    {
        public double PlaneCoefficientA { get; set; }
        public double PlaneCoefficientB { get; set; }
        public double PlaneCoefficientC { get; set; }
        public double PlaneCoefficientD { get; set; }
        public override int EntityType => 108;
        internal override IEnumerable<object> Parameters() =>
            new object[] { PlaneCoefficientA, PlaneCoefficientB, PlaneCoefficientC, PlaneCoefficientD, 0, 0.0, 0.0, 0.0, 0.0 };
    }

    /// <summary>Line segment (type 110).</summary>
    public class IgesLine : IgesEntity
    {
        public IgesLine(IgesPoint p1, IgesPoint p2) { P1 = p1; P2 = p2; }
        public IgesPoint P1 { get; set; }
        public IgesPoint P2 { get; set; }
        public override int EntityType => 110;
        internal override IEnumerable<object> Parameters() => new object[] { P1.X, P1.Y, P1.Z, P2.X, P2.Y, P2.Z };
    }

    /// <summary>Rational B-spline curve (type 126); the degree is knots - control points - 1.</summary>
    public class IgesRationalBSplineCurve : IgesEntity
    {
        public bool IsPlanar { get; set; }
        public bool IsClosed { get; set; }
        public bool IsPolynomial { get; set; }
        public bool IsPeriodic { get; set; }
        public IgesSplineCurveType CurveType { get; set; }
        public List<double> KnotValues { get; } = new List<double>();
        public List<double> Weights { get; } = new List<double>();
        public List<IgesPoint> ControlPoints { get; } = new List<IgesPoint>();
        public IgesVector Normal { get; set; }
        public override int EntityType => 126;
        public override int FormNumber => (int)CurveType;

        internal override IEnumerable<object> Parameters()
        {
            int k = ControlPoints.Count - 1;
            int degree = KnotValues.Count - ControlPoints.Count - 1;
            var p = new List<object> { k, degree, IsPlanar ? 1 : 0, IsClosed ? 1 : 0, IsPolynomial ? 1 : 0, IsPeriodic ? 1 : 0 };
            foreach (double knot in KnotValues) p.Add(knot);
            foreach (double weight in Weights) p.Add(weight);
            foreach (IgesPoint c in ControlPoints) { p.Add(c.X); p.Add(c.Y); p.Add(c.Z); }
            // The parameter range is read from the knots at indices degree and k + 1. With four
            // control points and the seven knots 0,0,0,0.5,1,1,1, the degree is 2 and k is 3,
            // giving knots[2] = 0 and knots[4] = 1. IxMilia's curve writes the StartParameter and
            // EndParameter it is given.
            p.Add(KnotValues.Count > 0 ? KnotValues[degree] : 0.0);
            p.Add(KnotValues.Count > 0 ? KnotValues[k + 1] : 0.0);
            p.Add(Normal.X); p.Add(Normal.Y); p.Add(Normal.Z);
            return p;
        }
    }

    /// <summary>Sphere (type 158).</summary>
    public class IgesSphere : IgesEntity
    {
        public IgesSphere(double radius, IgesPoint center) { Radius = radius; Center = center; }
        public double Radius { get; set; }
        public IgesPoint Center { get; set; }
        public override int EntityType => 158;
        internal override IEnumerable<object> Parameters() => new object[] { Radius, Center.X, Center.Y, Center.Z };
    }

    /// <summary>Right circular cylinder (type 154).</summary>
    public class IgesRightCircularCylinder : IgesEntity
    {
        public double Height { get; set; }
        public double Radius { get; set; }
        public IgesPoint FirstFaceCenter { get; set; }
        public IgesVector AxisDirection { get; set; } = new IgesVector(0, 0, 1);
        public override int EntityType => 154;
        internal override IEnumerable<object> Parameters() =>
            new object[] { Height, Radius, FirstFaceCenter.X, FirstFaceCenter.Y, FirstFaceCenter.Z, AxisDirection.X, AxisDirection.Y, AxisDirection.Z };
    }

    /// <summary>Right circular cone frustum (type 156).</summary>
    public class IgesRightCircularConeFrustrum : IgesEntity
    {
        public double Height { get; set; }
        public double LargeFaceRadius { get; set; }
        public double SmallFaceRadius { get; set; }
        public IgesPoint LargeFaceCenter { get; set; }
        public IgesVector AxisDirection { get; set; } = new IgesVector(0, 0, 1);
        public override int EntityType => 156;
        internal override IEnumerable<object> Parameters() =>
            new object[] { Height, LargeFaceRadius, SmallFaceRadius, LargeFaceCenter.X, LargeFaceCenter.Y, LargeFaceCenter.Z, AxisDirection.X, AxisDirection.Y, AxisDirection.Z };
    }
}
