/*
 * Orders ListView groups by Header with String.Compare. The sign of the result is flipped unless
 * the order is Ascending, so both Descending and None sort descending.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Talnonex.List
{
    public class ListViewGroupSorter : IComparer
    {

        private SortOrder order;

        public ListViewGroupSorter(SortOrder theOrder)
        {
            order = theOrder;
        }

        public int Compare(object x, object y)
        {
            int result = String.Compare(((ListViewGroup)x).Header, ((ListViewGroup)y).Header);
            if (order == SortOrder.Ascending)
                return result;
            else
                return -result;
        }

    }
}
