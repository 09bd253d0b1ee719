using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
// for AutoCAD:
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using revitDB = Autodesk.Revit.DB;
using System.Globalization;
using System.Resources;

namespace RevitToDWG
{
    /// <summary>
    /// Settings collected for one kind of annotation (room tags, tags, schedules) while it is
    /// turned into a block.
    /// </summary>
    class annotationElements
    {
        //common values for all elements (roomtags, tags, schedules)
        public string      CategoryName;          //last category name of the one or more elements found
        public string      BlockName;        //name that will be used to save or access a block when one element is processed 
        public string      BlockPath;        //name that will be used to save or access a block when one element is processed 
        public int         CatIdIntVal;
        //specific values for tags or labels
        public List<ElementId> tags;
        /// <summary>
        /// Keyed by name; each entry joins two parameters with a delimiter into one attribute.
        /// </summary>
        public Dictionary<string, parAttStruct> parAssignment;
        public ElementId   FamilyId;
        public bool        bInTemplate;       //block already exist and mark as found in the loop
        public bool        bAutoMode;         //in automatic mode if the blocks are found don't create them. 
        public bool        bIgnorRevitGraphics; //true if element should be saved without Revit graphics, even in the template currently used
        public bool        bUseAutoCADPos; 
        public int         iUnusedAttHandling; 
        public annotationElements()
        {
        }
    }

    /// <summary>
    /// Settings for one group of symbol elements that share a category and are written as one
    /// block.
    /// </summary>
    class symbolElements
    {
        //common values for all elements (roomtags, tags, schedules)
        public string CategoryName;          //last category name of the one or more elements found
        public string FamilyName;
        public string typeName;
        public string Layer;
        public string BlockName;        //name that will be used to save or access a block when one element is processed 
        public int CatIdIntVal;
        public int col;
        //specific values for tags or labels
        public bool bModifyBlock;         //If in the template there is already the correct block and force rewrite don't delete it 
        public bool bAutomaticName;       //The name for the block for the annotation has to be created automatically
        public bool bUseFromTemplate;
        public List<ElementId> symbols;
        public symbolElements()
        {
        }
    }

    /// <summary>
    /// Entities grouped under one key so that those sharing a block can be handled together.
    /// </summary>
    class ppDictAnnoStruct
    {
        public string keyAnno; //first part is always the name of the block at the end the rotation of the first tag if any
        public List<ObjectId> entsList; //string representing the ids of blocks referencing the same file
    }

    class ppDictSymbolStruct
    {
        public string keySymbols; //this is just the last category found with symbols.
        public List<ObjectId> entsList; 
    }

    public class parAttStruct
    {
        public string par1;
        public string par2;
        public string del;
        public string attName;
        /// <summary>
        /// The delimiter comes second in the argument list but is stored between the two parameter
        /// values.
        /// </summary>
        public parAttStruct(string par1_p, string del_p, string par2_p, string attName_p) 
        {
            par1 = par1_p;
            par2 = par2_p;
            del = del_p;
            attName = attName_p;
        }
    }

    /// <summary>
    /// Ties a space outline to its tag, insertion point and the outlines of its holes.
    /// </summary>
    public class spaceStruct
    {
        public ObjectId idSpacePoly;
        public ObjectId idSpaceTag;
        public Point3d ptIns;
        public List<ObjectId> idsIslands;    
        /// <summary>
        /// The tag id is left unset; islands start empty so callers can add to them without a null
        /// check.
        /// </summary>
        public spaceStruct(ObjectId idSpacePoly_p, Point3d ptIns_P) 
        {
            idSpacePoly = idSpacePoly_p;
            ptIns = ptIns_P;
            idsIslands = new List<ObjectId>();
        }
    }

    /// <summary>
    /// Layer lists are empty on construction and filled in parallel, so item i of each list
    /// describes layer i; nLayers is not checked against them.
    /// </summary>
    public class LayersStruct
    {
        public int nLayers;
        public List<double> layerWidth;
        public List<string> matNames;
        public List<string> layerCodes;
        public LayersStruct(int nLayers_p)
        {
            nLayers = nLayers_p;
            layerWidth = new List<double>();
            matNames = new List<string>();
            layerCodes = new List<string>();
        }
    }

    public class ParameterInfo
    {
        /// <summary>
        /// Value returned as string.There is only some data 
        /// convertion for double values.
        /// </summary>
        public String stringVal;
        /// <summary>
        /// Value returned as StorageType.
        /// </summary>
        public StorageType storageType;
        /// <summary>
        /// Type of the parameter.
        /// </summary>
        public revitDB.ParameterType parameterType;
        /// <summary>
        /// Value returned as double.Implicit convertion for length 
        /// and area. The value is assigned just if 
        /// StorageType.Double.
        /// </summary>
        public Double dblVal;
    }

    /// <summary>
    /// Lets a Windows Forms dialog take a native window handle as its owner.
    /// </summary>
    public class WindowHandle : System.Windows.Forms.IWin32Window
    {
        private IntPtr _hwnd;

        public WindowHandle(IntPtr h)
        {
            // Only checked in debug builds; a release build accepts a zero handle.
            Debug.Assert(IntPtr.Zero != h, "expected non-null window handle");
            _hwnd = h;
        }

        public IntPtr Handle
        {
            get
            {
                return _hwnd;
            }
        }
    }

