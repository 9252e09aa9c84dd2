/*
 * Drives production forms on top of WMDMStandardController. InitForm must run first: it stores the
 * source barcode and creates the ConsumptionDataManager that the view uses. Reload and barcode
 * handling branch on whether the view is a frmProductionOutput or a frmConsumptionJournal.
 * Reservation, quantity and item-barcode handlers are stubs that report success without acting.
 * Licence plate scans go through the base check, and closing ends licence plating.
 */
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Resources;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Production
{
    internal class ProductionController : WMDMStandardController
    {
        /// <summary>
        /// Created in InitForm and also assigned to View.DataManager, so the controller and the
        /// view share one instance.
        /// </summary>
        protected ConsumptionDataManager m_mgr;

        /// <summary>
        /// Replaced by each scanned ProductionBarcode; ReloadDocumentData reads it for the
        /// consumption journal.
        /// </summary>
        public Barcode SourceBarcode { get; set; }

        public ProductionController(WMDMStandardFormBase initForm) : base(initForm)
        {

        }

        #region implementation of abstract methods

        public override void InitForm(Barcode sourceBarcode)
        {
            SourceBarcode = sourceBarcode;

            m_mgr = new ConsumptionDataManager();
            View.DataManager = m_mgr;
        }

        /// <summary>
        /// Reservations aren't kept for production, so removal and change return true without doing
        /// anything.
        /// </summary>
        public override bool RemoveDocumentLineReservation(object sender, ReservationEntry entry)
        {
            return true;
        }

        public override bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, decimal dChangeAmount)
        {
            return true;
        }

        /// <summary>
        /// Returns null, so no reservation entry is created.
        /// </summary>
        public override ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
        {
            return null;
        }

        public override void ReloadDocumentData(bool closeOnError)
        {
            if (View != null)
            {
                // The consumption journal can reload only from a stored ProductionBarcode, which
                // supplies its serial, lot, order, line and operation; without one, nothing
                // reloads.
                if ((View as frmProductionOutput) != null)
                {
                    (View as frmProductionOutput).GetOutputData(false, "", true);
                }
                else if ((View as frmConsumptionJournal) != null && SourceBarcode != null && SourceBarcode as ProductionBarcode != null)
                {
                    ProductionBarcode pb = SourceBarcode as ProductionBarcode;
                    (View as frmConsumptionJournal).GetConsumptionJournalAndRefreshScreen(pb.SerialNumber, pb.LotNumber, pb.ProdOrderNumber, pb.ProdOrderLineNumber, pb.Operation);
                }
            }
        }

        public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
        {

        }

        public override bool HandleBarcodeWorkflow(Barcode barcode)
        {
            // Becomes false only if HandleItemBarcode returns false. Exceptions go to the
            // exception handler and are not rethrown, so the caller still receives bOK.
            bool bOK = true;
            try
            {
                // The type checks are separate ifs rather than else-ifs, so each matching branch
                // runs in turn.
                if (barcode as ProductionBarcode != null)
                {
                    // Stored even when the view isn't an output form, so a later reload of the
                    // consumption journal can use it.
                    SourceBarcode = (ProductionBarcode)barcode;
                    if (View as frmProductionOutput != null)
                    {
                        (View as frmProductionOutput).CurrentProductBarcode = (ProductionBarcode)barcode;
                        (View as frmProductionOutput).GetOutputData(false, "", true);
                    }
                }
                if (barcode as ItemBarcode != null)
                {
                    bOK = HandleItemBarcode(barcode as ItemBarcode);
                }
                if (barcode as LPBarcode != null && HelperFunctions.IsLicensePlatingEnabled())
                {
                    LPBarcode lpBarcode = (LPBarcode)barcode;
                    // Stays 0 when no grid row is selected.
                    int iLineNumber = 0;
                    DataRow rowSelected = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                    if (rowSelected != null)
                    {
                        iLineNumber = NavTable.GetLineNo(rowSelected);
                    }
                    HandleLicensePlateScan(lpBarcode, iLineNumber);
                }
            }
            catch (Exception exp)
            {
                Common.ExceptionHandler.GetExceptionHandler().HandleException(exp);
            }

            return bOK;
        }

        /// <summary>
        /// Accepts every item barcode, so HandleBarcodeWorkflow keeps bOK true.
        /// </summary>
        public override bool HandleItemBarcode(Common.Barcode.ItemBarcode itemBarcode)
        {
            return true;
        }

        public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
        {
            try
            {
                LPDocument doc = null;
                bool bAllowDualAssignment = false;
                // Validation of the scanned number is left to the base check, and any exception is
                // reported rather than thrown.
                base.CheckScannedLicensePlate(licensePlate.LicenseNumber, out doc, out bAllowDualAssignment, true);
            }
            catch (Exception exp)
            {
                Common.ExceptionHandler.GetExceptionHandler().HandleException(exp);
            }
        }

        public override void HandleClosing(CancelEventArgs e)
        {
            // The CancelEventArgs is never set, so closing is not cancelled here.
            base.EndupCurrentLicensePlating();
        }

        public override bool CheckToStartLicensePlating(LPDocument lpDoc, out bool bStartLicensePlating)
        {
            bool bContinue = true;
            bStartLicensePlating = false;

            // Only the ConsumptionOutput context uses the production rule; every other context
            // defers to the base. With a null lpDoc the result is continue without starting. A
            // plate that is preposted or posted, or that already has a source number, shows an
            // error and stops. Otherwise plating starts only when the plate has no location or
            // matches the configured one, ignoring case: for example, "MAIN" matches "main" and
            // starts. A different location continues without starting.
            if (View.MenuFormContext == MenuForm.ConsumptionOutput)
            {
                //Production: a new licence plate may only be created when no other documents use the scanned number
                if (lpDoc != null)
                {
                    if (lpDoc.Status == LPDocument.LicensePLateStatus.PREPOSTED
                            || lpDoc.Status == LPDocument.LicensePLateStatus.POSTED)
                    {
                        HelperFunctions.ShowError(string.Format(resn.lp_7, lpDoc.LicenseNumber, lpDoc.getStatusText()));
                        bContinue = false;
                    }
                    else
                    {
                        string sLocation = ConfigManager.Instance.GetLocation();
                        if (string.IsNullOrEmpty(lpDoc.SourceNumber))
                        {
                            if (string.IsNullOrEmpty(lpDoc.LocationCode) || sLocation.Equals(lpDoc.LocationCode, StringComparison.InvariantCultureIgnoreCase))
                            {
                                bStartLicensePlating = true;
                            }
                        }
                        else
                        {
                            HelperFunctions.ShowError(string.Format(resn.lp_24, lpDoc.LicenseNumber, lpDoc.getSourceDocText(), lpDoc.SourceNumber));
                            bContinue = false;
                        }
                    }
                }
            }
            else
            {
                return base.CheckToStartLicensePlating(lpDoc, out bStartLicensePlating);
            }

            return bContinue;
        }
        #endregion
    }
}
