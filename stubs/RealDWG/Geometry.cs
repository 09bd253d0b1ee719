// Stand-in for RealDWG (CAD drawing database library): geometry part - points, vectors,
// 4x4 affine matrices, bounding boxes, 2D lines and tolerances, as the add-in uses them.
using System;
using RtEx = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Tolerance
    {
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
        public double EqualVector { get; }
        public double EqualPoint { get; }
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        /// <summary>
        /// Length and Cross are internal here, so the add-in cannot call them; Autodesk's Vector3d
        /// exposes a public Length property. In this stub they only feed Unit, DistanceTo,
        /// IsCodirectionalTo and the matrix code.
        /// </summary>
        internal double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        internal Vector3d Unit { get { double l = Length; return l < 1e-300 ? this : new Vector3d(X / l, Y / l, Z / l); } }
        internal Vector3d Cross(Vector3d b) => new Vector3d(Y * b.Z - Z * b.Y, Z * b.X - X * b.Z, X * b.Y - Y * b.X);

        public bool IsCodirectionalTo(Vector3d vector, Tolerance tolerance)
        {
            Vector3d a = Unit, b = vector.Unit;
            return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z).Length <= tolerance.EqualVector;
        }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double DistanceTo(Point3d point) => (point - this).Length;
        public Point3d TransformBy(Matrix3d leftSide) => leftSide.Apply(this);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
    }

    /// <summary>Row-major 4x4 affine matrix; a default value acts as the identity.</summary>
    public struct Matrix3d
    {
        readonly double[] m;
        internal Matrix3d(double[] a) { m = a; }
        internal double this[int r, int c] => m == null ? (r == c ? 1 : 0) : m[r * 4 + c];
        internal static Matrix3d Identity => new Matrix3d(null);

        static Matrix3d Make(double[,] r, Vector3d t)
        {
            return new Matrix3d(new[] { r[0, 0], r[0, 1], r[0, 2], t.X, r[1, 0], r[1, 1], r[1, 2], t.Y,
                                        r[2, 0], r[2, 1], r[2, 2], t.Z, 0, 0, 0, 1 });
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var o = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    for (int k = 0; k < 4; k++) o[r * 4 + c] += a[r, k] * b[k, c];
            return new Matrix3d(o);
        }

        public Matrix3d PreMultiplyBy(Matrix3d leftSide) => leftSide * this;

        public static Matrix3d Displacement(Vector3d vector) => Make(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, vector);

        public static Matrix3d Scaling(double scaleAll, Point3d center)
        {
            double k = 1 - scaleAll;
            return Make(new double[,] { { scaleAll, 0, 0 }, { 0, scaleAll, 0 }, { 0, 0, scaleAll } },
                        new Vector3d(center.X * k, center.Y * k, center.Z * k));
        }

        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.Unit;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new double[,] {
                { c + u.X * u.X * t, u.X * u.Y * t - u.Z * s, u.X * u.Z * t + u.Y * s },
                { u.Y * u.X * t + u.Z * s, c + u.Y * u.Y * t, u.Y * u.Z * t - u.X * s },
                { u.Z * u.X * t - u.Y * s, u.Z * u.Y * t + u.X * s, c + u.Z * u.Z * t } };
            var rot = Make(r, new Vector3d(0, 0, 0));
            Point3d rc = rot.Apply(center);
            return Make(r, center - rc);
        }

        /// <summary>Maps the XY plane onto the plane with the given normal (arbitrary-axis rule for its X axis).</summary>
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Vector3d n = normal.Unit;
            Vector3d ax = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? new Vector3d(0, 1, 0) : new Vector3d(0, 0, 1)).Cross(n).Unit;
            Vector3d ay = n.Cross(ax).Unit;
            return Make(new double[,] { { ax.X, ay.X, n.X }, { ax.Y, ay.Y, n.Y }, { ax.Z, ay.Z, n.Z } }, new Vector3d(0, 0, 0));
        }

        public Matrix3d Inverse()
        {
            double a = this[0, 0], b = this[0, 1], c = this[0, 2], d = this[1, 0], e = this[1, 1], f = this[1, 2], g = this[2, 0], h = this[2, 1], i = this[2, 2];
            double det = a * (e * i - f * h) - b * (d * i - f * g) + c * (d * h - e * g);
            if (Math.Abs(det) < 1e-300) throw new RtEx("eDegenerateGeometry");
            var r = new double[,] {
                { (e * i - f * h) / det, (c * h - b * i) / det, (b * f - c * e) / det },
                { (f * g - d * i) / det, (a * i - c * g) / det, (c * d - a * f) / det },
                { (d * h - e * g) / det, (b * g - a * h) / det, (a * e - b * d) / det } };
            double tx = this[0, 3], ty = this[1, 3], tz = this[2, 3];
            return Make(r, new Vector3d(-(r[0, 0] * tx + r[0, 1] * ty + r[0, 2] * tz),
                                        -(r[1, 0] * tx + r[1, 1] * ty + r[1, 2] * tz),
                                        -(r[2, 0] * tx + r[2, 1] * ty + r[2, 2] * tz)));
        }

        internal Point3d Apply(Point3d p) => new Point3d(
            this[0, 0] * p.X + this[0, 1] * p.Y + this[0, 2] * p.Z + this[0, 3],
            this[1, 0] * p.X + this[1, 1] * p.Y + this[1, 2] * p.Z + this[1, 3],
            this[2, 0] * p.X + this[2, 1] * p.Y + this[2, 2] * p.Z + this[2, 3]);
        internal Vector3d ApplyV(Vector3d v) => new Vector3d(
            this[0, 0] * v.X + this[0, 1] * v.Y + this[0, 2] * v.Z,
            this[1, 0] * v.X + this[1, 1] * v.Y + this[1, 2] * v.Z,
            this[2, 0] * v.X + this[2, 1] * v.Y + this[2, 2] * v.Z);
        /// <summary>Length of the transformed X unit vector (the scale for uniform transforms).</summary>
        internal double Scale => ApplyV(new Vector3d(1, 0, 0)).Length;
        /// <summary>Angle of the transformed X axis in the XY plane.</summary>
        internal double Angle { get { var v = ApplyV(new Vector3d(1, 0, 0)); return Math.Atan2(v.Y, v.X); } }
        internal bool Mirrors => this[0, 0] * this[1, 1] - this[0, 1] * this[1, 0] < 0;
    }

    public struct Extents3d
    {
        internal bool ok;
        Point3d lo, hi;

        public Extents3d(Point3d min, Point3d max)
        {
            if (min.X > max.X || min.Y > max.Y || min.Z > max.Z) throw new RtEx("eInvalidExtents");
            lo = min; hi = max; ok = true;
        }

        /// <summary>An empty box reports the origin for both corners.</summary>
        public Point3d MinPoint => lo;
        public Point3d MaxPoint => hi;

        public void AddPoint(Point3d point)
        {
            if (!ok) { lo = hi = point; ok = true; return; }
            lo = new Point3d(Math.Min(lo.X, point.X), Math.Min(lo.Y, point.Y), Math.Min(lo.Z, point.Z));
            hi = new Point3d(Math.Max(hi.X, point.X), Math.Max(hi.Y, point.Y), Math.Max(hi.Z, point.Z));
        }

        public void AddExtents(Extents3d src)
        {
            if (!src.ok) return;
            AddPoint(src.lo);
            AddPoint(src.hi);
        }

        public void TransformBy(Matrix3d mat)
        {
            if (!ok) return;
            Point3d a = lo, b = hi;
            ok = false;
            for (int k = 0; k < 8; k++)
                AddPoint(mat.Apply(new Point3d((k & 1) == 0 ? a.X : b.X, (k & 2) == 0 ? a.Y : b.Y, (k & 4) == 0 ? a.Z : b.Z)));
        }
    }

    /// <summary>Infinite 2D line through a point along a direction.</summary>
    public struct Line2d
    {
        readonly Point2d p;
        readonly Vector2d d;
        public Line2d(Point2d point, Vector2d direction) { p = point; d = direction; }
        public Line2d(Point2d point1, Point2d point2) { p = point1; d = new Vector2d(point2.X - point1.X, point2.Y - point1.Y); }

        double Len => Math.Sqrt(d.X * d.X + d.Y * d.Y);

        public bool IsParallelTo(Line2d line, Tolerance tolerance)
        {
            double l1 = Len, l2 = line.Len;
            if (l1 < 1e-300 || l2 < 1e-300) return false;
            return Math.Abs((d.X * line.d.Y - d.Y * line.d.X) / (l1 * l2)) <= tolerance.EqualVector;
        }

        public double GetDistanceTo(Point2d point)
        {
            double l = Len, vx = point.X - p.X, vy = point.Y - p.Y;
            if (l < 1e-300) return Math.Sqrt(vx * vx + vy * vy);
            return Math.Abs(d.X * vy - d.Y * vx) / l;
        }
    }
}
