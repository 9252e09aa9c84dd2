/*
 * Shows selected columns of a DataRow as key and value labels in one panel added to a given
 * control, and removes that panel on request. A column is shown only when it has an "editor"
 * extended property whose control type is not None and its value is not empty. The panel lives in
 * a static field, so labels from later calls join the same panel until RemoveShowedExtraColumns
 * disposes it.
 */
using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;
using System.Collections;
using System.Data;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Common
{
    public class ShowExtraColumnsManagement
    {
        /// <summary>
        /// Created by the first label added and given that call's dock style; later dock styles are
        /// ignored while it exists.
        /// </summary>
        private static Panel extraColumnsContainer = null;
        private static int maxContainerHeight = 40;

        public static void SetExtraColumnsToShow(Control control, DataRow sourceDataRow, DockStyle dockStyle)
        {
            try
            {
                if (null != sourceDataRow)
                {
                    foreach (DataColumn dataColumn in sourceDataRow.Table.Columns)
                    {
                        tryAddColumnToForm(control, dataColumn, Convert.ToString(sourceDataRow[dataColumn]), dockStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on any column is logged and ends the loop, so later columns are not
                // shown.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

        }

        private static void tryAddColumnToForm(Control control, DataColumn column, string value, DockStyle dockStyle)
        {
            // Default width 40; a "width" extended property replaces it and must hold a boxed int,
            // or the cast throws.
            int width = 40;
            if (column.ExtendedProperties.ContainsKey("width"))
            {
                width = (int)((Hashtable)column.ExtendedProperties)["width"];
            }
            if (column.ExtendedProperties.ContainsKey("editor"))
            {
                EditorControlType ect = NavTable.GetControlType(column);
                if (ect != EditorControlType.None)
                {
                    width = ScreenScalingHelpers.GetScreenAdjustedColumnWidth(width);
                    addLabelRow(control, column.Caption, value, width, dockStyle);
                }
            }
        }

        private static void addLabelRow(Control control, string key, string value, int width, DockStyle dockStyle)
        {
            // A null or empty value adds no label, and then the panel is neither created nor
            // added.
            if (!string.IsNullOrEmpty(value))
            {
                SimpleHeaderLabel aLabel = new SimpleHeaderLabel();
                if (width > 0)
                {
                    aLabel.PreferKeyWidth = width;
                }
                aLabel.SetKeyValue(key, value);
                aLabel.Visible = true;
                aLabel.Dock = DockStyle.Top;
                if (null == extraColumnsContainer)
                {
                    extraColumnsContainer = new Panel();
                    extraColumnsContainer.Dock = dockStyle;
                }
                extraColumnsContainer.Controls.Add(aLabel);
                // Caps the panel at maxContainerHeight; the sum of child heights below then
                // decides whether it scrolls.
                if (extraColumnsContainer.Height > maxContainerHeight)
                {
                    extraColumnsContainer.Height = maxContainerHeight;
                }
                int totalHeight = 0;
                foreach (Control child in extraColumnsContainer.Controls)
                {
                    totalHeight += child.Height;
                }
                if (totalHeight > extraColumnsContainer.Height)
                {
                    extraColumnsContainer.AutoScroll = true;
                    VScrollBar vl = new VScrollBar();
                    vl.Width = 0;
                    extraColumnsContainer.Controls.Add(vl);
                }
                control.Controls.Add(extraColumnsContainer);
            }
        }

        public static void RemoveShowedExtraColumns()
        {
            if (null != extraColumnsContainer)
            {
                // Disposing the panel disposes its labels too and takes it out of its parent.
                extraColumnsContainer.Dispose();
                extraColumnsContainer = null; 
            }
        }
    }
}
