using System;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Input checks shared by the dialogs: KeyPress handlers that refuse characters a field may
    /// not hold, and checks that append the localized text of a message key to an error text.
    /// </summary>
    public class Validator
    {
        /// <summary>
        /// Characters that a layer name may not hold.
        /// </summary>
        private const string LAYER_NAME_REFUSED = "<>/\\\":;?*|,=`";
        /// <summary>
        /// Characters that a file or folder name may not hold.
        /// </summary>
        private const string FILE_NAME_REFUSED = "<>/\\\":?*|";

        /// <summary>
        /// Lets digits and control keys (backspace) through.
        /// </summary>
        public void acceptNumbersKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        public void acceptLayerNameKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = LAYER_NAME_REFUSED.IndexOf(e.KeyChar) > -1;
        }

        public void acceptValidFileNameKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = FILE_NAME_REFUSED.IndexOf(e.KeyChar) > -1;
        }

        /// <summary>
        /// For a name that becomes both a folder and part of file names, such as a configuration.
        /// </summary>
        public void acceptValidFileAndDirectoryNameKeyPress(object sender, KeyPressEventArgs e)
        {
            acceptValidFileNameKeyPress(sender, e);
        }

        /// <summary>
        /// False, with the text of msgKey appended to err, when the text is empty or blank.
        /// </summary>
        public bool checkEmptyText(string text, string msgKey, ref string err)
        {
            if (text.Trim().Length > 0)
                return true;
            err += ReviToDWG_App.rm.GetString(msgKey, ReviToDWG_App.curCulture) + "\n";
            return false;
        }

        /// <summary>
        /// False, with the text of msgKey appended to err, when the text is not an integer in
        /// min..max.
        /// </summary>
        public bool checkIntRange(string text, int min, int max, string msgKey, ref string err)
        {
            int val;
            if (int.TryParse(text.Trim(), out val) && val >= min && val <= max)
                return true;
            err += ReviToDWG_App.rm.GetString(msgKey, ReviToDWG_App.curCulture) + "\n";
            return false;
        }
    }
}
