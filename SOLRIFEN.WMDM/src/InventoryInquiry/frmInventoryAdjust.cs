/*
 * Lets the user enter a new quantity for one item in one bin and records the difference from the
 * shown quantity as an item journal line. An item arrives through the constructor, the search box
 * or a scanned barcode; each path clears the fields and runs doGetItemDetailsForSpecificBin. That
 * method loads the variant list, fetches warehouse entries only for lot or serial
 * warehouse-tracked items, and then calls setupValuesFromEntries to fill the quantity maps.
 * Finally updateControls shows the quantity for the current variant and lot/serial. Changing the
 * variant or the lot/serial box reruns updateControls on the shared currentVariant,
 * currentLotOrSerial and currentQuantity fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common;
using System.Collections;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.InventoryInquiry
{
	public partial class frmInventoryAdjust : EnvironmentAwareForm
	{
		#region Private Fields
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Bin being adjusted; its BinNumber is used in the warehouse-entry query and the journal
		/// line, and is shown upper-cased.
		/// </summary>
		private SOLRIFEN.WMDM.Common.Barcode.BinBarcode s_bin;
		private InventoryInquiryDataManager m_mgr = null;
		private KeyEventManager m_keyEventManager;
		/// <summary>
		/// Item last loaded; doGetItemDetailsForSpecificBin only proceeds when the item box text
		/// equals it, ignoring case.
		/// </summary>
		string m_itemNumber;
		/// <summary>
		/// Journal batch name read from config; when empty, addItemJournalLine shows an error
		/// instead of creating a line.
		/// </summary>
		string m_sInvAdjBatch;
		private bool m_bAutoPostInvAdjustment = false;

		/// <summary>
		/// Summed quantity per lot and per serial from the warehouse entries, both kept in one map;
		/// filled with Add, so it must be cleared before each rebuild.
		/// </summary>
		private Dictionary<string, decimal> quantityPerLotSerial = new Dictionary<string, decimal>();
		/// <summary>
		/// Quantity per variant code, taken from the bin content passed to the constructor.
		/// </summary>
		private Dictionary<string, decimal> quantityPerVariant = new Dictionary<string, decimal>();
		/// <summary>
		/// Non-null only for lot or serial warehouse-tracked items; this decides which branch
		/// updateControls takes.
		/// </summary>
		private NavDataSet warehouseEntries = null;
		private decimal currentQuantity = 0;
		private string currentVariant = string.Empty;
		private string currentLotOrSerial = string.Empty;
		private NavDataSet variantList = null;
		/// <summary>
		/// Bin content supplied by the caller; its "contents" table is searched for rows of the
		/// current item.
		/// </summary>
		private NavDataSet originalBinContent = null;
		private ItemBarcode currentItemBarcode = null;
		#endregion

		#region Constructors
		/// <summary>
		/// doClearFields must follow InitializeComponent because it writes to the controls. With an
		/// empty sItemNo the form opens cleared, with adjusting disabled. Otherwise the item box
		/// and m_itemNumber are set before the detail load, so the load's equality check passes.
		/// </summary>
		public frmInventoryAdjust(SOLRIFEN.WMDM.Common.Barcode.BinBarcode bc, string sItemNo, string sVariant, NavDataSet binContent)
		{
			InitializeComponent();
			doClearFields();
			ConfigManager cm = ConfigManager.Instance;
			m_mgr = new InventoryInquiryDataManager();
			m_bAutoPostInvAdjustment = cm.GetValueAsBool("auto_post_inv_adjust", false);
			m_sInvAdjBatch = cm.GetValue("inv_adj_batch", string.Empty);

			m_keyEventManager = new KeyEventManager();
			m_keyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(OnBarcodeEntered);

			this.s_bin = bc;
			lblBinNumber.Text = this.s_bin.BinNumber.ToUpper();
			originalBinContent = binContent;
			if (!string.IsNullOrEmpty(sItemNo))
			{
				lblItemNumber.Text = sItemNo;
				this.edtItem.Text = sItemNo;
				this.m_itemNumber = sItemNo;
				currentItemBarcode = new ItemBarcode(sItemNo);
				currentItemBarcode.VariantCode = sVariant;
				MiscDataManager.getInstance().UpdateItemDetails(currentItemBarcode);
				doGetItemDetailsForSpecificBin(currentItemBarcode);
			}
		}
		#endregion

		#region Common Methods
		/// <summary>
		/// Both type checks run independently; an item barcode replaces the current item, and a
		/// text-only barcode is offered to the lot/serial box. Errors are logged rather than thrown
		/// back to the key manager.
		/// </summary>
		private void OnBarcodeEntered(object sender, string barcode)
		{
			SOLRIFEN.WMDM.Common.Barcode.Barcode theBarcode = SOLRIFEN.WMDM.Common.Barcode.BarcodeFactory.getBarcode(barcode, false);
			Loggy.LogBarcode(theBarcode);
			if (null != theBarcode)
			{
				try
				{
					if (theBarcode is ItemBarcode)
					{
						currentItemBarcode = (ItemBarcode)theBarcode;
						setPopulateFields(currentItemBarcode);
					}
					if (theBarcode is TextOnlyBarcode)
					{
						handleTextOnlyBarcode(theBarcode as TextOnlyBarcode);
					}
				}
				catch (Exception ex)
				{
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
				}
			}
		}

		private void handleTextOnlyBarcode(TextOnlyBarcode textOnlyBarcode)
		{
			try
			{
				// The lot/serial box is read-only unless warehouse entries were loaded, so text
				// scans are ignored for other items.
				if (!this.edtSerialLot.ReadOnly)
				{
					this.edtSerialLot.Text = textOnlyBarcode.OriginalBarcode;
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// doClearFields does not reset currentLotOrSerial, so a lot/serial from an earlier scan
		/// stays unless this barcode carries a tracked one. The serial is checked after the lot, so
		/// a barcode holding both ends with the serial.
		/// </summary>
		private void setPopulateFields(ItemBarcode oBarcode)
		{
			doClearFields();
			lblItemNumber.Text = oBarcode.ItemNumber;
			edtItem.Text = oBarcode.ItemNumber;
			lblDescription.Text = oBarcode.Description;
			m_itemNumber = oBarcode.ItemNumber;
			if (!string.IsNullOrEmpty(oBarcode.LotNumber) && oBarcode.LotWarehouseTracked &&
				!currentLotOrSerial.Equals(oBarcode.LotNumber, StringComparison.InvariantCultureIgnoreCase))
			{
				currentLotOrSerial = oBarcode.LotNumber;
			}
			if (!string.IsNullOrEmpty(oBarcode.SerialNumber) && oBarcode.SerialWarehouseTracked &&
				!currentLotOrSerial.Equals(oBarcode.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
			{
				currentLotOrSerial = oBarcode.SerialNumber;
			}

			doGetItemDetailsForSpecificBin(oBarcode);
		}

		/// <summary>
		/// Enter in the quantity, variant or lot/serial box creates a line only when adjusting is
		/// enabled, but closes the form either way.
		/// </summary>
		private void handleKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Enter)
				{
					if (this.miAdjust.Enabled)
					{
						addItemJournalLine();
					}
					this.Close();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		private void handleKeyDownSearch(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Enter)
				{
					btnSearch_Click(sender, e);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Every key press in the edit boxes is passed to the key event manager, the source of the
		/// BarcodeEntered event handled by OnBarcodeEntered.
		/// </summary>
		private void handleKeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				m_keyEventManager.KeyPressEvent(sender, e);
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Resets the controls and both quantity maps and disables adjusting. currentVariant,
		/// currentLotOrSerial, currentQuantity, warehouseEntries and the quantity box's ReadOnly
		/// flag keep their values.
		/// </summary>
		private void doClearFields()
		{
			this.edtSerialLot.Text = string.Empty;
			this.edtSerialLot.ReadOnly = true;

			this.edtQuantity.Text = string.Empty;

			this.lblDescription.Text = string.Empty;
			this.lblCurrentQuantity.Text = string.Empty;

			this.lblItemNumber.Text = string.Empty;
			this.cbVariant.Items.Clear();

			this.quantityPerLotSerial.Clear();
			this.quantityPerVariant.Clear();

			this.cbVariant.Enabled = false;

			this.miAdjust.Enabled = false;
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			try
			{
				// An empty item box does nothing; otherwise m_itemNumber is set to the box text so
				// the detail load's equality check passes.
				if (!string.IsNullOrEmpty(this.edtItem.Text))
				{
					doClearFields();
					currentItemBarcode = null;
					m_itemNumber = this.edtItem.Text;
					currentItemBarcode = new ItemBarcode(m_itemNumber);
					MiscDataManager.getInstance().UpdateItemDetails(currentItemBarcode);
					doGetItemDetailsForSpecificBin(currentItemBarcode);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Variants are looked up by the item box text, not by the passed barcode. A blank entry is
		/// added first at index 0, so "no variant" can be selected.
		/// </summary>
		private void getItemVariant(ItemBarcode item)
		{
			this.cbVariant.Items.Clear();
			try
			{
				variantList = m_mgr.getItemVariant(this.edtItem.Text);
				this.cbVariant.Items.Add("");
				foreach (System.Data.DataRow row in variantList.Tables["variant"].Rows)
				{
					this.cbVariant.Items.Add(row["Code"]);
				}
				this.cbVariant.Enabled = true;
				// All callers here pass a non-null barcode, so the combo shows that barcode's
				// variant code and stays enabled even when the item has no variants. The else
				// branch disables it when only the blank entry exists.
				if (null != item)
				{
					this.cbVariant.Text = item.VariantCode;
				}
				else
				{
					if (this.cbVariant.Items.Count > 1)
					{
						this.cbVariant.SelectedIndex = 0;
					}
					else
					{
						this.cbVariant.Enabled = false;
						this.cbVariant.SelectedIndex = 0;
					}
				}
				// Setting Text or SelectedIndex above can raise SelectedIndexChanged before the
				// warehouse entries and maps below are rebuilt.
				currentVariant = this.cbVariant.Text;
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		private void doGetItemDetailsForSpecificBin(ItemBarcode itemBarcode)
		{
			try
			{
				// A null barcode is rebuilt from m_itemNumber with its item details filled in.
				if (null == itemBarcode)
				{
					itemBarcode = new ItemBarcode(m_itemNumber);
					MiscDataManager.getInstance().UpdateItemDetails(itemBarcode);
				}
				if (!string.IsNullOrEmpty(this.edtItem.Text) && this.edtItem.Text.Equals(m_itemNumber,StringComparison.InvariantCultureIgnoreCase))
				{
					#region Common Work
					CommonFunctions.ShowWaitCursor();
					variantList = null;
					// Variants are loaded first because the warehouse-entry query uses the combo's
					// text and setupValuesFromEntries reads variantList.
					getItemVariant(itemBarcode);
					#endregion

					#region Other Work
					warehouseEntries = null;
					if (itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
					{
						warehouseEntries = m_mgr.GetWarehouseEntries(this.s_bin.BinNumber, this.m_itemNumber,
																		this.cbVariant.Text, string.Empty);
					}

					#endregion

					// The maps must be filled before updateControls reads them to pick the
					// quantity.
					setupValuesFromEntries();
					updateControls();
					if (!string.IsNullOrEmpty(this.edtQuantity.Text))
					{
						this.edtQuantity.Focus();
						this.edtQuantity.SelectAll();
					}
					m_itemNumber = this.edtItem.Text;
					lblItemNumber.Text = this.edtItem.Text;
					lblDescription.Text = itemBarcode.Description;
					CommonFunctions.ShowDefaultCursor();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// First pass collects distinct non-empty lot and serial values; second pass sums each
		/// one's quantity over all rows, ignoring case. Example: rows lot A 3, lot A -1, lot B 5
		/// give A = 2 and B = 5.
		/// </summary>
		private void setupValuesFromEntries()
		{
			ArrayList lot = new ArrayList();
			ArrayList serial = new ArrayList();
			if (null != warehouseEntries)
			{
				NavTable wElistTable = warehouseEntries.getTableByName("list");

				if (null != wElistTable && wElistTable.Rows.Count > 0)
				{
					foreach (System.Data.DataRow wEntryRow in wElistTable.Rows)
					{
						string currentLot = NavTable.GetLot(wEntryRow);
						string currentSerial = NavTable.GetSerial(wEntryRow);
						if (!string.IsNullOrEmpty(currentLot))
						{
							if (!lot.Contains(currentLot))
							{
								lot.Add(currentLot);
							}
						}
						if (!string.IsNullOrEmpty(currentSerial))
						{
							if (!serial.Contains(currentSerial))
							{
								serial.Add(currentSerial);
							}
						}
					}

					foreach (String currentLot in lot)
					{
						decimal lotQuantity = 0;
						foreach (System.Data.DataRow wEntryRow in wElistTable.Rows)
						{
							string currentLotWithQty = NavTable.GetLot(wEntryRow);
							if (currentLot.Equals(currentLotWithQty, StringComparison.InvariantCultureIgnoreCase))
							{
								decimal qty = NavTable.GetQuantity(wEntryRow);
								lotQuantity += qty;
							}
						}
						quantityPerLotSerial.Add(currentLot, lotQuantity);
					}

					foreach (String currentSerial in serial)
					{
						decimal serialQuantity = 0;
						foreach (System.Data.DataRow wEntryRow in wElistTable.Rows)
						{
							string currentSerialWithQty = NavTable.GetSerial(wEntryRow);
							if (currentSerial.Equals(currentSerialWithQty, StringComparison.InvariantCultureIgnoreCase))
							{
								decimal qty = NavTable.GetQuantity(wEntryRow);
								serialQuantity += qty;
							}
						}
						quantityPerLotSerial.Add(currentSerial, serialQuantity);
					}
				}
			}
			
			if (null != originalBinContent)
			{
				// The no-variant quantity becomes the starting currentQuantity, and each variant
				// code gets its own entry.
				currentQuantity = getTotalQuantityByVariant(string.Empty, originalBinContent);
				NavTable variantTable = variantList.getTableByName("variant");
				// Per-variant quantities are recorded whenever the item has a variant row.
				if (null != variantTable && variantTable.Rows.Count > 0)
				{
					foreach (System.Data.DataRow variantRow in variantTable.Rows)
					{
						decimal variantQuantity = 0;
						string currentVariantCode = System.Convert.ToString(variantRow["Code"]);
						variantQuantity = getTotalQuantityByVariant(currentVariantCode, originalBinContent);
						quantityPerVariant.Add(currentVariantCode, variantQuantity);
					}
				}
			}
		}

		/// <summary>
		/// Returns the quantity of the first matching bin row for the current item, not a sum; no
		/// match or null content gives 0. Example: rows X/"" 4 and X/RED 2 give 4 for "" and 2 for
		/// "RED".
		/// </summary>
		private decimal getTotalQuantityByVariant(string variantCode, NavDataSet binQuantityInfo)
		{
			decimal totalQuantity = 0;
			if (null != binQuantityInfo)
			{
				NavTable wElistTable = binQuantityInfo.getTableByName("contents");
				foreach (System.Data.DataRow wEntryRow in wElistTable.Rows)
				{
					string item = NavTable.GetItem(wEntryRow);
					if (item.Equals(m_itemNumber, StringComparison.InvariantCultureIgnoreCase))
					{
						decimal qty = NavTable.GetQuantity(wEntryRow);
						// An empty variant code takes the first bin row of the item without a
						// variant, not a row of one of its variants.
						if (string.IsNullOrEmpty(variantCode) && string.IsNullOrEmpty(NavTable.GetVariant(wEntryRow)))
						{
							totalQuantity = qty;
							break;
						}
						else
						{
							string variant = NavTable.GetVariant(wEntryRow);
							if (variantCode.Equals(variant, StringComparison.InvariantCultureIgnoreCase))
							{
								totalQuantity = qty;
								break;
							}
						}
					}
				}
			}
			return totalQuantity;
		}
		/// <summary>
		/// With warehouse entries, the lot/serial is derived from the variant if none is set, the
		/// variant is re-derived from the lot/serial, and the quantity comes from the lot/serial
		/// map. Without them, the quantity comes from the variant. Adjusting is blocked for items
		/// tracked by lot or serial but not warehouse-tracked for that kind.
		/// </summary>
		private void updateControls()
		{
			try
			{
				if (null != warehouseEntries)
				{
					if (string.IsNullOrEmpty(currentLotOrSerial))
					{
						currentLotOrSerial = getLotSerialBasedOnVariant(currentVariant);
					}
					currentVariant = getVariantByLotSerial(currentLotOrSerial);
					currentQuantity = getQuantityBasedLotSerial(currentLotOrSerial);
					this.edtSerialLot.Text = currentLotOrSerial;
					this.cbVariant.Text = currentVariant;
					this.edtSerialLot.ReadOnly = false;
					this.miAdjust.Enabled = true;
				}
				else
				{
					currentQuantity = getQuantityBasedVariant(currentVariant);
					currentLotOrSerial = string.Empty;
					if (null != currentItemBarcode)
					{
						if ((currentItemBarcode.IsAnyLotTracked && !currentItemBarcode.LotWarehouseTracked) ||
							(currentItemBarcode.IsAnySerialTracked && !currentItemBarcode.SerialWarehouseTracked))
						{
							this.miAdjust.Enabled = false;
							this.edtQuantity.ReadOnly = true;
						}
						else
						{
							this.miAdjust.Enabled = true;
							this.edtQuantity.ReadOnly = false;
						}
					}
				}
				// The label receives the same value as the quantity box; addItemJournalLine later
				// subtracts this label from the typed quantity.
				this.edtQuantity.Text = Convert.ToString(currentQuantity);
				this.lblCurrentQuantity.Text = this.edtQuantity.Text;
				// Assigning the lot/serial and variant text can re-enter this method through their
				// change handlers.
				this.edtSerialLot.Text = currentLotOrSerial;
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}

		}
		/// <summary>
		/// An empty variant sums all warehouse entries when loaded, or else takes the item's
		/// no-variant bin row. A named variant is looked up in quantityPerVariant, and a missing
		/// key gives 0.
		/// </summary>
		private decimal getQuantityBasedVariant(string variantCode)
		{
			decimal qty = 0;
			if (string.IsNullOrEmpty(variantCode))
			{
				if (null != warehouseEntries)
				{
					NavTable wElistTable = warehouseEntries.getTableByName("list");
					if (null != wElistTable && wElistTable.Rows.Count > 0)
					{
						foreach (System.Data.DataRow wEntryRow in wElistTable.Rows)
						{
							decimal currentQty = NavTable.GetQuantity(wEntryRow);
							qty += currentQty;
						}
					}
				}
				else
				{
					qty = getTotalQuantityByVariant(variantCode, originalBinContent);
				}
			}
			else
			{
				// This map stays empty when the item has no variant row, so any named variant
				// then reads as zero.
				if (quantityPerVariant.Count > 0)
				{
					if (quantityPerVariant.ContainsKey(variantCode))
					{
						qty = quantityPerVariant[variantCode];
					}
				}
			}
			return qty;
		}

		/// <summary>
		/// Exact key lookup in the lot/serial map; a value not stored there gives 0.
		/// </summary>
		private decimal getQuantityBasedLotSerial(string lotSerialForVariant)
		{
			decimal qty = 0;
			if (quantityPerLotSerial.ContainsKey(lotSerialForVariant))
			{
				qty = quantityPerLotSerial[lotSerialForVariant];
			}
			return qty;
		}

		/// <summary>
		/// Returns empty when no warehouse entries are loaded. A named variant takes the first
		/// entry with that variant. An empty variant tries the barcode's lot, then its serial
		/// (which overrides the lot), then the first entry without a variant, and finally the first
		/// key the map enumerates.
		/// </summary>
		private string getLotSerialBasedOnVariant(string variantCode)
		{
			string lotSerial = string.Empty;
			if (null != warehouseEntries)
			{
				if (!string.IsNullOrEmpty(variantCode))
				{
					lotSerial = getLotSerialFromTable(variantCode);
				}
				else
				{
					if (null != currentItemBarcode)
					{
						if (!string.IsNullOrEmpty(currentItemBarcode.LotNumber))
						{
							lotSerial = currentItemBarcode.LotNumber;
						}
						if (!string.IsNullOrEmpty(currentItemBarcode.SerialNumber))
						{
							lotSerial = currentItemBarcode.SerialNumber;
						}
					}
					if (string.IsNullOrEmpty(lotSerial))
					{
						lotSerial = getLotSerialFromTable(variantCode);
					}
					if (string.IsNullOrEmpty(lotSerial))
					{
						if (quantityPerLotSerial.Count > 0)
						{
							lotSerial = quantityPerLotSerial.First().Key;
						}
					}
				}
			}
			return lotSerial;
		}

		/// <summary>
		/// Takes the first row whose variant matches, ignoring case, preferring its lot over its
		/// serial; callers make sure warehouseEntries is non-null.
		/// </summary>
		private string getLotSerialFromTable(string variantCode)
		{
			string lotSerial = string.Empty;
			NavTable wElistTable = warehouseEntries.getTableByName("list");

			if (null != wElistTable && wElistTable.Rows.Count > 0)
			{
				foreach (System.Data.DataRow wEntryRow in wElistTable.Rows)
				{
					string variant = NavTable.GetVariant(wEntryRow);
					if (variantCode.Equals(variant, StringComparison.InvariantCultureIgnoreCase))
					{
						lotSerial = NavTable.GetLot(wEntryRow);
						if (string.IsNullOrEmpty(lotSerial))
						{
							lotSerial = NavTable.GetSerial(wEntryRow);
						}
						break;
					}
				}
			}
			return lotSerial;
		}
		/// <summary>
		/// Closes without creating a journal line.
		/// </summary>
		private void miClose_Click(object sender, EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Also empties the item box, so the next search or scan starts from scratch.
		/// </summary>
		private void miClear_Click(object sender, EventArgs e)
		{
			try
			{
				this.edtItem.Text = string.Empty;
				doClearFields();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// addItemJournalLine handles its own errors, so the form closes even when creating the
		/// line failed.
		/// </summary>
		private void miAdjust_Click(object sender, EventArgs e)
		{
			try
			{
				addItemJournalLine();
				this.Close();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Reloads only when the box text differs from the loaded item, compared case-sensitively.
		/// With an empty box, item details are not fetched, and the detail load stops at its
		/// non-empty check.
		/// </summary>
		private void edtItem_LostFocus(object sender, EventArgs e)
		{
			try
			{
				if (this.edtItem.Text != m_itemNumber)
				{
					doClearFields();
					m_itemNumber = this.edtItem.Text;
					currentItemBarcode = null;
					currentItemBarcode = new ItemBarcode(m_itemNumber);
					if (!string.IsNullOrEmpty(m_itemNumber))
						MiscDataManager.getInstance().UpdateItemDetails(currentItemBarcode);
					doGetItemDetailsForSpecificBin(currentItemBarcode);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Writes the difference between the typed quantity and the shown current quantity.
		/// Example: current 10, typed 7 gives a line of -3. A zero difference writes nothing, and
		/// an empty label counts as 0.
		/// </summary>
		private void addItemJournalLine()
		{
			try
			{
				decimal newQty = CommonFunctions.GetMultiLanguageDecimal(this.edtQuantity.Text);
				string currentQtyText = this.lblCurrentQuantity.Text;
				decimal currentQty = 0;
				decimal quantityDifference = 0;
				if (!string.IsNullOrEmpty(currentQtyText))
				{
					currentQty = CommonFunctions.GetMultiLanguageDecimal(currentQtyText);
				}
				quantityDifference = newQty - currentQty;
				if (quantityDifference != 0)
				{
					if (!string.IsNullOrEmpty(m_sInvAdjBatch))
					{
						string selectedVariantCode = "";
						// An unselected combo sends a blank variant code.
						if (null != cbVariant.SelectedItem)
							selectedVariantCode = cbVariant.SelectedItem.ToString();

						// The lot/serial box text is passed for both the lot and the serial
						// argument.
						m_mgr.createItemJournalLine(m_sInvAdjBatch, this.edtItem.Text, s_bin.BinNumber,
							this.edtSerialLot.Text, this.edtSerialLot.Text, quantityDifference, selectedVariantCode, m_bAutoPostInvAdjustment);
						// Without auto-posting, the user is shown the resource message
						// inv_mgmt_adj_inv_1.
						if (!m_bAutoPostInvAdjustment)
						{
							HelperFunctions.ShowError(resn.inv_mgmt_adj_inv_1);
						}
					}
					else
					{
						HelperFunctions.ShowError(resn.inv_mgmt_adj_inv_2);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Picking a variant chooses its lot/serial from the warehouse entries before the quantity
		/// is refreshed.
		/// </summary>
		private void cbVariant_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				currentVariant = this.cbVariant.Text;
				currentLotOrSerial = getLotSerialBasedOnVariant(currentVariant);
				updateControls();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Runs on every text change, including typing and scans. A lot/serial not found in the
		/// entries gives an empty variant and a quantity of 0.
		/// </summary>
		private void edtSerialLot_TextChanged(object sender, EventArgs e)
		{
			try
			{
				currentLotOrSerial = this.edtSerialLot.Text;
				currentVariant = getVariantByLotSerial(this.edtSerialLot.Text);
				updateControls();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Scans every row without stopping, so the last row whose lot or serial matches (ignoring
		/// case) decides the variant; empty input gives an empty variant.
		/// </summary>
		private string getVariantByLotSerial(string lotSerial)
		{
			string variant = string.Empty;
			if (!string.IsNullOrEmpty(lotSerial))
			{
				if (null != warehouseEntries)
				{
					NavTable wElistTable = warehouseEntries.getTableByName("list");

					if (null != wElistTable && wElistTable.Rows.Count > 0)
					{
						foreach (System.Data.DataRow wEntryRow in wElistTable.Rows)
						{
							string currentLot = NavTable.GetLot(wEntryRow);
							string currentSerial = NavTable.GetSerial(wEntryRow);
							if (currentLot.Equals(lotSerial, StringComparison.InvariantCultureIgnoreCase) ||
								currentSerial.Equals(lotSerial, StringComparison.InvariantCultureIgnoreCase))
							{
								variant = NavTable.GetVariant(wEntryRow);
							}
						}
					}
				}
			}
			return variant;
		}

		#endregion

		/// <summary>
		/// While the soft keyboard is shown, the body panel shrinks by the keyboard's height and
		/// scrolls so the lower fields stay reachable; hiding it restores the full height.
		/// </summary>
		private void inputPanel1_EnabledChanged(object sender, EventArgs e)
		{
			try
			{
				if (inputPanel1.Enabled)
				{
					Rectangle r = inputPanel1.Bounds;
					pnlBody.AutoScroll = true;
					pnlBody.Height = this.Height - r.Height;
				}
				else
				{
					pnlBody.AutoScroll = false;
					pnlBody.Height = this.Height;
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}
	}
}
