// Stand-in for RealDWG (CAD drawing database library): object part - the database object base
// class, symbol tables and their records (blocks, layers, views), dictionaries, plot settings,
// layouts and the layout manager.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using RtEx = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class DBObject : IDisposable
    {
        internal Database db;
        internal long handle, owner;
        internal bool erased;

        public ObjectId ObjectId => db == null ? ObjectId.Null : new ObjectId(db, handle);
        public ObjectId Id => ObjectId;
        /// <summary>Owning database; null until the object is added to one.</summary>
        public Database Database => db;

        /// <summary>
        /// This stub keeps no read or write open mode. UpgradeOpen only records the object's state
        /// in the innermost transaction when there is one, which Erase also does before marking the
        /// object erased. In Autodesk's library, UpgradeOpen switches an object opened for read to
        /// write access.
        /// </summary>
        public void UpgradeOpen() => db?.Top?.Snap(this);
        public void Erase()
        {
            db?.Top?.Snap(this);
            SetErased();
        }

        /// <summary>Copy that belongs to no database yet (ids it holds still point at the source).</summary>
        public virtual object Clone()
        {
            DBObject c = DwgFile.Create(GetType().Name);
            var f = new F(db);
            Save(f);
            c.Load(f);
            return c;
        }

        public RXClass GetRXClass() => new RXClass(Dxf);
        // Objects need no unmanaged clean-up in the stand-in.
        public void Dispose() { }

        internal virtual string Dxf => GetType().Name.ToUpperInvariant();
        internal virtual void SetErased() => erased = true;
        internal virtual void Save(F f) { }
        internal virtual void Load(F f) { }
        internal virtual void Resolve() { }
    }

    public sealed class SymbolTableEnumerator
    {
        readonly List<ObjectId> ids;
        int i = -1;
        internal SymbolTableEnumerator(List<ObjectId> l) { ids = l; }
        public ObjectId Current => ids[i];
        public bool MoveNext() => ++i < ids.Count;
    }

    public abstract class SymbolTable : DBObject
    {
        internal List<ObjectId> recs = new List<ObjectId>();

        internal List<ObjectId> Live() => recs.Where(i => db != null && db.Alive(i)).ToList();
        internal SymbolTableRecord Find(string name) =>
            Live().Select(i => db.Get<SymbolTableRecord>(i)).FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        public bool Has(string key) => Find(key) != null;
        public ObjectId this[string key] => Find(key)?.ObjectId ?? throw new RtEx("eKeyNotFound");
        public SymbolTableEnumerator GetEnumerator() => new SymbolTableEnumerator(Live());

        /// <summary>Adds the record; "*Paper_Space" names are made unique, other duplicates are refused.</summary>
        public ObjectId Add(SymbolTableRecord value)
        {
            if (db == null) throw new RtEx("eNotInDatabase");
            if (value.name.Length == 0) throw new RtEx("eInvalidSymbolTableName");
            if (Find(value.Name) != null)
            {
                if (!value.Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase)) throw new RtEx("eDuplicateRecordName");
                int n = 0;
                while (Find("*Paper_Space" + n) != null) n++;
                value.name = "*Paper_Space" + n;
            }
            ObjectId id = db.Add(value, ObjectId);
            recs.Add(id);
            return id;
        }

        internal override void Save(F f) { var l = Live(); f.W(l.Count); foreach (ObjectId i in l) f.W(i); }
        internal override void Load(F f) { recs = new List<ObjectId>(); for (long n = f.L(); n > 0; n--) recs.Add(f.Id()); }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        internal string name = "";
        static readonly char[] bad = "<>/\\\":;?|,=`".ToCharArray();

        /// <summary>Names may not be empty, hold &lt;&gt;/\":;?|,=` or a '*' after the first character.</summary>
        public string Name
        {
            get => name;
            set
            {
                if (string.IsNullOrEmpty(value) || value.Length > 255 || value.IndexOfAny(bad) >= 0 || value.IndexOf('*', 1) >= 0)
                    throw new RtEx("eInvalidSymbolTableName");
                var t = db?.Get<SymbolTable>(new ObjectId(db, owner));
                SymbolTableRecord other = t?.Find(value);
                if (other != null && other != this) throw new RtEx("eDuplicateRecordName");
                name = value;
            }
        }

        internal override void Save(F f) => f.W(name);
        internal override void Load(F f) => name = f.S();
    }

    public class BlockTable : SymbolTable { internal override string Dxf => "BLOCK_TABLE"; }
    public class LayerTable : SymbolTable { internal override string Dxf => "LAYER_TABLE"; }
    public class ViewportTable : SymbolTable { internal override string Dxf => "VPORT_TABLE"; }

    public class BlockTableRecord : SymbolTableRecord
    {
        internal List<ObjectId> ents = new List<ObjectId>();
        internal ObjectId layoutId;
        internal string path = "";
        internal bool overlay;

        public BlockTableRecord() { }
        public static string ModelSpace => "*Model_Space";
        public bool IsLayout => !layoutId.IsNull;
        public bool IsFromExternalReference => path.Length > 0;
        public bool IsFromOverlayReference => path.Length > 0 && overlay;
        /// <summary>File of an external reference; a non-empty path makes the block one.</summary>
        public string PathName { get => path; set => path = value ?? ""; }

        /// <summary>Adds the entity to the database and to this block; its layer must exist.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (db == null) throw new RtEx("eNotInDatabase");
            if (!db.Layers.Has(entity.layer)) throw new RtEx("eKeyNotFound");
            ObjectId id = db.Add(entity, ObjectId);
            ents.Add(id);
            entity.OnAppended();
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Ids().GetEnumerator();

        internal List<ObjectId> Ids() => ents.Where(i => db != null && db.Alive(i)).ToList();
        internal void EraseEntities() { foreach (ObjectId i in Ids()) db.objs[i.Handle].SetErased(); ents.Clear(); }
        internal override string Dxf => "BLOCK_RECORD";
        internal override void SetErased() { base.SetErased(); if (db != null) foreach (ObjectId i in Ids()) db.objs[i.Handle].SetErased(); }
        internal override void Save(F f)
        {
            base.Save(f);
            f.W(path).W(overlay).W(layoutId);
            var l = Ids();
            f.W(l.Count);
            foreach (ObjectId i in l) f.W(i);
        }
        internal override void Load(F f)
        {
            base.Load(f);
            path = f.S(); overlay = f.B(); layoutId = f.Id();
            ents = new List<ObjectId>();
            for (long n = f.L(); n > 0; n--) ents.Add(f.Id());
        }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public LayerTableRecord() { }
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public string Description { get; set; } = "";

        internal override string Dxf => "LAYER";
        internal override void Save(F f) { base.Save(f); f.W(Color.aci).W(Color.rgb).W(Description); }
        internal override void Load(F f) { base.Load(f); Color = new Color { aci = (short)f.L(), rgb = (int)f.L() }; Description = f.S(); }
    }

    public class ViewportTableRecord : SymbolTableRecord
    {
        /// <summary>
        /// The constructor is internal here, so only the stub's own code can create viewport
        /// records; Autodesk's ViewportTableRecord has a public constructor.
        /// </summary>
        internal ViewportTableRecord() { }
        public double Width { get; set; } = 16;
        public double Height { get; set; } = 10;
        public Point2d CenterPoint { get; set; }
        /// <summary>
        /// ViewDirection, Target and ViewTwist have internal setters here, so add-in code can only
        /// read them. Autodesk's viewport records let callers set all three.
        /// </summary>
        public Vector3d ViewDirection { get; internal set; } = new Vector3d(0, 0, 1);
        public Point3d Target { get; internal set; }
        public double ViewTwist { get; internal set; }
        public bool IconEnabled { get; set; } = true;

        internal override string Dxf => "VPORT";
        internal override void Save(F f)
        {
            base.Save(f);
            f.W(Width).W(Height).W(CenterPoint).W(ViewDirection).W(Target).W(ViewTwist).W(IconEnabled);
        }
        internal override void Load(F f)
        {
            base.Load(f);
            Width = f.D(); Height = f.D(); CenterPoint = f.P2(); ViewDirection = f.V(); Target = f.P(); ViewTwist = f.D(); IconEnabled = f.B();
        }
    }

    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Ordered name-to-object map; keys compare without case.</summary>
    public class DBDictionary : DBObject
    {
        internal List<KeyValuePair<string, ObjectId>> items = new List<KeyValuePair<string, ObjectId>>();

        internal List<KeyValuePair<string, ObjectId>> Live() => items.Where(kv => db != null && db.Alive(kv.Value)).ToList();
        int Index(string key) => items.FindIndex(kv => string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase) && db != null && db.Alive(kv.Value));

        public int Count => Live().Count;
        public bool Contains(string searchKey) => Index(searchKey) >= 0;
        public ObjectId GetAt(string entryName) { int i = Index(entryName); return i >= 0 ? items[i].Value : throw new RtEx("eKeyNotFound"); }
        public IEnumerator<DBDictionaryEntry> GetEnumerator() => Live().Select(kv => new DBDictionaryEntry(kv.Key, kv.Value)).GetEnumerator();

        /// <summary>
        /// SetAt is internal here, so add-in code can only add entries through
        /// AddToPlotSettingsDictionary or AddToLayoutDictionary; Autodesk's DBDictionary.SetAt is
        /// public. A live entry with the same key, compared without case, has its value replaced in
        /// place and keeps its position; otherwise the pair is appended at the end.
        /// </summary>
        internal void SetAt(string key, ObjectId id)
        {
            int i = Index(key);
            if (i >= 0) items[i] = new KeyValuePair<string, ObjectId>(key, id); else items.Add(new KeyValuePair<string, ObjectId>(key, id));
        }
        internal void Rename(string oldKey, string newKey)
        {
            int i = Index(oldKey);
            if (i >= 0) items[i] = new KeyValuePair<string, ObjectId>(newKey, items[i].Value);
        }

        internal override string Dxf => "DICTIONARY";
        internal override void Save(F f) { var l = Live(); f.W(l.Count); foreach (var kv in l) f.W(kv.Key).W(kv.Value); }
        internal override void Load(F f)
        {
            items = new List<KeyValuePair<string, ObjectId>>();
            for (long n = f.L(); n > 0; n--) items.Add(new KeyValuePair<string, ObjectId>(f.S(), f.Id()));
        }
    }

    /// <summary>Named page setup; only the name and the model/paper kind are kept (no plot devices).</summary>
    public class PlotSettings : DBObject
    {
        internal PlotSettings() { }
        public PlotSettings(bool modelType) { ModelType = modelType; }
        public bool ModelType { get; internal set; }
        public string PlotSettingsName { get; set; } = "";

        public void AddToPlotSettingsDictionary(Database dataBase)
        {
            var d = dataBase.Get<DBDictionary>(dataBase.plot) ?? throw new RtEx("eNoDatabase");
            if (d.Contains(PlotSettingsName)) throw new RtEx("eDuplicateKey");
            d.SetAt(PlotSettingsName, dataBase.Add(this, dataBase.plot));
        }

        /// <summary>
        /// Because this stub keeps nothing else, only the page setup name is copied, and ModelType
        /// stays as it was. Autodesk's CopyFrom copies the source's plot configuration as well.
        /// </summary>
        public void CopyFrom(PlotSettings settings) => PlotSettingsName = settings.PlotSettingsName;

        internal override void Save(F f) => f.W(PlotSettingsName).W(ModelType);
        internal override void Load(F f) { PlotSettingsName = f.S(); ModelType = f.B(); }
    }

    /// <summary>A layout tab: a name in the layout dictionary bound to a block record (its space).</summary>
    public class Layout : PlotSettings
    {
        string name = "";

        public Layout() { }

        /// <summary>Renaming a layout in a database renames its dictionary entry too.</summary>
        public string LayoutName
        {
            get => name;
            set
            {
                if (string.IsNullOrEmpty(value)) throw new RtEx("eInvalidInput");
                if (db != null)
                {
                    DBDictionary d = db.Layouts;
                    if (d.Contains(value) && db.Get<Layout>(d.GetAt(value)) != this) throw new RtEx("eDuplicateKey");
                    d.Rename(name, value);
                    if (string.Equals(db.curLayout, name, StringComparison.OrdinalIgnoreCase)) db.curLayout = value;
                }
                name = value;
            }
        }

        public ObjectId BlockTableRecordId { get; internal set; }

        public void AddToLayoutDictionary(Database database, ObjectId blockTableRecordId)
        {
            DBDictionary d = database.Layouts;
            if (d.Contains(name)) throw new RtEx("eDuplicateKey");
            var b = database.Get<BlockTableRecord>(blockTableRecordId) ?? throw new RtEx("eInvalidInput");
            ObjectId id = database.Add(this, database.lay);
            d.SetAt(name, id);
            BlockTableRecordId = blockTableRecordId;
            b.layoutId = id;
        }

        internal override void Save(F f) { base.Save(f); f.W(name).W(BlockTableRecordId); }
        internal override void Load(F f) { base.Load(f); name = f.S(); BlockTableRecordId = f.Id(); }
    }

    /// <summary>Layout switching and renaming in HostApplicationServices.WorkingDatabase.</summary>
    public sealed class LayoutManager
    {
        static readonly LayoutManager current = new LayoutManager();
        LayoutManager() { }
        public static LayoutManager Current => current;

        static Database Db => HostApplicationServices.WorkingDatabase ?? throw new RtEx("eNoDatabase");

        public string CurrentLayout
        {
            get { Database db = Db; return db.tile ? "Model" : db.PaperLayout()?.LayoutName ?? "Model"; }
            set
            {
                Database db = Db;
                Layout l = db.FindLayout(value) ?? throw new RtEx("eKeyNotFound");
                db.tile = l.ModelType;
                if (!l.ModelType) db.curLayout = l.LayoutName;
            }
        }

        public void RenameLayout(string oldName, string newName)
        {
            Layout l = Db.FindLayout(oldName) ?? throw new RtEx("eKeyNotFound");
            l.LayoutName = newName;
        }
    }
}
