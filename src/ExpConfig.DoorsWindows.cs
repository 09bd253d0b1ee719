/*
 * Drives two tabs of the export configuration form: the doors-and-windows tab and the general
 * options tab. On entering, each tab loads stored settings into fields and controls while bInInit
 * is true, so the change handlers ignore the loading. After that, each handler compares its
 * control with the matching door or window field, updates the field on a difference, and sets
 * bChangesDoorWin or bParDoorWinAssignmentsMod and enables Apply. refreshParameterDisplay switches
 * the shared grid and option controls between the door and the window side, first offering to save
 * pending grid edits. update_tabDoorsWindows writes the settings table to CSV and saves the grid's
 * assignments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using System.Data; // for DataTable

using Autodesk.Revit.DB;                        // for FilterNumericEquals()
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;


namespace RevitToDWG
{
  using static Utils;



  public partial class ExpConfig : System.Windows.Forms.Form
  {
    private void checkAutoMode_CheckedChanged( object sender, EventArgs e )
    {

    } // private void checkAutoMode_CheckedChanged( object sender, EventArgs e )



    /// <summary>
    /// Loads the doors-and-windows tab: it reads the settings CSV and both parameter tables from
    /// the current config directory, fills the eight block combos from the template's block list,
    /// then builds the grid for the door side through refreshParameterDisplay.
    /// </summary>
    private void tabDoorsWindows_Enter( object sender, EventArgs e )
    {
      string strStart = "";

      // Focus coming back into the tab already shown (Mono raises Enter again when focus moves
      // between its controls) must not reload it over pending edits.
      if( (tabs) propSheet.SelectedIndex == iLastActiveTab ) return;

      // Runs before any of this tab's state is reset below.
      CheckChanges();

      // With door/window processing switched off in the current setting, the tab is disabled and
      // nothing is loaded; it is enabled again only on a later entry that gets past both checks.
      if( !ReviToDWG_App.configManager.GetCurSetting().getbDoDoorWinProceccing() ) {
        Utils.MsgForm( "DOOR_WIN_DISABLED" );
        tabDoorsWindows.Enabled = false;
        return;
      }

      // Without template blocks there is nothing to offer in the combos or to read attributes
      // from, so the tab is disabled in the same way.
      if( blockListFromTemplate.Count == 0 ) {
        Utils.MsgForm( "NO_TEMPLATE_OR_BLOCKS" );
        tabDoorsWindows.Enabled = false;
        return;
      }

      tabDoorsWindows.Enabled = true;

      // Entering the tab reloads everything from disk, so pending block, option and grid edits
      // from an earlier visit are dropped here.
      bParDoorWinAssignmentsMod = false;
      bChangesDoorWin = false;
      unsusedParameterAttAssignments.Clear();

      // While bInInit is true, the change handlers return at once. Filling the controls below
      // therefore neither marks the tab as modified nor enables Apply. The grid gets its handle
      // first: Mono rebuilds a grid's rows when its handle is made on showing, which would count as
      // removed rows (no effect on Windows).
      bInInit = true;
      // Reading Handle forces the grid's window handle to be created now, while bInInit is still
      // true.
      IntPtr dgDoorWinHandle = dgDoorWin.Handle;

      // default radio buttons
      radioDoor.Checked = true;
      // Set directly so that the first radio switch compares against the door side and saves the
      // door file.
      bCurParDisplayDoorWinIsDoor = true;

      // clear all combo boxes
      comboDoorO.Items.Clear();
      comboDoorU.Items.Clear();
      comboDoorR.Items.Clear();
      comboDoorL.Items.Clear();
      comboWinO.Items.Clear();
      comboWinU.Items.Clear();
      comboWinR.Items.Clear();
      comboWinL.Items.Clear();

      // initialize combo box with sorted list of block templates
      foreach( string sBlock in blockListFromTemplate ) {
        comboDoorO.Items.Add( sBlock );
        comboDoorU.Items.Add( sBlock );
        comboDoorR.Items.Add( sBlock );
        comboDoorL.Items.Add( sBlock );
        comboWinO.Items.Add( sBlock );
        comboWinU.Items.Add( sBlock );
        comboWinR.Items.Add( sBlock );
        comboWinL.Items.Add( sBlock );
      }

      string dirConfig = ReviToDWG_App.configManager.getCurConfigDir();

      // dirConfig must end in a path separator, because the file names are appended to it
      // directly.
      fnDoorWinSettings = dirConfig + "Door_Win_Settings.csv";
      List<string> blocksArrayDoorWinLocal;
      if( !ReadDoorWinSettings(
        dirConfig,
        out blocksArrayDoorWinLocal,
        out bCurUnitDoorIsCM,
        out bCurUnitWinIsCM,
        out bSettingIsFamily_Door,
        out bSettingIsFamily_Win,
        out bCurSettingPolyDoor,
        out bCurSettingPolyWin,
        out LayerPolyDoor,
        out LayerPolyWin,
        out bExplodeDoor,
        out bExplodeWin,
        out iPrecisionDoor,
        out iPrecisionWin,
        out AnnoFamilyDoor,
        out AnnoFamilyWin,
        out strStart ) ) {
        // Reading may fail and still fill the out values; strStart then holds the message key that
        // is shown.
        Utils.MsgForm( strStart );
      }

      fnDoorPars = dirConfig + "Door_Pars.csv";
      dtDoorPars = readParameterTable( fnDoorPars, "NO_DOOR_PARS" );

      fnWinPars = dirConfig + "Win_Pars.csv";
      dtWinPars = readParameterTable( fnWinPars, "NO_WIN_PARS" );

      // Only a list of exactly eight names replaces blocksArrayDoorWin; otherwise the assignments
      // already held stay as they are.
      if( blocksArrayDoorWinLocal.Count == 8 ) {
        for( int i = 0; i < 8; i++ )
          blocksArrayDoorWin[i] = blocksArrayDoorWinLocal[i];

        // set combo boxes to current block assignments
        for( int i = 0; i < 8; i++ ) {
          // Index order is door O, U, R, L, then window O, U, R, L. A stored name that the
          // template does not contain is skipped and does not become the combo's text.
          string sBlock = blocksArrayDoorWin[i];
          switch( i ) {
            case 0:
              if( comboDoorO.Items.Contains( sBlock ) ) comboDoorO.Text = sBlock;
              break;
            case 1:
              if( comboDoorU.Items.Contains( sBlock ) ) comboDoorU.Text = sBlock;
              break;
            case 2:
              if( comboDoorR.Items.Contains( sBlock ) ) comboDoorR.Text = sBlock;
              break;
            case 3:
              if( comboDoorL.Items.Contains( sBlock ) ) comboDoorL.Text = sBlock;
              break;
            case 4:
              if( comboWinO.Items.Contains( sBlock ) ) comboWinO.Text = sBlock;
              break;
            case 5:
              if( comboWinU.Items.Contains( sBlock ) ) comboWinU.Text = sBlock;
              break;
            case 6:
              if( comboWinR.Items.Contains( sBlock ) ) comboWinR.Text = sBlock;
              break;
            case 7:
              if( comboWinL.Items.Contains( sBlock ) ) comboWinL.Text = sBlock;
              break;
          }
        }
      }

      tabDoorsWindows.Enabled = true;

      // Runs while bInInit is still true, so filling the grid and option controls marks nothing as
      // changed.
      refreshParameterDisplay();

      bInInit = false;
    } // private void tabDoorsWindows_Enter( object sender, EventArgs e )



    /// <summary>
    /// All eight block combos route to blockAssignmentsDoorWin, so every combo behaves the same
    /// way.
    /// </summary>
    private void comboDoorRO_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboDoorRO_SelectedIndexChanged( object sender, EventArgs e )



    private void comboDoorLO_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboDoorLO_SelectedIndexChanged( object sender, EventArgs e )



    private void comboWinRO_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboWinRO_SelectedIndexChanged( object sender, EventArgs e )



    private void comboWinLO_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboWinLO_SelectedIndexChanged( object sender, EventArgs e )



    private void comboDoorLU_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboDoorLU_SelectedIndexChanged( object sender, EventArgs e )



    private void comboDoorRU_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboDoorRU_SelectedIndexChanged( object sender, EventArgs e )



    private void comboWinLU_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboWinLU_SelectedIndexChanged( object sender, EventArgs e )



    private void comboWinRU_SelectedIndexChanged( object sender, EventArgs e )
    {
      blockAssignmentsDoorWin();
    } // private void comboWinRU_SelectedIndexChanged( object sender, EventArgs e )



    /// <summary>
    /// Only marks the block settings as changed. blocksArrayDoorWin is not updated here;
    /// update_tabDoorsWindows reads the combos' Text when it writes the file.
    /// </summary>
    private void blockAssignmentsDoorWin()
    {
      if( bInInit ) return;

      bChangesDoorWin = true;
      butApply.Enabled = true;

      return;
    } // private void blockAssignmentsDoorWin()



    #region radio buttons for doors and windows
    /// <summary>
    /// Clicking Windows unchecks Door first. This handler then sees false against the stored true
    /// and refreshes. When radioFenster's handler follows, its check true == !false holds and it
    /// returns, so one switch causes one refresh.
    /// </summary>
    private void radioDoor_CheckedChanged( object sender, EventArgs e )
    {
      bool bBox = radioDoor.Checked;

      if( bBox == bCurParDisplayDoorWinIsDoor ) return;

      // The flag follows only after refreshParameterDisplay has saved pending edits to the file of
      // the side the grid was showing.
      refreshParameterDisplay();
      bCurParDisplayDoorWinIsDoor = radioDoor.Checked;

      return;
    } // private void radioDoor_CheckedChanged( object sender, EventArgs e )



    /// <summary>
    /// Mirrors radioDoor_CheckedChanged. Whichever of the pair fires first updates the side flag,
    /// and the other returns at its equality check.
    /// </summary>
    private void radioFenster_CheckedChanged( object sender, EventArgs e )
    {
      bool bBox = radioFenster.Checked;

      if( bBox == !bCurParDisplayDoorWinIsDoor ) return;

      refreshParameterDisplay();
      bCurParDisplayDoorWinIsDoor = radioDoor.Checked;

      return;
    } // private void radioFenster_CheckedChanged( object sender, EventArgs e )
    #endregion radio buttons for doors and windows



    #region / radio buttons unit m and cm
    /// <summary>
    /// Neither unit handler tests bInInit. When refreshParameterDisplay sets the radios from the
    /// fields, the equality check returns before any change is marked. Example: door side with CM
    /// stored and the user clicking M: true != !true, so the field becomes false. The CM handler
    /// then sees false == false and returns.
    /// </summary>
    private void radioUnit_M_CheckedChanged( object sender, EventArgs e )
    {
      bool bBox = radioUnit_M.Checked;
      bool bIsDoor = radioDoor.Checked;

      if( bIsDoor ) {
        if( bBox == !bCurUnitDoorIsCM ) return;
        bCurUnitDoorIsCM = false;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      } else {
        if( bBox == !bCurUnitWinIsCM ) return;
        bCurUnitWinIsCM = false;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      }

      return;
    } // private void radioUnit_M_CheckedChanged( object sender, EventArgs e )



    /// <summary>
    /// Counterpart of radioUnit_M_CheckedChanged for the CM button, acting on the side that
    /// radioDoor currently selects.
    /// </summary>
    private void radioUnit_CM_CheckedChanged( object sender, EventArgs e )
    {
      bool bBox = radioUnit_CM.Checked;
      bool bIsDoor = radioDoor.Checked;

      if( bIsDoor ) {
        if( bBox == bCurUnitDoorIsCM ) return;
        bCurUnitDoorIsCM = true;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      } else {
        if( bBox == bCurUnitWinIsCM ) return;
        bCurUnitWinIsCM = true;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      }

      return;
    } // private void radioUnit_CM_CheckedChanged( object sender, EventArgs e )
    #endregion / radio buttons unit m and cm



    #region for door and windows: fill table for parameter assingment and radio buttons
    /// <summary>
    /// Rebuilds the grid and option controls for the side radioDoor now shows. It is called from
    /// tab entry with bInInit true and from handlers with it false, so the caller's value is kept
    /// and restored.
    /// </summary>
    private void refreshParameterDisplay()
    {
      bool bLocalInInit = bInInit;

      if( bParDoorWinAssignmentsMod ) {
        string sideName = radioDoor.Checked
          ? rm.GetString( "NAME_DOORS", curCulture )
          : rm.GetString( "NAME_WINDOWS", curCulture );
        // A Yes saves the grid to the file of the side it was showing, picked by
        // bCurParDisplayDoorWinIsDoor rather than by the radio. Any other answer discards the
        // edits.
        DialogResult answer = Utils.MsgYesNoForm1( "PAR_DOOR_WIN_MOD", sideName, true );
        // The header names must match the DataTable columns that readParameterTable reads back,
        // including Parameter and Parameter2.
        List<String> headerStrings = new List<string>() { "Parameter", "Del", "Parameter2", "Attribute" };
        if( answer == DialogResult.Yes ) {
          Utils.saveAssignments( headerStrings,
            ref dgDoorWin,
            (bCurParDisplayDoorWinIsDoor) ? fnDoorPars : fnWinPars,
            ref unsusedParameterAttAssignments );
          // The saved side is read again, so that it shows the saved rows when it comes back.
          if( bCurParDisplayDoorWinIsDoor ) dtDoorPars = readParameterTable( fnDoorPars, "NO_DOOR_PARS" );
          else dtWinPars = readParameterTable( fnWinPars, "NO_WIN_PARS" );
        }
        // The grid is rebuilt below, so its edits are no longer pending.
        bParDoorWinAssignmentsMod = false;
      }

      // Attributes come from the O block of the side, index 0 or 4, as last loaded from the
      // settings file, not from the combo's current text.
      string sCurBlockDoorWin = (radioDoor.Checked)
        ? blocksArrayDoorWin[0]
        : blocksArrayDoorWin[4];

      // The family/annotation choice decides which parameter list getParametersList builds for the
      // grid.
      bool bSettingIsFamily =  ( radioDoor.Checked ) ? bSettingIsFamily_Door : bSettingIsFamily_Win;

      Autodesk.Revit.DB.Category doorWinCategory =
        categories[ (radioDoor.Checked) ? BuiltInCategory.OST_Doors : BuiltInCategory.OST_Windows ];

      Autodesk.Revit.DB.Category tagCategory =
        categories[ (radioDoor.Checked) ? BuiltInCategory.OST_DoorTags : BuiltInCategory.OST_WindowTags ];

      // get list of parameters
      List<string> parameterList = new List<string>();
      List<string> attributeList = new List<string>();
      List<List<string>> columnChoices = new List<List<string>>();

      // If no attribute list can be read, or it is empty, the method returns before bInInit is
      // touched, and the grid keeps the rows it already had.
      getParametersList(
        doorWinCategory,
        tagCategory,
        out parameterList,
        bSettingIsFamily );

      // get list of attributes
      if( !AcadUtils.getAttributesList( sCurBlockDoorWin, out attributeList ) ) {
        MsgFormatString( "EXP_COMF_SYMB_STATUS_NO_ATTLIST", sCurBlockDoorWin );
        return;
      }

      if( attributeList.Count == 0 ) {
        MsgFormatString( "EXP_COMF_SYMB_STATUS_NO_ATTLIST", sCurBlockDoorWin );
        return;
      }

      // Four grid columns: first parameter, a separator put between the two parameters, second
      // parameter, and target attribute. These match the four header strings used when saving.
      columnChoices.Add( parameterList );
      // The first entry is a single space, so a space can also serve as the separator.
      List<string> manipulationList = new List<string>() { " ", ",", ";", "/", "_", "-" };
      columnChoices.Add( manipulationList );
      columnChoices.Add( parameterList );
      columnChoices.Add( attributeList );

      // Filling the grid and setting the option controls below would otherwise fire the change
      // handlers and mark the tab as modified.
      bInInit = true;

      // Cleared so that only assignments FillComboBoxGrid cannot place for this side are carried
      // into the next save.
      unsusedParameterAttAssignments.Clear();

      if( !FillComboBoxGrid(
        ref dgDoorWin,
        columnChoices,
        (radioDoor.Checked == false) ? dtWinPars : dtDoorPars,
        ref unsusedParameterAttAssignments ) ) {
        // The caller's bInInit comes back here too, so the tab's change handlers keep working.
        bInInit = bLocalInInit;
        return;
      }

      // Example: grid width 500, scroll bar 17 and row headers 41 give 500 - 17 - 41 - 2 = 440.
      // The columns then get 136, 30, 136 and 136 pixels, since the fractions add up to 1.00 and
      // truncation leaves only a couple of pixels unused.
      int widthComboBox = dgDoorWin.Width - SystemInformation.VerticalScrollBarWidth - dgDoorWin.RowHeadersWidth - 2;
      dgDoorWin.Columns[0].HeaderText = rm.GetString( "PARAMETER", curCulture ) + "1";
      dgDoorWin.Columns[1].HeaderText = "Tr.";
      dgDoorWin.Columns[2].HeaderText = rm.GetString( "PARAMETER", curCulture ) + "2";
      dgDoorWin.Columns[3].HeaderText = rm.GetString( "ATTRIBUTE", curCulture );
      dgDoorWin.Columns[0].Width = (int) ( widthComboBox * 0.31 );
      dgDoorWin.Columns[1].Width = (int) ( widthComboBox * 0.07 );
      dgDoorWin.Columns[2].Width = (int) ( widthComboBox * 0.31 );
      dgDoorWin.Columns[3].Width = (int) ( widthComboBox * 0.31 );

      // Cleared on each refresh so that the door and window tag families don't mix. It is refilled
      // only when the side uses annotation families.
      comboAnnoFam.Items.Clear();
      if( radioDoor.Checked ) {
        radioUnit_CM.Checked = bCurUnitDoorIsCM;
        radioUnit_M.Checked = !bCurUnitDoorIsCM;

        checkPoly.Checked = bCurSettingPolyDoor;
        textLayer.Text = LayerPolyDoor;

        radioFam.Checked = bSettingIsFamily_Door;
        radioAnno.Checked = !bSettingIsFamily_Door;

        checkExplode.Checked = bExplodeDoor;

        // The annotation family combo is used only when the side is set to annotations; with
        // families it stays disabled and empty.
        if( bSettingIsFamily_Door ) {
          comboAnnoFam.Enabled = false;
        } else {
          comboAnnoFam.Enabled = true;
          fillAnnotationsList( AnnoFamilyDoor );
        }

        comboPrecision.Text = iPrecisionDoor.ToString();
      } else {
        radioUnit_CM.Checked = bCurUnitWinIsCM;
        radioUnit_M.Checked = !bCurUnitWinIsCM;

        checkPoly.Checked = bCurSettingPolyWin;
        textLayer.Text = LayerPolyWin;

        radioFam.Checked = bSettingIsFamily_Win;
        radioAnno.Checked = !bSettingIsFamily_Win;

        checkExplode.Checked = bExplodeWin;

        comboPrecision.Text = iPrecisionWin.ToString();

        if( bSettingIsFamily_Win ) {
          comboAnnoFam.Enabled = false;
        } else {
          comboAnnoFam.Enabled = true;
          fillAnnotationsList( AnnoFamilyWin );
        }
      }

      // Restores the value the caller had, so that after a refresh from a user action the handlers
      // react to edits again.
      bInInit = bLocalInInit;

      return;
    } // private void refreshParameterDisplay()



    /// <summary>
    /// Reads a parameter-to-attribute file (msgKey is shown when it can't be read). The files hold
    /// "T" (type) or "I" (instance) before ":name"; the table gets the localized prefixes that the
    /// parameter lists show, as the annotation table does.
    /// </summary>
    private DataTable readParameterTable( string fileName, string msgKey )
    {
      DataTable dt;
      if( !CreateTableFromCSV( fileName, out dt ) ) Utils.MsgForm( msgKey );
      // The loop runs over whatever table CreateTableFromCSV returned, also after the message for
      // a failed read.
      foreach( DataRow row in dt.Rows )
        foreach( string col in new[] { "Parameter", "Parameter2" } ) {
          string val = row[col].ToString();
          // Example: "T:Width" becomes typeParameterPrefix + ":Width". Any other first character
          // gets the instance prefix, and empty cells stay empty.
          if( val.Length > 0 ) row[col] = ( val[0] == 'T' ? typeParameterPrefix : instanceParameterPrefix ) + val.Substring( 1 );
        }
      return dt;
    } // private DataTable readParameterTable( string fileName, string msgKey )



    /// <summary>
    /// Lists the distinct tag family names for the current side in comboAnnoFam and selects
    /// AnnoFamily if a family of that name exists.
    /// </summary>
    private void fillAnnotationsList( string AnnoFamily )
    {
      bool bIsDoor = radioDoor.Checked;

      bool bSelected = false;
      string sFamName;

      // Tag types are FamilySymbols in the door-tag or window-tag category of the document.
      FilteredElementCollector collector =
        new FilteredElementCollector( dbDoc )
          .OfCategory( (bIsDoor) ? BuiltInCategory.OST_DoorTags : BuiltInCategory.OST_WindowTags )
            .OfClass( typeof( FamilySymbol ) );

      FilteredElementIterator symbols = collector.GetElementIterator();
      while( symbols.MoveNext() ) {
        FamilySymbol symb = symbols.Current as FamilySymbol;
        if( symb == null ) continue;

        sFamName = symb.Family.Name;
        // Several types can share one family, so each family name is added only once.
        if( !comboAnnoFam.Items.Contains( sFamName ) ) comboAnnoFam.Items.Add( sFamName );
        // The match ignores case through ToUpper, so a stored name that differs only in case still
        // selects; Text is then set to the stored spelling.
        if( sFamName.ToUpper().CompareTo( AnnoFamily.ToUpper() ) == 0 )
          bSelected = true;
      }

      // When no family matches, the combo's text is not set here.
      if( bSelected ) comboAnnoFam.Text = AnnoFamily;

      return;
    } // private void fillAnnotationsList()



    /// <summary>
    /// Any row added or removed, or any cell edited, outside initialization marks the grid
    /// assignments of the shown side as unsaved.
    /// </summary>
    private void dgDoorWin_RowsRemoved( object sender, DataGridViewRowsRemovedEventArgs e )
    {
      if( bInInit ) return;

      butApply.Enabled = true;
      bParDoorWinAssignmentsMod = true;

      return;
    } // private void dgDoorWin_RowsRemoved( object sender, DataGridViewRowsRemovedEventArgs e )



    private void dgDoorWin_RowsAdded( object sender, DataGridViewRowsAddedEventArgs e )
    {
      if( bInInit ) return;

      butApply.Enabled = true;
      bParDoorWinAssignmentsMod = true;

      return;
    } // private void dgDoorWin_RowsAdded( object sender, DataGridViewRowsAddedEventArgs e )



    private void dgDoorWin_CellValueChanged( object sender, DataGridViewCellEventArgs e )
    {
      if( bInInit ) return;

      butApply.Enabled = true;
      bParDoorWinAssignmentsMod = true;

      return;
    } // private void dgDoorWin_CellValueChanged( object sender, DataGridViewCellEventArgs e )



    /// <summary>
    /// Writes the pending door/window settings and grid assignments. The settings file is rewritten
    /// whole, with door and window values in one table.
    /// </summary>
    private void update_tabDoorsWindows()
    {
      if( bChangesDoorWin ) {

        // The table is built once with three columns and then reused: its rows are cleared and
        // refilled on each save.
        if( dtDoorWinSettings == null ) {
          dtDoorWinSettings = new DataTable();
          dtDoorWinSettings.Columns.Add( "Type", typeof( string ) );
          dtDoorWinSettings.Columns.Add( "bForDoor", typeof( bool ) );
          dtDoorWinSettings.Columns.Add( "Value", typeof( string ) );
        }

        dtDoorWinSettings.Rows.Clear();
        // Each row holds a setting code in Type, bForDoor to tell door from window, and the value
        // as text. Eight block rows and seven door/window pairs make 22 rows.
        DataRow row = dtDoorWinSettings.NewRow();

        // write new settings for blocks

        row["Type"] = "BO";
        row["bForDoor"] = true;
        row["Value"] = comboDoorO.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "BU";
        row["bForDoor"] = true;
        row["Value"] = comboDoorU.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "BL";
        row["bForDoor"] = true;
        row["Value"] = comboDoorL.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "BR";
        row["bForDoor"] = true;
        row["Value"] = comboDoorR.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "BO";
        row["bForDoor"] = false;
        row["Value"] = comboWinO.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "BU";
        row["bForDoor"] = false;
        row["Value"] = comboWinU.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "BL";
        row["bForDoor"] = false;
        row["Value"] = comboWinL.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "BR";
        row["bForDoor"] = false;
        row["Value"] = comboWinR.Text;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "Unit";
        row["bForDoor"] = true;
        // Units are written as "CM" or "M"; the flags below are written as "T" or "F".
        row["Value"] = ( bCurUnitDoorIsCM ) ? "CM" : "M";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "Unit";
        row["bForDoor"] = false;
        row["Value"] = ( bCurUnitWinIsCM ) ? "CM" : "M";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "FvsA";
        row["bForDoor"] = true;
        // "T" here means the side takes its parameters from families, "F" from annotations.
        row["Value"] = ( bSettingIsFamily_Door ) ? "T" : "F";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "FvsA";
        row["bForDoor"] = false;
        row["Value"] = ( bSettingIsFamily_Win ) ? "T" : "F";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "POLY";
        row["bForDoor"] = true;
        row["Value"] = ( bCurSettingPolyDoor ) ? "T" : "F";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "POLY";
        row["bForDoor"] = false;
        row["Value"] = ( bCurSettingPolyWin ) ? "T" : "F";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "PLAYER";
        row["bForDoor"] = true;
        row["Value"] = LayerPolyDoor;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "PLAYER";
        row["bForDoor"] = false;
        row["Value"] = LayerPolyWin;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "Explode";
        row["bForDoor"] = true;
        row["Value"] = ( bExplodeDoor ) ? "T" : "F";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "Explode";
        row["bForDoor"] = false;
        row["Value"] = ( bExplodeWin ) ? "T" : "F";
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "Precision";
        row["bForDoor"] = true;
        row["Value"] = iPrecisionDoor.ToString();
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "Precision";
        row["bForDoor"] = false;
        row["Value"] = iPrecisionWin.ToString();
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "AnnoFamily";
        row["bForDoor"] = true;
        row["Value"] = AnnoFamilyDoor;
        dtDoorWinSettings.Rows.Add( row );

        row = dtDoorWinSettings.NewRow();
        row["Type"] = "AnnoFamily";
        row["bForDoor"] = false;
        row["Value"] = AnnoFamilyWin;
        dtDoorWinSettings.Rows.Add( row );

        // Written only when some block or option of this tab changed.
        CreateCSV_FromTable( dtDoorWinSettings, fnDoorWinSettings );
      }

      // Saves only the side the grid is showing. The other side was saved or discarded at the
      // prompt when the view was switched.
      if( bParDoorWinAssignmentsMod ) {
        List<String> headerStrings = new List<string>() { "Parameter", "Del", "Parameter2", "Attribute" };
        Utils.saveAssignments( headerStrings,
          ref dgDoorWin,
          ( bCurParDisplayDoorWinIsDoor ) ? fnDoorPars : fnWinPars,
          ref unsusedParameterAttAssignments );
        bParDoorWinAssignmentsMod = false;
      }

      // Apply stays enabled only while the assignment tables or the auto mode still have pending
      // changes.
      butApply.Enabled =
        ( bDtParAssignmentsMod
        || bDtAnnoAssignmentsMod )
        || bAutoModeChanged;

      return;
    } // private void update_tabDoorsWindows()



    /// <summary>
    /// Both the family and the annotation radio read radioFam.Checked, so the field always follows
    /// the family button. Whichever handler of the pair runs second finds the field equal and
    /// returns, so the grid is refreshed once per switch.
    /// </summary>
    private void radioFam_CheckedChanged( object sender, EventArgs e )
    {
      if( bInInit ) return;

      bool bBox = radioFam.Checked;
      bool bIsDoor = radioDoor.Checked;

      if( bIsDoor ) {
        if( bBox == bSettingIsFamily_Door ) return;
        bSettingIsFamily_Door = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;

        // The parameter list depends on the family/annotation choice, so the grid and the
        // annotation combo are rebuilt for the new choice.
        refreshParameterDisplay();
      } else {
        if( bBox == bSettingIsFamily_Win ) return;
        bSettingIsFamily_Win = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;

        refreshParameterDisplay();
      }

      return;
    } // private void radioFam_CheckedChanged( object sender, EventArgs e )



    private void radioAnno_CheckedChanged( object sender, EventArgs e )
    {
      if( bInInit ) return;

      // Reads radioFam, not radioAnno: in a radio pair, an unchecked Anno means a checked Fam.
      bool bBox = radioFam.Checked;
      bool bIsDoor = radioDoor.Checked;

      if( bIsDoor ) {
        if( bBox == bSettingIsFamily_Door ) return;
        bSettingIsFamily_Door = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;

        refreshParameterDisplay();
      } else {
        if( bBox == bSettingIsFamily_Win ) return;
        bSettingIsFamily_Win = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;

        refreshParameterDisplay();
      }

      return;
    } // private void radioAnno_CheckedChanged( object sender, EventArgs e )



    /// <summary>
    /// Every edit of the text updates the layer name of the side shown; an unchanged text marks
    /// nothing.
    /// </summary>
    private void textLayer_TextChanged( object sender, EventArgs e )
    {
      if( bInInit ) return;

      string sBox = textLayer.Text;

      if( radioDoor.Checked ) {
        if( sBox == LayerPolyDoor ) return;
        LayerPolyDoor = sBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      } else {
        if( sBox == LayerPolyWin ) return;
        LayerPolyWin = sBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      }

      return;
    } // private void textLayer_TextChanged( object sender, EventArgs e )



    private void checkPoly_CheckedChanged( object sender, EventArgs e )
    {
      if( bInInit ) return;

      bool bBox = checkPoly.Checked;

      if( radioDoor.Checked ) {
        if( bBox == bCurSettingPolyDoor ) return;
        bCurSettingPolyDoor = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      } else {
        if( bBox == bCurSettingPolyWin ) return;
        bCurSettingPolyWin = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      }

      return;
    } // private void checkPoly_CheckedChanged( object sender, EventArgs e )



    private void comboPrecision_SelectedIndexChanged( object sender, EventArgs e )
    {
      if( bInInit ) return;

      string sPrecision = comboPrecision.Text;
      // The combo text is turned into a number before it is compared with the side's precision.
      int iPrecision = Convert.ToInt32( sPrecision );

      if( radioDoor.Checked ) {
        if( iPrecision == iPrecisionDoor ) return;
        iPrecisionDoor = iPrecision;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      } else {
        if( iPrecision == iPrecisionWin ) return;
        iPrecisionWin = iPrecision;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      }

      return;
    } // private void comboPrecision_SelectedIndexChanged( object sender, EventArgs e )



    private void comboAnnoFam_SelectedIndexChanged( object sender, EventArgs e )
    {
      if( bInInit ) return;

      string AnnoFamily = comboAnnoFam.Text;

      if( radioDoor.Checked ) {
        // Unlike the lookup in fillAnnotationsList, this comparison is case-sensitive, so a change
        // in case alone counts as a change.
        if( AnnoFamily.CompareTo( AnnoFamilyDoor ) == 0 ) return;
        AnnoFamilyDoor = AnnoFamily;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      } else {
        if( AnnoFamily.CompareTo( AnnoFamilyWin ) == 0 ) return;
        AnnoFamilyWin = AnnoFamily;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      }

      return;
    } // private void comboAnnoFam_SelectedIndexChanged( object sender, EventArgs e )



    /// <summary>
    /// Same pattern as the other option handlers: the current side's field is updated, and only a
    /// real difference marks the tab changed.
    /// </summary>
    private void checkExplode_CheckedChanged( object sender, EventArgs e )
    {
      if( bInInit ) return;

      bool bBox = checkExplode.Checked;

      if( radioDoor.Checked ) {
        if( bBox == bExplodeDoor ) return;
        bExplodeDoor = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      } else {
        if( bBox == bExplodeWin ) return;
        bExplodeWin = bBox;
        bChangesDoorWin = true;
        butApply.Enabled = true;
      }

      return;
    } // private void checkExplode_CheckedChanged( object sender, EventArgs e )

    #endregion for door and windows: fill table for parameter assingment and radio buttons



    /// <summary>
    /// Fills the general options tab from curSetting and from the document's DWG export settings,
    /// with bInInit set so that filling does not count as edits.
    /// </summary>
    private void tabGeneralOptions_Enter( object sender, EventArgs e )
    {
      // Focus coming back into the tab already shown (Mono raises Enter again when focus moves
      // between its controls) must not reload it over pending edits.
      if( (tabs) propSheet.SelectedIndex == iLastActiveTab ) return;

      CheckChanges();    // needed when we return from <Block and Layer Lists>
      
      bMessageLayout1Displayed = false;

      bInInit = true;

      int newIndex = -1;
      // The name of the layer standard in use on entry is kept in prevLayerStandard.
      string exportConfigNameCurrent = curSetting.getExpSettingName();
      prevLayerStandard = curSetting.getLayerStandardName();

      // An empty setting name counts as no export setting chosen.
      bExportConfigEmpty = exportConfigNameCurrent.Length == 0;

      richTextExportConfigName.Text = exportConfigNameCurrent;

      // do not repeat the list of export config names from file , unless first time in, or unless user hit refresh
      if( bDoInitialize ) {
        // get list of export config names.  We need this to detect message, when our export config name is not an export config name
        Autodesk.Revit.DB.FilteredElementCollector collectorDwgExportSettings =
          new Autodesk.Revit.DB.FilteredElementCollector( dbDoc );
        // The names of the document's DWG export settings are collected only on the first entry or
        // after bDoInitialize is set again; later entries reuse exportConfigNames.
        collectorDwgExportSettings.OfClass( typeof( Autodesk.Revit.DB.ExportDWGSettings ) );

        Autodesk.Revit.DB.FilteredElementIterator exportConfigurationsIterator = collectorDwgExportSettings.GetElementIterator();
        if( exportConfigNames == null ) exportConfigNames = new List<string>();
        else exportConfigNames.Clear();

        while( exportConfigurationsIterator.MoveNext() ) {
          Autodesk.Revit.DB.ExportDWGSettings config =
            exportConfigurationsIterator.Current as Autodesk.Revit.DB.ExportDWGSettings;
          exportConfigNames.Add( config.Name );
        }

        bDoInitialize = false;
      }



      // A linear, exact search for the current name decides whether the setting still exists in
      // the document.
      bExportConfigNotFound = true;
      foreach( string exportConfigName in exportConfigNames ) {
        if( exportConfigName.CompareTo( exportConfigNameCurrent ) == 0 ) {
          bExportConfigNotFound = false;
          break;
        }
      }

      // fill combo box, and select item
      comboExportSettings.Items.Clear();
      // Example: configs A and B with the current setting B give the items A, B and the "select
      // empty" entry, with B selected. With the current setting C, a "select" prompt comes first
      // and index 0 is selected. With no configs, a single "none" item is shown and the combo is
      // disabled.
      comboExportSettings.Enabled = true;

      if( bExportConfigEmpty ) {
        labelExportSettings.Text = rm.GetString( "EMPTY_EXPORT_SETTING", curCulture );
        if( exportConfigNames.Count() > 0 ) {
          comboExportSettings.Items.Add( rm.GetString( "SELECT_EXP_SETTING", curCulture ) );
          newIndex = 0;
        } else {
          comboExportSettings.Items.Add( rm.GetString( "NO_EXP_SETTING", curCulture ) );
          newIndex = 0;
          comboExportSettings.Enabled = false;
        }
      } else {
        if( exportConfigNames.Count() > 0 ) {
          if( bExportConfigNotFound ) {
            labelExportSettings.Text = rm.GetString( "EXP_SETTING_MISSING", curCulture );
            comboExportSettings.Items.Add( rm.GetString( "SELECT_EXP_SETTING", curCulture ) );
            newIndex = 0;
          } else {
            labelExportSettings.Text = rm.GetString( "LIST_EXP_CONFIGS", curCulture );
          }
        } else {
          labelExportSettings.Text = "";
          comboExportSettings.Items.Add( rm.GetString( "NO_EXP_SETTING", curCulture ) );
          newIndex = 0;
          comboExportSettings.Enabled = false;
        }
      }

      // The export setting names always follow any prompt item, so with a prompt present their
      // indices start at 1.
      foreach( string exportConfigName in exportConfigNames ) {
        comboExportSettings.Items.Add( exportConfigName );
      }

      // The entry for selecting an empty setting comes last, and only when a setting is set and at
      // least one exists.
      if( exportConfigNames.Count() > 0 && !bExportConfigEmpty ) {
        comboExportSettings.Items.Add( rm.GetString( "SELECT_EMPTY_EXPORT_SETTING", curCulture ) );
      }

      // With an existing setting its name is selected by text; otherwise newIndex picks the prompt
      // at index 0.
      if( !bExportConfigNotFound ) {
        comboExportSettings.Text = exportConfigNameCurrent;
      } else {
        if( newIndex != -1 ) comboExportSettings.SelectedIndex = newIndex;
      }

      // The lookup uses the layer standards combo's text as it stands at this point;
      // loadLayerStandards runs further down.
      LayerStandard nextLstd = ReviToDWG_App.configManager.getLayerStandard( comboLayerStandards.Text );

      if( nextLstd != null ) {
        textLayerStandardName.Text = nextLstd.getName();
      } else {
        textLayerStandardName.Text = "";
      }

      // Renaming stays disabled until the layer standard name is edited.
      butLstdRename.Enabled = false;

      checkTemplate.Checked = curSetting.getbDoTemplateDWG();
      // The template path is shown only while templates are enabled; otherwise the box is empty.
      richTextTemplateDwg.Text = ( checkTemplate.Checked )
        ? curSetting.getPathTemplateDrawing()
        : "";

      fillLayoutsCombo();
      enableTemplate();

      // Cleared after the template controls are filled, so that whatever those calls set is not
      // kept as a pending change.
      bChangesMade = false;

      checkExportSpaces.Checked = curSetting.getExportSpaces();
      // The space layer names and colors are shown only while space export is on; otherwise their
      // boxes are empty.
      textLayerSpacePoly.Text = checkExportSpaces.Checked
        ? curSetting.getLayerSpace()
        : "";
      textLayerSub.Text = checkExportSpaces.Checked
        ? curSetting.getLayerSubtraction()
        : "";
      textColSpacePoly.Text = checkExportSpaces.Checked
        ? curSetting.getColLayerSpace().ToString()
        : "";
      textColSubPoly.Text = checkExportSpaces.Checked
        ? curSetting.getColLayerSub().ToString()
        : "";

      enableExportSpaces();

      checkAnno.Checked = curSetting.getbDoAnnotations();
      checkSubst.Checked = curSetting.getbDoCategorySubstition();
      checkDoorWin.Checked = curSetting.getbDoDoorWinProceccing();
      checkWalls.Checked = curSetting.getbDoWallPP();

      loadLayerStandards();

      comboUnit.Items.Clear();
      // Six unit entries come from the resource keys EXP_UNIT_0 to EXP_UNIT_5.
      for( int i = 0; i < 6; i++ ) {
        comboUnit.Items.Add( rm.GetString( "EXP_UNIT_" + i.ToString(), curCulture ) );
      }

      iCurUnit = curSetting.getiUnitSetting();
      // A stored unit outside 0 to 5, for example 7 or -1, falls back to the first entry.
      if( iCurUnit > -1 && iCurUnit < 6 ) comboUnit.SelectedIndex = iCurUnit;
      else comboUnit.SelectedIndex = 0;

      string strPart1 = rm.GetString( "XREF_CHECKBOX_TEXT_LINE1", curCulture );
      string strPart2 = rm.GetString( "XREF_CHECKBOX_TEXT_LINE2", curCulture );
      // The checkbox text is two resource strings joined by a line break.
      checkXrefs.Text = strPart1 + "\r\n" + strPart2;
      checkXrefs.Checked = curSetting.getbDoCreateXrefs();

      // initialize default assignments
      {
        comboUnassignedAttsDefault.Items.Clear();
        // Four choices for unassigned attributes, from ATTS_UNASSIGNED_OPT_0 to
        // ATTS_UNASSIGNED_OPT_3.
        for( int i = 0; i < 4; i++ ) {
          string key = "ATTS_UNASSIGNED_OPT_" + i.ToString();
          string text = rm.GetString( key, curCulture );
          comboUnassignedAttsDefault.Items.Add( text );
        }

        int iCurSel = 0;

        bool bRevitGraphicsDefault = false;
        bool bAttPosDefault = false;

        // Turns the stored default for annotations into the two checkbox flags and the selection
        // index. iCurSel starts at 0.
        Utils.GetFlagForAnnotation( curSetting.getDefaultSettingsForAnnotations(), ref bRevitGraphicsDefault, ref bAttPosDefault, ref iCurSel );
        comboUnassignedAttsDefault.SelectedIndex = iCurSel;
        checkRevitGraphicsDafeult.Checked = bRevitGraphicsDefault;
        checkAttPosDefault.Checked = bAttPosDefault;
      }

      // Cleared only after every control is filled, so user edits from here on reach the handlers.
      bInInit = false;

      return;   // private void tabGeneralOptions_Enter( object sender, EventArgs e )
    }
  }
}
