// Stand-in for the Revit API (Autodesk.Revit.DB): document, elements, ids, categories and parameters.
// Only what the add-in calls; the document is read from a plain-text model file (ModelFile.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public override bool Equals(object obj) => obj is ElementId o && o.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString(CultureInfo.InvariantCulture);
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>Category numbers this stand-in uses; a model file may use any other number as well.</summary>
    public enum BuiltInCategory
    {
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Rooms = -2000160,
        OST_Keynotes = -2000267,
        OST_DoorTags = -2000460,
        OST_WindowTags = -2000450,
        OST_RoomTags = -2000480,
        OST_AreaTags = -2000270,
        OST_MaterialTags = -2000268,
        OST_KeynoteTags = -2000266,
        OST_TitleBlocks = -2000280,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ELEM_TYPE_PARAM = -1000001,
    }

    public enum CategoryType { Model = 1, Annotation = 2, AnalyticalModel = 5 }
    public enum StorageType { Integer, Double, String, ElementId }
    public enum ParameterType { Invalid, Text, Integer, Number, Length, YesNo }
    public enum UnitType { UT_Undefined, UT_Length }
    public enum DisplayUnit { METRIC, IMPERIAL }
    public enum DisplayUnitType { DUT_DECIMAL_FEET, DUT_METERS, DUT_CENTIMETERS, DUT_MILLIMETERS }

    public partial class Document
    {
        internal readonly List<Element> elements = new List<Element>();
        internal readonly Dictionary<int, Element> byId = new Dictionary<int, Element>();
        internal readonly Categories categories = new Categories();
        internal DisplayUnitType lengthUnits = DisplayUnitType.DUT_MILLIMETERS;
        /// <summary>The document last opened; `new DWGExportOptions()` takes its default layer table.</summary>
        internal static Document lastOpened;
        internal Document() { }

        public bool IsFamilyDocument { get; internal set; }
        internal View ActiveView { get; set; }
        public Settings Settings => new Settings(categories);
        public ProjectInfo ProjectInformation => elements.OfType<ProjectInfo>().FirstOrDefault();
        public DisplayUnit DisplayUnitSystem => lengthUnits == DisplayUnitType.DUT_DECIMAL_FEET ? DisplayUnit.IMPERIAL : DisplayUnit.METRIC;
        public Units GetUnits() => new Units(lengthUnits);

        public Element GetElement(ElementId id)
        {
            if (id == null) return null;
            byId.TryGetValue(id.IntegerValue, out Element e);
            return e;
        }

        internal void Add(Element e)
        {
            e.doc = this;
            elements.Add(e);
            byId[e.id] = e;
        }
    }

    public class Settings
    {
        internal Settings(Categories c) { Categories = c; }
        public Categories Categories { get; }
    }

    public class Units
    {
        readonly DisplayUnitType length;
        internal Units(DisplayUnitType l) { length = l; }
        public FormatOptions GetFormatOptions(UnitType unitType) => new FormatOptions(unitType == UnitType.UT_Length ? length : DisplayUnitType.DUT_DECIMAL_FEET);
    }

    public class FormatOptions
    {
        internal FormatOptions(DisplayUnitType u) { DisplayUnits = u; }
        public DisplayUnitType DisplayUnits { get; }
    }

    public class Category
    {
        internal readonly CategoryNameMap subs = new CategoryNameMap();
        internal Category(int id, string name, CategoryType type, Category parent)
        {
            Id = new ElementId(id);
            Name = name;
            CategoryType = type;
            Parent = parent;
        }
        public ElementId Id { get; }
        public string Name { get; }
        public CategoryType CategoryType { get; }
        public Category Parent { get; }
        public CategoryNameMap SubCategories => subs;
    }

    /// <summary>Categories by name, in the order the model file gives them.</summary>
    public class CategoryNameMap : IEnumerable
    {
        internal readonly List<Category> list = new List<Category>();

        public Category this[string name]
        {
            get
            {
                Category c = list.FirstOrDefault(x => x.Name == name);
                if (c == null) throw new ArgumentException("No category named " + name);
                return c;
            }
        }

        public CategoryNameMapIterator ForwardIterator() => new CategoryNameMapIterator(list);
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class CategoryNameMapIterator
    {
        readonly List<Category> list;
        int pos = -1;
        internal CategoryNameMapIterator(List<Category> l) { list = l; }
        public bool MoveNext() => ++pos < list.Count;
        public object Current => pos >= 0 && pos < list.Count ? list[pos] : null;
    }

    /// <summary>The document's top-level categories; lookups by number also find subcategories.</summary>
    public class Categories : CategoryNameMap
    {
        [IndexerName("ByBuiltIn")]
        public Category this[BuiltInCategory id] => get_Item(id);

        /// <summary>Null when the document has no category of that number.</summary>
        public Category get_Item(BuiltInCategory id)
        {
            foreach (Category c in list)
            {
                if (c.Id.IntegerValue == (int)id) return c;
                foreach (Category s in c.subs.list)
                    if (s.Id.IntegerValue == (int)id) return s;
            }
            return null;
        }
    }

    public class Element
    {
        internal Document doc;
        internal int id;
        internal string name = "";
        internal Category category;
        internal int typeId = -1, levelId = -1, ownerViewId = -1;
        internal readonly List<Parameter> parameters = new List<Parameter>();

        public ElementId Id => new ElementId(id);
        public virtual string Name { get => name; set => name = value; }
        public Category Category => category;
        public Location Location { get; internal set; }

        /// <summary>The element's own parameters, plus "Type" (ELEM_TYPE_PARAM) when it has a type.</summary>
        public ParameterSet Parameters
        {
            get
            {
                ParameterSet set = new ParameterSet();
                foreach (Parameter p in parameters) set.Insert(p);
                Parameter t = TypeParameter();
                if (t != null) set.Insert(t);
                return set;
            }
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            if (parameterId == BuiltInParameter.ELEM_TYPE_PARAM) return TypeParameter();
            return parameters.FirstOrDefault(p => ((InternalDefinition)p.Definition).BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);
        }

        internal Parameter LookupParameter(string name) => Parameters.Cast<Parameter>().FirstOrDefault(p => p.Definition.Name == name);

        Parameter typeParameter;
        Parameter TypeParameter()
        {
            if (typeId < 0) return null;
            return typeParameter ?? (typeParameter = new Parameter(doc, new InternalDefinition("Type", BuiltInParameter.ELEM_TYPE_PARAM, ParameterType.Invalid, UnitType.UT_Undefined),
                false, StorageType.ElementId, typeId.ToString(CultureInfo.InvariantCulture)));
        }
    }

    public class ElementType : Element
    {
    }

    /// <summary>
    /// This has no members here; Revit's ElementSet holds elements and can be added to, counted and
    /// walked through.
    /// </summary>
    public class ElementSet
    {
    }

    public class ParameterSet : IEnumerable
    {
        readonly List<Parameter> list = new List<Parameter>();
        public bool Insert(Parameter item)
        {
            if (list.Contains(item)) return false;
            list.Add(item);
            return true;
        }
        public bool Contains(Parameter item) => list.Contains(item);
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class Definition
    {
        internal Definition(string name, ParameterType pt, UnitType ut) { Name = name; ParameterType = pt; UnitType = ut; }
        public string Name { get; }
        public ParameterType ParameterType { get; }
        public UnitType UnitType { get; }
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, BuiltInParameter bip, ParameterType pt, UnitType ut) : base(name, pt, ut) { BuiltInParameter = bip; }
        public BuiltInParameter BuiltInParameter { get; }
    }

    /// <summary>A value read from the model file; doubles are in feet for lengths, as in Revit.</summary>
    public class Parameter
    {
        readonly Document doc;
        readonly string value;
        internal Parameter(Document d, InternalDefinition def, bool shared, StorageType st, string v)
        {
            doc = d; Definition = def; IsShared = shared; StorageType = st; value = v;
        }
        public Definition Definition { get; }
        public bool IsShared { get; }
        public StorageType StorageType { get; }
        public bool HasValue => value != null;

        public string AsString() => StorageType == StorageType.String ? value : null;
        public double AsDouble() => StorageType == StorageType.Double ? double.Parse(value, CultureInfo.InvariantCulture) : 0.0;
        public int AsInteger() => StorageType == StorageType.Integer ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? new ElementId(int.Parse(value, CultureInfo.InvariantCulture)) : new ElementId(-1);

        /// <summary>The value as shown to a user: lengths in the document's length unit, ids as the element's name.</summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    double d = AsDouble();
                    if (Definition.UnitType == UnitType.UT_Length)
                    {
                        switch (doc.lengthUnits)
                        {
                            case DisplayUnitType.DUT_MILLIMETERS: return Math.Round(d * 304.8).ToString(CultureInfo.CurrentCulture);
                            case DisplayUnitType.DUT_CENTIMETERS: return Math.Round(d * 30.48, 1).ToString(CultureInfo.CurrentCulture);
                            case DisplayUnitType.DUT_METERS: return Math.Round(d * 0.3048, 3).ToString(CultureInfo.CurrentCulture);
                        }
                    }
                    return d.ToString(CultureInfo.CurrentCulture);
                case StorageType.ElementId:
                    Element e = doc.GetElement(AsElementId());
                    return e?.Name;
                case StorageType.Integer:
                    return Definition.ParameterType == ParameterType.YesNo ? (AsInteger() != 0 ? "Yes" : "No") : value;
                default:
                    return value;
            }
        }
    }

    public static class ParameterFilterUtilities
    {
        /// <summary>Every category and subcategory of the last opened document.</summary>
        public static ICollection<ElementId> GetAllFilterableCategories()
        {
            List<ElementId> ids = new List<ElementId>();
            if (Document.lastOpened != null)
                foreach (Category c in Document.lastOpened.categories.list)
                    ids.Add(c.Id);
            return ids;
        }
    }

    /// <summary>Plain holder: changes to a Revit document are not recorded by this stand-in.</summary>
    public class Transaction
    {
    }
}
