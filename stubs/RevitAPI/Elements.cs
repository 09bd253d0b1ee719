// Stand-in for the Revit API (Autodesk.Revit.DB, .DB.Architecture): element kinds of a model
// (levels, materials, walls and their layers, families, views, sheets, rooms, tags) and plain geometry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class Curve
    {
        internal readonly XYZ[] ends;
        internal Curve(XYZ a, XYZ b) { ends = new[] { a, b }; }
        public XYZ GetEndPoint(int index) => ends[index];
    }

    public class Line : Curve
    {
        internal Line(XYZ a, XYZ b) : base(a, b) { }
    }

    public class Location
    {
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ p, double rotation) { Point = p; Rotation = rotation; }
        public XYZ Point { get; }
        /// <summary>Radians, counter-clockwise.</summary>
        internal double Rotation { get; }
    }

    internal class LocationCurve : Location
    {
        internal LocationCurve(Curve c) { Curve = c; }
        public Curve Curve { get; }
    }

    public class Level : Element
    {
    }

    public class Material : Element
    {
        public string MaterialClass { get; internal set; } = "";
    }

    public class ProjectInfo : Element
    {
    }

    public enum MaterialFunctionAssignment { Structure, Insulation, Finish1, Finish2 }

    public class CompoundStructureLayer
    {
        internal CompoundStructureLayer(double w, ElementId m, MaterialFunctionAssignment f) { Width = w; MaterialId = m; Function = f; }
        /// <summary>Feet.</summary>
        public double Width { get; }
        public ElementId MaterialId { get; }
        public MaterialFunctionAssignment Function { get; }
    }

    public class CompoundStructure
    {
        readonly List<CompoundStructureLayer> layers;
        internal CompoundStructure(List<CompoundStructureLayer> l) { layers = l; }
        public int LayerCount => layers.Count;
        public IList<CompoundStructureLayer> GetLayers() => layers.ToList();
    }

    public enum WallKind { Basic, Curtain }

    public class WallType : ElementType
    {
        internal List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();
        internal int faceMaterial = -1;
        public WallKind Kind { get; internal set; }
        /// <summary>Null for a wall type without layers.</summary>
        public CompoundStructure GetCompoundStructure() => layers.Count == 0 ? null : new CompoundStructure(layers);
        internal double Width => layers.Count == 0 ? 0.5 : layers.Sum(l => l.Width);
    }

    public class Wall : Element
    {
        public WallType WallType => doc.GetElement(new ElementId(typeId)) as WallType;
        /// <summary>A wall is named after its type.</summary>
        public override string Name { get => WallType?.Name ?? name; set => name = value; }

        /// <summary>
        /// The flag is ignored here, so paint materials are never returned; in Revit, passing true
        /// gives the painted materials.
        /// </summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            WallType t = WallType;
            if (t == null) return new List<ElementId>();
            if (t.layers.Count == 0)
                return t.faceMaterial < 0 ? new List<ElementId>() : new List<ElementId> { new ElementId(t.faceMaterial) };
            return t.layers.Select(l => l.MaterialId).Where(m => m.IntegerValue >= 0).Distinct().ToList();
        }
    }

    public class Family : Element
    {
    }

    public class FamilySymbol : ElementType
    {
        internal int familyId = -1;
        public Family Family => doc.GetElement(new ElementId(familyId)) as Family;
    }

    public class FamilyInstance : Element
    {
        internal int hostId = -1;
        public FamilySymbol Symbol => doc.GetElement(new ElementId(typeId)) as FamilySymbol;
        /// <summary>A family instance is named after its type.</summary>
        public override string Name { get => Symbol?.Name ?? name; set => name = value; }
        internal Element Host => doc.GetElement(new ElementId(hostId));
    }

    public class IndependentTag : Element
    {
        internal int taggedId = -1;
        public ElementId TaggedLocalElementId => new ElementId(taggedId);
    }

    public class SpatialElementTag : Element
    {
        internal int taggedId = -1;
    }

    public class AreaTag : SpatialElementTag
    {
        public Area Area => doc.GetElement(new ElementId(taggedId)) as Area;
    }

    public class SpatialElementBoundaryOptions
    {
    }

    public class BoundarySegment
    {
        readonly Curve curve;
        internal BoundarySegment(Curve c) { curve = c; }
        public Curve GetCurve() => curve;
    }

    public class SpatialElement : Element
    {
        /// <summary>Each loop is a closed list of corner points; the first loop is the outer boundary.</summary>
        internal List<List<XYZ>> loops = new List<List<XYZ>>();
        internal Level Level => doc.GetElement(new ElementId(levelId)) as Level;
        internal string Number { get; set; } = "";

        /// <summary>One list of segments per loop: the outer loop first, then one per hole.</summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            IList<IList<BoundarySegment>> result = new List<IList<BoundarySegment>>();
            foreach (List<XYZ> loop in loops)
            {
                List<BoundarySegment> segs = new List<BoundarySegment>();
                for (int i = 0; i < loop.Count; i++)
                    segs.Add(new BoundarySegment(new Line(loop[i], loop[(i + 1) % loop.Count])));
                result.Add(segs);
            }
            return result;
        }
    }

    public class Area : SpatialElement
    {
    }

    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, DraftingView, EngineeringPlan, AreaPlan, Section, Detail }

    public class View : Element
    {
        public ViewType ViewType { get; internal set; }
        internal int Scale { get; set; } = 100;
        /// <summary>Schedules can't go out on their own; every other view can.</summary>
        public bool CanBePrinted => ViewType != ViewType.Schedule;
    }

    public class ViewPlan : View
    {
        internal Level GenLevel => doc.GetElement(new ElementId(levelId)) as Level;
    }

    public class ViewSheet : View
    {
        internal List<int> placed = new List<int>();
        public string SheetNumber { get; internal set; } = "";
        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(placed.Select(i => new ElementId(i)));
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
    }

    public class RoomTag : SpatialElementTag
    {
        public Room Room => doc.GetElement(new ElementId(taggedId)) as Room;
    }
}

// Namespaces the add-in imports without naming a type of theirs.
namespace Autodesk.Revit.DB.Mechanical { internal class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Structure { internal class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Structure.StructuralSections { internal class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Events { internal class NamespaceMarker { } }
