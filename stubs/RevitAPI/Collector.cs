// Stand-in for the Revit API (Autodesk.Revit.DB): FilteredElementCollector and element filters
// over the elements of a stand-in document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element e);
    }

    public class ElementClassFilter : ElementFilter
    {
        readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        internal override bool Passes(Element e) => type.IsInstanceOfType(e);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly int cat;
        public ElementCategoryFilter(BuiltInCategory category) { cat = (int)category; }
        public ElementCategoryFilter(ElementId categoryId) { cat = categoryId.IntegerValue; }
        internal override bool Passes(Element e) => e.Category != null && e.Category.Id.IntegerValue == cat;
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        readonly HashSet<int> cats;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { cats = new HashSet<int>(categories.Select(c => (int)c)); }
        internal override bool Passes(Element e) => e.Category != null && cats.Contains(e.Category.Id.IntegerValue);
    }

    public class LogicalAndFilter : ElementFilter
    {
        readonly ElementFilter a, b;
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { a = filter1; b = filter2; }
        internal override bool Passes(Element e) => a.Passes(e) && b.Passes(e);
    }

    /// <summary>
    /// The elements of a document that pass every filter applied so far. Built on a view, it holds the
    /// elements shown there: in a plan, those on the plan's level; in a section, elevation, 3D or detail
    /// view, every model element with a level except rooms; in all views, the annotations drawn in it.
    /// </summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        readonly List<Func<Element, bool>> tests = new List<Func<Element, bool>>();
        readonly Document doc;

        public FilteredElementCollector(Document document) { doc = document; }

        public FilteredElementCollector(Document document, ElementId viewId)
        {
            doc = document;
            // Any id is accepted here, and an id that is not a view keeps only the elements it
            // owns; Revit throws when the id is not a view.
            View v = document.GetElement(viewId) as View;
            int level = (v as ViewPlan)?.GenLevel?.id ?? -1;
            bool model = v is ViewPlan || (v != null && (v.ViewType == ViewType.Section || v.ViewType == ViewType.Elevation
                || v.ViewType == ViewType.ThreeD || v.ViewType == ViewType.Detail));
            tests.Add(e => e.ownerViewId == viewId.IntegerValue
                || (model && e.ownerViewId < 0 && !(e is ElementType) && e.levelId >= 0 && !(e is View)
                    && (level >= 0 ? e.levelId == level : !(e is SpatialElement))));
        }

        FilteredElementCollector With(Func<Element, bool> test) { tests.Add(test); return this; }

        public FilteredElementCollector OfClass(Type type) => With(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => WherePasses(new ElementCategoryFilter(categoryId));
        public FilteredElementCollector WherePasses(ElementFilter filter) => With(filter.Passes);
        public FilteredElementCollector WhereElementIsElementType() => With(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => With(e => !(e is ElementType));

        public IList<Element> ToElements() => this.ToList();
        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();
        public Element FirstElement() => this.FirstOrDefault();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(this.ToList());

        /// <summary>
        /// With no filter applied this gives every element of the document; Revit throws when
        /// elements are taken from a collector that has no filter.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => doc.elements.Where(e => tests.All(t => t(e))).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FilteredElementIterator : IEnumerator<Element>
    {
        readonly IList<Element> list;
        int pos = -1;
        internal FilteredElementIterator(IList<Element> l) { list = l; }
        public Element Current => pos >= 0 && pos < list.Count ? list[pos] : null;
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++pos < list.Count;
        public void Reset() { pos = -1; }
        public void Dispose() { }
    }
}
