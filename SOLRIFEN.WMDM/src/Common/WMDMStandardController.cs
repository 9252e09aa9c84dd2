using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using log4net;
using log4net.Config;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.LicensePlating;

namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
	/// Attempt at refactoring the controller for the screens
	/// such as the Receiving form, the Picking form or the AdjInventory
	/// form. These are all transaction controllers, which share common
	/// functionality.
	/// </summary>
	public abstract class WMDMStandardController
	{
		//the view (gui form)
		WMDMStandardFormBase _form;
		public WMDMStandardFormBase View
		{
			get
			{
				return _form;
			}
			set
			{
				_form = value;
			}
		}
	
		public WMDMStandardController(WMDMStandardFormBase standardForm)
		{
			//save the standard form
			View = standardForm;
		}
		
		/// <summary>
		/// Change the quantity on the selected line, either in Card View or Grid Display
		/// </summary>
		public void ChangeQuantityOnSelectedLine()
		{
			DataRow row = null;
			if (View.DisplayMode == DisplayMode.GridView)
			{
				row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
			}
			else if (View.DisplayMode == DisplayMode.CardView && View.CardViewForm != null)
			{
				row = View.CardViewForm.CurrentRow;
			}
			if (row != null)
			{
				View.CurrentRow = row;
				this.ChangeQuantityOnRow(row);
			}
		}

		/// <summary>
		/// Change the quantity on the given row, either through the item tracking form
		/// or through the enter quantity dialog.
		/// </summary>
		/// <param name="row"></param>
		public virtual void ChangeQuantityOnRow(DataRow row)
		{
			Decimal qty;
			Decimal processedQty;
			Decimal remainingQty;
			View.getQuantitiesFromRow(row,out qty,out processedQty,out remainingQty);
			
			//check the Lot requirements
			bool lotRequired = View.requirelotNumbers(row);
			bool serialRequired = View.requiresSerialNumbers(row);

			//check to see if the Item is Scanned
			int lineNo = NavTable.GetLineNo(row);
			string bin = NavTable.GetBin(row);
			bool sc = GetLineScannedStatus(row);

			// Unscanned lines stop here, before any dialog, with a hint whether a bin or an item
			// should be scanned.
			if (!sc)
			{
				ShowLineNotScannedError();
				return;
			}
			//ok got it

			string itemNumber = NavTable.GetItem(row);
			string itemDescription = NavTable.GetDescription(row);
			ItemBarcode bcItem = new ItemBarcode(itemNumber);
			//initialize the item barcode object
			//we need to initialize the object directly since this 
			//barcode object is not used as a regular barcode

			MiscDataManager.getInstance().UpdateItemDetails(bcItem);
			
			ManualQuantityBehavior qtyBehavior = ManualQuantityBehavior.DefaultToLineQuantity;
			QuantityFormDefaultValues qd = View.GetDefaultFormBehavior(bcItem);
			
			qtyBehavior = qd.ManualQuantityBehavior;

			string uomOnTheLine = View.GetDefaultUOM(qd,bcItem,row);

			decimal defValue = View.GetDefaultQuantityForManual(qd,row,uomOnTheLine);

			// Lot or serial tracked lines go to the tracking form and return here. They skip the
			// bin check and the license plate bin update below.
			if (lotRequired || serialRequired)
			{
				View.ShowItemTrackingForm(row,true,false,
					ExpiryDateOption.PreventChangingExpiry,
					sc,true,sc,false,
					defValue,uomOnTheLine);
				return ;
			}
			
			//first validate the Bin of the line, if it isn't blank
			//only if the user has to scan bins
			//say, for shipping
			
			bool doProceed = CheckBinIsValid(bin);

			// An invalid bin still gives an active plate without a bin the line's bin before
			// returning.
			if (!doProceed)
			{
                UpdateLicensePlateBinWhenChangeQty(row);
				return ;
			}

			//we shall now open the Quantity form as the item
			//is not barcode tracked
			Decimal dQtyToHandle = defValue;

			// This is the line quantity minus remainingQty. For example, qty 10 and remainingQty 4
			// give 6, which becomes the dialog's upper limit.
			Decimal remainingQuantityUOMConverted = qty - remainingQty;

			// Only these two behaviours convert the limit into the dialog's unit. Otherwise it
			// stays in the line's own unit.
			if (qtyBehavior == ManualQuantityBehavior.DefaultToRemaining || qtyBehavior == ManualQuantityBehavior.DefaultToLineQuantity)
			{
				remainingQuantityUOMConverted = View.GetConvertedQuantity(itemNumber,remainingQuantityUOMConverted, NavTable.GetUOM(row), uomOnTheLine);
			}
			
			// This behaviour handles a quantity of 1 without showing any dialog.
			if (qtyBehavior == ManualQuantityBehavior.NoDialogDefaultToOne)
			{
				dQtyToHandle = 1;
			}
			else
			{
				IWMDMEnterQuantityForm enterQuantity = ExtensibilityManager.Instance.GetEnterQuantityDialog(itemNumber,itemDescription,
					ConfigManager.Instance.GetAllowDecimals(), row, View.FormContext, bcItem);

				enterQuantity.Quantity = defValue;

				// The user may enter from 0 up to the computed limit.
				enterQuantity.MinValue = 0;
				enterQuantity.MaxValue = remainingQuantityUOMConverted;

				if (enterQuantity is IWMDMQuantityValidation)
				{
					WMDMStandardFormBase.SetupQuantityValidationBehavior(View,enterQuantity as IWMDMQuantityValidation);					
				}

				if (enterQuantity is IWMDMUnitOfMeasureSupport)
				{
					(enterQuantity as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = uomOnTheLine;
				}
				
				DialogResult dlgRes = enterQuantity.ShowEnvironmentAwareDialog(View);
				if (dlgRes == DialogResult.OK)
				{
					dQtyToHandle = enterQuantity.Quantity;

				}
				else
				{
					doProceed = false;
				}
				
				
				// Only dialogs that are environment-aware forms are disposed here.
				if (enterQuantity is EnvironmentAwareForm)
				{
					(enterQuantity as EnvironmentAwareForm).Dispose();
				}
			}

			if (doProceed)
			{
				// A failing change is reported and the display is still refreshed for the line.
				try
				{
					this.HandleChangeQuantity(lineNo,null,dQtyToHandle);
				}
				catch (Exception ex)
				{
					ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
				}
				View.UpdateDisplay(lineNo);
			}


            // This runs even when the dialog was cancelled.
            UpdateLicensePlateBinWhenChangeQty(row);

		}

		public abstract void InitForm(Barcode.Barcode sourceBarcode);

	   
		/// <summary>
		/// methods for reservation
		/// </summary>
		public abstract bool RemoveDocumentLineReservation(object sender, ReservationEntry entry); 
		
		public abstract bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, Decimal dChangeAmount);

		public abstract ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, string sVariantCode, string lotNumber, string serial, Decimal userEnteredQuantity, string expiryDate);

		/// <summary>
		/// reload the data from the "server" after a trx has been posted.
		/// </summary>
		public abstract void ReloadDocumentData(bool closeOnError);				

		/// <summary>
		/// only called when the itemTracking form needs to pop up for an item.
		/// </summary>
		public abstract void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle);

		public virtual SOLRIFEN.WMDM.LicensePlating.LPDocument.SourceDocument GetDefaultLicensePlateSourceType()
		{
			return LPDocument.SourceDocument.NONE;
		}


		/// <summary>
		/// handle barcode scans for each item. this depends on the standard and is implemented in each
		/// specific form controller
		/// </summary>
		/// <param name="barcode"></param>
		/// <returns></returns>
		public abstract bool HandleBarcodeWorkflow(SOLRIFEN.WMDM.Common.Barcode.Barcode barcode);

		public abstract void HandleClosing(CancelEventArgs e);

		public abstract bool HandleItemBarcode(ItemBarcode itemBarcode);

		public abstract void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo);
		
		//these methods are to have the LP work in the Standarded functional.
		//which means the WMDMStandardController Class will handle all the Standarded Form based LP processes.
		//without LP, those methods will have default method (return inital status) so will not impact
		//the scenario with out LP feature in this program

		/// <summary>
		/// Handle the Bin barcode as step one in the unified bin functional handling
		/// </summary>
		/// <param name="binBarcode">the Bin barcode that been scanned</param>
		/// <returns>if the process successful or not</returns>
		public virtual bool HandleBinBarcode(BinBarcode binBarcode)
		{
			// A new bin clears any shelf number.
			View.CurrentShelfNumber = string.Empty;
			View.CurrentBinBarcode = binBarcode;
			View.UpdateStatusBar();
			return true;
		}

		public virtual bool HandleBinBarcode(DataRow row, BinHandlingOptions binHandlingOption, BinBarcode binBarcode)
		{
			return true;
		}

		public virtual void HandleUnknownTextBarcode(TextOnlyBarcode textOnlyBarcode)
		{			
			UnknownBarcodeManager ubm = new UnknownBarcodeManager(this);

			ubm.HandleUnknownBarcode(textOnlyBarcode,UnknownBarcodeBehavior.AskUser,true);

		}

        public virtual void HandleBinBarcodeForLicensePlate(BinBarcode binBarcode)
        {
            // A scanned bin is given only to an active plate that has no bin yet.
            if (View.LicensePlateAddTo != null)
            {
                if (string.IsNullOrEmpty(View.LicensePlateAddTo.BinCode))
                {
                    changeLicensePlateBinCode(binBarcode.BinNumber);
                }
            }
        }



		public bool isAlreadyEnteredLotForAnotherItem(string itemNo, string lotNo)
		{
			bool retrn = false;

			foreach (DataRow item in View.DataSetFromNav.LineTable.Rows)
			{
				string nv_itemNo = NavTable.GetItem(item);
				
				//Item No. & Lot No.
				List<ReservationEntry> reservationList = View.DataSetFromNav.LineTable.getReservationEntries(NavTable.GetLineNo(item));
				foreach (ReservationEntry existingEntry in reservationList)
				{
					// lotNo must not be null. A match counts only when the entry's line carries a
					// different item, compared without case.
					if (lotNo.Equals(existingEntry.LotNumber, StringComparison.OrdinalIgnoreCase)
						&& !itemNo.Equals(nv_itemNo,StringComparison.OrdinalIgnoreCase))
					{
						retrn = true;
						break;
					}
				}

				if (retrn)
					break;
			}

			return retrn;
		}

		public bool isAlreadyEnteredSerialNumber(string serialNumber)
		{
			bool retrn = false;
			
			foreach (DataRow item in View.DataSetFromNav.LineTable.Rows)
			{					
				List<ReservationEntry> reservationList = View.DataSetFromNav.LineTable.getReservationEntries(NavTable.GetLineNo(item));
				foreach (ReservationEntry existingEntry in reservationList)
				{
					// Any line counts, including the one being edited. Comparison ignores case,
					// and serialNumber must not be null.
					if (serialNumber.Equals(existingEntry.SerialNumber, StringComparison.OrdinalIgnoreCase))
					{
						retrn = true;
						break;
					}
				}

				if (retrn)
					break;
			}

			return retrn;
		}

		/// <summary>
		/// Show Listing for any use License Plate for the forms that using standard controller 
		/// such as Receiving, Put Away, and PICKING
		/// </summary>
		public virtual void DoShowUsedLicensePlates()
		{

            if (!HelperFunctions.IsLicensePlatingEnabled())
                return;

			if (View.DataSetFromNav == null)
				return ;
			
			try
			{
				frmLPUsage frmLPUsage = new frmLPUsage(this.GetDefaultLicensePlateSourceType(),View.GetStandardDocumentNumber());

				frmLPUsage.ShowEnvironmentAwareDialog(View);

				//may lose original information
				//consider reload data to make this work again.
				//will lose line data for lines that not posted yet.
				this.ReloadDocumentData(true);
				
				frmLPUsage.Dispose();
				
				frmLPUsage = null;
				
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

        public virtual bool GetShowErrorOnUnknownBarcode()
        {
            return true;
        }

		public virtual bool AllowChooseLotSerial()
		{
			return false;
		}

		public virtual bool AllSetupDefaultLotSerial(ref bool allowEmptyLot, ref bool allowEmptySerial, bool isSerialTracked, bool isLotTracked)
		{
			allowEmptyLot = false;
			allowEmptySerial = false;
			
			return false;
		}

		public virtual void PostDocument()
		{

		}

		public virtual void DoCreateLP()
		{

		}

		public virtual void DoShowUsedLP()
		{
		}

		public virtual bool CheckToShowEnterLotSerialForm(bool isLotTracked, bool isSerialTracked, bool isWhseLotTracked, bool isWhseSerialTracked)
		{

			return isLotTracked || isSerialTracked;
		}
        
		public void StartOrStopLP(WMDMMenuItem mi)
		{
			StartOrStopLP(mi,string.Empty);
		}

		public void StartOrStopLP(WMDMMenuItem mi, string lpTemplateName)
		{
			StartOrStopLP(mi, lpTemplateName, null, true);
		}

		public void StartOrStopLP(WMDMMenuItem mi,string lpTemplateName, LPDocument lpDoc, bool promptForExisting)
		{
            if (!HelperFunctions.IsLicensePlatingEnabled())
                return;

            SOLRIFEN.WMDM.Common.LicensePlating.LicensePlateProcessStates lpProcessStates = LicensePlateProcessStates.None;
			string licensePlateToUpdate = string.Empty;
							

			if (View.LicensePlateAddTo ==  null)
			{
				//start license plating.
				//look for the existing one

				string binToUpdate = this.updateBinForLicensePlating();

				bool createNewLicensePlate = true;
				// A template name or a given plate skips the prompt.
				if (!string.IsNullOrEmpty(lpTemplateName)) 
				{ 
					promptForExisting = false;
					createNewLicensePlate = false;
				}

				if (lpDoc != null)
				{
					promptForExisting = false;
					createNewLicensePlate = false;
				}
				if (promptForExisting)
				{
					DialogResult res = HelperFunctions.ShowConfirm(resn.lp_5);
					if (res == DialogResult.Yes)
					{
						createNewLicensePlate = true;
					}
					else
					{
						createNewLicensePlate = false;
					}
				}


				// When true, the user picks a plate from a list. When false, the plate comes from
				// lpDoc, or is fetched with an empty number and the template name. A template name
				// or a given lpDoc always takes the false branch, and so does declining the
				// confirmation.
				if (createNewLicensePlate)
				{
					Hashtable paramList = new Hashtable();
					paramList["filter"] = "";

					// Output screens list unassigned plates. Other screens filter by the document
					// number, and a failing lookup just leaves the filter out.
					if (View.MenuFormContext == MenuForm.Output)
					{
						paramList["unassigned"] = 1;
					}
					else
					{
						
						string docNo = string.Empty;

						try
						{
							docNo = View.GetStandardDocumentNumber();
							paramList["lp_source_doc"] = docNo ;
						}
						catch
						{}
					}

					string str = GenericListForm.GetSelection( NavGenEventID.LicensePlateMgmt_getDocList, paramList, "No.");

					if (str != "" )
					{
						View.LicensePlateAddTo = LPDataManager.getInstance().GetDocument(str, "", binToUpdate, string.Empty);
						
					}
				}
				else
				{
					//create new license plate
					try
					{
                        if (lpDoc != null)
                        {
                            View.LicensePlateAddTo = lpDoc;
                        }
                        else
                        {
						    View.LicensePlateAddTo = LPDataManager.getInstance().
							    GetDocument(string.Empty,string.Empty, binToUpdate,lpTemplateName);
                        }
						
					}
					catch(Exception ex)
					{
						ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
					}
				}

				if (View.LicensePlateAddTo != null)
				{
					lpProcessStates = LicensePlateProcessStates.Building;
					licensePlateToUpdate = View.LicensePlateAddTo.LicenseNumber;
				}

			}
			else
			{
				// Stopping offers a label print first. The plate number is kept so its state can
				// be reset to None.
				DialogResult res = HelperFunctions.ShowConfirm(resn.lp_4);

				if (res == DialogResult.Yes)
				{
					DoPrintLPLabel();
				}
				licensePlateToUpdate = View.LicensePlateAddTo.LicenseNumber;
				View.LicensePlateAddTo = null;
				lpProcessStates = LicensePlateProcessStates.None;
			}

			updateStatusAndMenu(mi,lpProcessStates,licensePlateToUpdate);


			if (lpDoc != null)
			{
				if (!lpDoc.LicenseNumber.Equals(licensePlateToUpdate ,StringComparison.OrdinalIgnoreCase))
				{
					// A second pass runs only when a plate was passed in and the plate just
					// handled is a different one. Starting while another plate is active first
					// stops that plate and records its number, so the repeat call then starts
					// lpDoc. In that second call the numbers match, so it does not recurse again.
					this.StartOrStopLP(mi,lpTemplateName,lpDoc,promptForExisting);
				}
			} 
		}

		private void updateStatusAndMenu(WMDMMenuItem mi, LicensePlateProcessStates lpProcessStates, string licensePlateToUpdate)
		{
			// Nothing is updated when no plate number was obtained, for example when starting
			// found no plate.
			if (!string.IsNullOrEmpty(licensePlateToUpdate))
			{
				if (mi != null)
				{
					if (View.LicensePlateAddTo == null)
					{
						mi.Text = resn.lp_2;
					}
					else
					{
						mi.Text = resn.lp_3;
					}

					// A shortcut is appended in brackets. For example, shortcut "F3" adds "(F3)".
					if (!string.IsNullOrEmpty(mi.Shortcut))
					{
						mi.Text += "(" + mi.Shortcut + ")";
					}
				}

				// The state is sent before the status bar refresh so the bar shows the new state.
				this.updateLicensePlateProcessState(licensePlateToUpdate, lpProcessStates);
				
				View.UpdateStatusBar();
			}
		}

		private string updateBinForLicensePlating()
		{
			
			string binToUpdate = string.Empty;
			
			// The bin is only resolved when bins are required and not ignored. Otherwise an empty
			// string is returned and the current bin is left untouched.
			if (View.BinsAreRequired && !View.IgnoreBins)
			{
				if (View.CurrentBinBarcode != null)
				{
					binToUpdate = View.CurrentBinBarcode.BinNumber;
				}

				try
				{
					if (string.IsNullOrEmpty(binToUpdate))
					{
						// The scanned bin takes priority over the header bin. A failing header
						// lookup is swallowed, leaving the bin empty.
						binToUpdate = View.DataSetFromNav.getHeaderValue("Bin Code");
					}
					
				}
				catch
				{}
				// After this step the current bin barcode always matches a non-empty resolved bin.
				if (View.CurrentBinBarcode == null 
					&& !string.IsNullOrEmpty(binToUpdate))
				{
					View.CurrentBinBarcode = new BinBarcode(binToUpdate);
				}

				if (!string.IsNullOrEmpty(binToUpdate) && 
					!View.CurrentBinBarcode.BinNumber.Equals(binToUpdate, StringComparison.OrdinalIgnoreCase))
				{
					View.CurrentBinBarcode = new BinBarcode(binToUpdate);
				}
			}

			return binToUpdate;
		}

		public void DoPrintLPLabel()
		{
			try
			{
				if (View.LicensePlateAddTo != null)
				{
					LPDataManager.getInstance().doPrint(View.LicensePlateAddTo);
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Generic License Plating base.
		/// This is the standard License Plating
		/// In this Standard License Plating is where generic
		/// item scanned been logged on License Plate.
		/// </summary>
		/// <param name="bcItem"></param>
		/// <param name="dQuantity"></param>
		/// <param name="uom"></param>
		public virtual void DoGenericLicensePlating(ItemBarcode bcItem, Decimal dQuantity, string uom)
		{
			try
			{
				if (View.LicensePlateAddTo != null && bcItem != null)
				{
					LPDataManager.getInstance().
						updateGenericLine(View.LicensePlateAddTo, bcItem, dQuantity,uom);
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}

		/// <summary>
		/// Generic validation before start to work with License Plate
		/// Should can be used at many places when Grab License Plate
		/// then work with a standard form.
		/// </summary>
		/// <param name="licensePlateNumber"></param>
		/// <param name="lpDoc"></param>
		/// <returns></returns>
		public bool CheckScannedLicensePlate(string licensePlateNumber, out LPDocument lpDoc, out bool bAllowDualAssignment,
            bool updateCurrentBinWithLPBin)
		{
			bool successful = true;
			bool startLicensePlate = false;
            
            successful =  CheckBinWhenScanLicensePlate(licensePlateNumber, updateCurrentBinWithLPBin, out lpDoc, out bAllowDualAssignment);
		
			if (successful)
			{
				successful = CheckToStartLicensePlating(lpDoc, out startLicensePlate);
			}

			if (startLicensePlate)
			{
				WMDMMenuItem mi = this.GetStartStopLicensePlateMenu();
			
				StartOrStopLP(mi,string.Empty,lpDoc,true);

				// Once plating has been started from this scan, the method reports false even
				// though the checks passed.
				successful = false;
			}
			return successful;
		}

		public bool CheckBinWhenScanLicensePlate(string licensePlateNumber, bool updateCurrentBinWithLPBin,
            out LPDocument lpDoc, out bool bAllowDualAssignment)
		{
			bool successful = true;

            lpDoc = null;
            bAllowDualAssignment = false;

			if (!HelperFunctions.IsLicensePlatingEnabled())
			{
				successful = false;
			}
			else
			{
				lpDoc = LPDataManager.getInstance().GetDocument(licensePlateNumber );
			
				bool exemptCode = View.isExempt(lpDoc.BinCode);

				// A missing bin is an error only when bins are required and not ignored and the
				// plate's bin is not exempt.
				if (View.BinsAreRequired && !View.IgnoreBins && View.CurrentBinBarcode == null && !exemptCode)
				{
					HelperFunctions.ShowError( resn.common_bin_scan );	
					successful = false;
				}
				else
				{
					if (View.BinsAreRequired)
					{
						// The current bin is replaced by the plate's bin only when that bin is
						// exempt and differs from the current one, and only if the caller asked
						// for it.
						if (lpDoc.BinCode != View.GetCurrentBinCode() && exemptCode)
						{
							//update view.currentbin
							if (updateCurrentBinWithLPBin)
							{
								View.CurrentBinBarcode = new BinBarcode(lpDoc.BinCode);
								View.UpdateStatusBar();
							}
						}
                        else if (string.IsNullOrEmpty(View.GetCurrentBinCode()) && View.IgnoreBins)
                        {
                            
                            AttemptGuessBin(lpDoc, View);
                        }
					}

                    // Place or take mode skips the in-bin location test and allows dual
                    // assignment. The base versions always return false, so by default the
                    // location test applies.
                    if (CheckPlaceModeLP(lpDoc))
                    {
                        bAllowDualAssignment = true;
                    }
					else if (CheckTakeModeLP(lpDoc))
					{
                        bAllowDualAssignment = true;
					}
					else
					{
						if (!View.IgnoreBins && !exemptCode)
						{
							// Otherwise, unless bins are ignored or the plate's bin is exempt, the
							// plate must be in the current bin at the configured location.
							if (!lpDoc.testInBinLocation(ConfigManager.Instance.GetLocation(), View.GetCurrentBinCode(),true))
							{
								successful = false;
							}
						}
					}
				}
			}

            // A null plate always fails, including when plating is disabled and no lookup was
            // made.
            if (lpDoc == null)
            {
                successful = false;
            }


            return successful;
		}

		/// <summary>
		/// Never use this method directly, it's only a dummy one for the logic could be common for 
		/// half of forms.
		/// </summary>
		/// <param name="lpDoc"></param>
		/// <returns></returns>
		/// <remarks>
		/// DO NOT USE THIS DIRECT IN ACTUAL PROJECT
		/// </remarks>
		public virtual bool CheckTakeModeLP(LPDocument lpDoc)
		{
			return false;
		}

		public virtual bool CheckPlaceModeLP(LPDocument lpDoc)
		{
			return false;
		}

        public virtual void AttemptGuessBin(LPDocument lpDoc, WMDMStandardFormBase view)
        {
            //default is doing nothing.
        }

		public WMDMMenuItem GetStartStopLicensePlateMenu()
		{
			WMDMMenuItem retMenu = null;
			if (View.Menu != null)
			{
				foreach (MenuItem mi in View.Menu.MenuItems)
				{
					if (mi is WMDMMenuItem)
					{
						retMenu = this.getLPCreateMenu(mi as WMDMMenuItem);
						if (retMenu != null)
						{
							break;
						}
					}
				}
			}

			return retMenu;
		}

		private WMDMMenuItem getLPCreateMenu(WMDMMenuItem wmdmMenu)
		{
			WMDMMenuItem retMenu = null;

			// The search is depth-first and only leaf items are matched against the create action.
			if (wmdmMenu.MenuItems.Count > 0)
			{
				foreach (MenuItem mi in wmdmMenu.MenuItems)
				{
					if (mi is WMDMMenuItem)
					{
						retMenu = this.getLPCreateMenu(mi as WMDMMenuItem);
						if (retMenu != null)
						{
							break;
						}
					}
				}
			}
			else
			{
				if (wmdmMenu.StdAction == StandardMenuAction.LicensePlateCreate)
				{
					retMenu = wmdmMenu;					
				}
			}

			return retMenu;
		}

		public virtual void HandleLPTemplateScan(LPTemplateBarcode lpTemplate)
		{
			//since this method is called when user select the LP Templates
			//we shall end license plating process if the license plating has started
			this.EndupCurrentLicensePlating();
			
			//Handle LP template scan
			WMDMMenuItem mi = GetStartStopLicensePlateMenu();

			if (mi == null)
			{
				// A placeholder item lets the start logic update a menu text when the form has
				// none.
				mi = new WMDMMenuItem();
			}

			if (this.IsValidLPTemplate(lpTemplate))
			{
				StartOrStopLP(mi,lpTemplate.TemplateName);
			}
			else
			{
				HelperFunctions.ShowError(resn.invalid_lp_template);
			}
		}

		public void EndupCurrentLicensePlating()
		{
			if (View.LicensePlateAddTo != null)
			{
				DialogResult res = HelperFunctions.ShowConfirm(string.Format(resn.lp_6,View.LicensePlateAddTo.LicenseNumber)); 
				if (res == DialogResult.Yes)
				{
					DoPrintLPLabel();
				}
				// The plate's state is reset before the reference is cleared, because the number
				// comes from it.
				updateLicensePlateProcessState(View.LicensePlateAddTo.LicenseNumber, LicensePlateProcessStates.None);
				View.LicensePlateAddTo = null;
			}
		}

		private void updateLicensePlateProcessState(string licensePlateNumber, LicensePlateProcessStates lpProcessState)
		{
			//update state
			Hashtable ht = new Hashtable();
			ht["lp_number"] = licensePlateNumber;
			// The state travels to the event as its integer value.
			ht["process_state"] = Convert.ToInt32(lpProcessState);
			MiscDataManager.getInstance().GenericEvent(95020, ht);
		}

		
		public virtual void GetDefaultTakePlackVlaue(out bool isTakePlaceVisible, out bool isTakePlaceEnable, out bool isShowTake)
		{
			isTakePlaceVisible = false;
			isTakePlaceEnable = false;
			isShowTake = false;
		}

		
		public virtual void SetCurrentValuesToForm(bool showTake, DataRow row)
		{
		}

		public virtual bool UpdateLicensePlateBinWhenChangeQty(DataRow row)
		{
			bool doProceed = true;

			if (View.LicensePlateAddTo != null)
			{
				string bin = NavTable.GetBin(row);
				// An existing plate bin is never overwritten. This always returns true.
				if (string.IsNullOrEmpty(View.LicensePlateAddTo.BinCode) && !string.IsNullOrEmpty(bin))
				{
                    //just update license plate document's bin
					changeLicensePlateBinCode(bin); //also sets the current item bin
				}			
			}
			return doProceed;
		}

		public bool GetLineScannedStatus(DataRow row)
		{
			bool sc = NavTable.GetScanned(row);
			ScanRequiredBehavior behavior = View.GetDefaultScanRequiredBehavior(NavTable.GetItem(row),
				                               NavTable.GetVariant(row),NavTable.GetLot(row),
				                               NavTable.GetSerial(row),NavTable.GetBin(row));
			
			// Lines that never require scanning count as scanned whatever their flag says.
			if (behavior == ScanRequiredBehavior.Never)
			{
				sc = true;
			}
			return sc;
		}

		public void ShowLineNotScannedError()
		{
			if (View.BinsAreRequired && View.CurrentBinBarcode == null && !View.IgnoreBins)
			{
				HelperFunctions.ShowInfo(resn.common_bin_then_item);
			}
			else
			{
				HelperFunctions.ShowInfo(resn.common_item_scan);
			}
		}

		private void changeLicensePlateBinCode(string binBarcode)
		{
			Hashtable ht = new Hashtable();
			ht["lp_number"] = View.LicensePlateAddTo.LicenseNumber;
			ht["bin_code"] = binBarcode;
			// The event is raised before the local bin is set. If it throws, the plate keeps its
			// old bin.
			MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_changeBin, ht);				

			View.LicensePlateAddTo.BinCode = binBarcode;
		}
        
		/// <summary>
		/// check bin code validity against location master
		/// </summary>
		/// <param name="binCode"></param>
		/// <returns></returns>
		public bool CheckBinIsValid(string binCode)
		{
			bool retrn = true;

			// A blank bin is always valid. While a plate is being built, the bin is not checked
			// here either.
			if (!string.IsNullOrEmpty (binCode))
				{
                    if (View.LicensePlateAddTo == null)
                    {
				        //nvm here i don't know whether it will be exempt or not, so set the last parameter to true
				        if (!View.IsScannedBinValid(binCode, true))
				        {
					        //don't need to show additional error
					        retrn = false;
				        }
			        }
		         }
			 return retrn;
		}

		public bool IsValidLPTemplate(LPTemplateBarcode lpTemplateBarcode)
		{
			bool retrn = true;

			if (string.IsNullOrEmpty(lpTemplateBarcode.TemplateName))
			{
				retrn = false;
			}

			return retrn;
		}

        public void CheckAddOrUpdateLineByUOM(Hashtable additionalParameters, DataRow foundRow, out bool addNewLine, out bool updateLine, out string uomOnTheRow)
        {
            addNewLine = false;
            updateLine = false;
            // Exactly one of the two outputs is true. Units are compared without case.
            string userUOM = Convert.ToString(additionalParameters["user_uom"]);
            uomOnTheRow = NavTable.GetUOM(foundRow);
            if (userUOM.Equals(uomOnTheRow, StringComparison.OrdinalIgnoreCase))
            {
                updateLine = true;
            }
            else
            {
                addNewLine = true;
            }
        }

		public virtual bool CheckToStartLicensePlating(LPDocument lpDoc, out bool bStartLicensePlating)
		{
			bool successful = true;
			bStartLicensePlating = false;
			
			// A null plate passes without starting plating.
			if (lpDoc != null)
			{					
				// Quarantined or shipped plates are rejected with an error, except in inbound
				// transfer screens. In warehouse receipts they are also allowed when the selected
				// line's source document type is 9.
				if (lpDoc.Status == LPDocument.LicensePLateStatus.QUARANTINED
					|| lpDoc.Status == LPDocument.LicensePLateStatus.SHIPPED
					)
				{
					//one more condition for not allowing WSH to warehouse.
					bool doShow = true;

					if (View.MenuFormContext == MenuForm.TransferInbound)
					{
						doShow = false;
					}
					else if (View.MenuFormContext == MenuForm.WarehouseReceipt)
					{
						if (View.DataSetFromNav.LineTable != null)
						{
							DataRow selectedRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
							int sourceDoc = NavTable.GetSourceDoc(selectedRow);
							if(sourceDoc == 9)//Transfer
								doShow = false;
						}
					}

					if (doShow)
					{
						HelperFunctions.ShowError(string.Format(resn.lp_7,
							lpDoc.LicenseNumber,
							lpDoc.getStatusText()));
					
						successful = false;			
					}
				}
				else
				{
					DataRow selectedRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
					string docNumber = View.GetStandardDocumentNumber(selectedRow);
					string locCode = ConfigManager.Instance.GetLocation();

					// A plate with no source document starts only at the configured location and
					// only while it has no lines. A plate with a source document must belong to
					// the selected line's document.
					if (string.IsNullOrEmpty(lpDoc.SourceNumber))					
					{
						if (locCode.Equals(lpDoc.LocationCode, StringComparison.OrdinalIgnoreCase)
							&& lpDoc.LineCount == 0)
						{
							bStartLicensePlating = true;
						}
						
					}
					else
					{
						if (lpDoc.SourceNumber.Equals(docNumber,StringComparison.OrdinalIgnoreCase))
						{
							bStartLicensePlating = true;
						}
						else
						{
							HelperFunctions.ShowError(string.Format(resn.lp_24,
								lpDoc.LicenseNumber,lpDoc.getSourceDocText(),
								lpDoc.SourceNumber));	
				
							successful = false;
						}						
					}										
				}
			}
			return successful;
		}

        /// <summary>
        /// The base version does nothing.
        /// </summary>
        public virtual void ResetFormCurrentEventBehavior()
        {

        }
	                        
	}
}
