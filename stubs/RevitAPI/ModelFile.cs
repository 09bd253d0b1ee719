// Stand-in for the Revit API: reads a stand-in document from a plain-text model file (Revit's own
// file reading is not available). Not an Autodesk type.
//
// Model file format: one record per line, `kind; key=value; key=value ...`; blank lines and lines
// starting with # are ignored; a key may repeat where noted (+). Ids are integers, unique per file.
// Lengths and points are in feet (x,y,z or x,y), angles in degrees.
//   document;    family=true|false; units=mm|cm|m|ft; activeview=<view name>
//   category;    id; name; type=Model|Annotation|AnalyticalModel; parent=<category id> (a subcategory)
//   level;       id; name
//   material;    id; name; class
//   projectinfo; id; name
//   walltype;    id; name; kind=Basic|Curtain|Stacked; layer+=<width>,<material id>,<function>; material=<id> (no layers)
//   family;      id; name; category
//   symbol;      id; name; family                       (family and tag types; category from the family)
//   wall;        id; type; level; start; end
//   instance;    id; symbol; level; point; rotation; host
//   tag;         id; symbol; view; tagged; point        (an IndependentTag drawn in one view)
//   room;        id; name; number; level; point; loop+=<x,y x,y ...> (first loop outer, others holes)
//   roomtag;     id; symbol; view; room; point
//   view;        id; name; type=<ViewType>; level (plans); scale
//   sheet;       id; name; number; view+=<id of a placed view>
//   exportsetup; id; name                              (a DWG export setup)
//   layer;       setup=<setup id>|default; category=<name>; sub=<subcategory name>; type=Model|Annotation|
//                AnalyticalModel|Unsorted; layer; color; cut; cutcolor; special  (one layer table row)
//   param;       of=<element id>; name; storage=String|Double|Integer|ElementId; value; bip=<number>;
//                shared=true|false; unit=Length; ptype=<ParameterType>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace RevitStandIn
{
    /// <summary>Opens model files as stand-in Revit documents.</summary>
    public static class ModelFile
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Reads the model file; the active view is the one named, else the file's own.</summary>
        public static Document Open(string path, string activeViewName = null)
        {
            Document doc = new Document();
            string fileView = null;
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try
                {
                    Rec r = new Rec(line);
                    if (r.Kind == "document")
                    {
                        doc.IsFamilyDocument = r.Get("family") == "true";
                        fileView = r.Get("activeview");
                        switch (r.Get("units") ?? "mm")
                        {
                            case "cm": doc.lengthUnits = DisplayUnitType.DUT_CENTIMETERS; break;
                            case "m": doc.lengthUnits = DisplayUnitType.DUT_METERS; break;
                            case "ft": doc.lengthUnits = DisplayUnitType.DUT_DECIMAL_FEET; break;
                            default: doc.lengthUnits = DisplayUnitType.DUT_MILLIMETERS; break;
                        }
                    }
                    else if (r.Kind == "category") ReadCategory(doc, r);
                    else if (r.Kind == "layer") ReadLayer(doc, r);
                    else if (r.Kind == "param") ReadParam(doc, r);
                    else doc.Add(ReadElement(doc, r));
                }
                catch (Exception e)
                {
                    throw new FormatException(path + "(" + lineNo + "): " + e.Message, e);
                }
            }
            string viewName = activeViewName ?? fileView;
            if (viewName != null)
            {
                doc.ActiveView = doc.elements.OfType<View>().FirstOrDefault(v => v.Name == viewName);
                if (doc.ActiveView == null) throw new FormatException(path + ": no view named " + viewName);
            }
            Document.lastOpened = doc;
            return doc;
        }

        static void ReadCategory(Document doc, Rec r)
        {
            int id = r.Int("id");
            string parent = r.Get("parent");
            if (parent == null)
            {
                CategoryType t = (CategoryType)Enum.Parse(typeof(CategoryType), r.Get("type") ?? "Model");
                doc.categories.list.Add(new Category(id, r.Req("name"), t, null));
                return;
            }
            Category p = doc.categories.get_Item((BuiltInCategory)int.Parse(parent, Inv));
            if (p == null) throw new FormatException("unknown parent category " + parent);
            p.subs.list.Add(new Category(id, r.Req("name"), p.CategoryType, p));
        }

        static Category Cat(Document doc, int id)
        {
            Category c = doc.categories.get_Item((BuiltInCategory)id);
            if (c == null) throw new FormatException("unknown category " + id);
            return c;
        }

        static Element ReadElement(Document doc, Rec r)
        {
            Element e;
            switch (r.Kind)
            {
                case "level": e = new Level(); break;
                case "material": e = new Material { MaterialClass = r.Get("class") ?? "" }; break;
                case "projectinfo": e = new ProjectInfo(); break;
                case "walltype":
                    WallType wt = new WallType { Kind = (WallKind)Enum.Parse(typeof(WallKind), r.Get("kind") ?? "Basic") };
                    foreach (string l in r.All("layer"))
                    {
                        string[] p = l.Split(',');
                        wt.layers.Add(new CompoundStructureLayer(double.Parse(p[0], Inv), new ElementId(int.Parse(p[1], Inv)),
                            (MaterialFunctionAssignment)Enum.Parse(typeof(MaterialFunctionAssignment), p[2].Trim())));
                    }
                    wt.faceMaterial = r.Int("material", -1);
                    wt.category = Cat(doc, (int)BuiltInCategory.OST_Walls);
                    e = wt;
                    break;
                case "family": e = new Family { category = Cat(doc, r.Int("category")) }; break;
                case "symbol":
                    FamilySymbol fs = new FamilySymbol { familyId = r.Int("family") };
                    fs.category = ((Family)doc.byId[fs.familyId]).category;
                    e = fs;
                    break;
                case "wall":
                    e = new Wall { typeId = r.Int("type"), category = Cat(doc, (int)BuiltInCategory.OST_Walls),
                        Location = new LocationCurve(new Line(r.Pt("start"), r.Pt("end"))) };
                    break;
                case "instance":
                    e = new FamilyInstance { typeId = r.Int("symbol"), hostId = r.Int("host", -1),
                        Location = new LocationPoint(r.Pt("point"), r.Dbl("rotation") * Math.PI / 180) };
                    e.category = doc.byId[e.typeId].category;
                    break;
                case "tag":
                    e = new IndependentTag { taggedId = r.Int("tagged") };
                    break;
                case "roomtag":
                    e = new RoomTag { taggedId = r.Int("room") };
                    break;
                case "room":
                    Room room = new Room { Number = r.Get("number") ?? "", category = Cat(doc, (int)BuiltInCategory.OST_Rooms),
                        Location = new LocationPoint(r.Pt("point"), 0) };
                    foreach (string l in r.All("loop"))
                        room.loops.Add(l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ParsePt).ToList());
                    e = room;
                    break;
                case "view":
                    ViewType vt = (ViewType)Enum.Parse(typeof(ViewType), r.Req("type"));
                    bool plan = vt == ViewType.FloorPlan || vt == ViewType.CeilingPlan || vt == ViewType.EngineeringPlan || vt == ViewType.AreaPlan;
                    View v = plan ? new ViewPlan() : new View();
                    v.ViewType = vt;
                    v.Scale = r.Int("scale", 100);
                    e = v;
                    break;
                case "sheet":
                    ViewSheet sh = new ViewSheet { ViewType = ViewType.DrawingSheet, SheetNumber = r.Get("number") ?? "" };
                    sh.placed.AddRange(r.All("view").Select(x => int.Parse(x, Inv)));
                    e = sh;
                    break;
                case "exportsetup": e = new ExportDWGSettings(); break;
                default: throw new FormatException("unknown record kind " + r.Kind);
            }
            if (r.Kind == "tag" || r.Kind == "roomtag")
            {
                e.typeId = r.Int("symbol");
                e.category = doc.byId[e.typeId].category;
                e.ownerViewId = r.Int("view");
                e.Location = new LocationPoint(r.Pt("point"), 0);
            }
            e.id = r.Int("id");
            if (doc.byId.ContainsKey(e.id)) throw new FormatException("id used twice: " + e.id);
            e.name = r.Get("name") ?? (e.typeId >= 0 ? doc.byId[e.typeId].name : "");
            e.levelId = r.Int("level", -1);
            return e;
        }

        static void ReadLayer(Document doc, Rec r)
        {
            string setup = r.Req("setup");
            List<KeyValuePair<ExportLayerKey, ExportLayerInfo>> table = setup == "default"
                ? doc.defaultLayers
                : ((ExportDWGSettings)doc.byId[int.Parse(setup, Inv)]).layers;
            table.Add(new KeyValuePair<ExportLayerKey, ExportLayerInfo>(
                new ExportLayerKey(r.Req("category"), r.Get("sub") ?? "", (SpecialType)r.Int("special", 0)),
                new ExportLayerInfo((LayerCategoryType)Enum.Parse(typeof(LayerCategoryType), r.Get("type") ?? "Model"),
                    r.Get("layer") ?? "", r.Int("color", 7), r.Get("cut") ?? "", r.Int("cutcolor", 7))));
        }

        static void ReadParam(Document doc, Rec r)
        {
            Element e = doc.byId[r.Int("of")];
            StorageType st = (StorageType)Enum.Parse(typeof(StorageType), r.Get("storage") ?? "String");
            string bip = r.Get("bip") ?? "-1";
            BuiltInParameter b = (BuiltInParameter)(int.TryParse(bip, NumberStyles.Integer, Inv, out int n) ? n : (int)Enum.Parse(typeof(BuiltInParameter), bip));
            UnitType ut = r.Get("unit") == "Length" ? UnitType.UT_Length : UnitType.UT_Undefined;
            ParameterType pt = r.Get("ptype") != null ? (ParameterType)Enum.Parse(typeof(ParameterType), r.Get("ptype"))
                : ut == UnitType.UT_Length ? ParameterType.Length
                : st == StorageType.String ? ParameterType.Text
                : st == StorageType.Integer ? ParameterType.Integer
                : st == StorageType.Double ? ParameterType.Number : ParameterType.Invalid;
            e.parameters.Add(new Parameter(doc, new InternalDefinition(r.Req("name"), b, pt, ut), r.Get("shared") == "true", st, r.Get("value")));
        }

        static XYZ ParsePt(string s)
        {
            double[] c = s.Split(',').Select(x => double.Parse(x, Inv)).ToArray();
            return new XYZ(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }

        /// <summary>One record: its kind and its key=value pairs in order.</summary>
        class Rec
        {
            public readonly string Kind;
            readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

            public Rec(string line)
            {
                string[] parts = line.Split(';');
                Kind = parts[0].Trim();
                foreach (string p in parts.Skip(1))
                {
                    int eq = p.IndexOf('=');
                    if (eq < 0) { if (p.Trim().Length > 0) throw new FormatException("expected key=value: " + p); continue; }
                    pairs.Add(new KeyValuePair<string, string>(p.Substring(0, eq).Trim(), p.Substring(eq + 1).Trim()));
                }
            }

            public string Get(string key) => pairs.Where(p => p.Key == key).Select(p => p.Value).FirstOrDefault();
            public IEnumerable<string> All(string key) => pairs.Where(p => p.Key == key).Select(p => p.Value);
            public string Req(string key) => Get(key) ?? throw new FormatException("missing " + key);
            public int Int(string key) => int.Parse(Req(key), Inv);
            public int Int(string key, int def) => Get(key) == null ? def : int.Parse(Get(key), Inv);
            public double Dbl(string key) => Get(key) == null ? 0 : double.Parse(Get(key), Inv);
            public XYZ Pt(string key) => ParsePt(Req(key));
        }
    }
}
