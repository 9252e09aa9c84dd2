using System;
using System.Collections;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
	/// This class sorts the items of a ListView by one column, as strings or as decimals.
	/// </summary>
	public class ListViewColumnSorter
	{
		//The listview whose items are sorted.
		private ListView _lv = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lv"></param>
        public ListViewColumnSorter( ListView lv )
		{
			// The sorter keeps a reference to this ListView and rearranges its items in place; it
			// does not copy them.
			_lv = lv;
		}

        /// <summary>
        /// Func implementiert das Sortieren, Anordnen der einzelnen Spalten.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="ascending"></param>
        /// <param name="isTextField"></param>
		public void Sort( int columnIndex, bool ascending, bool isTextField )
		{
			//count the listview items.
			int itemCount = _lv.Items.Count;
			//make "invisible".
			_lv.BeginUpdate();
			//create an arraylist.
			ArrayList arlist = new ArrayList();
			
			//transferr all items from the ListView in the Arraylist for sorting.
			for (int i=0; i < itemCount;i++)
			{
				// Each item is wrapped with the column index so the comparers can read that
				// column. Every item must have a subitem at columnIndex, or the comparer throws
				// during the sort.
				arlist.Add(new SortWrapper(_lv.Items[i], columnIndex));
			}
			
			//sort the arraylist after specification.
			if (isTextField)
				arlist.Sort(0, arlist.Count, new SortComparer(ascending));
			else 
				arlist.Sort(0, arlist.Count, new SortComparerDecimal(ascending));
			
			//transfer EVERYTHING into the Listview again.
			_lv.Items.Clear();
			// The same ListViewItem objects are re-added in sorted order, so any references held
			// elsewhere stay valid.
			foreach ( SortWrapper wrapper in arlist )
				_lv.Items.Add(wrapper.sortItem);
			
			//make ListView "visible".
			_lv.EndUpdate();
		}
	}

	/// <summary>
	/// This is just a help class to make the sorting easier.
	/// </summary>
	internal class SortWrapper
	{
		internal ListViewItem	sortItem;
		internal int columnIndex;

		public SortWrapper ( ListViewItem	item, int iColumn )
		{
			sortItem = item;
			columnIndex = iColumn;
		}

		public string Text
		{
			get
			{
				return sortItem.SubItems[columnIndex].Text;
			}
		}
	}

	/// <summary>
	/// This is the actual IComparer implementation. We just compare strings.
	/// </summary>
	internal class SortComparer  : IComparer
	{
		bool ascending;

		public SortComparer( bool asc )
		{
			ascending = asc;
		}

		public int Compare(object x, object y )
		{
			SortWrapper	itemX = (SortWrapper)x;
			SortWrapper itemY = (SortWrapper)y;

			string strSortX = itemX.sortItem.SubItems[itemX.columnIndex].Text;
			string strSortY = itemY.sortItem.SubItems[itemY.columnIndex].Text;

			// The text comparison is culture-sensitive, so "10" sorts before "9". Multiplying by
			// -1 reverses the order for descending.
			return strSortX.CompareTo(strSortY) * (ascending ? 1 : -1);
        }
	}
    internal class SortComparerDecimal : IComparer
    {
        bool ascending;

        public SortComparerDecimal(bool asc)
        {
            ascending = asc;
        }

        public int Compare(object x, object y)
        {
            SortWrapper itemX = (SortWrapper)x;
            SortWrapper itemY = (SortWrapper)y;

            // Every cell in the column must parse as a decimal under the current culture, or the
            // sort throws. Here "9" sorts before "10".
            decimal strSortX = Convert.ToDecimal(itemX.sortItem.SubItems[itemX.columnIndex].Text);
            decimal strSortY = Convert.ToDecimal(itemY.sortItem.SubItems[itemY.columnIndex].Text);

            return strSortX.CompareTo(strSortY) * (ascending ? 1 : -1);
        }
    }
}
