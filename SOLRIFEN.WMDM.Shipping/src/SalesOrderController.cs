using System;
using System.Collections;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.LicensePlating;

namespace SOLRIFEN.WMDM.Shipping
{
	public class SalesOrderController : ShippingControllerBase
	{
		#region Methods

		public SalesOrderController(WMDMStandardFormBase salesForm) : base(salesForm)
		{
		}

		// Get the default type of document to use for license plating.
		public override LPDocument.SourceDocument GetDefaultLicensePlateSourceType()
		{
			return LPDocument.SourceDocument.SaleLine;
		}

		#region Form Handling Methods

		public override void InitForm (Barcode salesBarcode)
		{
			View.MenuFormContext = MenuForm.SALES_ORDER;
			View.CurrentFormForQuantityBehavior = FormForScanQuantity.SALES_ORDER; 
			m_mgr = new ShippingDataManager();
			SalesBarcode = salesBarcode as SalesBarcode;

			// The view shares the same manager instance that this controller uses for scans and
			// line updates.
			View.DataManager = m_mgr;
		        ConfigManager config = ConfigManager.Instance;		

			View.ConfigureCommon(config);

			// Both bin flags are false when the setting is missing.
			View.OverrideBin = config.GetValueAsBool("override_bin_shipping", false);
			View.IgnoreBins = config.GetValueAsBool("ignore_bin_ship", false);

			// Setup default menu
			View.InitializeStandardMenu();
			
			// Runs last so the data manager and bin flags are already on the view when the lines
			// load.
			ReloadDocumentData(false);  // Not refreshing, but first-time data load.
		}

		#endregion Form Handling Methods

		// Handle scanning a license plate during sales.
		public override void ShippingHandleLicensePlateDocument (LicensePlating.LPDocument lpDoc)
		{
			// Determine bin to use.
			m_mgr.processSalesLPScan(View.DataSetFromNav, LPDataManager.getBinToUse(View.GetCurrentBinCode(), lpDoc.BinCode), lpDoc, View.OverrideBin);			
		}

		public override void ShippingHandleUpdateLine (int iLineNumber, ItemBarcode bcItem, Decimal dQtyToHandle, int iKitLineNumber, int iKitDocLineNumber)
		{
			// An empty string is passed when no license plate is being added to.
			m_mgr.updateSalesLine(View.DataSetFromNav, iLineNumber, bcItem, dQtyToHandle, View.GetCurrentBinCode(), iKitLineNumber, iKitDocLineNumber,
				(View.LicensePlateAddTo == null) ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
		}

		public override NavDataSet ShippingGetDataSet (Hashtable htParams)
		{
			return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMShippingMgmt_getSalesOrder, htParams, false);
		}

		#region Housekeeping

		/// <summary>
		/// Runs as the form closes and always notifies the back office, even with no scanning done,
		/// so the document is not left marked as open.
		/// </summary>
		public override void HandleClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Some housekeeping.
			EndupCurrentLicensePlating();				

			// record that we've closed, just in case the Nav part didn't gets called if we navigate around an unload
			// or we die.....
			Hashtable htParams = new Hashtable();
			// An empty or missing number on the barcode falls back to the number the view shows.
			string sDocNum = SalesBarcode.DocumentNumber;
			if (sDocNum == null || sDocNum.Length == 0)
			{
				sDocNum = View.GetStandardDocumentNumber();
			}
			htParams["doc_num"] = sDocNum;
			htParams["Document Type"] = 36;

			MiscDataManager.getInstance().GenericEvent(971, htParams);		
		}

		#endregion Housekeeping

		#endregion Methods
	}
}
