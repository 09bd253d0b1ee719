/*
 * A dialog edits a three-column table of Context, Value and Desc strings for one named component.
 * The constructor checks the given table's shape and may replace it. Load builds the grid and
 * copies the table's rows in. Import can add rows taken from another dialog, and Save writes the
 * grid back into the table, which the caller then reads through getDataTable. ContextValues must
 * be set before the form is shown, because Load iterates it to fill the Context drop-down.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
#endregion

namespace RevitToDWG
{
   public partial class ContextListValuesDlg : Form
   {
      /// <summary>
      /// The member order matters twice: it gives the DataTable column names and the grid column
      /// indices, so Context is 0, Value is 1 and Desc is 2.
      /// </summary>
      public enum cols : int { Context, Value, Desc };
      string component;
      DataTable dt;
      int maxLength;
      public List<string> ContextValues;

      public ContextListValuesDlg( string component, DataTable dataTable, int maxLength )
      {
         InitializeComponent();
         this.component = component;
         dt = dataTable;
         this.maxLength = maxLength;

         // The table is accepted only if it has exactly three columns named Context, Value and
         // Desc in that order. Otherwise an empty table with those three string columns is used,
         // and the table that was passed in is never written to.
         bool valid = false;
         if ( dt != null && dt.Columns != null && dt.Columns.Count == 3 )
         {
            if ( dt.Columns[0].ColumnName.Equals( Enum.GetName( typeof( cols ), cols.Context ) )
               && dt.Columns[1].ColumnName.Equals( Enum.GetName( typeof( cols ), cols.Value ) )
               && dt.Columns[2].ColumnName.Equals( Enum.GetName( typeof( cols ), cols.Desc ) ) ) valid = true;
         }
         if ( !valid )
         {
            dt = new DataTable();
            dt.Columns.Add( Enum.GetName( typeof( cols ), cols.Context ), typeof( string ) );
            dt.Columns.Add( Enum.GetName( typeof( cols ), cols.Value ), typeof( string ) );
            dt.Columns.Add( Enum.GetName( typeof( cols ), cols.Desc ), typeof( string ) );
         }
         foreach ( DataGridViewColumn col in this.dataGridView.Columns )
         {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
         }
      }

      private void butSave_Click_1(object sender, EventArgs e)
      {
          // The table is rebuilt from scratch out of the grid. A grid row with no Value is
          // dropped, which also skips the grid's trailing new-row entry. A missing Context or Desc
          // is stored as "".
          this.dt.Rows.Clear();

          foreach (DataGridViewRow dataGridViewRow in this.dataGridView.Rows)
          {
              if (dataGridViewRow.Cells[1] != null && dataGridViewRow.Cells[1].Value != null)
              {
                  DataRow row = this.dt.NewRow();
                  this.dt.Rows.Add(row);
                  row[0] = dataGridViewRow.Cells[0] != null && dataGridViewRow.Cells[0].Value != null ? dataGridViewRow.Cells[0].Value.ToString() : "";
                  row[1] = dataGridViewRow.Cells[1].Value.ToString();
                  row[2] = dataGridViewRow.Cells[2] != null && dataGridViewRow.Cells[2].Value != null ? dataGridViewRow.Cells[2].Value.ToString() : "";
              }
          }
          // The OK result tells the caller that getDataTable now holds the edited rows.
          this.DialogResult = DialogResult.OK;
          this.Close();
      }

      private void butCancel_Click_1(object sender, EventArgs e)
      {
         this.DialogResult = DialogResult.Cancel;
         this.Close();
      }

      private void ContextListValuesDlg_Load(object sender, EventArgs e)
      {
         // The Context column is a combo box whose items are exactly the ContextValues strings.
         DataGridViewComboBoxColumn cColumn = new DataGridViewComboBoxColumn();
         foreach ( string s in ContextValues ) cColumn.Items.Add( s );
         dataGridView.Columns.Add( cColumn );
         dataGridView.Columns.Add( new DataGridViewTextBoxColumn() );
         dataGridView.Columns.Add( new DataGridViewTextBoxColumn() );
         foreach ( cols col in Enum.GetValues( typeof( cols ) ).Cast<cols>() )
         {
            // Header texts come from resource keys built from the enum names, for example
            // L_STD_LIST_COL_Value, in the application's current culture.
            string resource = "L_STD_LIST_COL_"+Enum.GetName( typeof( cols ), col );
            dataGridView.Columns[(int)col].HeaderText = ReviToDWG_App.rm.GetString( resource, ReviToDWG_App.curCulture );
            // The columns exist only now, so they are made not sortable here.
            dataGridView.Columns[(int)col].SortMode = DataGridViewColumnSortMode.NotSortable;
         }
         // The index counts the table rows added so far. Rows.Add places each row before the
         // grid's new-row entry, so the index points at the row just added.
         int ind = 0;
         foreach ( DataRow dr in dt.Rows )
         {
            DataGridViewRow row = new DataGridViewRow();
            dataGridView.Rows.Add( row );
            dataGridView.Rows[ind].Cells[0].Value = dr[0].ToString();
            dataGridView.Rows[ind].Cells[1].Value = dr[1].ToString();
            dataGridView.Rows[ind].Cells[2].Value = dr[2].ToString();
            ind++;
         }
      }

      private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
      {
         // Value edits are capped at maxLength characters and Desc edits at 32000. The Context
         // column uses a combo-box editor, so it is not cast to a text box.
         if ( dataGridView.CurrentCell.ColumnIndex == (int)cols.Value )
         {
            DataGridViewTextBoxEditingControl tbox = (DataGridViewTextBoxEditingControl)e.Control;
            tbox.MaxLength = maxLength;
         }
         else if ( dataGridView.CurrentCell.ColumnIndex == (int)cols.Desc )
         {
            DataGridViewTextBoxEditingControl tbox = (DataGridViewTextBoxEditingControl)e.Control;
            tbox.MaxLength = 32000;
         }
      }

      private void ContextListValuesDlg_KeyPress(object sender, KeyPressEventArgs e)
      {
         // An empty list under Mono has no current cell, so there is no column to filter by.
         if ( dataGridView.CurrentCell == null ) return;
         // The form sees keys first because KeyPreview is set. Only keys typed in the Value column
         // go through the validator's layer-name check, and other columns accept any key.
         cols col = (cols)dataGridView.CurrentCell.ColumnIndex;
         switch ( col )
         {
            default:
               break;
            case cols.Value:
               ReviToDWG_App.validator.acceptLayerNameKeyPress(sender, e);
               break;
         }
      }

      public DataTable getDataTable()
      {
         return dt;
      }
      public string getComponent()
      {
         return component;
      }

      private void butImp_Click_1(object sender, EventArgs e)
      {
         // Import shows a dialog seeded with the current setting's template drawing path and the
         // export configurations. It works only if the user confirms with OK.
         LayerComponentsImport dlg = new LayerComponentsImport();
         ConfigSettings config = ReviToDWG_App.configManager.GetCurSetting();
         dlg.templatePath = config.getPathTemplateDrawing();
         dlg.templatesList = PPUtils.getExportConfigurations();
         DialogResult res = dlg.ShowDialog();
         bool added = false;
         if ( res == DialogResult.OK )
         {
            LayerStandard ls = ReviToDWG_App.configManager.getLayerStandard( config.getLayerStandardName() );
            int compIndex = -1;
            // This finds this component's position within the current layer standard by exact
            // name. If the component is absent, nothing is imported and the grid is left
            // unchanged.
            for ( int i = 0; i < ls.Count(); i++ )
            {
               LayerStandardComponent lsc = ls.getComponent( i );
               if ( lsc.getComponentName().CompareTo( component ) == 0 )
               {
                  compIndex = i; break;
               }
            }
            if ( compIndex == -1 ) return;
            // Without append, existing grid rows are removed before the imported ones are added.
            if ( !dlg.bDoAppend ) dataGridView.Rows.Clear();

            Dictionary<string, List<string>> valuesByContext = new Dictionary<string, List<string>>();
            // Each found name is split into its layer components. The value is taken from this
            // component's position and the context from the position just before it. For example,
            // with compIndex 2 and the parts A, B, C, the context is B and the value is C. Names
            // with too few parts, or with an empty context or value, are skipped.
            foreach ( KeyValuePair<string, string> kvp in dlg.componentsFound )
            {
               List<string> comps;
               Utils.getLayerComponents( ls, kvp.Key, out comps );
               if ( comps.Count() - 1 < compIndex ) continue;
               string value = comps[compIndex];
               string context = comps[compIndex-1];
               if ( value.Length == 0 ) continue;
               if ( context.Length == 0 ) continue;
               if ( valuesByContext.ContainsKey( context ) )
               {
                  // Repeated values within one context are kept once, and this comparison is
                  // case-sensitive.
                  if ( !valuesByContext[context].Contains( value ) ) valuesByContext[context].Add( value );
               }
               else
               {
                  valuesByContext.Add( context, new List<string>() );
                  valuesByContext[context].Add( value );
               }
            }

            foreach ( KeyValuePair<string, List<string>> entry in valuesByContext )
            {
               if ( entry.Value.Count == 0 ) continue;
               string context = entry.Key;
               foreach ( string value in entry.Value )
               {
                  // check if exists
                  bool bFound = false;
                  // A pair already present in the grid is not added again. Here the check ignores
                  // case, so ab/X matches AB/x.
                  foreach ( DataGridViewRow row in dataGridView.Rows )
                  {
                     if ( row.Cells.Count == 0 ) continue;
                     if ( row.Cells[(int)cols.Context] == null ) continue;
                     if ( row.Cells[(int)cols.Context].Value == null ) continue;
                     if ( row.Cells[(int)cols.Value] == null ) continue;
                     if ( row.Cells[(int)cols.Value].Value == null ) continue;
                     if ( row.Cells[(int)cols.Context].Value.ToString().ToUpper().CompareTo( context.ToUpper() ) == 0 &&
                          row.Cells[(int)cols.Value].Value.ToString().ToUpper().CompareTo( value.ToUpper() ) == 0 )
                     {
                        bFound = true; break;
                     }
                  }
                  if ( !bFound )
                  {
                     DataGridViewRow row = new DataGridViewRow();
                     // The index is read before Add. With three data rows plus the new-row entry,
                     // RowCount is 4, so ind is 3, and the added row lands at index 3.
                     int ind = dataGridView.RowCount - 1;
                     dataGridView.Rows.Add( row );
                     dataGridView.Rows[ind].Cells[(int)cols.Context].Value = context;
                     dataGridView.Rows[ind].Cells[(int)cols.Value].Value = value;
                     added = true;
                  }
               }
            }
            if ( added ) dataGridView.Refresh();
         }
      }
   }
}
