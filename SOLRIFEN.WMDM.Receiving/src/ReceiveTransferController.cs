using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using log4net;

using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Receiving
{
	/// <summary>
	/// Controls the receiving of transfer orders.
	/// </summary>
	public class ReceiveTransferController : WMDMStandardController
	{
		/// <summary>
		/// The Transfer Barcode
		/// </summary>
		public DocumentBarcode TransferBarcode{get;set;}
		/// <summary>
		/// Manages Data Information about Receiving
		/// </summary>
		protected ReceivingDataManager m_mgr;

		/// <summary>
		/// Plate numbers are matched by exact, case sensitive string equality. Each controller
		/// starts with an empty list.
		/// </summary>
		ArrayList createdLPListFromLocal = new ArrayList();

		/// <summary>
		/// Creates a new ReceiveTransferController
		/// </summary>
		/// <param name="transferForm">The form this controller should control</param>
		public ReceiveTransferController(WMDMStandardFormBase transferForm)
			: base(transferForm)
		{

		}

		/// <summary>
		/// Initialize the form when it loads
		/// </summary>
		public override void InitForm(Common.Barcode.Barcode sourceBarcode)
		{
			// The as cast leaves TransferBarcode null when the source barcode is of another type;
			// ReloadDocumentData and HandleClosing both read its DocumentNumber.
			TransferBarcode = sourceBarcode as TransferBarcode;
			ConfigManager m_config = ConfigManager.Instance;
			View.ConfigureCommon(m_config);
			View.IgnoreBins = m_config.GetValueAsBool("ignore_bin_rec", false);
			View.OverrideBin = m_config.GetValueAsBool("override_bin_receiving", false); 

			m_mgr = new ReceivingDataManager();
			View.InitializeStandardMenu();

			// Passing false keeps the form open on a load error so the message is shown.
			this.ReloadDocumentData(false);
		}

		/// <summary>
		/// Removes a Reservation from the Line Table
		/// </summary>
		/// <param name="sender">The caller of the event</param>
		/// <param name="entry">The selected reservation</param>
		public override bool RemoveDocumentLineReservation(object sender, ReservationEntry entry)
		{
			DataRow selectedLine = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);

			if (selectedLine != null)
			{
				try
				{
					int iLineNo = NavTable.GetLineNo(selectedLine);

					decimal transferQty, reservedQty, remainingQty;
					View.getQuantitiesFromRow(selectedLine, out transferQty, out reservedQty, out remainingQty);

					// The new line quantity is the reserved quantity minus this entry in line
					// units, e.g. reserved 5, QtyBase 12 and QtyPerUOM 6 gives 5 - 2 = 3. A
					// QtyPerUOM of zero throws, which is handled below and returns false.
					m_mgr.updateTransferLine(this.View.DataSetFromNav,
											iLineNo,
											entry.createDefaultItemBarcode(),
											reservedQty - (entry.QtyBase / entry.QtyPerUOM),
											View.GetCurrentBinCode(),
											false,
											false,
                                            View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber,
											View.FormContext);
					View.UpdateDisplay(iLineNo);						
				}
				catch (Exception ex)
				{
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Changes a Reservation in the Line Table
		/// </summary>
		/// <param name="sender">The caller of the event</param>
		/// <param name="entry">The selected reservation</param>
		/// <param name="dChangeAmount">The Amount to change the reservation by in BUOM.</param>
		public override bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, decimal dChangeAmount)
		{
			System.Data.DataRow selectedLine = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);

			if (selectedLine != null)
			{
				int iLineNo = NavTable.GetLineNo(selectedLine);

				try
				{
					// The value sent is the current "Qty. to Receive" plus the change, e.g. 5 and
					// -2 gives 3. A column value that does not parse throws, which is handled
					// below and returns false.
					m_mgr.updateTransferLine(this.View.DataSetFromNav,
											iLineNo,
											entry.createDefaultItemBarcode(),
											Convert.ToDecimal(selectedLine["Qty. to Receive"].ToString()) + dChangeAmount,
											View.GetCurrentBinCode(),
											false,
											false,
                                            View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber,
											View.FormContext);
					View.UpdateDisplay(iLineNo);
				}
				catch (Exception ex)
				{
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
					return false;
				}
			}

			return true;

		}

		/// <summary>
		/// Adding a Reservation is not supported for transfers
		/// </summary>
		/// <returns>Always null</returns>
		public override ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
		{
			// Transfers cannot get new reservations from the screen, so no entry is ever created.
			return null;
		}


		/// <summary>
		/// Fetches the Transfer Detail Information From Navision Based on the
		/// Transfer Number Given.
		/// </summary>
		public override void ReloadDocumentData(bool closeOnError)
		{
			try
			{
				Hashtable input = new Hashtable();
				input["doc_num"] = TransferBarcode.DocumentNumber;

				// The view's data set is cleared first and only assigned once getDataSet returns,
				// so a failed load leaves it null rather than showing stale lines.
				View.DataSetFromNav = null;
				View.DataSetFromNav = MiscDataManager.getInstance().getDataSet(
					NavGenEventID.WMDMReceivingMgmt_getTransferOrder,
					input, false);
				DataGridManager.CreateStandardLineGridView(View, View.DocumentDataGrid);
				View.BindingSource.DataSource = View.DataSetFromNav.LineTable;
				View.DocumentDataGrid.DataSource = View.BindingSource;
				//update details in details display
				if (View.DisplayMode == DisplayMode.WithDetails && View.CardViewForm != null)
				{
                    View.CardViewForm.DataSetFromNav = View.DataSetFromNav;
					View.CardViewForm.UpdateDisplay(View.LastSelectedLineNo);
				}
				View.UpdateDisplay(-1);

			}
			catch (Exception ex)
			{
				// With closeOnError the form closes without showing the exception. Otherwise it is
				// reported and the form stays open.
				if (closeOnError)
				{
					View.Close();
				}
				else
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
		{
		}

		/// <summary>
		/// The Central point in which all Document Barcodes are handled
		/// </summary>
		/// <param name="barcode">A barcode that was scanned</param>
		/// <returns>True if the barcode was successfully handled.</returns>
		public override bool HandleBarcodeWorkflow(Common.Barcode.Barcode barcode)
		{
			bool bSuccess = true;
			if (barcode != null)
			{
				Loggy.LogBarcode(barcode);
				// Each type test is separate, so a barcode of several matching types is handled by
				// each in turn. Bin scans are ignored when bins are not required. Only the item
				// path can make the result false, and a null barcode returns true.
				if (barcode is BinBarcode && View.BinsAreRequired)
				{
					HandleBinBarcode(barcode as BinBarcode);
					HandleBinBarcodeForLicensePlate(barcode as BinBarcode);
				}
				if (barcode is ItemBarcode)
				{
					bSuccess = HandleItemBarcode(barcode as ItemBarcode);
				}
				// License plate and template scans are ignored when license plating is off.
				if (barcode is LPBarcode && HelperFunctions.IsLicensePlatingEnabled())
				{
					LPBarcode lpBarcode = (LPBarcode)barcode;
					HandleLicensePlateScan(lpBarcode);
				}
				if (barcode is LPTemplateBarcode && HelperFunctions.IsLicensePlatingEnabled())
				{
					LPTemplateBarcode lpBarcode = (LPTemplateBarcode)barcode;
					HandleLPTemplateScan(lpBarcode);
				}
				if (barcode is TextOnlyBarcode)
				{
					HandleUnknownTextBarcode(barcode as TextOnlyBarcode);
				}
			}
			return bSuccess;
		}
		/// <summary>
		/// Default Behavior for handling handling barcodes that don't match standard bar code patterns
		/// This method is fully customizable using Barcode Mapping & Mapping Rules in Microsoft Dynamics NAV
		/// </summary>
		/// <param name="textOnlyBarcode">The barcode that was scanned</param>
		public override void HandleUnknownTextBarcode(TextOnlyBarcode textOnlyBarcode)
		{
			UnknownBarcodeManager manager = new UnknownBarcodeManager(this);
			manager.HandleUnknownBarcode(textOnlyBarcode,
				ConfigManager.Instance.GetReceiveUnknownBarcodeBehavior(),
				true);
		}

		/// <summary>
		/// Handles item barcode
		/// </summary>
		/// <param name="itemBarcode">The scanned item barcode</param>
		/// <returns></returns>
		public override bool HandleItemBarcode(ItemBarcode itemBarcode)
		{
			bool bSuccess = true;

			//select quicker way, using sql
			DataRow selLine = View.TryFindLineUsingSelect(itemBarcode, out bSuccess);
			// The select based lookup can reject the scan outright. A null row with success means
			// the slower grid search below is tried.
			if (!bSuccess)
			{
				return bSuccess;
			}

			if (selLine == null)
			{
				selLine = View.FindItemBinCombo(View.DocumentDataGrid, itemBarcode, true, false, false, false);
			}
			if (selLine != null)
			{
				// If the barcode didn't give us a valid variant, use the one from the selected line.
				string variant = NavTable.GetVariant(selLine);
				// The line's variant is used only when the barcode carries none; a scanned variant
				// is kept.
				if (!String.IsNullOrEmpty(variant) && String.IsNullOrEmpty(itemBarcode.VariantCode))
				{
					itemBarcode.VariantCode = variant;
				}

				// determine if item tracking is needed and call appropriate routine
				bool bRequireLot = View.requirelotNumbers(selLine);
				bool bRequireSerial = View.requiresSerialNumbers(selLine);
				if (bRequireLot || bRequireSerial)
				{
					bSuccess = addTrackedItem(selLine, itemBarcode);
				}
				else
				{
					bSuccess = addNonTrackedItem(selLine, itemBarcode);
				}


				View.ShowPictureIfAvailableAsync(itemBarcode);
			}
			else
			{
				bSuccess = false;
				if (View.BinsAreRequired)
				{
					View.ShowBinNotRegistered(itemBarcode);
				}
				else
				{
					HelperFunctions.ShowError(String.Format(resn.receive_15,itemBarcode.ItemNumber));
				}
			}
			return bSuccess;

		}

		/// <summary>
		/// Handles scanning of license plate barcodes
		/// </summary>
		/// <param name="licensePlate">The scanned license plate</param>
		public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
		{
			// The line number argument is not used; the plate is balanced across all lines.
			HandleLicensePlateScan(licensePlate);
		}

		/// <summary>
		/// Handles scanning of license plate barcodes
		/// </summary>
		/// <param name="licensePlate">The scanned license plate</param>
		public void HandleLicensePlateScan(LPBarcode licensePlate)
		{
			LPDocument doc = null;

			try
			{
				bool allowDualAssignment = false;
				// doc is filled through the ref argument and is read only after the plate is
				// confirmed.
				bool confirmed = base.CheckScannedLicensePlate(licensePlate.LicenseNumber, out doc, out allowDualAssignment, true);
				// Show Form with options
				if (confirmed)
				{
					//determine how lp balances on document
					Dictionary<ItemVariantPair, decimal> outStanding = new Dictionary<ItemVariantPair, decimal>();
					decimal dNeeded = 0;
					
					foreach (DataRow dr in View.DataSetFromNav.LineTable.Rows)
					{
						//determine if line already has LP applied, to get accurate quantity remaining to receive
						string transToBin = NavTable.GetTransferToBin(dr);
                        // A line counts toward the plate when the plate has no bin, when its bin
                        // equals the Transfer-to Bin ignoring case, or when bins may be overridden
                        // and the line has no Transfer-to Bin.
                        if ((doc.BinCode == "" || doc.BinCode.Equals(transToBin, StringComparison.CurrentCultureIgnoreCase) || (View.OverrideBin && transToBin == "")))
						{
							decimal qty = NavTable.GetQuantity(dr);
							decimal qtyToReceive = NavTable.GetQuantityToReceive(dr);
							decimal qtyReceived = NavTable.GetQuantityReceived(dr);

							// Quantity still open on this line, e.g. 10 ordered, 4 received and 3
							// to receive gives 3. It goes negative when more has been received or
							// reserved than ordered, and is summed as it is.
							dNeeded = qty - (qtyReceived + qtyToReceive);

							string itemCode = NavTable.GetItem(dr);
							string var = NavTable.GetVariant(dr);

							bool isMatchFound = false;
							ItemVariantPair foundMatch = null;

							// Lines with the same item and variant are merged by comparing both
							// here, ignoring case, so two lines needing 3 and 2 show as one need
							// of 5.
							foreach (ItemVariantPair keyPair in outStanding.Keys)
							{
								if (itemCode.Equals(keyPair.ItemNumber, StringComparison.InvariantCultureIgnoreCase) &&
									var.Equals(keyPair.VariantCode, StringComparison.InvariantCultureIgnoreCase))
								{
									isMatchFound = true;
									foundMatch = keyPair;
								}
							}

							if (isMatchFound)
							{
								outStanding[foundMatch] = outStanding[foundMatch] + dNeeded;
							}
							else
							{
								foundMatch = new ItemVariantPair();
								foundMatch.ItemNumber = itemCode;
								foundMatch.VariantCode = var;
								outStanding[foundMatch] = dNeeded;
							}
						}
					}
					
					//handle different quantity handling options when scanning LP barcode if the LP is not known
					//to the system give option to handle what surplus is.
					SourceDocumentAllowUpdate surplusBehavior = ConfigManager.Instance.GetAllowUpdatingSourceDocumentOnSurplus(View);
					// An empty balance is reported as an error and stops the scan. Under
					// NeverAddNewEntries it is let through to the selection form instead.
					if (surplusBehavior != SourceDocumentAllowUpdate.NeverAddNewEntries)
					{
						if (outStanding.Count == 0)
						{
							string Err = string.Format(resn.lp_28, View.GetCurrentBinCode(), doc.LicenseNumber);
							HelperFunctions.ShowError(Err);
							return;
						}
					}
					//different behaviors configured, show form which allows user to do different things
					bool showLPSelForm = View.NeedToShowLPSelectForm();

					if (confirmed && showLPSelForm)
					{
						confirmed = LPDataManager.getInstance().showLPSelectForm(doc,outStanding,true,View);
					}

					// The data is reloaded whenever the selection form was confirmed, even if the
					// custom check below refuses. A failed reload closes the form.
					if (confirmed)
					{
						// A null check object means no custom assignment rule applies.
						IWMDMCheckLPAssignment check = ExtensibilityManager.Instance.GetCustomAssignChecking(doc, View.DataSetFromNav);
						if (check != null)
						{
							confirmed = check.PerformCheck(View);
						}

						if (confirmed)
						{
							//process lp scan language event, in Nav
							bool createdWhenReceiving = isCreatedWhenReceiving(doc.LicenseNumber);
							// The bin comes from the current scanned bin and the plate's bin via
							// getBinToUse.
							m_mgr.processTransferLPScan(View.DataSetFromNav, LPDataManager.getBinToUse(View.GetCurrentBinCode(), doc.BinCode), doc, View.OverrideBin, createdWhenReceiving);
                        }
						// Re-load Data Sets after we've made changes.
						this.ReloadDocumentData(true);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Default behavior for pressing the Add Quantity button in the TransferForm
		/// </summary>
		public override void ChangeQuantityOnRow(DataRow row)
		{
			bool bAllow = GetLineScannedStatus(row);
			if (!bAllow)
			{
				ShowLineNotScannedError();
				return;
			}
			ItemBarcode bc = new ItemBarcode(NavTable.GetItem(row));
			bc.BinCode = NavTable.GetBin(row);
			bc.VariantCode = NavTable.GetVariant(row);
			bc.LotNumber = NavTable.GetLot(row);
			bc.SerialNumber = NavTable.GetSerial(row);

			MiscDataManager.getInstance().UpdateItemDetails(bc);
			decimal dOrgQty, dReservedQty, dRemainingQty;

			View.getQuantitiesFromRow(row, out dOrgQty, out dReservedQty, out dRemainingQty);
			bool requireLot = View.requirelotNumbers(row);
			bool requireSerial = View.requiresSerialNumbers(row);
			
			int iLineNo = NavTable.GetLineNo(row);

			string transferToBin = NavTable.GetTransferToBin(row);
			ManualQuantityBehavior manualBehavior = ManualQuantityBehavior.ConvertNoPrompt;


			QuantityFormDefaultValues defaultBehavior = View.GetDefaultFormBehavior(bc);
			manualBehavior = defaultBehavior.ManualQuantityBehavior;

			string defaultUOM = View.GetDefaultUOM(defaultBehavior,bc,row);
			decimal defaultQty = View.GetDefaultQuantityForManual(defaultBehavior, row, defaultUOM);

			// Tracked lines are handed to the tracking form and return here, skipping the bin
			// check and the plate bin update at the end.
			if (requireLot || requireSerial)
			{
				View.ShowItemTrackingForm(row, true, false, ExpiryDateOption.ShowHHZero_IfDefaulted,false,false,true, false, defaultQty, defaultUOM);
				return;
			}

			bool bContinue = true;
			// validate and warn if target bin is already full.
			bContinue = base.CheckBinIsValid(transferToBin);

			if (bContinue)
			{
				decimal dQty = defaultQty;
				// Scan paths add dReservedQty to the quantity they pass on, but this path passes
				// dQty alone, so the cap leaves the reserved quantity out, e.g. 10 ordered and 4
				// remaining allows up to 6.
				decimal dMaxAllowed = dOrgQty - dRemainingQty;
				if (manualBehavior == ManualQuantityBehavior.PromptWithConvertedMaxQuantity || manualBehavior == ManualQuantityBehavior.ConvertNoPrompt)
				{
					dMaxAllowed = View.GetConvertedQuantity(bc.ItemNumber, dMaxAllowed, NavTable.GetUOM(row), defaultUOM);
				}

				if (manualBehavior != ManualQuantityBehavior.NoPrompt)
				{
					string lineItemNumber = NavTable.GetItem(row);
					string itemDescription = NavTable.GetDescription(row);
					IWMDMEnterQuantityForm enterQtyForm = ExtensibilityManager.Instance.GetEnterQuantityDialog(lineItemNumber,
																							itemDescription,
																							ConfigManager.Instance.GetAllowDecimals(),
																							row,
																							View.FormContext,
																							bc);
					enterQtyForm.Quantity = defaultQty;
					enterQtyForm.MinValue = 0;
					enterQtyForm.MaxValue = dMaxAllowed;
					if (enterQtyForm is IWMDMQuantityValidation)
					{
						WMDMStandardFormBase.SetupQuantityValidationBehavior(View, enterQtyForm as IWMDMQuantityValidation);
					}
					if (enterQtyForm is IWMDMUnitOfMeasureSupport)
					{
						(enterQtyForm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
					}

					if (enterQtyForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
					{
						dQty = enterQtyForm.Quantity;
					}
					else
					{
						bContinue = false;
					}
					if (enterQtyForm is EnvironmentAwareForm)
					{
						((EnvironmentAwareForm)enterQtyForm).Dispose();
					}
				}
				else
				{
					// NoPrompt always adds one unit and ignores the default quantity.
					dQty = 1; // when manual entry is ok, always set to 1.
				}
                if (bContinue)
                {
                    try
                    {
                        m_mgr.updateTransferLine(View.DataSetFromNav, iLineNo, null, dQty,
                            View.GetCurrentBinCode(), false, false,
                            View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber,
                            View.FormContext);
                        View.UpdateDisplay(iLineNo);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                    }
                }
			}

			// Runs even when the quantity prompt was cancelled or the bin check failed.
			UpdateLicensePlateBinWhenChangeQty(row);
		}

		/// <summary>
		/// Logic to handle tracked items (serial and lot numbers which must be added one at a time)
		/// This method is called after Item matching logic to confirm whether the item is tracked
		/// and call appropriate logic to handle addition of quantity
		/// </summary>
		/// <param name="row">The dataRow that the item belongs on</param>
		/// <returns>True if the item was added successfully</returns>
		bool addTrackedItem(DataRow row, ItemBarcode bcItem)
		{
			decimal dOrgQty, dReservedQty, dRemainingQty;
			View.getQuantitiesFromRow(row, out dOrgQty, out dReservedQty, out dRemainingQty);
			bool requireLot = View.requirelotNumbers(row);
			bool requireSerial = View.requiresSerialNumbers(row);
			int iLineNo = NavTable.GetLineNo(row);
			// Quantity that can still be received, e.g. 10 ordered, 3 remaining and 2 reserved
			// gives 5.
			decimal dLeftToReceive = dOrgQty - dRemainingQty - dReservedQty;
			//check bins
			string transferToBin = NavTable.GetTransferToBin(row);

			ScanQuantityBehavior scanBehavior = ScanQuantityBehavior.Convert;
			QuantityFormDefaultValues defaultBehavior = View.GetDefaultFormBehavior(bcItem);
			// This behavior defines what to do when user scans a qty (i.e. 10PC-SHIRT)
			scanBehavior = defaultBehavior.ScanQuantityBehavior;
			string defaultUOM = View.GetDefaultUOM(defaultBehavior,bcItem,row);

			decimal defaultQty = View.GetDefaultQuantityForScan(defaultBehavior, bcItem, row, defaultUOM);

			// With nothing left the user is told so, but the tracking form still opens so lot or
			// serial entries can be reviewed. The scan counts as failed.
			if (dLeftToReceive <= 0)
			{
				HelperFunctions.ShowInfo(resn.receive_5);
				//prompt for lot/serial
                View.ShowItemTrackingForm(row, true, false, ExpiryDateOption.ShowHHZero_IfDefaulted, false, false, false, false, defaultQty, defaultUOM);
				return false;
			}

			// The zero check above runs in the line's unit; from here the limit is in the default
			// unit, so MaxValue and the cap on the suggestion use the converted figure.
			if (scanBehavior == ScanQuantityBehavior.PromptWithConvertedMaxQuantity ||
				scanBehavior == ScanQuantityBehavior.Convert)
			{
				dLeftToReceive = View.GetConvertedQuantity(bcItem.ItemNumber, dLeftToReceive, NavTable.GetUOM(row), defaultUOM);
			}

			if (!View.IsScannedBinValid(transferToBin, true))
			{
				return false;
			}

            bool bContinue = true;

			// The suggestion is capped at the remaining quantity; the form's MaxValue enforces the
			// same limit.
			if (defaultQty > dLeftToReceive) // Don't suggest more than the remaining quantity.
			{
				defaultQty = dLeftToReceive;
			}

			//Allow item Tracking form to default serial/lot if only one is blank
			if (scanBehavior != ScanQuantityBehavior.NoPrompt)
			{
                var form = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true,
                    requireLot,
                    requireSerial,
                    row,
                    View.FormContext,
                    bcItem);
                form.AllowQtyChange = true;
                form.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
                
                form.MaxValue = dLeftToReceive;
                form.Quantity = defaultQty;

                WMDMStandardFormBase.SetupCommonEnterLotSerialBehavior(View, requireSerial, requireLot, true, form);
                WMDMStandardFormBase.SetupDefaultLotSerialFromRow(View, requireSerial, requireLot, form);

                if (form is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(View, form as IWMDMQuantityValidation);
                }
                if (form is IWMDMUnitOfMeasureSupport)
                {
                    (form as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                }

                if (form.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                {
                    bcItem.SerialNumber = form.SerialNumber;
                    bcItem.LotNumber = form.LotNumber;
                    bcItem.ExpirationDate = form.ExpirationDate;
                    defaultQty = form.Quantity;
                }
                else
				{
					bContinue = false;
                }
                if (form is EnvironmentAwareForm)
                {
                    (form as EnvironmentAwareForm).Dispose();
                }
			}
			else
			{
				// Without a prompt one unit is added, and lot and serial come only from the
				// scanned barcode.
				defaultQty = 1;
			}

            if (bContinue)
            {
                // Checks run in this order: a serial already entered on the line, then a serial
                // not expected, then a lot not expected. The first failure ends the scan.
                if (requireSerial && View.DataSetFromNav.LineTable.isSerialNumberEntered(iLineNo, bcItem.SerialNumber))
                {
                    HelperFunctions.ShowError(String.Format(resn.receive_4, bcItem.SerialNumber));
                    return false;
                }
                else if (requireSerial && !View.DataSetFromNav.LineTable.isSerialExpected(iLineNo, bcItem.SerialNumber))
                {
                    HelperFunctions.ShowError(String.Format(resn.receive_16, bcItem.SerialNumber));
                    return false;
                }
                else if (requireLot && !View.DataSetFromNav.LineTable.isLotExpected(iLineNo, bcItem.LotNumber))
                {
                    HelperFunctions.ShowError(String.Format(resn.receive_17, bcItem.LotNumber));
                    return false;
                }
                else //look for amount to increment line by
                {
                    if (requireSerial)
                    {
                        // Serial tracked goods are always added one unit per scan, whatever
                        // quantity was entered.
                        defaultQty = 1;
                    }
                    // The line gets a total, not an increment: the entered quantity plus what is
                    // already reserved, e.g. reserved 2 and 3 entered gives 5. With
                    // PromptWithConvertedMaxQuantity the entered quantity is taken as the total
                    // itself.
                    decimal iAmount = defaultQty + dReservedQty;
                    if (defaultBehavior != null && defaultBehavior.ScanQuantityBehavior == ScanQuantityBehavior.PromptWithConvertedMaxQuantity)
                    {
                        iAmount = defaultQty;
                    }
                    try
                    {
                        m_mgr.updateTransferLine(View.DataSetFromNav, iLineNo, bcItem, iAmount,
                            View.GetCurrentBinCode(), false, false,
                            View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber,
                            View.FormContext);
                        View.UpdateDisplay(iLineNo);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                    }
                }
            }
			return false;
		}

		/// <summary>
		/// Logic to handle non tracked items (no serial or lot numbers which must be)
		/// This method is called after Item matching logic to confirm whether the item is not tracked
		/// and call appropriate logic to handle addition of quantity
		/// </summary>
		/// <param name="row">The dataRow that the item belongs on</param>
		/// <returns>True if the item was added successfully</returns>
		bool addNonTrackedItem(DataRow row, ItemBarcode bcItem)
		{
			decimal dOrgQty, dReservedQty, dRemainingQty;
			View.getQuantitiesFromRow(row, out dOrgQty, out dReservedQty, out dRemainingQty);

			int iLineNo = NavTable.GetLineNo(row);
			decimal dLeftToReceive = dOrgQty - dRemainingQty - dReservedQty;
			//check bins
			string transferToBin = NavTable.GetTransferToBin(row);

			// The empty line check runs before the bin check, so a full line never asks about the
			// bin.
			if (dLeftToReceive <= 0)
			{

				HelperFunctions.ShowInfo(resn.receive_6);
				return false;
			}
			if (!View.IsScannedBinValid(transferToBin,true))
			{
				return false;
			}

			bool bContinue = true;
			ScanQuantityBehavior scanBehavior = ScanQuantityBehavior.Convert;
			QuantityFormDefaultValues defaultBehavior = View.GetDefaultFormBehavior(bcItem);
			scanBehavior = defaultBehavior.ScanQuantityBehavior;
			string defaultUOM = View.GetDefaultUOM(defaultBehavior,bcItem,row);
			decimal defaultQty = View.GetDefaultQuantityForScan(defaultBehavior, bcItem, row, defaultUOM);

			if (scanBehavior == ScanQuantityBehavior.PromptWithConvertedMaxQuantity ||
				scanBehavior == ScanQuantityBehavior.Convert)
			{
				dLeftToReceive = View.GetConvertedQuantity(bcItem.ItemNumber, dLeftToReceive, NavTable.GetUOM(row), defaultUOM);
			}

			if (defaultQty > dLeftToReceive) // Don't suggest more than the remaining quantity.
			{
				defaultQty = dLeftToReceive;
			}

			if (scanBehavior != ScanQuantityBehavior.NoPrompt)
			{
				IWMDMEnterQuantityForm qtyForm = ExtensibilityManager.Instance.GetEnterQuantityDialog(NavTable.GetItem(row),
					NavTable.GetDescription(row),
					ConfigManager.Instance.GetAllowDecimals(),
					row,
					View.FormContext,
					bcItem);
				qtyForm.Quantity = defaultQty;
				qtyForm.MinValue = 0;
				qtyForm.MaxValue = dLeftToReceive;
				if (qtyForm is IWMDMQuantityValidation)
				{
					WMDMStandardFormBase.SetupQuantityValidationBehavior(View, qtyForm as IWMDMQuantityValidation);
				}
				if (qtyForm is IWMDMUnitOfMeasureSupport)
				{
					(qtyForm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
				}
				if (qtyForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
				{
					defaultQty = qtyForm.Quantity;
				}
				else
				{
					bContinue = false;
				}
				if (qtyForm is EnvironmentAwareForm)
				{
					((EnvironmentAwareForm)qtyForm).Dispose();
				}
			}
			else
			{
				defaultQty = 1;
			}
			if (bContinue)
			{
				try
				{
					// As in addTrackedItem, the amount sent is entered plus reserved, e.g. 2
					// reserved and 4 entered gives 6, except under PromptWithConvertedMaxQuantity
					// where the entered quantity is the total.
					decimal iAmount = defaultQty + dReservedQty;
					
					if (defaultBehavior != null && defaultBehavior.ScanQuantityBehavior == ScanQuantityBehavior.PromptWithConvertedMaxQuantity)
					{
						iAmount = defaultQty;
					}

					m_mgr.updateTransferLine(View.DataSetFromNav, iLineNo, bcItem, iAmount,
											View.GetCurrentBinCode(), false, false,
											View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber,
											View.FormContext);
					View.UpdateDisplay(iLineNo);
				}
				catch (Exception ex)
				{
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
					bContinue = false;
				}

			}
			return bContinue;
		}

		private bool isCreatedWhenReceiving(string licensePlateNumber)
		{
			bool result = false;

			// A null or empty list means no plate counts as created while receiving.
			if (createdLPListFromLocal != null && createdLPListFromLocal.Count > 0)
			{
				if (createdLPListFromLocal.Contains(licensePlateNumber))
				{
					result = true;
				}
			}
			return result;
		}
		/// <summary>
		/// Shows the license plate usage form for the current document
		/// </summary>
		public override void DoShowUsedLP()
		{
			if (!HelperFunctions.IsLicensePlatingEnabled())
			{
				return;
			}
			if (View.DataSetFromNav == null)
			{
				return;
			}
			try
			{
				// The header table must hold a row, otherwise indexing throws and the error is
				// reported.
				frmLPUsage form = new frmLPUsage(LPDocument.SourceDocument.Receiving,
					(View.DataSetFromNav.HeaderTable.Rows[0]["No."]).ToString()
					);
				form.ShowEnvironmentAwareDialog(View);
				// The dialog can change plate usage, so the lines are reloaded before the form is
				// disposed. A failed reload closes the screen.
				this.ReloadDocumentData(true);
				form.Dispose();
				form = null;
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Post the current transfer
		/// </summary>
		public override void PostDocument()
		{
			try
			{
				DataRow selectedLine = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);

				string trfNo = View.GetStandardDocumentNumber(selectedLine);

				m_mgr.PostTransferIn(trfNo);
			}
			catch (Exception ex)
			{
				// A failed posting is reported and not rethrown, so closing carries on to the
				// event below.
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}

		public override LPDocument.SourceDocument GetDefaultLicensePlateSourceType()
		{
			return LPDocument.SourceDocument.Receiving;
		}

		/// <summary>
		/// Perform actions which should take place when form is closing
		/// </summary>
		/// <param name="e"></param>
		public override void HandleClosing(CancelEventArgs e)
		{
			// The open license plate is ended before the document number is read and any posting
			// runs.
			EndupCurrentLicensePlating();

			Hashtable input = new Hashtable();
			string transferNum = TransferBarcode.DocumentNumber;

			if (string.IsNullOrEmpty(transferNum)) //May be empty if document is new and in progress
			{
				transferNum = View.GetStandardDocumentNumber();
			}
			// Posting on close is off unless the setting is present and true.
			bool doPostNow = ConfigManager.Instance.GetValueAsBool("auto_post_receive", false);
			if (doPostNow)
			{
				PostDocument();
			}
			input["doc_num"] = transferNum;
			input["Document Type"] = 5740;
			MiscDataManager.getInstance().GenericEvent(MiscDataManager.DataOp.ReceivingFormClosing, input);
		}

		/// <summary>
		/// Script logic to determine whether to match scanned bins with Transfer to Bin
		/// </summary>
		/// <param name="lpDoc"></param>
		/// <param name="view"></param>
		public override void AttemptGuessBin(LPDocument lpDoc, WMDMStandardFormBase view)
		{
			m_mgr.AttemptGuessBinForReceiving(lpDoc, view);
		}
	}
}
