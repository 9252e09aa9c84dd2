using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Selection, clearing and column-width helpers for ListView.
    /// </summary>
    public static class ListViewHelpers
    {
        /// <summary>
        /// Returns the listviewitem currently selected inside the given listview
        /// </summary>
        /// <param name="lv"></param>
        /// <returns></returns>
        public static ListViewItem GetSelectedItem(ListView lv)
        {
            // A null list throws ArgumentException; a list with no selection returns null.
            if (null == lv)
            {
                throw new ArgumentException("Need a listview");
            }

            ListViewItem lvi = null;

            if (lv.SelectedIndices.Count > 0)
            {
                // Only the first selected index is used when several items are selected.
                int index = lv.SelectedIndices[0];
                if (!(index < 0))
                {
                    lvi = lv.Items[index];
                }
            }
            return lvi;
        }

        /// <summary>
        /// Selects the first item inside the given listview
        /// </summary>
        /// <param name="lv"></param>
        public static void SelectFirstItem(ListView lv)
        {
            ListViewHelpers.SelectItem(lv, 0);
        }

        /// <summary>
        /// Selects the item at the given index inside the given listview
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="index"></param>
        public static void SelectItem(ListView lv, int index)
        {
            // An index at or past Count does nothing, so SelectFirstItem on an empty list is a
            // no-op; the index must not be negative.
            if (lv.Items.Count > index)
            {
                lv.BeginUpdate();

                lv.Items[index].Selected = true;
                lv.Items[index].Focused = true;
                // Scrolling to the last item first and then back makes the chosen item appear at
                // the top of the view instead of the bottom edge.
                lv.EnsureVisible(lv.Items.Count - 1);
                lv.EnsureVisible(index);

                // Focus moves to the list so the keypad acts on the new selection.
                lv.Focus();

                lv.EndUpdate();
            }
        }

        /// <summary>
        /// Selects the item given inside the given listview
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="item"></param>
        public static void SelectItem(ListView lv, ListViewItem item)
        {
            // Only item.Index is used, so the item must belong to lv.
            ListViewHelpers.SelectItem(lv, item.Index);
        }

        /// <summary>
        /// Clears the Lvi collection inside the given listview
        /// </summary>
        /// <param name="lv"></param>
        public static void ClearListView(ListView lv)
        {
            lv.BeginUpdate();
            lv.Items.Clear();
            lv.EndUpdate();
        }

        public static void AdjustListViewColumnsWidth(ListView listViewToAdjust)
        {
            // The total is taken before any width changes so every column is scaled against the
            // same sum; with no columns nothing changes.
            int totalColumnWidth = getTotalColumnsWidth(listViewToAdjust);
            
            foreach (ColumnHeader columnHeader in listViewToAdjust.Columns)
            {
                int originalWidth = columnHeader.Width;
                columnHeader.Width = ScreenScalingHelpers.GetAdjustedColumnWidth(originalWidth, totalColumnWidth);
            }
        }

        private static int getTotalColumnsWidth(ListView listViewToCalculate)
        {
            int totalWidth = 0;
            foreach( ColumnHeader columnHeader in listViewToCalculate.Columns )
            {
                totalWidth = totalWidth + columnHeader.Width;
            }
            return totalWidth;
        }
    }
}
