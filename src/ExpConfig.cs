/*
 * Backs a Windows Forms dialog that edits the export settings for the Revit to DWG export: layer
 * assignments, walls and materials, symbols, annotation families, door/window settings and general
 * options. The class keeps the dialog's working state in fields: DataTables per grid, dirty flags
 * per table, lookup dictionaries and fixed category tables. The constructor fetches the shared
 * resources and culture, builds the designer controls, prepares the layer assignment tab, and
 * wires the tab Enter, grid and tree events. It then reads the current configuration from the
 * application's config manager and creates empty category and layer dictionaries. The DataError
 * handlers at the end format a column/row message for each editable grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using TextBox = System.Windows.Forms.TextBox;
using ComboBox = System.Windows.Forms.ComboBox;
using Panel = System.Windows.Forms.Panel;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        /// <summary>
        /// Named values for a read-only flag, so true means read-only and false means writable.
        /// </summary>
        const bool READONLY = true;
        const bool WRITABLE = false;

        #region interfaceItems
        /// <summary>
        /// Public, unlike the other flags, so code outside the form can read or set it.
        /// </summary>
        public bool bConfigPathChanged;
        private string errMsgSheet;

        /// <summary>
        /// Index of the configuration being edited; iLastConfigIndex holds the earlier one.
        /// </summary>
        private int iCurConfig;
        private Autodesk.Revit.UI.UIDocument doc;
        private Autodesk.Revit.DB.Document dbDoc;
        /// <summary>
        /// Working tables behind the assignment grids; each has a matching dirty flag below (for
        /// example dtSymbolLayers and bDtSymbolLayersMod).
        /// </summary>
        private DataTable dtSymbolLayers, dtAnnoAssignments, dtCurAssignments;
        private DataTable dtParAssignments;
        private DataTable dtDoorWinSettings, dtDoorPars, dtWinPars;
        private string fnDoorWinSettings, fnDoorPars , fnWinPars ;
        private List<String> symbolFamiliesFound;
        private List<string> layerStdList;
        private List<string> listSpecalCatagories;
        private List<string> listCategoriesSelected;
        private List<int> categoryIntList;
        private int iLastConfigIndex;
        private int iCurUnit;
        /// <summary>
        /// Dirty flags, one per edited table or settings group, each recording that its part
        /// differs from what was loaded.
        /// </summary>
        private bool bTblLayersMod;
        private bool bDtSymbolLayersMod;
        private bool bDtWallAssignmentsMod;
        private bool bDtAnnoAssignmentsMod;
        private bool bDtParAssignmentsMod;
        private bool bAutoModeChanged;
        private bool bBlocksMissingInTemplate;
        private bool bAnnoFlagsChanged;

        #endregion

        private System.Resources.ResourceManager rm;
        private System.Globalization.CultureInfo curCulture;
        private bool bChangesMade;

        /// <summary>
        /// The constructor sets the current tab to the layer assignment tab and the last active tab
        /// to UNDEFINED, so no tab counts as visited before the first Enter event.
        /// </summary>
        private tabs iCurTab;
        private tabs iLastActiveTab;
        private List<Double> colWidthAnno;

        List<string> exportConfigNames;
        bool bExportConfigNotFound;
        bool bExportConfigEmpty;
        bool bMessageLayout1Displayed;
        string prevLayerStandard;
        LayerStandard lstd;
        bool treeLayerExpanded;

        /// <summary>
        /// The constructor sets bInInit to true and leaves it so; bDoInitialize starts false and is
        /// set true only after the current setting has been read.
        /// </summary>
        private bool bInInit;
        private bool bDoInitialize;
        string [] blocksArrayDoorWin;
        string textMissing;
        int numRowsLayerTable;

        Dictionary<TreeNode, DataRow> treeNodeToDataRow;
        private bool doConstructLayerName;
        private string currentContextValue;
        int iCurrentLevelForContextUpdate;

        #region categoryHandling
        /// <summary>
        /// Categories offered for layer assignment, most cast from their integer ids. Every key of
        /// categoryMapping should also appear here, as -2005100 does.
        /// </summary>
        private List<BuiltInCategory> categoryList = new List<BuiltInCategory> {
            (BuiltInCategory)(-2009020), (BuiltInCategory)(-2008155), (BuiltInCategory)(-2008154), (BuiltInCategory)(-2008153),
            (BuiltInCategory)(-2008133), (BuiltInCategory)(-2008131), (BuiltInCategory)(-2008129), (BuiltInCategory)(-2008127),
            (BuiltInCategory)(-2008115), (BuiltInCategory)(-2008088), (BuiltInCategory)(-2008086), (BuiltInCategory)(-2008084),
            (BuiltInCategory)(-2008082), (BuiltInCategory)(-2008080), (BuiltInCategory)(-2008078), (BuiltInCategory)(-2008076),
            (BuiltInCategory)(-2008061), (BuiltInCategory)(-2008060), (BuiltInCategory)(-2008057), (BuiltInCategory)(-2008056),
            (BuiltInCategory)(-2008048), (BuiltInCategory)(-2008047), (BuiltInCategory)(-2008038), (BuiltInCategory)(-2008017),
            (BuiltInCategory)(-2008014), (BuiltInCategory)(-2008004), (BuiltInCategory)(-2008003), (BuiltInCategory)(-2006080),
            (BuiltInCategory)(-2005130), (BuiltInCategory)(-2005030), (BuiltInCategory)(-2005029), (BuiltInCategory)(-2005028),
            (BuiltInCategory)(-2005027), (BuiltInCategory)(-2005026), (BuiltInCategory)(-2005025), (BuiltInCategory)(-2005023),
            (BuiltInCategory)(-2005022), (BuiltInCategory)(-2005021), (BuiltInCategory)(-2005020), (BuiltInCategory)(-2005019),
            (BuiltInCategory)(-2005018), (BuiltInCategory)(-2005017), (BuiltInCategory)(-2005016), (BuiltInCategory)(-2005015),
            (BuiltInCategory)(-2005014), (BuiltInCategory)(-2005013), (BuiltInCategory)(-2005012), (BuiltInCategory)(-2005011),
            (BuiltInCategory)(-2005010), (BuiltInCategory)(-2005009), (BuiltInCategory)(-2005008), (BuiltInCategory)(-2005007),
            (BuiltInCategory)(-2005006), (BuiltInCategory)(-2005004), (BuiltInCategory)(-2005003), (BuiltInCategory)(-2005002),
            (BuiltInCategory)(-2005001), (BuiltInCategory)(-2005000), (BuiltInCategory)(-2003410), (BuiltInCategory)(-2003405),
            (BuiltInCategory)(-2001355), (BuiltInCategory)(-2001269), (BuiltInCategory)(-2001267), (BuiltInCategory)(-2000943),
            (BuiltInCategory)(-2000942), (BuiltInCategory)(-2000941), (BuiltInCategory)(-2000940), (BuiltInCategory)(-2000917),
            BuiltInCategory.OST_RoomTags, BuiltInCategory.OST_DoorTags, BuiltInCategory.OST_WindowTags, BuiltInCategory.OST_AreaTags,
            BuiltInCategory.OST_MaterialTags, BuiltInCategory.OST_KeynoteTags, (BuiltInCategory)(-2000133), BuiltInCategory.OST_TitleBlocks,
            (BuiltInCategory)(-2005100)
        };


        #endregion



        #region categoryMapping
        /// <summary>
        /// Maps a category in categoryList to a second BuiltInCategory; it holds exactly one pair,
        /// and its key is also the last entry of categoryList.
        /// </summary>
        private Dictionary<BuiltInCategory, BuiltInCategory> categoryMapping =
        new Dictionary<BuiltInCategory, BuiltInCategory>()
        {
            {(BuiltInCategory)(-2005100), (BuiltInCategory)(-2000263) }
        };

        #endregion

        private string fnParAssignment;
        private string fnAnnoAssignment;
        private string fnSymbolAssignment;
        private string fnWallAssignment;
        private string curAnnoDefinition;
        private string stdAppdataPath;
        private string curAppdataPath;
        Categories categories;

        object cellValueAnnotationFamiliesPrev;
        bool bOKModInAnno;
        bool bCancelModInAnno;
        bool bApplyModeInAnno;
        bool bUsesStandardConfigLocation;
        System.ComponentModel.IContainer components = null;

        #region symbols
        private bool bRadioSymbNameFix;
        private bool bRadioSymbAutoName;
        private bool bRadioSymbUseTemplate;
        private bool bRadioSymbRename;
        private bool bRadioSymbDontRename;
        private List<int> rowIndicesSymbolAssignmentsToDelete;

        #endregion symbols

        #region parameter
        string typeParameterPrefix;
        string instanceParameterPrefix;
        private bool bCurParDisplayDoorWinIsDoor;
        /// <summary>
        /// Fixed-width font, so each character of a layer name takes the same width and names built
        /// from parts line up in columns.
        /// </summary>
        System.Drawing.Font layerFont = new System.Drawing.Font("Courier New", 8.25f, System.Drawing.FontStyle.Regular);
        int indexLayerText = 0;
        #endregion

        #region doorwin

        bool bSettingIsFamily_Door;
        bool bSettingIsFamily_Win;
        bool bCurSettingPolyDoor;
        bool bCurSettingPolyWin;
        bool bCurUnitDoorIsCM;
        bool bCurUnitWinIsCM;
        bool bExplodeWin;
        bool bExplodeDoor;
        int iPrecisionDoor;
        int iPrecisionWin;
        int iAnnoSettingsFlagPrev;

        string LayerPolyDoor;
        string LayerPolyWin;
        string AnnoFamilyDoor;
        string AnnoFamilyWin;

        #endregion doorwin

        /// <summary>
        /// Tables behind the wall override grid and the wall material grid; materialAssignments and
        /// Type_Mat_Assignment are dictionary forms keyed by string.
        /// </summary>
        private DataTable dtWallAssignments, dtMatAssignments;
        Dictionary<string, string> materialAssignments;
        Dictionary<string, string> Type_Mat_Assignment;
        /// <summary>
        /// Cell values captured at CellBeginEdit of the wall and material grids, for comparison
        /// when the edit ends.
        /// </summary>
        object cellValueDgvWalls, cellValueDgWallMat;
        bool bOverridesChanged, bMatAssignmentsChanged, bMatSettingsChanged;

        bool bDoWallLayers;

        int iSubCatLevel;
        
        ConfigSettings curSetting;
        List<string> blockListFromTemplate, blockListFromBlockDir, blockListCombined;

        
        
        List<string> categoriesSorted;
        
        bool bParDoorWinAssignmentsMod, bChangesDoorWin;
        
        Dictionary<string, List<CatetoryReplacement>> dictCategoryReplacements;
        Dictionary<string, string> dictLayerToCat;
        Dictionary<string, string> dictCatToLayer;
        Dictionary<string, int> dictCatToCol;
        List<string> unsusedParameterAttAssignments;

        /// <summary>
        /// Same key and value types as categoryMapping, holding pairs in the other direction; the
        /// constructor does not fill it.
        /// </summary>
        Dictionary<BuiltInCategory, BuiltInCategory> categoryMappingReverse;













        
        /// <summary>
        /// Maps the integer value of a Revit CategoryType to a layer table category type: Model to
        /// 0, Annotation to 1, AnalyticalModel to 2. Any other CategoryType has no key, so indexing
        /// with it throws KeyNotFoundException; TryGetValue avoids that.
        /// </summary>
        private static Dictionary<int, int> category_CategoryTypeToLayerTable_CategoryType = new Dictionary<int, int>
        {
            { (int)CategoryType.Model, 0 },
            { (int)CategoryType.Annotation, 1 },
            { (int)CategoryType.AnalyticalModel, 2 }
        };

        
        
        

        /// <summary>
        /// Four category ids kept as plain integers, compared as ints rather than as
        /// BuiltInCategory values.
        /// </summary>
        List<int> categoriesToSkip = new List<int>
        {
            -2000196,
            -2000304,
            -2000700,
            -2000197
        };

        /// <summary>
        /// Starts empty and is keyed by an integer; entries are added as values become known.
        /// </summary>
        private Dictionary<int, bool> bHasDependantContextDict = new Dictionary<int, bool>();

        /// <summary>
        /// Builds the dialog in a fixed order: resources and culture, defaults for tab state and
        /// column widths, designer controls, the layer tab, event wiring, then the current
        /// configuration and empty lookup tables.
        /// </summary>
        public ExpConfig()
        {
            // Resource manager and culture come from the application's static members, so every
            // form shares the same localized strings.
            rm = ReviToDWG_App.rm;
            curCulture = ReviToDWG_App.GetCulture();


            bChangesMade = false;

            iCurTab = tabs.LAYER_ASSIGNMENT;
            iLastActiveTab = tabs.UNDEFINED;
            // Column widths for the annotation grid as fractions of its width; 0.09 + 0.09 + 0.48
            // + 0.34 = 1.00, so the four columns together fill the grid.
            colWidthAnno = new List<double> { 0.09, 0.09, 0.48, 0.34 };
            
            bInInit = true;
            bDoInitialize = false;

            // Eight slots for door/window block names, each null until filled.
            blocksArrayDoorWin = new string[8];


            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent, so the designer-created controls exist by then.
            initializeLayerAssignmentTab();

            // Each tab page gets an Enter handler, which fires when the page receives focus, such
            // as when the user switches to it.
            tabLayerGeneral.Enter += tabLayerGeneral_Enter;
            tabLayerWalls.Enter += tabLayerWalls_Enter;
            tabLayerSymbols.Enter += tabLayerSymbols_Enter;
            tabAnnotationFamilies .Enter += tabAnnotationFamilies_Enter;
            tabDoorsWindows.Enter += tabDoorsWindows_Enter;
            tabGeneralOptions.Enter += tabGeneralOptions_Enter;
            
            
            // The annotation family grid's handlers are hooked here, not in the designer code.
            dgAnnotationFamilies.SelectionChanged += dgAnnotationFamilies_SelectionChanged;
            dgAnnotationFamilies.CellValueChanged += dgAnnotationFamilies_CellValueChanged;
            dgAnnotationFamilies.CellBeginEdit += dgAnnotationFamilies_CellBeginEdit;
            dgAnnotationFamilies.CellEndEdit += dgAnnotationFamilies_CellEndEdit;
            dgAnnotationFamilies.DataError += dgAnnotationFamilies_DataError;
            
            // The parameter, door/window and material grids also track added and removed rows, so
            // deleting a row counts as a change as well as editing a cell.
            dgParAssignments.CellValueChanged += dgParAssignments_CellValueChanged;
            dgParAssignments.RowsRemoved += dgParAssignments_RowsRemoved;
            dgParAssignments.RowsAdded += dgParAssignments_RowsAdded;
            dgParAssignments.DataError += dgParAssignments_DataError;
            
            dgDoorWin.CellValueChanged += dgDoorWin_CellValueChanged;
            dgDoorWin.RowsAdded += dgDoorWin_RowsAdded;
            dgDoorWin.RowsRemoved += dgDoorWin_RowsRemoved;
            dgDoorWin.DataError += dgDoorWin_DataError;
            

            // AfterSelect fires once the new node is selected, so the handlers see the updated
            // selection.
            treeLayer.AfterSelect += treeLayer_AfterSelect;
            treeSymbols.AfterSelect += treeSymbols_AfterSelect;

            
            // Wall and material grids pair CellBeginEdit with CellEndEdit, letting the value
            // before an edit be kept and compared afterwards.
            dgvWalls.CellBeginEdit += dgvWalls_CellBeginEdit;
            dgvWalls.CellEndEdit += dgvWalls_CellEndEdit;
            dgvWalls.DataError += dgvWalls_DataError;
            dgMat.CellBeginEdit += dgMat_CellBeginEdit;
            dgMat.CellEndEdit += dgMat_CellEndEdit;
            dgMat.RowsRemoved += dgMat_RowsRemoved;
            dgMat.RowsAdded += dgMat_RowsAdded;
            dgMat.DataError += dgMat_DataError;

            
            

            // Reads the active configuration from the shared config manager; its name is shown in
            // the current configuration box.
            curSetting = ReviToDWG_App.configManager.GetCurSetting();

            // overall

            textCurrConfig.Text = curSetting.getName();

            bDoInitialize = true;

            // Category and layer lookups start empty here, after the event wiring, and are filled
            // later from the document and the current setting.
            dictCategoryReplacements = new Dictionary<string, List<CatetoryReplacement>>();
            dictLayerToCat = new Dictionary<string, string>();
            dictCatToLayer = new Dictionary<string, string>();
            dictCatToCol = new Dictionary<string, int>();
            categoriesSorted = new List<string>();
            unsusedParameterAttAssignments = new List<string>();

        }

        /// <summary>
        /// Attaching a DataError handler stops the DataGridView from showing its default error
        /// dialog when a cell value cannot be converted or committed.
        /// </summary>
        void dgAnnotationFamilies_DataError
            (object sender, DataGridViewDataErrorEventArgs e)
        {
            // The {0:d} and {1:d} formats print the indices as plain integers; column 2, row 5
            // gives "Fehler in Spalte 2, Zeile 5".
            string strError =
                string.Format("Fehler in Spalte {0:d}, Zeile {1:d}", e.ColumnIndex, e.RowIndex);
        }

        /// <summary>
        /// Same handling for the door/window grid: the column and row of the failed cell are
        /// formatted into a message.
        /// </summary>
        void dgDoorWin_DataError
            (object sender, DataGridViewDataErrorEventArgs e)
        {
            string strError =
                string.Format("Fehler in Spalte {0:d}, Zeile {1:d}", e.ColumnIndex, e.RowIndex);
        }

        /// <summary>
        /// Same handling for the parameter assignment grid.
        /// </summary>
        void dgParAssignments_DataError
            (object sender, DataGridViewDataErrorEventArgs e)
        {
            string strError =
                string.Format("Fehler in Spalte {0:d}, Zeile {1:d}", e.ColumnIndex, e.RowIndex);
        }
        /// <summary>
        /// Same handling for the material grid.
        /// </summary>
        void dgMat_DataError
            (object sender, DataGridViewDataErrorEventArgs e)
        {
            string strError =
                string.Format("Fehler in Spalte {0:d}, Zeile {1:d}", e.ColumnIndex, e.RowIndex);
        }

        /// <summary>
        /// Same handling for the wall grid; a negative index, such as -1 for a header, is formatted
        /// as is.
        /// </summary>
        void dgvWalls_DataError
            (object sender, DataGridViewDataErrorEventArgs e)
        {
            string strError =
                string.Format("Fehler in Spalte {0:d}, Zeile {1:d}", e.ColumnIndex, e.RowIndex);
        }


    }
}
