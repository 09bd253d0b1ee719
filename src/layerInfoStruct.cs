/*
 * Mutable data holder for one layer entry: two layer names each with an int, category codes, a
 * parent link and an assigned flag.
 */
using System.Windows.Forms;

namespace RevitToDWG
{
    class layerInfoStruct
    {
        public string Layer;
        public string LayerSec;
        public int col;
        public int colSec;
        public int catId;
        public int categoryType;

        public int specialType;
        public layerInfoStruct parent;
        public bool bLayerAssigned;


        public layerInfoStruct() { }
    }
}
