using System;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
   /// <summary>
   /// Asked when the layer standard of the configuration is changed on the General tab of
   /// ExpConfig: keep the layer assignments, wipe them, or go back to the previous standard.
   /// The caller sets the texts before ShowDialog and reads option_selected after OK.
   /// </summary>
   public partial class LayerStandadChangeWarning : Form
   {
      /// <summary>Warning shown above the three options.</summary>
      public string warning;
      /// <summary>Text of option 1: keep the layer assignments.</summary>
      public string text1;
      /// <summary>Text of option 2: wipe the layer assignments.</summary>
      public string text2;
      /// <summary>Text of option 3: revert to the previous layer standard.</summary>
      public string text3;
      /// <summary>Option chosen when the dialog closes with OK: 1 keep, 2 wipe, 3 revert.</summary>
      public int option_selected = 1;

      /// <summary>
      /// Builds the dialog with option 1 checked.
      /// </summary>
      public LayerStandadChangeWarning()
      {
         InitializeComponent();
      }

      private void LayerStandadChangeWarning_Load( object sender, EventArgs e )
      {
         // The texts arrive after construction and can run to several paragraphs, so each control
         // is given the height its text needs and the controls are stacked from the top.
         int y = placeText( labelWarning, warning, labelWarning.Top, 0 );
         y = placeText( radioOption1, text1, y + 12, 20 );
         y = placeText( radioOption2, text2, y + 12, 20 );
         y = placeText( radioOption3, text3, y + 12, 20 );
         radioOption1.Checked = option_selected == 1;
         radioOption2.Checked = option_selected == 2;
         radioOption3.Checked = option_selected == 3;
         // The buttons are anchored to the bottom, so they follow the new height.
         ClientSize = new Size( ClientSize.Width, y + 16 + butOK.Height + 12 );
      }

      private int placeText( Control ctrl, string text, int top, int indent )
      {
         ctrl.Text = text ?? "";
         Size size = TextRenderer.MeasureText( ctrl.Text, ctrl.Font, new Size( ctrl.Width - indent, 0 ), TextFormatFlags.WordBreak );
         ctrl.Top = top;
         ctrl.Height = size.Height + 4;
         return ctrl.Bottom;
      }

      private void butOK_Click( object sender, EventArgs e )
      {
         option_selected = radioOption3.Checked ? 3 : ( radioOption2.Checked ? 2 : 1 );
         this.DialogResult = DialogResult.OK;
         this.Close();
      }

      private void butCancel_Click( object sender, EventArgs e )
      {
         this.DialogResult = DialogResult.Cancel;
         this.Close();
      }
   }
}
