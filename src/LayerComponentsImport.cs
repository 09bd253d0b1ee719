using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Collects layer names, from the configuration's template drawing or from a Revit DWG export
    /// setup of the model, for ContextListValuesDlg to split into component values.
    /// </summary>
    public partial class LayerComponentsImport : Form
    {
        /// <summary>
        /// The template drawing, as the configuration stores it (a bare name is a file in Block_DWGS).
        /// </summary>
        public string templatePath;
        /// <summary>
        /// The names of the DWG export setups of the model.
        /// </summary>
        public List<string> templatesList;
        /// <summary>
        /// True when the values found are added to the existing ones, false when they replace them.
        /// </summary>
        public bool bDoAppend;
        /// <summary>
        /// The layers found: full layer name and description.
        /// </summary>
        public Dictionary<string, string> componentsFound = new Dictionary<string, string>();
        private bool loaded = false;

        /// <summary>
        /// Set templatePath and templatesList before showing the dialog.
        /// </summary>
        public LayerComponentsImport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts with the template when there is one, else with the first export setup.
        /// </summary>
        private void LayerComponentsImport_Load(object sender, EventArgs e)
        {
            textTemplate.Text = getTemplateFile();
            if (templatesList != null)
            {
                foreach (string name in templatesList)
                {
                    comboSetups.Items.Add(name);
                }
            }
            if (comboSetups.Items.Count > 0)
            {
                comboSetups.SelectedIndex = 0;
            }
            bool hasTemplate = textTemplate.Text.Length > 0 && File.Exists(textTemplate.Text);
            radioSetup.Enabled = comboSetups.Items.Count > 0;
            radioTemplate.Checked = hasTemplate || !radioSetup.Enabled;
            radioSetup.Checked = !radioTemplate.Checked;
            readLayers(false);
            loaded = true;
        }

        /// <summary>
        /// The template path, or the file of that name in Block_DWGS when the path itself does not
        /// exist; "" for none.
        /// </summary>
        private string getTemplateFile()
        {
            if (templatePath == null || templatePath.Length == 0)
            {
                return "";
            }
            if (File.Exists(templatePath))
            {
                return templatePath;
            }
            string relative = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + templatePath;
            return File.Exists(relative) ? relative : templatePath;
        }

        /// <summary>
        /// Reads the layers of the chosen source into componentsFound and lists them; with
        /// showErrors a drawing that can't be read is reported.
        /// </summary>
        private void readLayers(bool showErrors)
        {
            componentsFound = new Dictionary<string, string>();
            if (radioTemplate.Checked)
            {
                string path = textTemplate.Text;
                Dictionary<string, string> layers;
                if (path.Length > 0 && AcadUtils.getLayersList(path, out layers))
                {
                    componentsFound = layers;
                }
                else if (showErrors)
                {
                    Utils.MsgFormatString("ERR_FILE_NOT_FOUND", path);
                }
            }
            else if (comboSetups.SelectedIndex >= 0)
            {
                List<string> layers;
                if (PPUtils.getLayerList(comboSetups.Text, out layers))
                {
                    foreach (string layer in layers)
                    {
                        componentsFound[layer] = "";
                    }
                }
            }
            listLayers.Items.Clear();
            foreach (string layer in componentsFound.Keys.OrderBy(x => x))
            {
                listLayers.Items.Add(layer);
            }
        }

        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            if (loaded && ((RadioButton)sender).Checked)
            {
                readLayers(true);
            }
        }

        private void comboSetups_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loaded && radioSetup.Checked)
            {
                readLayers(true);
            }
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            bDoAppend = checkAppend.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
