/*
 * Builds, for one layer-standard context, the list of Revit items a user can map to layer-standard
 * values, keyed by an object that identifies each item and valued by its display text.
 * getStringsFor picks the builder for the context and hands it an empty dictionary; each builder
 * fills it in place. Key types differ by context: ViewType enum values for projections, scale
 * denominator strings, phase name strings, material class strings, and integer element ids for
 * categories. Builders that read the model use the document open in the active Revit UI.
 */
namespace RevitToDWG
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    class RevitMappings
    {
        /// <summary>
        /// Each call returns a new dictionary. A context with no case here, and any other value,
        /// falls to default and returns it empty. Both user-defined-per-category contexts share the
        /// category list.
        /// </summary>
        public Dictionary<Object, string> getStringsFor(LayerStandard.context what)
        {
            Dictionary<Object, string> result = new Dictionary<object, string>();

            switch (what)
            {
                case LayerStandard.context.Material:
                    this.getMaterials(ref result);
                    break;
                case LayerStandard.context.UserDefinedPerCategory:
                case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                    this.getCategories(ref result);
                    break;
                case LayerStandard.context.Projection:
                    this.getProjections(ref result);
                    break;
                case LayerStandard.context.Status:
                    this.getStatus(ref result);
                    break;
                case LayerStandard.context.Scale:
                    this.getScale(ref result);
                    break;
                default:
                    break;
            }
            return result;

        }

        /// <summary>
        /// Walks every ViewType value but keeps only the ten listed. For those, the display text is
        /// what GetString returns for "VIEWTYPE_" plus the enum name (ViewType.Section gives key
        /// "VIEWTYPE_Section").
        /// </summary>
        private void getProjections(ref Dictionary<object, string> result)
        {
            IEnumerable<ViewType> views = Enum.GetValues(typeof(ViewType)).Cast<ViewType>();

            foreach (ViewType vt in views)
            {                
                // Enum.GetValues yields one entry per name, so two names sharing a value would
                // repeat it; this check stops Add from throwing on the repeat.
                if (result.ContainsKey(vt))
                    continue;

                string view;
                switch (vt)
                {
                    case ViewType.Undefined:
                    case ViewType.FloorPlan:
                    case ViewType.CeilingPlan:
                    case ViewType.Elevation:
                    case ViewType.ThreeD:
                    case ViewType.DraftingView:
                    case ViewType.EngineeringPlan:
                    case ViewType.AreaPlan:
                    case ViewType.Section:
                    case ViewType.Detail:
                        view = vt.ToString();
                        view = ReviToDWG_App.rm.GetString("VIEWTYPE_" + view, ReviToDWG_App.curCulture);
                        break;
                    // Inside the switch, continue moves the foreach to the next value, so unlisted
                    // view types never reach the Add below.
                    default:
                        continue;
               }
                result.Add(vt, view);
            }
        }

        /// <summary>
        /// Keys are the scale denominators as strings and values the "1:n" text; key "0" stands for
        /// a custom scale with localised text. Add throws on a repeated key, so this relies on
        /// getStringsFor passing an empty dictionary.
        /// </summary>
        private void getScale(ref Dictionary<object, string> result)
        {
            result.Add("0", ReviToDWG_App.rm.GetString("CUSTOM", ReviToDWG_App.curCulture));
            result.Add("1", "1:1");
            result.Add("2", "1:2");
            result.Add("5", "1:5");
            result.Add("10", "1:10");
            result.Add("20", "1:20");
            result.Add("50", "1:50");
            result.Add("100", "1:100");
            result.Add("200", "1:200");
            result.Add("500", "1:500");
            result.Add("1000", "1:1000");
            result.Add("2000", "1:2000");
            result.Add("5000", "1:5000");
        }

        /// <summary>
        /// Adds four fixed phase names as keys, each labelled with the text for key "PHASE_" plus
        /// the name, e.g. "PHASE_NEW".
        /// </summary>
        private void getStatus(ref Dictionary<object, string> result)
        {
            string[] phases = new string[] { "EXISTING", "DEMOLISHED", "NEW", "TEMPORARY" };
            foreach (string phase in phases)
            {
                result.Add(phase, ReviToDWG_App.rm.GetString("PHASE_" + phase, ReviToDWG_App.curCulture));
            }
        }


        /// <summary>
        /// Lists the distinct MaterialClass strings of all materials in the model, each used as
        /// both key and text. Two materials of class "Concrete" give one entry.
        /// </summary>
        private void getMaterials(ref Dictionary<Object, string> result)
        {
            Document doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;

            IEnumerable<Material> materials = new FilteredElementCollector(doc)
                 .OfClass(typeof(Material))
                 .Cast<Material>();

            string mat;
            foreach (Material material in materials)
            {
                mat = material.MaterialClass;
                if (result.ContainsKey(mat))
                    continue;

                result.Add(mat, mat);
            }
        }

        private void getPhases(ref Dictionary<Object, string> result)
        {
            Document doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;

            ICollection<ElementId> filterCatIds = ParameterFilterUtilities.GetAllFilterableCategories();    

            FilteredElementCollector allSpaces = new FilteredElementCollector(doc);
            FilteredElementIterator spIter = allSpaces.OfCategory((BuiltInCategory)Enum.ToObject(typeof(BuiltInCategory), -2000112)).GetElementIterator();

            while (spIter.MoveNext())
            {
                Element revitElement = spIter.Current;
                string revitType = revitElement.Name;
                int intID = revitElement.Id.IntegerValue;
                
                if (result.ContainsKey(intID))
                        continue;

                
                result.Add(intID, revitType);
            }
        }

        private void getElementTypes(ref Dictionary<Object, string> result)
        {
            Document doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;

            IEnumerable<ElementType> types = new FilteredElementCollector(doc)
                 .OfClass(typeof(ElementType))
                 .Cast<ElementType>();


            string revitType;
            int intID;
            foreach (ElementType elementType in types)
            {
                revitType = elementType.Name;
                intID = elementType.Id.IntegerValue;
                if (result.ContainsKey(intID))
                    continue;

                result.Add(intID, revitType);
            }
        }

        /// <summary>
        /// Maps the integer id of each top-level category to its name. Subcategories (those with a
        /// Parent) are left out, so only first-level categories can be mapped.
        /// </summary>
        private void getCategories(ref Dictionary<Object, string> result)
        {
            Document doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document;
            Categories cats = doc.Settings.Categories;

            foreach (Category cat in cats)
            {
                if (cat.Parent != null)
                    continue;

                string category = cat.Name;
                int intID = cat.Id.IntegerValue;
                if (result.ContainsKey(intID))
                    continue;

                result.Add(intID, category);
            }
        }
    }
}
