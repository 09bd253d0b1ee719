// Stand-in for RealDWG (CAD drawing database library): database part - the in-memory drawing
// database, object ids, id/object collections, transactions and cloning between databases.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using RtEx = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }
    public enum FileOpenMode { OpenTryForReadShare, OpenForReadAndAllShare }
    public enum DuplicateRecordCloning { Ignore, Replace }
    public enum DwgVersion { AC1027 }

    /// <summary>Handle of an object inside one database; default is the null id.</summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        internal readonly Database Db;
        internal readonly long Handle;
        internal ObjectId(Database db, long handle) { Db = handle == 0 ? null : db; Handle = db == null ? 0 : handle; }

        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Db == null;
        public DBObject GetObject(OpenMode mode)
        {
            if (IsNull) throw new RtEx("eNullObjectId");
            return Db.Open(this, mode, false);
        }
        public bool Equals(ObjectId other) => Db == other.Db && Handle == other.Handle;
        public override bool Equals(object obj) => obj is ObjectId o && Equals(o);
        public override int GetHashCode() => Handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => "(" + Handle + ")";
    }

    public class ObjectIdCollection
    {
        internal readonly List<ObjectId> L = new List<ObjectId>();
        public ObjectIdCollection() { }
        public int Add(ObjectId value) { L.Add(value); return L.Count - 1; }
        public IEnumerator<ObjectId> GetEnumerator() => L.GetEnumerator();
    }

    public class DBObjectCollection
    {
        internal readonly List<DBObject> L = new List<DBObject>();
        public DBObjectCollection() { }
        public int Count => L.Count;
        public DBObject this[int index] => L[index];
    }

    public sealed class IdPair
    {
        internal IdPair(ObjectId key, ObjectId value) { Value = value; }
        public ObjectId Value { get; }
    }

    /// <summary>Source id to clone id, filled by WblockCloneObjects.</summary>
    public class IdMapping
    {
        readonly Dictionary<ObjectId, IdPair> d = new Dictionary<ObjectId, IdPair>();
        public IdMapping() { }
        public bool Contains(ObjectId id) => d.ContainsKey(id);
        public IdPair this[ObjectId key] => d.TryGetValue(key, out IdPair p) ? p : throw new RtEx("eKeyNotFound");
        internal void Set(ObjectId key, ObjectId value) => d[key] = new IdPair(key, value);
    }

    public sealed class TransactionManager
    {
        readonly Database db;
        internal TransactionManager(Database d) { db = d; }
        public Transaction StartTransaction() => new Transaction(db);
    }

    /// <summary>
    /// Objects opened for write (or upgraded/erased) are snapshotted; Abort, or Dispose without
    /// Commit, restores them and erases the objects added in the transaction. A committed nested
    /// transaction hands its snapshots to the enclosing one.
    /// </summary>
    public sealed class Transaction : IDisposable
    {
        readonly Database db;
        bool done;
        readonly Dictionary<DBObject, Tuple<List<object>, bool>> snaps = new Dictionary<DBObject, Tuple<List<object>, bool>>();
        readonly List<DBObject> created = new List<DBObject>();

        internal Transaction(Database d) { db = d; d.txs.Add(this); }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull) throw new RtEx("eNullObjectId");
            return id.Db.Open(id, mode, openErased);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (obj.db == null) throw new RtEx("eNotInDatabase");
            if (add && !created.Contains(obj)) created.Add(obj);
        }

        internal void Snap(DBObject o)
        {
            if (o.db == null || snaps.ContainsKey(o)) return;
            var f = new F(o.db);
            o.Save(f);
            snaps[o] = Tuple.Create(f.A, o.erased);
        }

        public void Commit()
        {
            if (done) return;
            done = true;
            int i = db.txs.IndexOf(this);
            if (i > 0)
            {
                Transaction p = db.txs[i - 1];
                foreach (var kv in snaps) if (!p.snaps.ContainsKey(kv.Key)) p.snaps[kv.Key] = kv.Value;
                p.created.AddRange(created);
            }
            db.txs.Remove(this);
        }

        public void Abort()
        {
            if (done) return;
            done = true;
            foreach (var kv in snaps)
            {
                kv.Key.Load(new F(kv.Key.db, kv.Value.Item1));
                kv.Key.Resolve();
                kv.Key.erased = kv.Value.Item2;
            }
            foreach (DBObject o in created) o.SetErased();
            db.txs.Remove(this);
        }

        public void Dispose() => Abort();
    }

    public sealed class Database : IDisposable
    {
        internal readonly Dictionary<long, DBObject> objs = new Dictionary<long, DBObject>();
        internal readonly List<Transaction> txs = new List<Transaction>();
        internal long next = 1;
        internal ObjectId bt, lt, vt, lay, plot;
        internal bool tile = true;
        internal string curLayout = "", clayer = "0";
        internal Point3d extMin, extMax;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            Reset();
            if (buildDefaultDrawing) BuildDefault();
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId => bt;
        public ObjectId LayerTableId => lt;
        public ObjectId ViewportTableId => vt;
        public ObjectId LayoutDictionaryId => lay;
        public ObjectId PlotSettingsDictionaryId => plot;

        /// <summary>First viewport of the current paper-space layout, or the null id.</summary>
        public ObjectId PaperSpaceVportId
        {
            get
            {
                Layout l = PaperLayout();
                var b = l == null ? null : Get<BlockTableRecord>(l.BlockTableRecordId);
                return b == null ? ObjectId.Null : b.Ids().FirstOrDefault(i => objs[i.Handle] is Viewport);
            }
        }

        /// <summary>True: model space is current; false: the current paper layout is.</summary>
        public bool TileMode
        {
            get => tile;
            set { tile = value; if (!value) PaperLayout(); }
        }

        public Point3d Extmin => extMin;
        public Point3d Extmax => extMax;

        /// <summary>Recomputes Extmin/Extmax from model space; empty drawings get min above max.</summary>
        public void UpdateExt(bool bestFit)
        {
            // The bestFit argument is ignored in this stub, while RealDWG uses it to ask for
            // tighter extents.
            var e = new Extents3d();
            foreach (ObjectId id in ModelSpace.Ids())
            {
                try { e.AddExtents(((Entity)objs[id.Handle]).GeometricExtents); }
                catch (RtEx) { }
            }
            extMin = e.ok ? e.MinPoint : new Point3d(1e20, 1e20, 1e20);
            extMax = e.ok ? e.MaxPoint : new Point3d(-1e20, -1e20, -1e20);
        }

        /// <summary>
        /// Only the file name is used in this stub; the open mode, code-page conversion flag and
        /// password that RealDWG takes are ignored.
        /// </summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => DwgFile.Read(this, fileName);
        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password) => DwgFile.Read(this, fileName);
        /// <summary>
        /// The version argument is ignored here, while RealDWG writes the DWG format it names.
        /// </summary>
        public void SaveAs(string fileName, DwgVersion version) => DwgFile.Write(this, fileName);

        /// <summary>Copies the model space of dataBase into a block definition blockName (replacing
        /// the contents of an existing one); layers and blocks it uses are brought along.</summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            // preserveSourceDatabase is ignored in this stub; in RealDWG a false value lets the
            // source database be consumed by the insert.
            var c = new Cloner(dataBase, this, new IdMapping(), DuplicateRecordCloning.Ignore);
            var b = (BlockTableRecord)Blocks.Find(blockName);
            if (b == null) { b = new BlockTableRecord { Name = blockName }; Blocks.Add(b); }
            else b.EraseEntities();
            c.Entities(dataBase.ModelSpace.Ids(), b);
            return b.ObjectId;
        }

        /// <summary>Clones entities into the block record 'id', or table records into the table 'id',
        /// of the database that owns 'id'; referenced layers and blocks come along (kept if present).</summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            if (id.IsNull) throw new RtEx("eNullObjectId");
            DBObject owner = id.Db.Get<DBObject>(id);
            // deferTranslation is ignored in this stub, while RealDWG holds back translation of
            // references when it is true.
            var c = new Cloner(this, id.Db, mapping, cloning);
            if (owner is BlockTableRecord b) c.Entities(identifiers.L, b);
            else if (owner is SymbolTable) foreach (ObjectId i in identifiers.L) c.Record(i, true);
            else throw new RtEx("eInvalidOwnerObject");
        }

        /// <summary>
        /// Does nothing in this stub, whereas RealDWG's Dispose releases the database.
        /// </summary>
        public void Dispose() { }

        // ---- internals ----
        internal void Reset()
        {
            objs.Clear();
            next = 1;
            bt = lt = vt = lay = plot = ObjectId.Null;
            tile = true; curLayout = ""; clayer = "0";
            extMin = new Point3d(1e20, 1e20, 1e20); extMax = new Point3d(-1e20, -1e20, -1e20);
        }

        void BuildDefault()
        {
            bt = Add(new BlockTable(), ObjectId.Null);
            lt = Add(new LayerTable(), ObjectId.Null);
            vt = Add(new ViewportTable(), ObjectId.Null);
            lay = Add(new DBDictionary(), ObjectId.Null);
            plot = Add(new DBDictionary(), ObjectId.Null);
            Layers.Add(new LayerTableRecord { Name = "0" });
            Get<ViewportTable>(vt).Add(new ViewportTableRecord { Name = "*Active" });
            var ms = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            var ps = new BlockTableRecord { Name = "*Paper_Space" };
            Blocks.Add(ms);
            Blocks.Add(ps);
            new Layout { LayoutName = "Model", ModelType = true }.AddToLayoutDictionary(this, ms.ObjectId);
            new Layout { LayoutName = "Layout1" }.AddToLayoutDictionary(this, ps.ObjectId);
            curLayout = "Layout1";
        }

        internal ObjectId Add(DBObject o, ObjectId owner)
        {
            if (o.db != null) throw new RtEx("eAlreadyInDb");
            o.db = this;
            o.handle = next++;
            o.owner = owner.Handle;
            objs[o.handle] = o;
            return o.ObjectId;
        }

        internal DBObject Open(ObjectId id, OpenMode mode, bool openErased)
        {
            if (!objs.TryGetValue(id.Handle, out DBObject o)) throw new RtEx("eUnknownHandle");
            if (o.erased && !openErased) throw new RtEx("eWasErased");
            if (mode == OpenMode.ForWrite) Top?.Snap(o);
            return o;
        }

        internal T Get<T>(ObjectId id) where T : DBObject => id.Db == this && objs.TryGetValue(id.Handle, out DBObject o) ? o as T : null;
        internal bool Alive(ObjectId id) => id.Db == this && objs.TryGetValue(id.Handle, out DBObject o) && !o.erased;
        internal Transaction Top => txs.Count > 0 ? txs[txs.Count - 1] : null;
        internal BlockTable Blocks => Get<BlockTable>(bt) ?? throw new RtEx("eNoDatabase");
        internal LayerTable Layers => Get<LayerTable>(lt) ?? throw new RtEx("eNoDatabase");
        internal DBDictionary Layouts => Get<DBDictionary>(lay) ?? throw new RtEx("eNoDatabase");
        internal BlockTableRecord ModelSpace => (BlockTableRecord)Blocks.Find(BlockTableRecord.ModelSpace) ?? throw new RtEx("eNoDatabase");

        internal Layout FindLayout(string name)
        {
            DBDictionary d = Layouts;
            return d.Contains(name) ? Get<Layout>(d.GetAt(name)) : null;
        }

        /// <summary>The current paper layout (first one if none was chosen yet).</summary>
        internal Layout PaperLayout()
        {
            Layout l = FindLayout(curLayout);
            if (l == null || l.ModelType)
                l = Layouts.Live().Select(kv => Get<Layout>(kv.Value)).FirstOrDefault(x => x != null && !x.ModelType);
            curLayout = l?.LayoutName ?? "";
            return l;
        }
    }

    /// <summary>Copies objects from one database into another, remapping what they refer to.</summary>
    internal sealed class Cloner
    {
        readonly Database s, d;
        readonly IdMapping map;
        readonly DuplicateRecordCloning drc;

        internal Cloner(Database source, Database dest, IdMapping m, DuplicateRecordCloning c) { s = source; d = dest; map = m; drc = c; }

        void Layer(string name)
        {
            if (d.Layers.Find(name) != null) return;
            var src = s.Layers.Find(name) as LayerTableRecord;
            var n = src != null ? (LayerTableRecord)src.Clone() : new LayerTableRecord { Name = name };
            ObjectId id = d.Layers.Add(n);
            if (src != null) map.Set(src.ObjectId, id);
        }

        /// <summary>Clones a layer or block record; an existing one of that name is kept, or with
        /// Replace (for the records asked for) overwritten.</summary>
        internal ObjectId Record(ObjectId sid, bool primary)
        {
            if (map.Contains(sid)) return map[sid].Value;
            var rec = s.Get<SymbolTableRecord>(sid) ?? throw new RtEx("eWrongDatabase");
            bool replace = primary && drc == DuplicateRecordCloning.Replace;
            if (rec is LayerTableRecord l)
            {
                var ex = (LayerTableRecord)d.Layers.Find(l.Name);
                if (ex == null) { ex = (LayerTableRecord)l.Clone(); d.Layers.Add(ex); }
                else if (replace) { ex.Color = l.Color; ex.Description = l.Description; }
                map.Set(sid, ex.ObjectId);
                return ex.ObjectId;
            }
            var b = rec as BlockTableRecord ?? throw new RtEx("eWrongObjectType");
            var e = (BlockTableRecord)d.Blocks.Find(b.Name);
            if (e != null && !replace) { map.Set(sid, e.ObjectId); return e.ObjectId; }
            if (e == null) { e = new BlockTableRecord { Name = b.Name }; d.Blocks.Add(e); }
            else e.EraseEntities();
            e.path = b.path;
            e.overlay = b.overlay;
            map.Set(sid, e.ObjectId);
            Entities(b.Ids(), e);
            return e.ObjectId;
        }

        internal void Entities(IEnumerable<ObjectId> ids, BlockTableRecord owner)
        {
            foreach (ObjectId id in ids.ToList())
            {
                var src = s.Get<Entity>(id) ?? throw new RtEx("eWrongDatabase");
                map.Set(id, owner.AppendEntity(CloneEnt(src)));
            }
        }

        Entity CloneEnt(Entity e)
        {
            var c = (Entity)e.Clone();
            Layer(c.layer);
            if (s == d) return c;
            // Text styles are not cloned in this stub, so text copied between databases loses its
            // style. RealDWG's wblock clone brings referenced text styles along.
            if (c is DBText t) t.TextStyleId = ObjectId.Null;
            if (c is BlockReference r)
            {
                r.btr = Record(r.btr, false);
                foreach (AttributeReference a in r.atts) { Layer(a.layer); a.TextStyleId = ObjectId.Null; }
            }
            return c;
        }
    }
}
