// Stand-in for the Revit API (Autodesk.Revit.UI, .ApplicationServices, .Attributes): the add-in
// interfaces and the plain holders that the host runner fills before it calls the add-in.
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public enum JournalingMode { NoCommandData }
    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        /// <summary>
        /// The mode is discarded here, unlike Revit, whose TransactionAttribute keeps it in a Mode
        /// property.
        /// </summary>
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { English_USA, German }

    public class ControlledApplication
    {
        public ControlledApplication(LanguageType language) { Language = language; }
        public LanguageType Language { get; }
    }

    public class Application
    {
    }
}

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Revit's Result also has Cancelled, which this stub lacks.
    /// </summary>
    public enum Result { Succeeded, Failed }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public class UIControlledApplication
    {
        public UIControlledApplication(ControlledApplication application) { ControlledApplication = application; }
        public ControlledApplication ControlledApplication { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
        /// <summary>
        /// Read-only here, whereas Revit's UIDocument.ActiveView can also be set.
        /// </summary>
        public View ActiveView => Document.ActiveView;
    }

    public class UIApplication
    {
        public UIApplication(Application application, UIDocument activeUIDocument) { Application = application; ActiveUIDocument = activeUIDocument; }
        public Application Application { get; }
        public UIDocument ActiveUIDocument { get; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }
}
