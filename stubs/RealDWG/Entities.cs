// Stand-in for RealDWG (CAD drawing database library): entity part - lines, arcs, lightweight
// polylines, texts and attributes, block references, viewports and planar regions, with their
// extents, transforms and the polygon arithmetic regions need.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using RtEx = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// These enums are empty in this stub, unlike RealDWG, which names the text alignment and
    /// attachment modes. Any mode value used here is just a number that is saved as a long and read
    /// back.
    /// </summary>
    public enum TextHorizontalMode { }
    public enum TextVerticalMode { }
    public enum AttachmentPoint { }
    /// <summary>
    /// Only intersection is offered in this stub, unlike RealDWG, whose enum also has union and
    /// subtraction.
    /// </summary>
    public enum BooleanOperationType { BoolIntersect }

    public abstract class Entity : DBObject
    {
        internal string layer = "0";
        internal int color = 256;

        /// <summary>Layer name; inside a database the layer must exist.</summary>
        public string Layer
        {
            get => layer;
            set { if (db != null && !db.Layers.Has(value)) throw new RtEx("eKeyNotFound"); layer = value ?? "0"; }
        }

        /// <summary>Id of the entity's layer record (null while the entity is in no database).</summary>
        public ObjectId LayerId
        {
            get => db?.Layers.Find(layer)?.ObjectId ?? ObjectId.Null;
            set
            {
                var r = value.Db?.Get<LayerTableRecord>(value) ?? throw new RtEx("eInvalidInput");
                if (db != null && value.Db != db) throw new RtEx("eWrongDatabase");
                layer = r.Name;
            }
        }

        /// <summary>Colour index: 0 by block, 1-255, 256 by layer (the default).</summary>
        public int ColorIndex
        {
            get => color;
            set { if (value < 0 || value > 256) throw new RtEx("eInvalidColorIndex"); color = value; }
        }

        public void SetDatabaseDefaults() => SetDatabaseDefaults(HostApplicationServices.WorkingDatabase);
        /// <summary>
        /// Colour is always reset to 256 (by layer) here, whatever the database's current colour
        /// is, unlike RealDWG, which takes the database's current colour. Only the layer is taken
        /// from the database, and a null database gives layer "0".
        /// </summary>
        public void SetDatabaseDefaults(Database database) { layer = database?.clayer ?? "0"; color = 256; }

        /// <summary>Bounding box of the geometry; throws eInvalidExtents when there is none.</summary>
        public Extents3d GeometricExtents
        {
            get
            {
                var e = new Extents3d();
                AddExt(ref e);
                if (!e.ok) throw new RtEx("eInvalidExtents");
                return e;
            }
        }

        /// <summary>
        /// The base does nothing in this stub, unlike RealDWG, where every entity moves under the
        /// matrix. So an entity type that does not override this, such as Polyline2d, stays where
        /// it is.
        /// </summary>
        public virtual void TransformBy(Matrix3d transform) { }
        /// <summary>
        /// Only Polyline overrides this in this stub, so a BlockReference throws eNotApplicable
        /// here, unlike RealDWG, which explodes an insert into copies of the block's entities.
        /// </summary>
        public virtual void Explode(DBObjectCollection entitySet) => throw new RtEx("eNotApplicable");

        internal virtual void AddExt(ref Extents3d e) { }
        internal virtual void OnAppended() { }
        internal override void Save(F f) => f.W(layer).W(color);
        internal override void Load(F f) { layer = f.S(); color = (int)f.L(); }
    }

    public class Line : Entity
    {
        internal Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }
        public Point3d StartPoint { get; internal set; }
        public Point3d EndPoint { get; internal set; }

        public override void TransformBy(Matrix3d transform) { StartPoint = transform.Apply(StartPoint); EndPoint = transform.Apply(EndPoint); }
        internal override void AddExt(ref Extents3d e) { e.AddPoint(StartPoint); e.AddPoint(EndPoint); }
        internal override void Save(F f) { base.Save(f); f.W(StartPoint).W(EndPoint); }
        internal override void Load(F f) { base.Load(f); StartPoint = f.P(); EndPoint = f.P(); }
    }

    /// <summary>Counter-clockwise arc about Normal (the Z axis here); angles in radians.</summary>
    public class Arc : Entity
    {
        internal Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }
        public Point3d Center { get; internal set; }
        public double Radius { get; internal set; }
        public double StartAngle { get; internal set; }
        public double EndAngle { get; internal set; }
        public Vector3d Normal { get; internal set; } = new Vector3d(0, 0, 1);

        Point3d At(double a) => new Point3d(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z);

        /// <summary>Points along the arc, start to end, at most 5.625 degrees apart.</summary>
        internal List<Point3d> Samples()
        {
            double sw = EndAngle - StartAngle;
            while (sw <= 1e-12) sw += 2 * Math.PI;
            while (sw > 2 * Math.PI + 1e-12) sw -= 2 * Math.PI;
            int n = Math.Max(2, (int)Math.Ceiling(sw / (Math.PI / 32)));
            return Enumerable.Range(0, n + 1).Select(k => At(StartAngle + sw * k / n)).ToList();
        }

        /// <summary>
        /// Only the centre and the two end points are mapped. Normal is never changed, so the arc
        /// stays counter-clockwise about Z, unlike RealDWG, which also transforms the normal. With
        /// a mirror, the ends are swapped to keep the sweep counter-clockwise.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            Point3d c = transform.Apply(Center), a = transform.Apply(At(StartAngle)), b = transform.Apply(At(EndAngle));
            if (transform.Mirrors) { Point3d t = a; a = b; b = t; }
            Center = c;
            Radius = c.DistanceTo(a);
            StartAngle = Math.Atan2(a.Y - c.Y, a.X - c.X);
            EndAngle = Math.Atan2(b.Y - c.Y, b.X - c.X);
        }

        /// <summary>
        /// Extents come from the sampled points. For a quarter arc of radius 1 from 0 to 90
        /// degrees, the box is (0,0)-(1,1), because the end points lie on the axes. An arc whose
        /// top lies between two samples can come out slightly short.
        /// </summary>
        internal override void AddExt(ref Extents3d e) { foreach (Point3d p in Samples()) e.AddPoint(p); }
        internal override void Save(F f) { base.Save(f); f.W(Center).W(Radius).W(StartAngle).W(EndAngle).W(Normal); }
        internal override void Load(F f) { base.Load(f); Center = f.P(); Radius = f.D(); StartAngle = f.D(); EndAngle = f.D(); Normal = f.V(); }
    }

    /// <summary>Lightweight polyline in the XY plane: vertices with bulge and widths.</summary>
    public class Polyline : Entity
    {
        internal struct Vx { internal double X, Y, B, W0, W1; }
        internal List<Vx> v = new List<Vx>();

        public Polyline() { }
        public Polyline(int vertices) { v.Capacity = Math.Max(0, vertices); }
        public bool Closed { get; set; }

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            if (index < 0 || index > v.Count) throw new RtEx("eInvalidIndex");
            v.Insert(index, new Vx { X = pt.X, Y = pt.Y, B = bulge, W0 = startWidth, W1 = endWidth });
        }

        int Segs => v.Count < 2 ? 0 : Closed ? v.Count : v.Count - 1;

        /// <summary>Segment i as a Line, or an Arc when the start vertex has a bulge.</summary>
        Entity Seg(int i)
        {
            Vx a = v[i], b = v[(i + 1) % v.Count];
            Entity e;
            if (Math.Abs(a.B) < 1e-12) e = new Line(new Point3d(a.X, a.Y, 0), new Point3d(b.X, b.Y, 0));
            else
            {
                double dx = b.X - a.X, dy = b.Y - a.Y, k = (1 - a.B * a.B) / (4 * a.B);
                var c = new Point3d((a.X + b.X) / 2 - dy * k, (a.Y + b.Y) / 2 + dx * k, 0);
                double a0 = Math.Atan2(a.Y - c.Y, a.X - c.X), a1 = Math.Atan2(b.Y - c.Y, b.X - c.X);
                e = a.B > 0 ? new Arc(c, Math.Sqrt((a.X - c.X) * (a.X - c.X) + (a.Y - c.Y) * (a.Y - c.Y)), a0, a1)
                            : new Arc(c, Math.Sqrt((a.X - c.X) * (a.X - c.X) + (a.Y - c.Y) * (a.Y - c.Y)), a1, a0);
            }
            e.layer = layer;
            e.color = color;
            return e;
        }

        public override void Explode(DBObjectCollection entitySet) { for (int i = 0; i < Segs; i++) entitySet.L.Add(Seg(i)); }

        /// <summary>
        /// Only X and Y are mapped, with Z taken as 0. Mirroring flips each bulge's sign, and
        /// widths are scaled by the matrix's scale factor.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            double s = transform.Scale;
            bool mir = transform.Mirrors;
            for (int i = 0; i < v.Count; i++)
            {
                Point3d p = transform.Apply(new Point3d(v[i].X, v[i].Y, 0));
                v[i] = new Vx { X = p.X, Y = p.Y, B = mir ? -v[i].B : v[i].B, W0 = v[i].W0 * s, W1 = v[i].W1 * s };
            }
        }

        internal override void AddExt(ref Extents3d e)
        {
            if (v.Count == 1) e.AddPoint(new Point3d(v[0].X, v[0].Y, 0));
            for (int i = 0; i < Segs; i++) Seg(i).AddExt(ref e);
        }

        internal override void Save(F f)
        {
            base.Save(f);
            f.W(Closed).W(v.Count);
            foreach (Vx x in v) f.W(x.X).W(x.Y).W(x.B).W(x.W0).W(x.W1);
        }
        internal override void Load(F f)
        {
            base.Load(f);
            Closed = f.B();
            v = new List<Vx>();
            for (long n = f.L(); n > 0; n--) v.Add(new Vx { X = f.D(), Y = f.D(), B = f.D(), W0 = f.D(), W1 = f.D() });
        }
    }

    /// <summary>Old-style 2D polyline: only named by the add-in; the stand-in never creates one.</summary>
    public class Polyline2d : Entity
    {
        internal Polyline2d() { }
    }

    public class DBText : Entity
    {
        public DBText() { }
        public ObjectId TextStyleId { get; set; }
        public string TextString { get; set; } = "";
        public Point3d Position { get; set; }
        public double Height { get; set; } = 1;
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        public AttachmentPoint Justify { get; set; }
        public bool IsMirroredInX { get; set; }
        public bool IsMirroredInY { get; set; }
        public Vector3d Normal { get; set; } = new Vector3d(0, 0, 1);
        public double Oblique { get; set; }
        public double Rotation { get; set; }
        public double Thickness { get; set; }
        public double WidthFactor { get; set; } = 1;
        public Point3d AlignmentPoint { get; set; }

        public override void TransformBy(Matrix3d transform)
        {
            Position = transform.Apply(Position);
            AlignmentPoint = transform.Apply(AlignmentPoint);
            Height *= transform.Scale;
            Rotation += transform.Angle;
            // The text's height and rotation follow the matrix's scale and angle. Mirror flags and
            // the oblique angle are left unchanged.
            Normal = transform.ApplyV(Normal).Unit;
        }

        // No font metrics in the stand-in: every character counts as 0.6 of the height wide.
        internal override void AddExt(ref Extents3d e)
        {
            double w = Math.Max(1, TextString.Length) * 0.6 * Height * WidthFactor, c = Math.Cos(Rotation), s = Math.Sin(Rotation);
            foreach (double[] q in new[] { new[] { 0, 0.0 }, new[] { w, 0 }, new[] { 0, Height }, new[] { w, Height } })
                e.AddPoint(new Point3d(Position.X + q[0] * c - q[1] * s, Position.Y + q[0] * s + q[1] * c, Position.Z));
        }

        /// <summary>Entity and text fields (what an attribute takes over from a definition).</summary>
        internal void SaveT(F f)
        {
            base.Save(f);
            f.W(TextStyleId).W(TextString).W(Position).W(Height).W((long)HorizontalMode).W((long)VerticalMode).W((long)Justify)
             .W(IsMirroredInX).W(IsMirroredInY).W(Normal).W(Oblique).W(Rotation).W(Thickness).W(WidthFactor).W(AlignmentPoint);
        }
        internal void LoadT(F f)
        {
            base.Load(f);
            TextStyleId = f.Id(); TextString = f.S(); Position = f.P(); Height = f.D();
            HorizontalMode = (TextHorizontalMode)f.L(); VerticalMode = (TextVerticalMode)f.L(); Justify = (AttachmentPoint)f.L();
            IsMirroredInX = f.B(); IsMirroredInY = f.B(); Normal = f.V(); Oblique = f.D(); Rotation = f.D(); Thickness = f.D();
            WidthFactor = f.D(); AlignmentPoint = f.P();
        }
        internal override void Save(F f) => SaveT(f);
        internal override void Load(F f) => LoadT(f);
    }

    public class AttributeDefinition : DBText
    {
        public AttributeDefinition() { }
        public string Tag { get; set; } = "";
        public string Prompt { get; set; } = "";

        internal override string Dxf => "ATTDEF";
        internal override void Save(F f) { SaveT(f); f.W(Tag).W(Prompt); }
        internal override void Load(F f) { LoadT(f); Tag = f.S(); Prompt = f.S(); }
    }

    public class AttributeReference : DBText
    {
        public AttributeReference() { }
        public string Tag { get; set; } = "";

        /// <summary>Takes text, tag and layer from the definition, placed by the block transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition attributeDefinition, Matrix3d transform)
        {
            var f = new F(attributeDefinition.db);
            attributeDefinition.SaveT(f);
            LoadT(f);
            Tag = attributeDefinition.Tag;
            TransformBy(transform);
        }

        internal override string Dxf => "ATTRIB";
        internal override void Save(F f) { SaveT(f); f.W(Tag); }
        internal override void Load(F f) { LoadT(f); Tag = f.S(); }
    }

    /// <summary>Attributes of a block reference, as ids once the reference is in a database.</summary>
    public sealed class AttributeCollection
    {
        readonly BlockReference r;
        internal AttributeCollection(BlockReference b) { r = b; }

        public IEnumerator<ObjectId> GetEnumerator() => r.atts.Where(a => !a.erased && a.db != null).Select(a => a.ObjectId).ToList().GetEnumerator();

        /// <summary>Adds the attribute; it joins the database with (or when) the reference does.</summary>
        public ObjectId AppendAttribute(AttributeReference attributeToAdd)
        {
            r.atts.Add(attributeToAdd);
            return r.db == null ? ObjectId.Null : r.db.Add(attributeToAdd, r.ObjectId);
        }
    }

    /// <summary>Insert of a block definition under a transform, with its attributes.</summary>
    public class BlockReference : Entity
    {
        internal ObjectId btr;
        internal Matrix3d xf = Matrix3d.Identity;
        internal List<AttributeReference> atts = new List<AttributeReference>();
        List<ObjectId> pend;
        [ThreadStatic] static int depth;

        internal BlockReference() { }
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            btr = blockTableRecord;
            xf = Matrix3d.Displacement(position - Point3d.Origin);
        }

        public ObjectId BlockTableRecord => btr;
        public Point3d Position => xf.Apply(Point3d.Origin);
        /// <summary>Block-to-world transform (insertion point, then any TransformBy).</summary>
        public Matrix3d BlockTransform => xf;
        public AttributeCollection AttributeCollection => new AttributeCollection(this);

        public override void TransformBy(Matrix3d transform)
        {
            xf = transform * xf;
            foreach (AttributeReference a in atts) a.TransformBy(transform);
        }

        public override object Clone()
        {
            var c = (BlockReference)base.Clone();
            c.pend = null;
            c.atts = atts.Where(a => !a.erased).Select(a => (AttributeReference)a.Clone()).ToList();
            return c;
        }

        internal override string Dxf => "INSERT";
        internal override void OnAppended() { foreach (AttributeReference a in atts) if (a.db == null) db.Add(a, ObjectId); }
        internal override void SetErased() { base.SetErased(); foreach (AttributeReference a in atts) a.erased = true; }

        internal override void AddExt(ref Extents3d e)
        {
            var b = btr.Db?.Get<BlockTableRecord>(btr);
            if (b != null && depth < 32)
            {
                depth++;
                try
                {
                    foreach (ObjectId i in b.Ids())
                    {
                        var en = b.db.objs[i.Handle] as Entity;
                        if (en == null || en is AttributeDefinition) continue;
                        var x = new Extents3d();
                        en.AddExt(ref x);
                        x.TransformBy(xf);
                        e.AddExtents(x);
                    }
                }
                finally { depth--; }
            }
            foreach (AttributeReference a in atts) if (!a.erased) a.AddExt(ref e);
        }

        internal override void Save(F f)
        {
            base.Save(f);
            f.W(btr);
            for (int k = 0; k < 16; k++) f.W(xf[k / 4, k % 4]);
            var l = atts.Where(a => !a.erased).ToList();
            f.W(l.Count);
            foreach (AttributeReference a in l) f.W(a.ObjectId);
        }
        internal override void Load(F f)
        {
            base.Load(f);
            btr = f.Id();
            var m = new double[16];
            for (int k = 0; k < 16; k++) m[k] = f.D();
            xf = new Matrix3d(m);
            pend = new List<ObjectId>();
            for (long n = f.L(); n > 0; n--) pend.Add(f.Id());
        }
        internal override void Resolve()
        {
            if (pend == null) return;
            atts = pend.Select(i => db?.Get<AttributeReference>(i)).Where(a => a != null).ToList();
            pend = null;
        }
    }

    /// <summary>Paper-space window onto model space.</summary>
    public class Viewport : Entity
    {
        public Viewport() { }
        public Point3d CenterPoint { get; set; }
        public double Width { get; set; } = 1;
        public double Height { get; set; } = 1;
        public Point2d ViewCenter { get; set; }
        public Point3d ViewTarget { get; internal set; }
        public Vector3d ViewDirection { get; internal set; } = new Vector3d(0, 0, 1);
        public double TwistAngle { get; internal set; }
        public double ViewHeight { get; set; } = 1;
        /// <summary>Perspective lens length; new viewports get 50.</summary>
        public double LensLength { get; internal set; } = 50;

        // Nothing is displayed by the stand-in, so there is no display to refresh.
        public void UpdateDisplay() { }

        public override void TransformBy(Matrix3d transform)
        {
            double s = transform.Scale;
            CenterPoint = transform.Apply(CenterPoint);
            Width *= s;
            Height *= s;
        }

        internal override void AddExt(ref Extents3d e)
        {
            e.AddPoint(new Point3d(CenterPoint.X - Width / 2, CenterPoint.Y - Height / 2, CenterPoint.Z));
            e.AddPoint(new Point3d(CenterPoint.X + Width / 2, CenterPoint.Y + Height / 2, CenterPoint.Z));
        }

        internal override void Save(F f)
        {
            base.Save(f);
            f.W(CenterPoint).W(Width).W(Height).W(ViewCenter).W(ViewTarget).W(ViewDirection).W(TwistAngle).W(ViewHeight).W(LensLength);
        }
        internal override void Load(F f)
        {
            base.Load(f);
            CenterPoint = f.P(); Width = f.D(); Height = f.D(); ViewCenter = f.P2(); ViewTarget = f.P(); ViewDirection = f.V();
            TwistAngle = f.D(); ViewHeight = f.D(); LensLength = f.D();
        }
    }

    /// <summary>Planar area in the XY plane, held as disjoint convex pieces (arcs as chords).</summary>
    public class Region : Entity
    {
        internal List<Point2d[]> pcs = new List<Point2d[]>();

        internal Region() { }
        public double Area => pcs.Sum(p => Math.Abs(Poly.Area(p)));
        public bool IsNull => pcs.Count == 0;

        /// <summary>One region per closed loop that the lines and arcs form; open chains throw.</summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            var segs = new List<List<Point2d>>();
            double big = 1;
            foreach (DBObject o in curveSegments.L)
            {
                List<Point3d> pts = o is Line l ? new List<Point3d> { l.StartPoint, l.EndPoint }
                                  : o is Arc a ? a.Samples() : throw new RtEx("eNotApplicable");
                var p2 = pts.Select(p => new Point2d(p.X, p.Y)).ToList();
                foreach (Point2d p in p2) big = Math.Max(big, Math.Max(Math.Abs(p.X), Math.Abs(p.Y)));
                if (p2.Zip(p2.Skip(1), Poly.Dist).Sum() > 0) segs.Add(p2);
            }
            double tol = 1e-7 * big;
            var used = new bool[segs.Count];
            var res = new DBObjectCollection();
            for (int k = 0; k < segs.Count; k++)
            {
                if (used[k]) continue;
                used[k] = true;
                var loop = new List<Point2d>(segs[k]);
                while (Poly.Dist(loop[0], loop[loop.Count - 1]) > tol)
                {
                    Point2d last = loop[loop.Count - 1];
                    int j = Enumerable.Range(0, segs.Count).Where(x => !used[x] &&
                        (Poly.Dist(segs[x][0], last) <= tol || Poly.Dist(segs[x][segs[x].Count - 1], last) <= tol)).DefaultIfEmpty(-1).First();
                    // An open chain whose end matches no unused segment within the tolerance
                    // throws here. For example, two lines from (0,0) to (1,0) and from (1,0) to
                    // (1,1) never close, so this is reached.
                    if (j < 0) throw new RtEx("eInvalidInput");
                    used[j] = true;
                    IEnumerable<Point2d> add = Poly.Dist(segs[j][0], last) <= tol ? segs[j] : Enumerable.Reverse(segs[j]);
                    loop.AddRange(add.Skip(1));
                }
                loop.RemoveAt(loop.Count - 1);
                var r = new Region { pcs = Poly.Triangulate(loop) };
                if (curveSegments.L[0] is Entity e0) { r.layer = e0.layer; r.color = e0.color; }
                res.L.Add(r);
            }
            return res;
        }

        /// <summary>Intersection keeps the common area in this region; the other is left as it was.</summary>
        public void BooleanOperation(BooleanOperationType operation, Region otherRegion) => pcs = Poly.Intersect(pcs, otherRegion.pcs);

        public override void TransformBy(Matrix3d transform)
        {
            pcs = pcs.Select(p => p.Select(q => { Point3d t = transform.Apply(new Point3d(q.X, q.Y, 0)); return new Point2d(t.X, t.Y); }).ToArray()).ToList();
        }

        internal override void AddExt(ref Extents3d e) { foreach (Point2d[] p in pcs) foreach (Point2d q in p) e.AddPoint(new Point3d(q.X, q.Y, 0)); }
        internal override void Save(F f)
        {
            base.Save(f);
            f.W(pcs.Count);
            foreach (Point2d[] p in pcs) { f.W(p.Length); foreach (Point2d q in p) f.W(q); }
        }
        internal override void Load(F f)
        {
            base.Load(f);
            pcs = new List<Point2d[]>();
            for (long n = f.L(); n > 0; n--) { var p = new Point2d[f.L()]; for (int i = 0; i < p.Length; i++) p[i] = f.P2(); pcs.Add(p); }
        }
    }

    /// <summary>Polygon helpers: ear-clipping triangulation and convex clipping.</summary>
    internal static class Poly
    {
        internal static double Dist(Point2d a, Point2d b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        static double Cross(Point2d a, Point2d b, Point2d c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        internal static double Area(IList<Point2d> p)
        {
            double s = 0;
            for (int i = 0; i < p.Count; i++) { Point2d a = p[i], b = p[(i + 1) % p.Count]; s += a.X * b.Y - b.X * a.Y; }
            return s / 2;
        }

        /// <summary>Splits a simple polygon into counter-clockwise triangles.</summary>
        internal static List<Point2d[]> Triangulate(List<Point2d> pts)
        {
            var p = new List<Point2d>();
            foreach (Point2d q in pts) if (p.Count == 0 || Dist(p[p.Count - 1], q) > 0) p.Add(q);
            while (p.Count > 1 && Dist(p[0], p[p.Count - 1]) == 0) p.RemoveAt(p.Count - 1);
            var res = new List<Point2d[]>();
            if (p.Count < 3) return res;
            if (Area(p) < 0) p.Reverse();
            double w = p.Max(q => q.X) - p.Min(q => q.X), h = p.Max(q => q.Y) - p.Min(q => q.Y), eps = 1e-12 * (w * w + h * h);
            while (p.Count > 3)
            {
                int n = p.Count;
                bool cut = false;
                for (int i = 0; i < n && !cut; i++)
                {
                    Point2d a = p[(i + n - 1) % n], b = p[i], c = p[(i + 1) % n];
                    double cr = Cross(a, b, c);
                    if (Math.Abs(cr) <= eps) { p.RemoveAt(i); cut = true; break; }
                    if (cr < 0) continue;
                    bool ear = true;
                    for (int j = 0; j < n && ear; j++)
                    {
                        Point2d q = p[j];
                        if (j == i || j == (i + n - 1) % n || j == (i + 1) % n || Dist(q, a) == 0 || Dist(q, b) == 0 || Dist(q, c) == 0) continue;
                        if (Cross(a, b, q) >= -eps && Cross(b, c, q) >= -eps && Cross(c, a, q) >= -eps) ear = false;
                    }
                    if (ear) { res.Add(new[] { a, b, c }); p.RemoveAt(i); cut = true; }
                }
                if (!cut) break;
            }
            if (p.Count == 3 && Area(p) > eps) res.Add(p.ToArray());
            return res;
        }

        /// <summary>Common part of two sets of convex pieces.</summary>
        internal static List<Point2d[]> Intersect(List<Point2d[]> a, List<Point2d[]> b)
        {
            var res = new List<Point2d[]>();
            foreach (Point2d[] x in a)
                foreach (Point2d[] y in b)
                {
                    if (x.Max(q => q.X) < y.Min(q => q.X) || y.Max(q => q.X) < x.Min(q => q.X) ||
                        x.Max(q => q.Y) < y.Min(q => q.Y) || y.Max(q => q.Y) < x.Min(q => q.Y)) continue;
                    List<Point2d> c = Clip(x, Area(y) < 0 ? y.Reverse().ToArray() : y);
                    if (c.Count >= 3 && Math.Abs(Area(c)) > 1e-12 * Math.Abs(Area(x))) res.Add(c.ToArray());
                }
            return res;
        }

        static List<Point2d> Clip(IList<Point2d> subject, IList<Point2d> clip)
        {
            var outp = new List<Point2d>(subject);
            for (int i = 0; i < clip.Count && outp.Count > 0; i++)
            {
                Point2d A = clip[i], B = clip[(i + 1) % clip.Count];
                List<Point2d> inp = outp;
                outp = new List<Point2d>();
                for (int k = 0; k < inp.Count; k++)
                {
                    Point2d P = inp[k], Q = inp[(k + 1) % inp.Count];
                    double dp = Cross(A, B, P), dq = Cross(A, B, Q);
                    if (dp >= 0) outp.Add(P);
                    if ((dp >= 0) != (dq >= 0)) { double t = dp / (dp - dq); outp.Add(new Point2d(P.X + t * (Q.X - P.X), P.Y + t * (Q.Y - P.Y))); }
                }
            }
            return outp;
        }
    }
}
