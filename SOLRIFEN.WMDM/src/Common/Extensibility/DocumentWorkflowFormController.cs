/*
 * Drives a document form from a named workflow. The constructor fetches the workflow definition
 * from the server, keeping the locally cached copy when the server replies USECACHE. Each
 * controller hook, such as form start, barcode scans, quantity changes, reservations and row
 * selection, then runs the workflow block named after that hook with the form's context. Scan
 * handlers set the form's current event behavior before running a block, so the workflow can tell
 * what triggered it. Most hooks throw WMDMWorkflowException when starting their block returns
 * false, while the text, bin and row-select blocks are optional. CommonLineFields carries the
 * column names a form uses for quantities and line numbers.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Common.MenuManagement;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
	public class DocumentWorkflowFormController : WMDMStandardController
	{
		/// <summary>
		/// Used to fetch and cache the workflow definition and passed to the standard menu setup.
		/// </summary>
		public string WorkflowName{get;set;}
		public WorkflowInterpreter Workflow{get;set;}
		
		/// <summary>
		/// Cached GetHasBlock results; null means the block has not been looked up yet, so each
		/// lookup happens at most once per controller.
		/// </summary>
		private object hasTextHandlerBlock = null;
		private object hasRowHandlerBlock = null;
		
		/// <summary>
		/// Any failure while loading is handed to the global exception handler, so the controller
		/// is still constructed, possibly with no definition loaded.
		/// </summary>
		public DocumentWorkflowFormController(DocumentWorkflowForm form, string workflowName)
		   :base(form)
		{
			WorkflowName = workflowName;
			if(null == Workflow)
			{
				Workflow = new WorkflowInterpreter(this);
			}
			try
			{
				// Stays 0 when no cached copy could be loaded, and that value is what gets sent as
				// wfversion.
				int version = 0;
				if(Workflow.CheckAndLoadCachedVersion(WorkflowName))
				{
					version = Workflow.GetVersion();
				}
				
				Hashtable dict = new Hashtable();
				dict["workflow"] = WorkflowName;
				dict["wfversion"] = version.ToString();
				string workflowDefinition = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMWorkflowManagement_getWorkflowBlob, dict);
				workflowDefinition = workflowDefinition.Trim();
				
				// Compared after trimming and without regard to case, so " usecache " also keeps
				// the cached copy.
				if (0 == String.Compare(workflowDefinition, "USECACHE", true))
				{
					Loggy.LogDebugFormat("Using CACHED [{0}] workflow [{1}].", version, WorkflowName);
				}
				else
				{
					Loggy.LogDebugFormat("Not using cached [{0}] server returned different for workflow [{1}].", version, WorkflowName);
					// An empty definition only triggers a notice; it is still loaded and cached
					// like any other.
					if (String.IsNullOrEmpty(workflowDefinition))
					{
						HelperFunctions.ShowInfo("This workflow hasn't been designed yet.  Use the workflow designer to create a workflow.");
					}
					Workflow.LoadFromString(workflowDefinition, WorkflowName);
					Workflow.CacheLocally(WorkflowName);
					
				}
				
				
			}
			catch(Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}
		
		#region WMDMStandardController overritten methods from the workflow

		/// <summary>
		/// Runs the init block first; if that closes the form, menu and detail setup are skipped.
		/// The details panel is hidden when the form has no common line fields, and otherwise shown
		/// with its quantity label taken from the quantity-to-process column name. Ends by
		/// reloading data, which runs the reload block. An ObjectDisposedException from a closed
		/// form is swallowed.
		/// </summary>
		public override void InitForm(Barcode.Barcode sourceBarcode)
		{
			// configure current config
			ConfigManager config = WMDM.Common.ConfigManager.Instance;
			View.ConfigureCommon(config);
			
			try
			{
				// call workflow
				Workflow.StartWorkflowFrom("wmdmcontrollerinitform", View.FormContext);
				
				// init menu context
				if (!View.IsDisposed)
				{
					// overritten by extended forms
					View.MenuFormContext = MenuForm.CustomWorkflowScreen;	
					View.CurrentFormForQuantityBehavior = FormForScanQuantity.CustomApplication; 
					// other init
					if (!String.IsNullOrEmpty(WorkflowName))
					{
						View.InitializeStandardMenu(WorkflowName);
					}

					if (View.CommonFields == null)
					{
						View.LineDetailsControl.DetailsMode = LineDetailsMode.CompletelyHidden; 
					}
					else
					{
						View.LineDetailsControl.DetailsMode = LineDetailsMode.FullyVisible; 
						// if we have fields then be sure the label text gets translated.
						View.LineDetailsControl.QuantityCaptionLabel.Text = View.CommonFields.QuantityToProcessColumn + ":";
					}
					// This may run the worfklow
					this.ReloadDocumentData(false);
				}
			}
			catch (ObjectDisposedException)
			{
				// Fixes errors when form is somehow closed
			}
		}

		/// <summary>
		/// Tests the barcode against each type with separate ifs rather than else-if, so a barcode
		/// matching several types goes through each matching branch. Only the item branch can
		/// change the return value; every other case returns true. License plate and template scans
		/// are ignored unless license plating is enabled.
		/// </summary>
		public override bool HandleBarcodeWorkflow(Barcode.Barcode barcode)
		{
			bool handled = true;
			
			if (barcode is BinBarcode)
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ScanBin;
				}
				
			 	// The bin block's result is ignored, so the block is optional, and the built-in
			 	// bin and license-plate handling runs either way.
			 	if(!Workflow.StartWorkflowFrom("wmdmcontrollerhandlebinbarcode", View.FormContext))
				{
				}
				
				HandleBinBarcode((BinBarcode)barcode);
				HandleBinBarcodeForLicensePlate((BinBarcode)barcode);
			}
			if (barcode is ItemBarcode)
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ScanItem;
				}
				
				handled = HandleItemBarcode(barcode as ItemBarcode);
	
			}
			if (barcode is LPBarcode && HelperFunctions.IsLicensePlatingEnabled())
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ScanLP;
				}
				
				LPBarcode licensePlate = (LPBarcode)barcode;
				// 0 when no grid row is selected.
				int iLineNo =  getSelectedLineNumberInGrid();
				// do not throw a noworkflow exception
				// 25-APR-07 We need to handle this the same whether or not they actually
				// have something scanned.  (someone may not have a scanned item with manual lp collection)
				HandleLicensePlateScan(licensePlate, iLineNo);
			}
			if (barcode is LPTemplateBarcode && HelperFunctions.IsLicensePlatingEnabled())
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ScanLPTemplate;
				}
				
				LPTemplateBarcode template = (LPTemplateBarcode)barcode;
				HandleLPTemplateScan(template);
			}
			if (barcode is TextOnlyBarcode)
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ScanText;
				}
				
				HandleUnknownTextBarcode(barcode as TextOnlyBarcode);
	
			}
			if (barcode is DocumentBarcode)
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ScanDocument;
				}
				
				HandleDocumentBarcode(barcode as DocumentBarcode);
			}

			if (barcode is TagBarcode)
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ScanTag;
				}
				
				// The shelf number is always taken from the tag. A bin on the tag is switched to
				// first only if it differs, ignoring case, from the current bin; e.g. tag bin "a1"
				// with current "A1" switches nothing. The tag block must exist.
				string binFromTag = (barcode as TagBarcode).BinCode;
				View.CurrentShelfNumber = (barcode as TagBarcode).ShelfNumber;
				
				string currentBin = String.Empty;
				if (!String.IsNullOrEmpty(binFromTag))
				{
					if (View.CurrentBinBarcode != null)
						currentBin = View.CurrentBinBarcode.BinNumber; 
					if (!String.IsNullOrEmpty(binFromTag) &&
						!binFromTag.Equals(currentBin,StringComparison.InvariantCultureIgnoreCase))
					{
						HandleBinBarcode(new BinBarcode(binFromTag));
					}
				}
				HandleTagBarcode(barcode as TagBarcode);
			}

			return handled;
		}
		
		
		public void HandleTagBarcode(TagBarcode tagBarcode)
		{
			if (!Workflow.StartWorkflowFrom("wmdmcontrollerhandletagbarcode", View.FormContext))
			{
				throw new WMDMWorkflowException("You scanned an tag barcode, but this workflow does not handle it.");
			}
		}
		
		public void HandleDocumentBarcode(DocumentBarcode documentBarcode)
		{
			if (!Workflow.StartWorkflowFrom("wmdmcontrollerhandledocumentbarcode", View.FormContext))
			{
				throw new WMDMWorkflowException("You scanned an document barcode, but this workflow does not handle it.");
			}
		}
		
		/// <summary>
		/// Line number of the grid's selected row, or 0 when none is selected.
		/// </summary>
		private int getSelectedLineNumberInGrid()
		{
			int iLineNo = 0;
			DataRow selectedLine = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);
			if(selectedLine != null)
				iLineNo = NavTable.GetLineNo(selectedLine);
			return iLineNo;
		}
		
		public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
		{
			if (!Workflow.StartWorkflowFrom("wmdmcontrollerhandlelicenseplatescan", View.FormContext))
			{
				throw new WMDMWorkflowException("You scanned an license plate barcode, but this workflow does not handle it.");
			}
		}
		
		// return true if the barcode is handled
		// return false if the barcode is not handled
		public override bool HandleItemBarcode(ItemBarcode itemBarcode)
		{
			if (!Workflow.StartWorkflowFrom("wmdmcontrollerhandleitembarcode", View.FormContext))
			{
				throw new WMDMWorkflowException("You scanned an item barcode, but this workflow does not handle it.");
			}
			// this is different than most documents because of the behavior that we need to exactly match, so we just return true
			return true;
		}

		/// <summary>
		/// The block is optional and its result is ignored.
		/// </summary>
		public override void HandleUnknownTextBarcode(TextOnlyBarcode textOnlyBarcode)
		{
			if (!Workflow.StartWorkflowFrom("wmdmcontrollertextonlybarcode", View.FormContext))
			{
			}
		}

		

		/// <summary>
		/// Returns true, meaning an error should be shown for unknown barcodes, when the workflow
		/// has no text-only block; the lookup is cached in hasTextHandlerBlock.
		/// </summary>
		public override bool GetShowErrorOnUnknownBarcode()
		{
			// 20-FEB-07 Correct a bug, it was inverted.   Making false signals to
			// show the error.
			//
			bool handlerBlockNotFound = true;
			if (null == hasTextHandlerBlock)
			{
				hasTextHandlerBlock = Workflow.GetHasBlock("wmdmcontrollertextonlybarcode");
			}
			
			handlerBlockNotFound = ! Convert.ToBoolean(hasTextHandlerBlock);
			return handlerBlockNotFound;
		}
		
		/// <summary>
		/// Any exception from the reload block or the display update is reported, and then the form
		/// is closed.
		/// </summary>
		public override void ReloadDocumentData(bool closeOnError)
		{
			bool May5CloseOnError = false;
			
			try
			{
				// this set of functions also updates things in the UI (so doesn't get back a form)
				Workflow.StartWorkflowFrom("wmdmcontrollerreloaddocumentdata", View.FormContext);

				// Lets pending UI messages, including those caused by the workflow's changes, be
				// processed before the display is refreshed.
				Application.DoEvents();
				
				View.UpdateDisplay(-1);
				
			}
			catch(Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
				May5CloseOnError = true;
			}
			
			if (May5CloseOnError)
			{
				View.Close();
			}
				
			
		}
		
		
		/// <summary>
		/// Builds a reservation from the inputs and puts its properties under the "Reserve." prefix
		/// into a copy of the form context, along with the selected line and quantity. Working on a
		/// copy leaves the form context unchanged. It then runs "reserveadd". On success it returns
		/// the entry read back from the line table by lot or serial, not the one built here. It
		/// returns null when the block reports failure.
		/// </summary>
		public override ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, 
			string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
		{
			ReservationEntry entryToReturn = null;
			
			Hashtable myContext = WorkflowInterpreter.CopyContext(View.FormContext);

			int selectedLineNumber = getSelectedLineNumberInGrid();
			
			myContext["line_number"] = selectedLineNumber;
			
			// 04-MAY-07 We construct ourselves
			entryToReturn = new ReservationEntry(); 
			entryToReturn.ItemNumber = itemNumber;
			entryToReturn.LotNumber = lotNumber;
			entryToReturn.SerialNumber = serial;
			entryToReturn.QtyToHandleBase = userEnteredQuantity;
			entryToReturn.ExpirationDate = expiryDate;
			
			WorkflowInterpreter.PutPropertiesInContext("Reserve.", entryToReturn, myContext);
			// The quantity is also given under a plain key alongside the "Reserve." properties.
			myContext["quantity"] = userEnteredQuantity;
			
			
			// added a 'add' since there is a reservechange that the developer may
			// have not wanted to use if there wasn't an existing reservation entry
			if ( Workflow.StartWorkflowFrom("reserveadd", myContext) )
			{
				entryToReturn = View.DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(selectedLineNumber, lotNumber, serial);
				// It IS important to refresh here because this can happen in other situations.
				View.UpdateDisplay(selectedLineNumber);
			}
			else 
			{
				entryToReturn = null;
			}
			return entryToReturn;
		}
		
		// this this is the case we need to send up the + or -
		public override bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, decimal dChangeAmount)
		{
			Hashtable myContext = WorkflowInterpreter.CopyContext(View.FormContext);

			int selectedLineNumber = getSelectedLineNumberInGrid();
			
			myContext["line_number"] = selectedLineNumber;
			myContext["quantity"] = dChangeAmount;
			WorkflowInterpreter.PutPropertiesInContext("Reserve.", entry, myContext);
			return Workflow.StartWorkflowFrom("reservechange", myContext);
		}
		
		/// <summary>
		/// Same context as a change but without a quantity; the block's result is returned as is.
		/// </summary>
		public override bool RemoveDocumentLineReservation(object sender, ReservationEntry entry)
		{
			Hashtable myContext = WorkflowInterpreter.CopyContext(View.FormContext);
			int selectedLineNumber = getSelectedLineNumberInGrid();
			myContext["line_number"] = selectedLineNumber;
			WorkflowInterpreter.PutPropertiesInContext("Reserve.", entry, myContext);
			return Workflow.StartWorkflowFrom("reservedelete", myContext);


		}

		/// <summary>
		/// Only a scanned line may have its quantity changed; otherwise an error is shown. The
		/// block must exist or an exception is thrown. After it runs, the license plate bin is
		/// updated and the grid is refreshed.
		/// </summary>
		public override void ChangeQuantityOnRow(DataRow row)
		{
			bool lineScanned = GetLineScannedStatus(row);
			
			if (lineScanned)
			{
				if (this.View is DocumentWorkflowForm)
				{
					((this.View as DocumentWorkflowForm).CurrentEventBehavior) = EventBehavior.ManualChangeQuantity;
				}
				
				if (!Workflow.StartWorkflowFrom("wmdmcontrollerchangequantityonrow", View.FormContext))
				{
					throw new WMDMWorkflowException("You tried to change the quantity, but no workflow handles this.");
				}                        
				UpdateLicensePlateBinWhenChangeQty(row);
				
				// if something changed then need to refresh the datagrid #26-AUG-08
				View.UpdateDisplay(-1);
			}
			else
			{
				ShowLineNotScannedError();
			}
		}

		public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
		{
		}
		
		#endregion

		#region Stuff to support the events of the workflow
		/// <summary>
		/// Runs the row-select block only when the workflow defines it; the lookup is done once and
		/// the block's result is ignored.
		/// </summary>
		public void OnAfterRowSelected()
		{
			// to improve performance only run this if the handler is defined
			if (null == hasRowHandlerBlock)
			{
				hasRowHandlerBlock = Workflow.GetHasBlock("wmdmonafterrowselect");
			}
			
			if (Convert.ToBoolean(hasRowHandlerBlock))
			{		
				if (!Workflow.StartWorkflowFrom("wmdmonafterrowselect", View.FormContext))
				{
				}
			}
		}
		public override void HandleClosing(System.ComponentModel.CancelEventArgs e)
		{
		}
		public override void HandleLPTemplateScan(LPTemplateBarcode bcLPTemplate)
		{
			if (!Workflow.StartWorkflowFrom("wmdmcontrollerhandlelptemplatescan", View.FormContext))
			{
				throw new WMDMWorkflowException("You scanned an license plate template, but this workflow does not handle it.");
			}
		}
		
		/// <summary>
		/// Clears the event behavior so a later workflow run does not see the trigger of an earlier
		/// scan.
		/// </summary>
		public override void ResetFormCurrentEventBehavior()
		{
			if (this.View is DocumentWorkflowForm)
			{
				(this.View as DocumentWorkflowForm).CurrentEventBehavior = EventBehavior.None;
			}
		}
		#endregion
		
	}
	/// <summary>
	/// Column names for a line's total, to-process and already-processed quantities and its line
	/// number; InitForm uses the to-process name as the quantity label.
	/// </summary>
	public class CommonLineFields
	{
		public CommonLineFields()
		{
		}
		
		public CommonLineFields(
			string totalQuantityColumn, string quantityToProcessColumn,
			string quantityAllReadyProcessedColumn, string lineNumberColumn)
		{
			TotalQuantityColumn = totalQuantityColumn;
			QuantityToProcessColumn = quantityToProcessColumn;
			QuantityAllReadyProcessedColumn = quantityAllReadyProcessedColumn;
			LineNumberColumn = lineNumberColumn;
		}
		
		public string TotalQuantityColumn{get;set;}
		public string QuantityToProcessColumn{get;set;}
		public string QuantityAllReadyProcessedColumn{get;set;}
		public string LineNumberColumn{get;set;}
	}
}
