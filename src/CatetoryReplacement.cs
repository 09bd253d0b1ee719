/*
 * Pairs a name with a count and orders such pairs by count ascending, breaking ties by name; the
 * static Compare wraps CompareTo so it fits a two-argument comparison delegate, for example for
 * List.Sort.
 */
using System;
using System.Windows.Forms;


namespace RevitToDWG
{
    public class CatetoryReplacement: IComparable
    {
        public CatetoryReplacement(string name_p, int count_p)
        {
            name = name_p;
            count = count_p;
   
        }



        String name;
        public String Name
        { 
            get { return name; }
            set { name = value; }
        }

        int count;
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
        /// <summary>
        /// Sorts by count, and by name when the counts are equal
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // A null argument or one of another type falls through and returns 1, so this instance
            // sorts after it.
            int ret = 1;

            if (obj != null && obj is CatetoryReplacement)
            {
                CatetoryReplacement that = obj as CatetoryReplacement;

                if (count == that.count)
                {
                    // Equal counts compare names with String.CompareTo, which is
                    // culture-sensitive; for example (2,"Doors") sorts before (2,"Walls"); name
                    // must be non-null here.
                    ret = name.CompareTo(that.name);
                }
                else
                {
                    // Different counts decide alone: (3,"Z") sorts before (5,"A") because 3 is
                    // less than 5.
                    ret = count.CompareTo(that.count);
                }
            }

            return ret;
        }

        public static int Compare(CatetoryReplacement x, CatetoryReplacement y)
        {
            int ret = 1;

            // If either argument is null the result is 1, whichever side it is on.
            if (x != null && y != null)
            {
                ret = x.CompareTo(y);
            }

            return ret;
        }

        private void butCreateLayerStd_Click(object sender, EventArgs e)
        {
        }

        private void butNewLayerStd_Click(object sender, EventArgs e)
        {
        }

        private void butDeleteLayerStd_Click(object sender, EventArgs e)
        {
        }

        private void butLstdRename_Click(object sender, EventArgs e)
        {
        }

    }
}
