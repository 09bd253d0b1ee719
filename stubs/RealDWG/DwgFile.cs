// Stand-in for RealDWG (CAD drawing database library): file part - ReadDwgFile/SaveAs keep a
// database in a plain UTF-8 text file of the stand-in's own (not the real DWG format):
//
//   line 1   RDWG<TAB>1
//   line 2   DB<TAB>nextHandle<TAB>blockTable<TAB>layerTable<TAB>viewportTable<TAB>layoutDict<TAB>
//            plotSettingsDict<TAB>tileMode<TAB>currentLayout<TAB>currentLayer<TAB>extmin x,y,z<TAB>extmax x,y,z
//   then one line per live (not erased) object, in handle order:
//            handle<TAB>Kind<TAB>ownerHandle<TAB>field<TAB>field...
//
// Kind is the class name (BlockTable, BlockTableRecord, LayerTableRecord, DBDictionary, Layout,
// Line, Polyline, BlockReference, ...); the fields are the ones that class's Save writes, in order.
// Points are three fields (x y z), 2D points two; numbers are invariant-culture round-trip text;
// booleans 1/0; object references are handles (0 = none); lists are a count followed by the items.
// In strings, backslash, tab, CR and LF are written as \\ \t \r \n.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using RtEx = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Field list an object saves to / loads from: in memory (snapshots, clones) or a file line.</summary>
    internal sealed class F
    {
        internal readonly List<object> A;
        readonly Database db;
        int i;

        internal F(Database d, List<object> a = null) { db = d; A = a ?? new List<object>(); }

        internal F W(string s) { A.Add(s ?? ""); return this; }
        internal F W(double d) { A.Add(d); return this; }
        internal F W(long l) { A.Add(l); return this; }
        internal F W(bool b) { A.Add(b); return this; }
        internal F W(ObjectId id) { A.Add(id); return this; }
        internal F W(Point3d p) => W(p.X).W(p.Y).W(p.Z);
        internal F W(Vector3d v) => W(v.X).W(v.Y).W(v.Z);
        internal F W(Point2d p) => W(p.X).W(p.Y);

        object N() => i < A.Count ? A[i++] : throw new RtEx("eBadDwgFile");
        internal string S() => N() as string ?? "";
        internal double D() { object o = N(); return o is string s ? double.Parse(s, CultureInfo.InvariantCulture) : (double)o; }
        internal long L() { object o = N(); return o is string s ? long.Parse(s, CultureInfo.InvariantCulture) : (long)o; }
        internal bool B() { object o = N(); return o is string s ? s == "1" : (bool)o; }
        internal ObjectId Id() { object o = N(); return o is string s ? new ObjectId(db, long.Parse(s, CultureInfo.InvariantCulture)) : (ObjectId)o; }
        internal Point3d P() => new Point3d(D(), D(), D());
        internal Vector3d V() => new Vector3d(D(), D(), D());
        internal Point2d P2() => new Point2d(D(), D());

        /// <summary>One field as file text; ids of other databases are written as 0.</summary>
        internal string Text(object o)
        {
            switch (o)
            {
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                case long l: return l.ToString(CultureInfo.InvariantCulture);
                case bool b: return b ? "1" : "0";
                case ObjectId id: return id.Db == db ? id.Handle.ToString(CultureInfo.InvariantCulture) : "0";
                default: return ((string)o).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
            }
        }
    }

    internal static class DwgFile
    {
        const string Magic = "RDWG\t1";

        static readonly Dictionary<string, Func<DBObject>> kinds = new Dictionary<string, Func<DBObject>>
        {
            { "BlockTable", () => new BlockTable() }, { "LayerTable", () => new LayerTable() },
            { "ViewportTable", () => new ViewportTable() }, { "BlockTableRecord", () => new BlockTableRecord() },
            { "LayerTableRecord", () => new LayerTableRecord() }, { "ViewportTableRecord", () => new ViewportTableRecord() },
            { "DBDictionary", () => new DBDictionary() }, { "PlotSettings", () => new PlotSettings() },
            { "Layout", () => new Layout() }, { "Line", () => new Line() }, { "Arc", () => new Arc() },
            { "Polyline", () => new Polyline() }, { "DBText", () => new DBText() },
            { "AttributeDefinition", () => new AttributeDefinition() }, { "AttributeReference", () => new AttributeReference() },
            { "BlockReference", () => new BlockReference() }, { "Viewport", () => new Viewport() }, { "Region", () => new Region() },
        };

        internal static DBObject Create(string kind) => kinds.TryGetValue(kind, out var c) ? c() : throw new RtEx("eBadDwgFile");

        /// <summary>Backslash paths are accepted on systems that use '/'.</summary>
        static string Fix(string path) => Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder();
            for (int k = 0; k < s.Length; k++)
            {
                if (s[k] != '\\' || k + 1 == s.Length) { sb.Append(s[k]); continue; }
                char c = s[++k];
                sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }

        static F Fields(Database db, string line, int skip) => new F(db, line.Split('\t').Skip(skip).Select(x => (object)Unescape(x)).ToList());

        internal static void Read(Database db, string fileName)
        {
            string path = Fix(fileName ?? "");
            if (!File.Exists(path)) throw new RtEx("eFileNotFound");
            string[] lines;
            try { lines = File.ReadAllLines(path, Encoding.UTF8); }
            catch (IOException) { throw new RtEx("eFileAccessErr"); }
            if (lines.Length < 2 || lines[0] != Magic || !lines[1].StartsWith("DB\t")) throw new RtEx("eBadDwgHeader");
            db.Reset();
            try
            {
                F h = Fields(db, lines[1], 1);
                db.next = h.L(); db.bt = h.Id(); db.lt = h.Id(); db.vt = h.Id(); db.lay = h.Id(); db.plot = h.Id();
                db.tile = h.B(); db.curLayout = h.S(); db.clayer = h.S(); db.extMin = h.P(); db.extMax = h.P();
                foreach (string line in lines.Skip(2))
                {
                    if (line.Length == 0) continue;
                    string[] p = line.Split(new[] { '\t' }, 4);
                    DBObject o = Create(p[1]);
                    o.db = db;
                    o.handle = long.Parse(p[0], CultureInfo.InvariantCulture);
                    o.owner = long.Parse(p[2], CultureInfo.InvariantCulture);
                    o.Load(p.Length > 3 ? Fields(db, p[3], 0) : new F(db));
                    db.objs[o.handle] = o;
                    db.next = Math.Max(db.next, o.handle + 1);
                }
                foreach (DBObject o in db.objs.Values) o.Resolve();
            }
            catch (Exception e) when (!(e is RtEx))
            {
                db.Reset();
                throw new RtEx("eBadDwgFile");
            }
        }

        internal static void Write(Database db, string fileName)
        {
            var sb = new StringBuilder(Magic + "\n");
            var h = new F(db);
            h.W("DB").W(db.next).W(db.bt).W(db.lt).W(db.vt).W(db.lay).W(db.plot).W(db.tile).W(db.curLayout).W(db.clayer).W(db.extMin).W(db.extMax);
            sb.Append(string.Join("\t", h.A.Select(h.Text))).Append('\n');
            foreach (DBObject o in db.objs.Values.Where(x => !x.erased).OrderBy(x => x.handle))
            {
                var f = new F(db);
                o.Save(f);
                sb.Append(o.handle).Append('\t').Append(o.GetType().Name).Append('\t').Append(o.owner);
                foreach (object x in f.A) sb.Append('\t').Append(f.Text(x));
                sb.Append('\n');
            }
            try { File.WriteAllText(Fix(fileName), sb.ToString(), new UTF8Encoding(false)); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { throw new RtEx("eFileAccessErr"); }
        }
    }
}