    /// <summary>
    /// The add-in's application class: Revit calls OnStartup when it loads the add-in and
    /// OnShutdown when it closes. Its statics hold what the commands and dialogs share.
    /// </summary>
    public class ReviToDWG_App : IExternalApplication
    {
        public static ResourceManager rm;
        public static CultureInfo curCulture;
        public static string RevitLanguage = "";
        public static Registry registry;
        public static ConfigManager configManager;
        public static Validator validator;
        public static ExternalCommandData gCommandData;
        public static ExportDlg ExportDlg;
        /// <summary>
        /// Target paths of the drawings written by the current export run.
        /// </summary>
        public static List<string> dwgsExported = new List<string>();
        private static string baseDir = "";
        private static MyHost host;

        public static CultureInfo GetCulture()
        {
            return curCulture;
        }

        /// <summary>
        /// The data folder, without a trailing backslash.
        /// </summary>
        public static string getBaseDir()
        {
            return baseDir;
        }

        public static void setBaseDir(string dir)
        {
            baseDir = dir.TrimEnd('\\');
        }

        /// <summary>
        /// Sets up strings, host language, registry, configurations and the drawing host, seeds
        /// the data folder on the first run and reads the configurations.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            rm = new ResourceManager("RevitToDWG.WinFormStrings", Assembly.GetExecutingAssembly());
            curCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            RevitLanguage = application.ControlledApplication.Language.ToString();
            registry = new Registry();
            configManager = new ConfigManager();
            validator = new Validator();
            host = new MyHost();
            if (!registry.getConfiguration() || !configManager.checkOrCreateConfigDir())
                return Result.Failed;
            configManager.readConfigSettings();
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }

    #region MangageConfigs - save user settings on drawings and/or machine

    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [Regeneration(RegenerationOption.Manual)]

    public class MangageConfigs : IExternalCommand
    {
        private UIDocument doc = null;
        private revitDB.Document dbDoc = null;
        private UIApplication uiApp = null;
        private Autodesk.Revit.ApplicationServices.Application app = null;
        private revitDB.Transaction m_transaction;

        // Autocad globals
        private string ACA_Path;


        /// <summary>
        /// Shows the export dialog modally; a family document is refused with a localized message.
        /// </summary>
        public Result Execute(
            ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            try
            {
                uiApp = commandData.Application;
                app = uiApp.Application;
                doc = uiApp.ActiveUIDocument;
                dbDoc = doc.Document;

                if (doc.Document.IsFamilyDocument)
                {
                    message = rm.GetString("PFOJECT_ONLY", curCulture); 
                    return Result.Failed;
                }

                // A new dialog is created on every run and published through static fields, so the
                // dialog reads command data from there rather than receiving it.
                ReviToDWG_App.ExportDlg = new ExportDlg();
                ReviToDWG_App.gCommandData = commandData;

                // Cleared before the dialog opens so only files from this run are listed.
                ReviToDWG_App.dwgsExported.Clear();
                ReviToDWG_App.ExportDlg.ShowDialog();
                
            }

            catch (Exception e)
            {
                // Any exception is shown to the user and the command still reports success, so the
                // host never rolls back or shows its own error.
                Utils.MsgFormatString("COMMAND_EXCEPTION", e.Message);
            }
            return Result.Succeeded;
        }
        /// <summary>
        /// Field initializers run before Execute, so culture and resources come from the
        /// application class when the command object is created.
        /// </summary>
        CultureInfo curCulture = ReviToDWG_App.GetCulture();
        ResourceManager rm = ReviToDWG_App.rm;

    }
    #endregion

    #region CreateRooms - create Rooms etc.

    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]


    public class CreateSpaces : IExternalCommand
    {
        private UIDocument doc = null;
        private revitDB.Document dbDoc = null;
        private UIApplication uiApp = null;
        private Autodesk.Revit.ApplicationServices.Application app = null;
        private revitDB.Transaction m_transaction;

        // Autocad globals
        private string ACA_Path;


        /// <summary>
        /// Opens the room-creation dialog; only project documents with an active floor plan view
        /// are accepted.
        /// </summary>
        public Result Execute(
            ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            try
            {
                uiApp = commandData.Application;
                app = uiApp.Application;
                doc = uiApp.ActiveUIDocument;
                dbDoc = doc.Document;

                if (doc.Document.IsFamilyDocument)
                {
                    message = rm.GetString("PFOJECT_ONLY", curCulture);
                    return Result.Failed;
                }

                View v = doc.ActiveView;

                // Any view type other than floor plan is refused, including ceiling and area
                // plans.
                if (v.ViewType != ViewType.FloorPlan)
                {
                    message = rm.GetString("SP_NOT_FLOORPLAN_VIEW", curCulture);
                    return Result.Failed;
                }

                CreateRoomsDlg RoomDlg = new CreateRoomsDlg();
                // Set before ShowDialog because the dialog reads command data from the static
                // field.
                ReviToDWG_App.gCommandData = commandData;
                RoomDlg.ShowDialog();



            }

            catch (Exception e)
            {
                // Like the export command, failures are only shown to the user and the result is
                // still Succeeded.
                Utils.MsgFormatString("COMMAND_EXCEPTION", e.Message);
            }
            return Result.Succeeded;
        }

        CultureInfo curCulture = ReviToDWG_App.GetCulture();
        ResourceManager rm = ReviToDWG_App.rm;

    }

    #endregion

}
