/*
 * Shows the license plates linked to one source document and lets the user change or remove those
 * links. The constructor stores the source type and number, then calls getLPData, which loads the
 * plate documents through LPDataManager and passes them to updateDisplay to fill lvHeader.
 * Selecting a plate fills lvLines with that plate's entries. Ticking a plate's checkbox stores its
 * unbuild-on-receipt flag at once. m_bLoading is set while the list is rebuilt, so checkbox
 * changes made by the code are not written back; print and remove act only on the selected plate.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using System.Collections.Generic;

namespace SOLRIFEN.WMDM.LicensePlating
{
	public partial class frmLPUsage : EnvironmentAwareForm
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miClose;
		private System.Windows.Forms.MenuItem miMenu;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.ListView lvHeader;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem miUnbuildAll;
		private System.Windows.Forms.ColumnHeader colLPNumber;
		private System.Windows.Forms.ColumnHeader colStatus;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem miRemove;
		private System.Windows.Forms.ListView lvLines;
        private System.Windows.Forms.ColumnHeader colItemNumber;
        private System.Windows.Forms.ColumnHeader colQty;
        private System.Windows.Forms.ColumnHeader colSerialNumber;
        private System.Windows.Forms.ColumnHeader colLotNumber;
        private System.Windows.Forms.MenuItem miPrint;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.ColumnHeader colUOM;

		/// <summary>
		/// Holds the LPDocument objects returned by GetLPUsage. Each lvHeader row's Tag refers to
		/// one of them, and miRemove_Click removes an entry from both the list and the rows
		/// together.
		/// </summary>
		private ArrayList m_alLPDocuments = new ArrayList();
		private LPDocument.SourceDocument m_eSourceDocument = LPDocument.SourceDocument.NONE;
		private string m_sSourceNumber = "";
		/// <summary>
		/// True only while updateDisplay fills lvHeader. While it is set, lvHeader_ItemCheck
		/// returns early, so checkbox states set from the loaded data are not stored as user edits.
		/// </summary>
		private bool m_bLoading = false;

		public frmLPUsage(LPDocument.SourceDocument eSourceDocument, string sSourceNumber)
		{
			CommonFunctions.ShowWaitCursor();
			InitializeComponent();

			m_eSourceDocument = eSourceDocument;
			m_sSourceNumber = sSourceNumber;
			ConfigManager oConfig = ConfigManager.Instance;

			getLPData(m_eSourceDocument, m_sSourceNumber);
			
			CommonFunctions.ShowDefaultCursor();
		}

		private void getLPData(LPDocument.SourceDocument eSourceDocument, string sSourceNumber)
		{
			try
			{
				// If the load throws, the error is handled and m_alLPDocuments keeps its previous
				// contents. updateDisplay still runs and redraws that previous list, which is
				// empty on the first load.
				m_alLPDocuments = LPDataManager.getInstance().GetLPUsage(eSourceDocument, sSourceNumber);
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log); 
			}
			updateDisplay();
		}



		/// <summary>
		/// Fills the license plate list from the loaded documents
		/// and enables unbuilding where the source allows it.
		/// </summary>
		private void updateDisplay()
		{
			m_bLoading = true;
			lvHeader.BeginUpdate();
			lvHeader.Items.Clear();
			foreach (LPDocument oLPDocument in m_alLPDocuments)
			{
				ListViewItem oItem = new ListViewItem(oLPDocument.LicenseNumber.ToString());
				// Each checkbox starts from the plate's stored UnbuildOnReceipt flag.
				oItem.Checked = oLPDocument.UnbuildOnReceipt;

                oItem.SubItems.Add(oLPDocument.getStatusText());
                oItem.Tag = oLPDocument;
				lvHeader.Items.Add(oItem);
			}
			lvHeader.EndUpdate();
            if (ListViewHelpers.GetSelectedItem(lvHeader) == null)
                ListViewHelpers.SelectFirstItem(lvHeader);
			m_bLoading = false;

			// Unbuild All is enabled only for purchase orders, receipts and inbound transfers. For
			// every other source, including COUNT, it stays disabled.
			miUnbuildAll.Enabled = false;
			if (m_eSourceDocument == LPDocument.SourceDocument.PURCHASE_ORDER ||
				m_eSourceDocument == LPDocument.SourceDocument.RECEIPT ||
                m_eSourceDocument == LPDocument.SourceDocument.INBOUND_TRANSFER)
			{
				miUnbuildAll.Enabled = true;
			}
		}

		#region UI Event Handlers

		private void miClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#endregion

		private void lvHeader_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// lvLines is cleared first, so with no selected row, or a row without a document, it
			// is left empty.
			lvLines.BeginUpdate();
			lvLines.Items.Clear();
            ListViewItem oSelectedItem = ListViewHelpers.GetSelectedItem(lvHeader); ;
			if (oSelectedItem != null)
			{
				LPDocument oLPDocument = (LPDocument)oSelectedItem.Tag;
				if (oLPDocument != null)
				{
					foreach (LPEntry oEntry in oLPDocument.Entries)
					{
						ListViewItem oItem = new ListViewItem(oEntry.ItemNumber);
						oItem.SubItems.Add(oEntry.Quantity.ToString());
						oItem.SubItems.Add(oEntry.SerialNumber);
						oItem.SubItems.Add(oEntry.LotNumber);
                        oItem.SubItems.Add(oEntry.UnitOfMeasure);
						oItem.Tag = e;

                        lvLines.Items.Add(oItem);
					}
				}
			}			
			lvLines.EndUpdate();
		}

		private void miUnbuildAll_Click(object sender, System.EventArgs e)
		{
			unbuildAll();
		}

		private void miRemove_Click(object sender, System.EventArgs e)
		{
            ListViewItem oSelectedItem = ListViewHelpers.GetSelectedItem(lvHeader); ;
			if (oSelectedItem != null)
			{
				LPDocument oLPDocument = (LPDocument)oSelectedItem.Tag;
				if (oLPDocument != null)
				{
					//remove the link
					try
					{
						// For a COUNT source the form's source number is passed to removeLPUsage;
						// for every other source an empty string is passed.
						if(m_eSourceDocument == LPDocument.SourceDocument.COUNT)
							LPDataManager.getInstance().removeLPUsage(oLPDocument, m_sSourceNumber);
						else
							LPDataManager.getInstance().removeLPUsage(oLPDocument, "");
						// The list row and the loaded document are both removed.
						lvHeader.Items.Remove(oSelectedItem);
						// Both removals happen only after removeLPUsage returns. If it throws, the
						// row and the document stay in place.
						m_alLPDocuments.Remove(oLPDocument);
					}
					catch (Exception ex)
					{
						ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log); 
					}
				}
			}
		}

		/// <summary>
		/// ItemCheck is raised before the checkbox changes, so e.NewValue is the requested state.
		/// Setting it back to e.CurrentValue in the catch leaves the box as it was when storing the
		/// flag fails.
		/// </summary>
		private void lvHeader_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (m_bLoading)
				return;

			//get the LP
			ListViewItem oItem = lvHeader.Items[e.Index];
			if (oItem != null)
			{
				LPDocument oLPDocument = (LPDocument)oItem.Tag;
				try
				{
					// The third argument is false here, while unbuildAll passes true for each
					// plate.
					LPDataManager.getInstance().setUnbuildOnReceipt(oLPDocument, e.NewValue == CheckState.Checked ? true : false, false);
				}
				catch (Exception ex)
				{
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log); 
					//error, don't change the value
					e.NewValue = e.CurrentValue;
				}
			}

		}

		private void unbuildAll()
		{
			// With an empty list, no plate is updated and nothing is reloaded.
			if (lvHeader.Items.Count > 0)
			{
                // The call is made for every plate in the list; the list is then
                // reloaded so every checkbox shows the stored flags.
                ListViewHelpers.SelectFirstItem(lvHeader);

				try
				{
					// If any call throws, the loop stops there. Later plates are not updated and
					// the reload is skipped, so checkboxes may not match what was stored.
					foreach (LPDocument oPlate in m_alLPDocuments) LPDataManager.getInstance().setUnbuildOnReceipt(oPlate, true, true);
					getLPData(m_eSourceDocument, m_sSourceNumber);
				}
				catch (Exception ex)
				{
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log); 
				}
			}
		}

        private void doPrint()
        {
            try
            {
                ListViewItem oItem = ListViewHelpers.GetSelectedItem(lvHeader);

                // With no plate selected, nothing is printed.
                if (null == oItem)
                    return;

                LPDocument lpDocument = (LPDocument)oItem.Tag;
                LPDataManager.getInstance().doPrint(lpDocument);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        private void miPrint_Click(object sender, EventArgs e)
        {
            doPrint();
        }
	}
}
