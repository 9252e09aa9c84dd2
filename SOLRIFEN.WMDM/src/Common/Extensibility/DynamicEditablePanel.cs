/*
 * Builds a scrollable grid of label and text-box items from the first row of a NavTable, and shows
 * it on a DocumentWorkflowForm in place of the form's data grid and dynamic header. Each column
 * whose "visible" extended property is true gets one item, keyed by caption. The context hashtable
 * is shared with the form as FormContext. Non-empty item values are copied into it under column
 * names at construction, and each later text change writes back, so the context follows the text
 * boxes.
 */
using System;

using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Web.Services.Protocols;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    /// <summary>
    /// DynamicEditablePanel
    /// </summary>
    public class DynamicEditablePanel
    {
        private DocumentWorkflowForm _form;
        private Hashtable sourceContext { get; set; }
        private Hashtable _keyValueSets = new Hashtable();
        private Hashtable _keyControlSets = new Hashtable();
        private Hashtable _keyVisibleSets = new Hashtable();
        private int _columnsNo;
        private int _panelWidth;
        private int _itemWidth;
        private string _labelPosition;//0 is left, 1 is above
        private int _listCount;
        private NavTable _dataTable;
        private string _saveEventGen;
        private Panel containerPanel = new Panel();
        /// <summary>
        /// Maps column caption to column name, so items are looked up by caption while the context
        /// is written under column names.
        /// </summary>
        private MiscDataManager.FieldsToUpdate fields = new MiscDataManager.FieldsToUpdate();

        public DynamicEditablePanel(DocumentWorkflowForm documentWorkflowForm, NavTable dataTable, int columnsNo, string labelPosition, string saveEventGen, Hashtable context)
        {
            this._form = documentWorkflowForm;
            this._columnsNo = columnsNo;
            this._panelWidth = _form.Width;
            // Width of one grid cell; for example, a 240-wide form with 2 columns gives 120. A
            // columnsNo of zero throws DivideByZeroException.
            this._itemWidth = _panelWidth / columnsNo;
            this._labelPosition = labelPosition;
            this._dataTable = dataTable;
            this._saveEventGen = saveEventGen;
            this._listCount = _dataTable.Columns.Count;
            this.sourceContext = context;
            // The same hashtable object, so the writes below are seen through the form's
            // FormContext.
            _form.FormContext = this.sourceContext;

            foreach (DataColumn col in dataTable.Columns)
            {
                string colCaption = Convert.ToString(col.Caption);
                string colName = Convert.ToString(col.ColumnName);
                if (!string.IsNullOrEmpty(colCaption))
                {
                    // Columns with an empty caption get no mapping; a repeated caption overwrites
                    // the earlier column name.
                    fields[colCaption] = colName;
                }
            }

            int itemcount = 0;

            for (int i = 0; i < _listCount; i++)
            {
                string theKey = this._dataTable.Columns[i].Caption;
                // Only the first row is read; a table with no rows throws here.
                string theValue = Convert.ToString(this._dataTable.Rows[0][i]);

                // Hashtable.Add throws on a caption that is already a key.
                _keyValueSets.Add(theKey, theValue);
                // A missing "visible" property gives null, which Convert.ToBoolean turns into
                // false, so that column gets no item.
                bool visible = Convert.ToBoolean(((Hashtable)dataTable.Columns[i].ExtendedProperties)["visible"]);
                if (visible)
                {
                    GeneratePanelItems(itemcount, theKey, theValue);
                    // Counted only for visible columns, so hidden columns leave no gap in the
                    // layout.
                    itemcount++;
                }
            }


            Panel dummyPanel = new Panel();
            dummyPanel.Dock = DockStyle.Bottom;
            Label spaceLabel = new Label() { Height = 10, Dock = DockStyle.Top };

            dummyPanel.Controls.Add(spaceLabel);

            containerPanel.Controls.Add(dummyPanel);

            this.containerPanel.Visible = true;
            this.containerPanel.Dock = DockStyle.Fill;
            // Items are placed at absolute locations, so rows below the form's height are reached
            // by scrolling.
            this.containerPanel.AutoScroll = true;

            if (null != _form.DocumentDataGrid)
            {
                _form.DocumentDataGrid.Visible = false;
            }
            if (null != _form.HeaderDetailsControl && _form.HeaderDetailsControl is DynamicHeaderControl)
            {
                (_form.HeaderDetailsControl as DynamicHeaderControl).Visible = false;
            }

            // Seeds the context from the items: only captions that have an item and a non-empty
            // value are written, so an empty text leaves any earlier context entry in place.
            for (int i = 0; i < _listCount; i++)
            {
                string theKey = Convert.ToString(this._dataTable.Columns[i].Caption);
                if (!string.IsNullOrEmpty(theKey))
                {
                    if (_keyControlSets.Contains(theKey))
                    {
                        if (_keyControlSets[theKey] is DynamicEditablePanelItem)
                        {
                            string theValue = Convert.ToString((_keyControlSets[theKey] as DynamicEditablePanelItem).TextBoxValue);
                            if (!string.IsNullOrEmpty(theValue))
                            {
                                sourceContext[fields[theKey]] = theValue;
                            }
                        }
                    }
                }
            }
            this._form.Controls.Add(this.containerPanel);

        }

        /// <summary>
        /// Creates one item and places it by its index among visible columns, in column listNo %
        /// _columnsNo and row listNo / _columnsNo; with 2 columns, index 3 lands in column 1, row
        /// 1.
        /// </summary>
        private void GeneratePanelItems(int listNo, string hashtableKey, string hashtableValue)
        {
            DynamicEditablePanelItem editablePanelItem = new DynamicEditablePanelItem(_labelPosition);
            editablePanelItem.KeyLabelValue = hashtableKey.Trim();
            editablePanelItem.HashtableKey = hashtableKey.Trim();
            editablePanelItem.TextBoxValue = hashtableValue;
            // 85 percent of the cell, leaving a gap between columns; a 120 cell gives 102.
            editablePanelItem.Width = (_itemWidth * 85) / 100;
            editablePanelItem.Visible = true;
            // The lambda captures this item so the handler knows which item's text changed.
            editablePanelItem.textBox.TextChanged += new EventHandler((sender, e) => textBox_TextChanged(sender, e, editablePanelItem));
            // Rows are 38 scaled units apart for labels on the left and 23 for labels above, which
            // also start from a smaller top offset; any other _labelPosition value sets no
            // location.
            if (_labelPosition == "0")
            {
                editablePanelItem.Location = new System.Drawing.Point(ScreenScalingHelpers.GetAdjustedColumnWidth(5, _panelWidth) + (listNo % _columnsNo) * _itemWidth, ScreenScalingHelpers.GetAdjustedColumnWidth(10, _panelWidth) + (listNo / _columnsNo) * ScreenScalingHelpers.GetScreenAdjustedHeight(38));
            }
            else if (_labelPosition == "1")
            {
                editablePanelItem.Location = new System.Drawing.Point(ScreenScalingHelpers.GetAdjustedColumnWidth(5, _panelWidth) + (listNo % _columnsNo) * _itemWidth, ScreenScalingHelpers.GetAdjustedColumnWidth(4, _panelWidth) + (listNo / _columnsNo) * ScreenScalingHelpers.GetScreenAdjustedHeight(23));
            }
            this.containerPanel.Controls.Add(editablePanelItem);
            // Registered for the value lookups in the constructor and in textBox_TextChanged.
            _keyControlSets.Add(hashtableKey, editablePanelItem);
        }

        /// <summary>
        /// Looks the item up by its trimmed label text and writes its text into the shared context
        /// under the matching column name from fields.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e, DynamicEditablePanelItem editablePanelItem)
        {
            string labelkey = editablePanelItem.KeyLabelValue;
            if (!string.IsNullOrEmpty(labelkey))
            {
                if (_keyControlSets.Contains(labelkey))
                {
                    if (_keyControlSets[labelkey] is DynamicEditablePanelItem)
                    {
                        string theValue = Convert.ToString((_keyControlSets[labelkey] as DynamicEditablePanelItem).TextBoxValue);
                        // Clearing a text box writes the empty value to the context.
                        if (theValue != null)
                        {
                            sourceContext[fields[labelkey]] = theValue;
                        }
                    }
                }
            }
        }

    }
}
