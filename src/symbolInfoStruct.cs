/*
 * Data holder for one family or type: its category, family and type names plus export choices such
 * as layer, block name and several flags.
 */
using Autodesk.Revit.DB;
using System.Windows.Forms;

namespace RevitToDWG
{
    class symbolInfoStruct
    {

        public symbolInfoStruct(bool bIsFamily_p, int catId_p, string catName_p, string familyName_p, string typeName_p)
        {
            this.bIsFamily = bIsFamily_p;
            this.catId = catId_p;
            this.catName = catName_p;
            this.familyName = familyName_p;
            this.typeName = typeName_p;
            // The constructor clears all four flags, sets Layer and blockName to empty, and sets
            // rowIndex to -1, outside any zero-based index; col keeps the default 0.
            bModified = bUseFromTemplate = bAutomaticName = this.bModifyBlock = false;
            Layer = blockName = "";
            rowIndex = -1;

        }

        public string Layer;
        public string blockName;

        public string familyName;

        public string typeName;

        public string catName;

        public int col;

        public int catId;

        public int rowIndex;

        public bool bIsFamily;
        public bool bModifyBlock;
        public bool bAutomaticName;
        public bool bUseFromTemplate;
        public bool bModified;
    }
}
