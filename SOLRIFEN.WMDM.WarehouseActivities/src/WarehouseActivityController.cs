/*
 * Drives a warehouse activity screen over a form that derives from WarehouseActivityBaseForm.
 * InitForm picks the activity type from the barcode that opened the screen and reads configuration
 * flags into ConfigurationMode, which this controller shares with the form. It then sets the
 * form's menu and quantity behavior and loads the document through ReloadDocumentData.
 * HandleBarcodeWorkflow routes each scan to the bin, item, license plate or template handler. Item
 * scans, manual quantity edits and reservation edits end in m_mgr.updateWhseActivityLine, followed
 * by a refresh of that line. ShowTakes selects the take or place side of the lines and is set
 * again after every load; HandleClosing may register the document before it raises a close event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
    /// <summary>
    /// Holds the data manager and the shared mode flags, and answers the hooks the standard
    /// controller calls for scans, reservations, quantity edits, lot and serial questions, and
    /// closing.
    /// </summary>
    public class WarehouseActivityController : WMDMStandardController
    {
        /// <summary>
        /// Created fresh in InitForm and handed to the view. Loading, line updates, bin changes,
        /// license plate processing and registration all go through it, so any of those calls made
        /// before InitForm would dereference null.
        /// </summary>
        protected WhseActivityDataManager m_mgr;
        
        /// <summary>
        /// Created once in the constructor and given to the form by reference, so flags set here
        /// later, such as ShowTakes, AutoHandleOnPlace and AutoHandleOnTake, are the same values
        /// the form reads.
        /// </summary>
        protected WarehouseActivityModeConfiguration ConfigurationMode { get; set; }
        /// <summary>
        /// The barcode that opened the screen. Its concrete type picks the activity type in
        /// InitForm and decides in ReloadDocumentData whether to load through the activity path or
        /// the source-document path; getPutAwayDataFromSourceBarcode may replace it with the
        /// barcode of the document the user searched for.
        /// </summary>
        public Barcode SourceBarcode { get; set; }

        /// <summary>
        /// Maps the current activity type to the source document used for new license plates. Each
        /// of the five types listed has exactly one target, for example Take gives
        /// WarehouseTakePut. Any other type, such as Move, and a null ConfigurationMode both return
        /// None.
        /// </summary>
        public override LicensePlating.LPDocument.SourceDocument GetDefaultLicensePlateSourceType()
        {
            LicensePlating.LPDocument.SourceDocument result = LicensePlating.LPDocument.SourceDocument.None;

            if (this.ConfigurationMode != null)
            {
                switch (this.ConfigurationMode.CurrentActivityType)
                {
                    case ActivityBarcode.ActivityType.Pick:
                        result = LicensePlating.LPDocument.SourceDocument.WarehouseTakeReceiveShip;
                        break;
                    case ActivityBarcode.ActivityType.Take:
                        result = LicensePlating.LPDocument.SourceDocument.WarehouseTakePut;
                        break;
                    case ActivityBarcode.ActivityType.Put:
                        result = LicensePlating.LPDocument.SourceDocument.WarehousePlacePut;
                        break;
                    case ActivityBarcode.ActivityType.Place:
                        result = LicensePlating.LPDocument.SourceDocument.WarehousePlacePick;
                        break;
                    case ActivityBarcode.ActivityType.Deliver:
                        result = LicensePlating.LPDocument.SourceDocument.WarehousePlaceReceiveShip;
                        break;
                }
            }

            return result;
        } 
        #region Form & Data Setup

        /// <summary>
        /// Typed access to the base view. Because the getter uses an as-cast, it yields null if the
        /// view is not a WarehouseActivityBaseForm. The loaders need it for _bindingSource1.
        /// </summary>
        public WarehouseActivityBaseForm WarehouseView
        {
            get { return base.View as WarehouseActivityBaseForm; }
            set { base.View = value; }
        }

        /// <summary>
        /// Hands the new configuration to the form before InitForm runs, so the form and the
        /// controller share one configuration object from the start.
        /// </summary>
        public WarehouseActivityController(WarehouseActivityBaseForm activityForm) : base(activityForm)
        {
            this.ConfigurationMode = new WarehouseActivityModeConfiguration();
            activityForm.ConfigurationMode = this.ConfigurationMode;
        }

        // init this into the job form. 
        public override void InitForm(Barcode sourceBarcode)
        {
            // Data from Source Barcode
            this.SourceBarcode = sourceBarcode;

            // this controller should have its own data manager specifically coded for warehouse activity..
            this.m_mgr = new WhseActivityDataManager();
            // The view gets the same manager instance, so data calls made by the form and by this
            // controller share it.
            View.DataManager = this.m_mgr;

            // Activity barcodes keep their own type. Item, transfer and purchase barcodes open in
            // Take mode, and sales barcodes open in Place mode. Any other barcode type leaves
            // CurrentActivityType at the value the new configuration object starts with.
            if (sourceBarcode is ActivityBarcode)
            {
                this.ConfigurationMode.CurrentActivityType = (sourceBarcode as ActivityBarcode).Type;
            }
            else if (sourceBarcode is ItemBarcode)
            {
                this.ConfigurationMode.CurrentActivityType = ActivityBarcode.ActivityType.Take;
            }
            else if (sourceBarcode is TransferBarcode)
            {
                this.ConfigurationMode.CurrentActivityType = ActivityBarcode.ActivityType.Take;
            }
            else if (sourceBarcode is SalesBarcode)
            {
                this.ConfigurationMode.CurrentActivityType = ActivityBarcode.ActivityType.Place;
            }
            else if (sourceBarcode is PurchaseBarcode)
            {
                this.ConfigurationMode.CurrentActivityType = ActivityBarcode.ActivityType.Take;
            }
            // setup the common behavior, it it will override
            ConfigManager cfgMgr = ConfigManager.Instance;
            View.ConfigureCommon(cfgMgr);

            // Only one auto-handle flag is read, and which one depends on the mode: Place and
            // Deliver read "pick_place" into AutoHandleOnPlace, Put reads "move_place" into
            // AutoHandleOnPlace, and Take and Pick read "put_take" into AutoHandleOnTake. The
            // other flag keeps its prior value, and Move sets neither flag.
            switch (this.ConfigurationMode.CurrentActivityType) {
                    
            case ActivityBarcode.ActivityType.Place:
            case ActivityBarcode.ActivityType.Deliver:
    				this.ConfigurationMode.AutoHandleOnPlace = cfgMgr.GetValueAsBool("pick_place");
			        break;
                    
            case ActivityBarcode.ActivityType.Put:
    		    this.ConfigurationMode.AutoHandleOnPlace = cfgMgr.GetValueAsBool("move_place");
		    	break;
                    
            case ActivityBarcode.ActivityType.Take:
            case ActivityBarcode.ActivityType.Pick:
	    		this.ConfigurationMode.AutoHandleOnTake = cfgMgr.GetValueAsBool("put_take");
			     break;

            }

            // Read for every activity type. IsAutoShip depends on it, and every line update and
            // license plate scan passes it on.
            ConfigurationMode.UpdateShipOnPick = cfgMgr.GetValueAsBool("ship_pick", false);

            // Both bin options are loaded whatever the mode, because ShowTakes can flip between
            // the take and place sides later. They must be set before SetupIgnoreBinFlag reads
            // them.
            ConfigurationMode.TakeModeBinHandlingOption = ConfigManager.Instance.GetTakeBinHandlingOption();
            ConfigurationMode.PlaceModeBinHandlingOption = ConfigManager.Instance.GetPlaceBinHandlingOption();

            // ShowTakes is only set by the load at the end of InitForm, so this call sees the
            // value ShowTakes held beforehand; SetCurrentValuesToForm also changes ShowTakes
            // without calling it again.
            SetupIgnoreBinFlag();

            // load the data into the Common Menu. 
            switch (this.ConfigurationMode.CurrentActivityType)
            {
                // Place uses the take/place menu but the pick/deliver quantity behavior, and Pick
                // shares the Take quantity behavior. Move matches no case, so it leaves the menu
                // context and quantity behavior as they were.
                case ActivityBarcode.ActivityType.Place:
                    this.View.MenuFormContext = MenuForm.WarehouseActivityTakePlace;
                    this.View.CurrentFormForQuantityBehavior = FormForScanQuantity.WarehouseActivityPickDeliver;
                    break;
                    
                case ActivityBarcode.ActivityType.Deliver:
                    this.View.MenuFormContext = MenuForm.WarehouseActivityPickDeliver;
                    this.View.CurrentFormForQuantityBehavior = FormForScanQuantity.WarehouseActivityPickDeliver;
                    break;
                    
                case ActivityBarcode.ActivityType.Put:
                    this.View.MenuFormContext = MenuForm.WarehouseActivityPut;
                    this.View.CurrentFormForQuantityBehavior = FormForScanQuantity.WarehouseActivityPut;
                    break;
                    
                case ActivityBarcode.ActivityType.Take:
                    this.View.MenuFormContext = MenuForm.WarehouseActivityTake;
                    this.View.CurrentFormForQuantityBehavior = FormForScanQuantity.WarehouseActivityTake;
                    break;    

                case ActivityBarcode.ActivityType.Pick:
                    this.View.MenuFormContext = MenuForm.WarehouseActivityPick;
                    this.View.CurrentFormForQuantityBehavior = FormForScanQuantity.WarehouseActivityTake;
                    break;
            }

            // Must follow the switch, because the standard menu is built from the MenuFormContext
            // just set.
            this.View.InitializeStandardMenu();
          
            // Loads last, after every flag is in place, and passes false so that a load failure is
            // reported instead of closing the form.
            this.ReloadDocumentData(false);
            
        }

        /// <summary>
        /// Sets IgnoreBins from the bin option of the active side: the take option when ShowTakes
        /// is true, the place option otherwise. IgnoreBins becomes true for any option other than
        /// NoBins. For example, ShowTakes true with EnforceBins gives true, and ShowTakes false
        /// with NoBins gives false. HandleBinBarcode checks a scanned bin against the lines only
        /// while IgnoreBins is false. Nothing changes when ConfigurationMode is null.
        /// </summary>
        public void SetupIgnoreBinFlag()
        {
            if (ConfigurationMode != null)
            {
                if (ConfigurationMode.ShowTakes)
                {
                    if (ConfigurationMode.TakeModeBinHandlingOption != BinHandlingOptions.NoBins)
                    {
                        View.IgnoreBins = true;
                    }
                    else
                    {
                        View.IgnoreBins = false;
                    }
                }
                else
                {
                    if (ConfigurationMode.PlaceModeBinHandlingOption != BinHandlingOptions.NoBins)
                    {
                        View.IgnoreBins = true;
                    }
                    else
                    {
                        View.IgnoreBins = false;
                    }
                }

                // Logs both options, the side and the resulting flag, so the choice can be traced
                // afterwards.
                Loggy.LogDebugFormat("SetupIgnoreBin t[{0}] p[{1}] st[{2}] ib[{3}]", ConfigurationMode.TakeModeBinHandlingOption, ConfigurationMode.PlaceModeBinHandlingOption, ConfigurationMode.ShowTakes, View.IgnoreBins);
            }
        }
        #endregion Form & Data Setup

        /// <summary>
        /// Override to handle barcode scans. 
        /// </summary>
        public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
        {
            // Filled by CheckScannedLicensePlate; it is only read inside the branch where the
            // plate was found.
            LPDocument lpDoc = null;

            try
            {
                bool bAllowDualAssignment = false;
                // Reports whether the plate is already known, and supplies its document and
                // whether it may be assigned to lines in more than one bin. An unknown plate skips
                // everything below without any message here.
                bool bIsAlreadyScanned = CheckScannedLicensePlate(licensePlate.LicenseNumber, out lpDoc, out bAllowDualAssignment, ConfigurationMode.ShowTakes);
                // need to get data from the document.  lines. 
                if (bIsAlreadyScanned)
                {
                    // ask about the data.  and show the data.
                    Dictionary<ItemVariantPair, decimal> dicVariantQty = new Dictionary<ItemVariantPair, decimal>();
                    // Collects the outstanding quantity of every line on the active side, grouped
                    // by item and variant, and passes the result to the plate selection form.
                    decimal outstandingQty = 0;
                    foreach (DataRow row in this.View.DataSetFromNav.LineTable.Rows)
                    {
                        int iActionType = WarehouseActivityBaseForm.GetActionType(row);
                        // Take side: action types below Place while ShowTakes is true. Place side:
                        // action type equal to Place while ShowTakes is false. Lines of the other
                        // side are ignored.
                        if ((iActionType < (int)WhseActionType.Place && ConfigurationMode.ShowTakes) ||
                            (iActionType == (int)WhseActionType.Place && (ConfigurationMode.ShowTakes == false)))
                        {
                            String strBin = NavTable.GetBin(row);
                            // A plate with no bin matches lines in any bin. Otherwise only lines
                            // in the plate's bin count, compared without regard to case, unless
                            // dual assignment lifts the filter.
                            if (string.IsNullOrEmpty(lpDoc.BinCode) ||
                                lpDoc.BinCode.Equals(strBin, StringComparison.CurrentCultureIgnoreCase) || bAllowDualAssignment)
                            {
                                decimal lineQty = 0;
                                decimal lineQtyhandled = 0;
                                decimal lineQtyhandling = 0;
                                View.getQuantitiesFromRow(row, out lineQty, out lineQtyhandled, out lineQtyhandling);
                                // Outstanding is the ordered quantity less everything handled or
                                // in hand. For example, 10 ordered with 3 handled and 2 in hand
                                // gives 5. An over-handled line adds a negative amount to its
                                // group.
                                outstandingQty = lineQty - (lineQtyhandling + lineQtyhandled);
                                bool bIsVarianExisted = false;
                                ItemVariantPair keyedVariant = null;
                                String rowItem = NavTable.GetItem(row);
                                String rowVariant = NavTable.GetVariant(row);
                                // Looks for an existing key by comparing item and variant without
                                // regard to case, so "ab" and "AB" fold into one entry. For
                                // example, two lines of the same item and variant with 4 and 6
                                // outstanding end as one entry of 10.
                                foreach (ItemVariantPair key in dicVariantQty.Keys)
                                {
                                    if (rowItem.Equals(key.ItemNumber, StringComparison.CurrentCultureIgnoreCase) &&
                                        rowVariant.Equals(key.VariantCode, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        bIsVarianExisted = true;
                                        keyedVariant = key;
                                    }
                                }

                                if (bIsVarianExisted)
                                {
                                    dicVariantQty[keyedVariant] = dicVariantQty[keyedVariant] + outstandingQty;
                                }
                                else
                                {
                                    keyedVariant = new ItemVariantPair();
                                    keyedVariant.ItemNumber = rowItem;
                                    keyedVariant.VariantCode = rowVariant;
                                    dicVariantQty[keyedVariant] = outstandingQty;
                                }

                            }
                        }
                    }

                    // No qualifying line on this side and bin: the user sees an error naming the
                    // current bin and the plate, and the scan stops.
                    if (dicVariantQty.Count == 0)
                    {
                        HelperFunctions.ShowError(string.Format(resn.lp_28, View.GetCurrentBinCode(), lpDoc.LicenseNumber));
                        return;
                    }

                    // The selection form is skipped for dual-assignment plates. Its result
                    // replaces bIsAlreadyScanned, so a false result stops processing before any
                    // data changes.
                    if (!bAllowDualAssignment)
                    {
                        if (View.NeedToShowLPSelectForm())
                        {
                            bIsAlreadyScanned = LPDataManager.getInstance().showLPSelectForm(lpDoc, dicVariantQty, false, View);
                        }
                    }

                    if (bIsAlreadyScanned)
                    {
                        // Lines are auto-handled when either auto flag is on. The current bin and
                        // the view's override bin are passed along for the data manager to place
                        // the plate's contents.
                        CommonFunctions.ShowWaitCursor();
                        // Only Process when We actually want to do autoHandle
                        m_mgr.processWhseActivityLPScan(
                            this.View.DataSetFromNav, 
                            this.View.GetCurrentBinCode(),
                            lpDoc, optionalSpecificLineNo,
                            this.ConfigurationMode.AutoHandleOnPlace || this.ConfigurationMode.AutoHandleOnTake,
                            ConfigurationMode.UpdateShipOnPick,  
                            ConfigurationMode.ShowTakes,
                            View.OverrideBin);
                        String docNumber = View.GetStandardDocumentNumber();

                        // Reloads through the activity path with a barcode built from the current
                        // document number, even if the screen was opened from a non-activity
                        // barcode. It passes false, so a reload failure does not close the form.
                        this.getWarehouseActivityData(new ActivityBarcode(docNumber, ConfigurationMode.CurrentActivityType), false);
                        CommonFunctions.ShowDefaultCursor();
                    }
                }

            }
            catch (Exception err)
            {
                // Any failure in the scan, including exceptions from the selection form or the
                // data manager, is reported here and not rethrown.
                ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
            }

        }

        /// <summary>
        /// Validates a plate only on the place side (ShowTakes false). It returns true after those
        /// checks pass, and false on the take side where nothing is checked. Auto-place mode
        /// rejects the plate outright. Otherwise it rejects a plate whose source document differs
        /// from the header number, and a plate already assigned to any place line. Each rejection
        /// is an exception carrying a resource message.
        /// </summary>
        public override bool CheckPlaceModeLP(LPDocument lpDoc)
        {
            bool skipRestOfStuff = false;

            if (ConfigurationMode.ShowTakes == false)
            {
                if (ConfigurationMode.AutoHandleOnPlace)
                {
                    throw new Exception(Resources.resn.whse_act_30);
                }
                else
                {
                    // The header type is the first header row's "Type" column converted to an
                    // integer, so an empty header table throws here.
                    HeaderDocumentType headerDocType = (HeaderDocumentType)Convert.ToInt32(this.View.DataSetFromNav.HeaderTable.Rows[0]["Type"].ToString());

                    //To enable Put Away and Movement in the same screen
                    //in the case configuration "Auto take on Take is ON".
                    if (((headerDocType == HeaderDocumentType.WarehousePutAway) ||
                        (headerDocType == HeaderDocumentType.InventoryPutAway)) &&
                        this.ConfigurationMode.AutoHandleOnTake)
                    {
                        //Do nothing
                    }
                    else
                    {
                        // The plate's source number must match the header "No." without regard to
                        // case, otherwise the plate belongs to another document.
                        if (!lpDoc.SourceNumber.Equals(
                            this.View.DataSetFromNav.HeaderTable.Rows[0]["No."].ToString(),
                            StringComparison.CurrentCultureIgnoreCase))
                        {
                            throw new Exception(string.Format(resn.lp_30, lpDoc.LicenseNumber));
                        }
                        foreach (DataRow row in this.View.DataSetFromNav.LineTable.Rows)
                        {
                            int iActionType = WarehouseActivityBaseForm.GetActionType(row);
                            if (iActionType == (int)WhseActionType.Place)
                            {
                                if (lpDoc.isSrcLineAssigned(NavTable.GetLineNo(row)))
                                {
                                    throw new Exception(string.Format(resn.lp_24, lpDoc.LicenseNumber, lpDoc.getSourceDocText(), lpDoc.SourceNumber));
                                }
                            }
                        }
                    }

                    skipRestOfStuff = true;
                }
            }
            return skipRestOfStuff;
        }

        /// <summary>
        /// Always returns false. The only effect is the exception when the take side is shown while
        /// auto-take is on, which mirrors the auto-place rejection in CheckPlaceModeLP.
        /// </summary>
        public override bool CheckTakeModeLP(LPDocument lpDoc)
        {
            bool skipRestOfStuff = false;

            if ((ConfigurationMode.ShowTakes)
                &&
                (ConfigurationMode.AutoHandleOnTake))
            {
                throw new Exception(resn.whse_act_31);
            }

            return skipRestOfStuff;
        }

        /// <summary>
        /// True when the take side is shown with auto-place on, so handling the take also completes
        /// the place. It is also true when IsAutoShip holds for the row, whatever side is shown.
        /// </summary>
        protected bool IsAutoPlace(DataRow row)
        {
            return ((ConfigurationMode.ShowTakes && ConfigurationMode.AutoHandleOnPlace) || IsAutoShip(row));
        }

        /// <summary>
        /// True only on the place side with auto-take on, so placing a line also completes its
        /// take.
        /// </summary>
        protected bool IsAutoTake() { return (ConfigurationMode.ShowTakes == false && ConfigurationMode.AutoHandleOnTake); }
        
        /// <summary>
        /// With no row, the answer is ship-on-pick on and a WarehousePick header. With a row,
        /// ship-on-pick must be on, the line must be a shipment line or come from a sales source,
        /// and the header must be an inventory or warehouse pick. For example, an InventoryPick
        /// header with a sales line gives true, but the same header with a null row gives false.
        /// </summary>
        protected bool IsAutoShip(DataRow row)
        {
            int HeaderDocType = Convert.ToInt32(View.DataSetFromNav.HeaderTable.Rows[0]["Type"].ToString());

            if (row == null)
            {
                return (ConfigurationMode.UpdateShipOnPick && (HeaderDocType == (int)HeaderDocumentType.WarehousePick));
            }

            if(	ConfigurationMode.UpdateShipOnPick )
		    {
                if ((Convert.ToInt32(row["Whse. Document Type"].ToString()) == (int)WhseDocumentType.Shipment)
                    || (Convert.ToInt32(row["Source Document"].ToString()) == (int)SourceDocumentType.Sales))
                {
                    return ( (HeaderDocType == (int)HeaderDocumentType.InventoryPick) 
                        || (HeaderDocType == (int)HeaderDocumentType.WarehousePick));
                }
            }

            return false;
        }

        /// <summary>
        /// Lets the form's standard handler find the matching line, then writes the scanned
        /// quantity to that line. Returns whether a line was found.
        /// </summary>
        public override bool HandleItemBarcode(ItemBarcode itemBarcode)
        {
            Hashtable ctx = this.View.FormContext; 

            DataRow selectedRow = null;
            decimal qtyToScan = 0, quantity = 0, quantityToHandle = 0;
            // Only the list view asks the standard handler to set the quantity; the card view does
            // not.
            bool setQuantity = (this.View.DisplayMode == DisplayMode.DisplayModeList);

            // The counter increases whenever an error is shown. Comparing it after the handler
            // ensures the generic "no line found" message appears only if the handler showed no
            // error of its own.
            int prevError = HelperFunctions.CountOfErrorsShownToUser;
            bool hasFoundALine = this.View.StandardOnItemBarcodeHandler(
                this.View.DocumentDataGrid, 
                ref itemBarcode, 
                ref ctx, 
                out selectedRow, 
                out qtyToScan, 
                out quantityToHandle, 
                setQuantity
            );
            

            if ((selectedRow == null) && (hasFoundALine == false) && (HelperFunctions.CountOfErrorsShownToUser <= prevError))
            {
                HelperFunctions.ShowError(string.Format(resn.common_no_line_found_cannot_do_anything, (itemBarcode == null ? string.Empty : itemBarcode.OriginalBarcode)));
            }

            if (hasFoundALine)
            {
                // The scanned amount is added to the line's current to-handle amount, and the sum
                // is what gets written. For example, scanning 1 onto a line with 2 already to
                // handle writes 3.
                decimal quantityToSet = qtyToScan + quantityToHandle;
                QuantityFormDefaultValues qformDefaults = this.View.CurrentFormDefaultBehavior;

                
                // if we're in the form for quantity behavior, it should be one by one only.  qtyToScan will give it full quantity.  no code change needed.
                
                int iLineNumber = NavTable.GetLineNo(selectedRow);
                CommonFunctions.ShowWaitCursor();
                // The auto flag is true when IsAutoTake or IsAutoPlace holds for the line. The
                // plate number is empty when no plate is being filled. The same argument pattern
                // is used by every updateWhseActivityLine call in this class.
                m_mgr.updateWhseActivityLine(
                    View.DataSetFromNav, 
                    iLineNumber, 
                    itemBarcode, 
                    quantityToSet, 
                    ((IsAutoTake() || IsAutoPlace(selectedRow))? true : false), 
                    ConfigurationMode.UpdateShipOnPick,
                    (View.LicensePlateAddTo == null ? "" :  View.LicensePlateAddTo.LicenseNumber),
                    ctx);

                this.View.UpdateDisplay(iLineNumber);
                CommonFunctions.ShowDefaultCursor();
            }
            return hasFoundALine;
        }

        /// <summary>
        /// Works on the grid's selected row, not on sender. It returns the reservation entry that
        /// matches the given lot or serial after the update, or null when no row is selected or the
        /// update fails.
        /// </summary>
        public override ReservationEntry AddDocumentLineReservation (object sender, String itemNumber, String variant, String lotNumber, String serial, decimal userEnteredQuantity, string expiryDate)
        {
            ReservationEntry retResEntry = null;

            try
            {
                // get current row, 
                DataRow row = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);
                if (row != null)
                {
                    // get current line number
                    int iLineNumber = NavTable.GetLineNo(row);

                    // get all qty from it. from the current line.
                    decimal qty, qtyhandled, qtyhandling;
                    // The out arguments here are ordered ordered, in hand, handled, which differs
                    // from the order used in HandleLicensePlateScan and isExemptItemInList.
                    this.View.getQuantitiesFromRow(row, out qty, out qtyhandling, out qtyhandled);
                    // New to-handle amount = current amount in hand + the user's entry.
                    // Outstanding = ordered − handled − that amount. For example, 10 ordered, 4
                    // handled, 3 in hand and 4 entered gives to-handle 7 and outstanding −1, which
                    // throws under NormalCheck. Other validation behaviors accept it.
                    decimal quantityToHandle = qtyhandling + userEnteredQuantity;
                    decimal outstandingQty = qty - qtyhandled - quantityToHandle;

                    if (View.CurrentFormDefaultBehavior.QuantityValidationBehavior == QuantityValidationBehavior.NormalCheck)
                    {
                        if (outstandingQty < 0)
                        {
                            throw new Exception(resn.exceed_number);
                        }
                    }
                    
                    // The tracking data the user entered goes on a fresh item barcode, so the data
                    // manager records it on the line.
                    ItemBarcode itemBarcode = new ItemBarcode(itemNumber);
                    itemBarcode.VariantCode = variant;
                    itemBarcode.LotNumber = lotNumber;
                    itemBarcode.SerialNumber = serial;
                    itemBarcode.ExpirationDate = expiryDate;
                    CommonFunctions.ShowWaitCursor();
                    m_mgr.updateWhseActivityLine(
                        View.DataSetFromNav, 
                        iLineNumber, 
                        itemBarcode,
                        quantityToHandle, 
                        ((IsAutoTake() || IsAutoPlace(row))? true : false), 
                        ConfigurationMode.UpdateShipOnPick,
                        (View.LicensePlateAddTo == null ? "" :  View.LicensePlateAddTo.LicenseNumber),
                        this.View.FormContext
                    );
                    CommonFunctions.ShowDefaultCursor();
                    // Read after the update so that the returned entry reflects the new state of
                    // the line.
                    retResEntry = View.DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(iLineNumber, lotNumber, serial);

                    this.View.UpdateDisplay(iLineNumber);
                }
            }
            catch (Exception err)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
            }

            return retResEntry;
        }

        /// <summary>
        /// Lowers the selected line's Qty. to Handle by the removed entry's quantity. Returns false
        /// only when the update throws, and true when no row is selected.
        /// </summary>
        public override bool RemoveDocumentLineReservation (object sender, ReservationEntry entry)
        {
            DataRow row = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);

            if (row != null)
            {
                int iLineNumber = NavTable.GetLineNo(row);
                
                bool lotTracked = NavTable.GetIsWarehouseLotTracked(row);
                bool serialTracked = NavTable.GetIsWarehouseSerialTracked(row);
                
                try
                {
                    ItemBarcode itemBarcode = entry.createDefaultItemBarcode();
                    
                    // For lot- or serial-tracked lines the barcode carries no lot or serial, so
                    // the update applies to the line quantity and not to one tracking value.
                    if ( ( serialTracked ) || (lotTracked))
                    {
				        itemBarcode.SerialNumber = "";
				        itemBarcode.LotNumber = "";
                    }

                    CommonFunctions.ShowWaitCursor();
                    // The new amount is Qty. to Handle minus |QtyBase / QtyPerUOM|, which converts
                    // the entry back into the line's unit. For example, 6 to handle with QtyBase
                    // −4 and QtyPerUOM 2 gives 6 − 2 = 4. A QtyPerUOM of zero makes the decimal
                    // division throw, and the catch below returns false.
                    m_mgr.updateWhseActivityLine(
                        View.DataSetFromNav, 
                        iLineNumber, 
                        itemBarcode,
                        (Convert.ToDecimal(row["Qty. to Handle"].ToString()) - Math.Abs((entry.QtyBase  / entry.QtyPerUOM))), 
                        ((IsAutoTake() || IsAutoPlace(row))? true : false), 
                        ConfigurationMode.UpdateShipOnPick,
                        (View.LicensePlateAddTo == null ? "" :  View.LicensePlateAddTo.LicenseNumber),
                        this.View.FormContext
                    );
                    CommonFunctions.ShowDefaultCursor();
                    this.View.UpdateDisplay(iLineNumber);
                }
                catch (Exception err)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds dChangeAmount, which may be negative, to the selected line's Qty. to Handle under
        /// the entry's item barcode. The return values follow the same rules as
        /// RemoveDocumentLineReservation.
        /// </summary>
        public override bool ChangeDocumentLineReservation (object sender, ReservationEntry entry, decimal dChangeAmount)
        {
            DataRow row = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);

            if (row != null)
            {
                int iLineNumber = NavTable.GetLineNo(row);

                try
                {

                    CommonFunctions.ShowWaitCursor();
                    m_mgr.updateWhseActivityLine(
                        View.DataSetFromNav, 
                        iLineNumber, 
                        entry.createDefaultItemBarcode(),
                        (Convert.ToDecimal(row["Qty. to Handle"].ToString()) + dChangeAmount), 
                        ((IsAutoTake() || IsAutoPlace(row))? true : false), 
                        ConfigurationMode.UpdateShipOnPick,
                        (View.LicensePlateAddTo == null ? "" :  View.LicensePlateAddTo.LicenseNumber),
                        this.View.FormContext
                    );
                    CommonFunctions.ShowDefaultCursor();
                    this.View.UpdateDisplay(iLineNumber);
                }
                catch (Exception err)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens the manual quantity dialog for a line, in this order: unscanned lines stop with an
        /// error, auto-handled sides stop with a message, then a lot/serial form, reservation
        /// dialog or plain quantity form is chosen.
        /// </summary>
        public override void ChangeQuantityOnRow(DataRow row)
        {

            decimal qty, qtyhandled, qtyhandling;

            this.View.getQuantitiesFromRow(row, out qty, out qtyhandling, out qtyhandled);

            bool lotTracked     = this.View.requirelotNumbers(row);
            bool serialTracked  = this.View.requiresSerialNumbers(row);
            int iLineNumber     = NavTable.GetLineNo(row);
            bool bLineScanned   = GetLineScannedStatus(row);

            // There will not need to prompt confirm for any line which is NOT scanned. 
            if (!bLineScanned)
            {
                ShowLineNotScannedError();
                return;
            }

            // The warehouse-level tracking flags come from the item tracking code and are separate
            // from the line-level lotTracked and serialTracked flags above.
            bool isWhseSerialTracked = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Warehouse Tracking");
            bool isWhseLotTracked = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Warehouse Tracking");
            
            // Manual edits are blocked where lines are handled automatically: the place side under
            // auto-place and the take side under auto-take. These are the same combinations
            // CheckPlaceModeLP and CheckTakeModeLP reject for plates.
            if (ConfigurationMode.AutoHandleOnPlace && ConfigurationMode.ShowTakes == false)
            {
                HelperFunctions.ShowInfo(resn.whse_act_30);
                return;
            }
            else if (ConfigurationMode.AutoHandleOnTake && ConfigurationMode.ShowTakes)
            {
                HelperFunctions.ShowInfo(resn.whse_act_31);
                return;
            }

            string sDescription = NavTable.GetDescription(row);
            string sItemNumber  = NavTable.GetItem(row);

            ItemBarcode itemBarcode = new ItemBarcode(sItemNumber);
            itemBarcode.Description = sDescription;
            // Fills in item details before the form behavior and default unit are derived from
            // this barcode.
            MiscDataManager.getInstance().UpdateItemDetails(itemBarcode);
            
            // The initial value is replaced at once by the behavior the view derives for the item.
            ManualQuantityBehavior qtyFormBehavior = ManualQuantityBehavior.UomAllowOneForEachScan;
            QuantityFormDefaultValues defaultFormBehavior = this.View.GetDefaultFormBehavior(itemBarcode);
            qtyFormBehavior = defaultFormBehavior.ManualQuantityBehavior;
            string defaultUOM = this.View.GetDefaultUOM(defaultFormBehavior, itemBarcode, row);
            decimal defaultQuantity = this.View.GetDefaultQuantityForManual(defaultFormBehavior, row, defaultUOM);
            

            // Tracked lines use the lot/serial form when CheckToShowEnterLotSerialForm agrees.
            // Otherwise Pick, Deliver, and auto-ship Place lines open the item tracking dialog
            // when the line already has reservation entries, and the plain quantity form when it
            // has none. Untracked lines always use the quantity form.
            if (lotTracked || serialTracked)
            {
                if (CheckToShowEnterLotSerialForm(lotTracked, serialTracked, isWhseLotTracked, isWhseSerialTracked))
                {
                    showEnterLotSerialForm(row, lotTracked, serialTracked, itemBarcode, iLineNumber, defaultQuantity, qtyFormBehavior, defaultUOM);
                }
                else
                {
                    if (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Pick ||
                        ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Deliver ||
                        (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Place && this.IsAutoShip(row)))
                    {
                        bool bNeedShowReservationDialog = (this.View.DataSetFromNav.LineTable.getReservationEntries(iLineNumber).Count > 0);
                        if (bNeedShowReservationDialog)
                        {
                            this.View.ShowItemTrackingForm(
                                row, 
                                true, 
                                false,
                                ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Pick ? ExpiryDateOption.PickActivity : ExpiryDateOption.PlaceActivity, 
                                bLineScanned, 
                                true, 
                                bLineScanned, 
                                false, 
                                defaultQuantity, 
                                defaultUOM);
                        }
                        else
                        {
                            showQuantityForm(row, qty, qtyhandling, qtyhandled, iLineNumber, itemBarcode, defaultQuantity, qtyFormBehavior, defaultUOM);
                        }
                    }
                    else
                    {
                        showQuantityForm(row, qty, qtyhandling, qtyhandled, iLineNumber, itemBarcode, defaultQuantity, qtyFormBehavior, defaultUOM);
                    }
                }
            }
            else if (bLineScanned)
            {
                showQuantityForm(row, qty, qtyhandling, qtyhandled, iLineNumber, itemBarcode, defaultQuantity, qtyFormBehavior, defaultUOM);
            }
            
            // Runs after every branch that got this far, including a form the user cancelled.
            UpdateLicensePlateBinWhenChangeQty(row);
        }

        /// <summary>
        /// Asks for a quantity and writes it to the line. The maximum is ordered minus handled,
        /// converted to the default unit for the two unit-aware behaviors. For example, 12 ordered
        /// with 5 handled allows up to 7 in the line's unit. OneForEachScan skips the dialog and
        /// writes 1. Cancelling writes nothing.
        /// </summary>
        private void showQuantityForm(DataRow row, decimal quantity, decimal quantityToHandle, decimal quantityHandled, int iLineNumber, ItemBarcode itemBarcode,
            decimal defaultQuantity, ManualQuantityBehavior quantityBehavior, string defaultUOM)
        {
            decimal qtyInput = defaultQuantity;

            decimal outstandingQty = quantity - quantityHandled;

            if (quantityBehavior == ManualQuantityBehavior.UomAllow || quantityBehavior == ManualQuantityBehavior.UomAllowOneForEachScan)
            {
                outstandingQty = this.View.GetConvertedQuantity(itemBarcode.ItemNumber, outstandingQty, NavTable.GetUOM(row), defaultUOM);
            }

            bool bQuantityAccepted = true;
            
            if (quantityBehavior != ManualQuantityBehavior.OneForEachScan)
            {
                // The dialog comes from the extensibility manager, so optional interfaces are
                // tested before the extra setup is applied.
                IWMDMEnterQuantityForm qtyForm = ExtensibilityManager.Instance.GetEnterQuantityDialog(itemBarcode.ItemNumber, itemBarcode.Description, ConfigManager.Instance.GetAllowDecimals(), row, this.View.FormContext, itemBarcode);
                
                qtyForm.Quantity = defaultQuantity;
                qtyForm.MinValue = 0;
                qtyForm.MaxValue = outstandingQty;

                if (qtyForm is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(this.View, qtyForm as IWMDMQuantityValidation);
                }

                if (qtyForm is IWMDMUnitOfMeasureSupport)
                {
                    (qtyForm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                }

                if (qtyForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                {
                    qtyInput = qtyForm.Quantity;
                }
                else 
                {
                    bQuantityAccepted = false;
                }

                // Only forms that are EnvironmentAwareForm are disposed here; other
                // implementations are left as they are.
                if (qtyForm is EnvironmentAwareForm)
                {
                    (qtyForm as EnvironmentAwareForm).Dispose();
                }
            }
            else
            {
                qtyInput = 1;
            }
                        
            if (bQuantityAccepted)
            {
                this.tryToUpdateWarehouseActivityLine(row, iLineNumber, itemBarcode, qtyInput);
            }
        }

        /// <summary>
        /// Shared by both manual forms: writes the quantity, then refreshes the line. A failure is
        /// reported here and not rethrown, so the caller continues.
        /// </summary>
        private void tryToUpdateWarehouseActivityLine(DataRow row, int iLineNumber, ItemBarcode itemBarcode, decimal qtyInput)
        {
            try
            {
                CommonFunctions.ShowWaitCursor();
                m_mgr.updateWhseActivityLine(View.DataSetFromNav, iLineNumber, itemBarcode, qtyInput,
                        ((IsAutoPlace(row) || IsAutoTake()) ? true : false), ConfigurationMode.UpdateShipOnPick,
                        (View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber), 
                        this.View.FormContext);
                CommonFunctions.ShowDefaultCursor();
                this.View.UpdateDisplay(iLineNumber);
            }
            catch (Exception err)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
            }
        }
        /// <summary>
        /// Same flow as showQuantityForm, but it also collects lot, serial and expiry date. Its
        /// maximum is the full line quantity, not the outstanding amount, converted to the default
        /// unit when the behavior is unit-aware.
        /// </summary>
        private void showEnterLotSerialForm(DataRow row, bool isLotTracked, bool isSerialTracked, ItemBarcode itemBarcode, int iLineNumber,
                decimal defaultQuantity, ManualQuantityBehavior quantityBehavior, string defaultUOM)
        {
            decimal qtyInput = defaultQuantity;
            decimal maxVal = NavTable.GetQuantity(row);

            if (quantityBehavior == ManualQuantityBehavior.UomAllow || quantityBehavior == ManualQuantityBehavior.UomAllowOneForEachScan)
            {
                maxVal = this.View.GetConvertedQuantity(itemBarcode.ItemNumber, maxVal, NavTable.GetUOM(row), defaultUOM);
            }

            bool bQuantityAccepted = true;
            
            if (quantityBehavior != ManualQuantityBehavior.OneForEachScan)
            {
                IWMDMItemTrackingQuantityForm qtyForm = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(
                    true, isLotTracked, isSerialTracked, row, this.View.FormContext, itemBarcode);
                qtyForm.AllowQtyChange = true;
                qtyForm.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
                qtyForm.MaxValue = maxVal;
                qtyForm.Quantity = defaultQuantity;
                WMDMStandardFormBase.SetupCommonEnterLotSerialBehavior(this.View, isSerialTracked, isLotTracked, true, qtyForm);

                WMDMStandardFormBase.SetupDefaultLotSerialFromRow(this.View, isSerialTracked, isLotTracked, qtyForm);

                if (qtyForm is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(this.View, qtyForm as IWMDMQuantityValidation);
                }
                if (qtyForm is IWMDMUnitOfMeasureSupport)
                {
                    (qtyForm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                }
                if (qtyForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                {
                    // Tracking values are copied onto the barcode only on OK, so a cancelled
                    // dialog leaves the barcode untouched.
                    itemBarcode.SerialNumber = qtyForm.SerialNumber;
                    itemBarcode.LotNumber = qtyForm.LotNumber;
                    itemBarcode.ExpirationDate = qtyForm.ExpirationDate;

                    qtyInput = qtyForm.Quantity;
                }
                else
                {
                    bQuantityAccepted = false;
                }

                if (qtyForm is EnvironmentAwareForm)
                {
                    (qtyForm as EnvironmentAwareForm).Dispose();
                }
            }
            else
            {
                qtyInput = 1;
            }

            if (bQuantityAccepted)
            {
                this.tryToUpdateWarehouseActivityLine(row, iLineNumber, itemBarcode, qtyInput);
            }
        }

        /// <summary>
        /// Intentionally empty: this controller performs quantity changes through
        /// ChangeQuantityOnRow and the reservation methods instead.
        /// </summary>
        public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
        {
        }

        /// <summary>
        /// Loads the document when the screen was opened from something other than an activity
        /// barcode. An item barcode first asks the user to search for a source document. An empty
        /// answer throws before anything is loaded. A non-empty answer replaces SourceBarcode with
        /// the parsed result. The item number is passed on, and is also used afterwards to select a
        /// bin-exempt line.
        /// </summary>
        protected void getPutAwayDataFromSourceBarcode()
        {
            String  sourceDocNum    = string.Empty;
            string  itemBarcode     = string.Empty;

            if (SourceBarcode is ItemBarcode)
            {
                ItemBarcode bcItem = (SourceBarcode as ItemBarcode);
                itemBarcode = bcItem.ItemNumber;
                string sourceDocNumber = m_mgr.PromptUserSearchWithEvent(bcItem, this.View.FormContext);
                if (!string.IsNullOrEmpty(sourceDocNumber))
                {
                    SourceBarcode = BarcodeFactory.getBarcode(sourceDocNumber);
                    if (SourceBarcode is DocumentBarcode)
                    {
                        sourceDocNum = (SourceBarcode as DocumentBarcode).DocumentNumber;
                    }
                    else
                    {
                        sourceDocNum = string.Empty;
                    }
                }
                else
                {
                    throw new Exception(resn.whse_act_1);
                }
            }
            
            try
            {
                // Cleared before loading, so a failed load leaves the view with no data set rather
                // than stale data from the previous document.
                this.View.DataSetFromNav = null;

                this.View.DataSetFromNav = m_mgr.GetDocumentFromSourceDocument(itemBarcode, SourceBarcode, true);
                DataGridManager.CreateStandardLineGridView(this.View, this.View.DocumentDataGrid);

                WarehouseView._bindingSource1.DataSource = View.DataSetFromNav.LineTable;
                this.View.DocumentDataGrid.DataSource = WarehouseView._bindingSource1;
            }
            catch (Exception err)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
            }

            // base on config itself
            ConfigurationMode.ShowTakes = (ConfigurationMode.AutoHandleOnTake == false); 
            
            this.View.UpdateDisplay(-1);

            // When the screen was opened from an item barcode, the matching bin-exempt line is
            // selected and flagged as scanned, where the table has a Scanned column.
            if (!itemBarcode.Equals(""))
            {
                if (isExemptItemInList(itemBarcode, true))
                {
                    DataRow row = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);
                    if (row != null)
                    {
                        if (row.Table != null && row.Table is NavTable && (row.Table as NavTable).HasScannedColumn)
                        {
                            row["Scanned"] = true;
                        }
                    }
                }
            }    
        }

        /// <summary>
        /// Auto-registers on close when the configuration key for the header type is on and the
        /// document was not already registered or marked as posted. If registration fails, Yes lets
        /// the close go ahead and No keeps the form open. Other header types never register here.
        /// </summary>
        public override void HandleClosing(CancelEventArgs e)
        {
            bool needToRegister = false;
            if (this.View.DataSetFromNav != null)
            {
                HeaderDocumentType headerDocType = (HeaderDocumentType)Convert.ToInt32(this.View.DataSetFromNav.HeaderTable.Rows[0]["Type"].ToString());

                switch (headerDocType)
                {
                    case HeaderDocumentType.WarehousePutAway:
                    case HeaderDocumentType.InventoryPutAway:
                        needToRegister = ConfigManager.Instance.GetValueAsBool("auto_reg_put", false);
                        break;

                    case HeaderDocumentType.WarehousePick:
                    case HeaderDocumentType.InventoryPick:
                        needToRegister = ConfigManager.Instance.GetValueAsBool("auto_reg_pick", false);
                        break;

                    case HeaderDocumentType.WarehouseMove:
                        needToRegister = ConfigManager.Instance.GetValueAsBool("auto_reg_move", false);
                        break;
                }
                
                if (needToRegister && ConfigurationMode.PostedManually == false)
                {
                    if (!registerDocument())
                    {
                        DialogResult result = HelperFunctions.ShowConfirm(resn.whse_act_23);
                        if (result == DialogResult.Yes)
                        {
                            e.Cancel = false;
                        }
                        else
                        {
                            e.Cancel = true;
                        }                       
                    }
                }
            }
			// Nothing more is done when the user keeps the form open.
			if (e.Cancel)
				return;
			// License plating is ended only once the close is certain, before the close event is
			// raised.
			base.EndupCurrentLicensePlating();
          
            Hashtable ctx = new Hashtable();
            // The document number comes from the source barcode when it is a document barcode, and
            // from the view's standard number otherwise. ReloadDocumentData resolves it the same
            // way.
            string doc_num = (
                (this.SourceBarcode is DocumentBarcode)
                ? (this.SourceBarcode as DocumentBarcode).DocumentNumber
                : string.Empty
            );

            if (string.IsNullOrEmpty(doc_num))
            {
                doc_num = this.View.GetStandardDocumentNumber();
            }

            ctx["doc_num"] = doc_num;
            ctx["Document Type"] = 5766;
            ctx["details"] = String.Format(resn.close_document, doc_num);
            
            MiscDataManager.getInstance().GenericEvent(971, ctx);

        }

        /// <summary>
        /// Returns false when no document is loaded or registration throws; the error is reported,
        /// not rethrown. Success sets PostedManually, so HandleClosing will not register a second
        /// time.
        /// </summary>
        private bool registerDocument()
        {
            // Cannot Close Job
            if (this.View.DataSetFromNav == null)
            {
                return false;
            }

            bool retVal = false;
            try
            {
                CommonFunctions.ShowWaitCursor();
                m_mgr.registerWhseDocument(this.View.DataSetFromNav);
                CommonFunctions.ShowDefaultCursor();
                retVal = true;
                ConfigurationMode.PostedManually = true;
            }
            catch (Exception err)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
            }

            return retVal;
        }

        /// <summary>
        /// Only an ActivityBarcode source reloads through the activity path, using the current
        /// activity type. Every other source, including a document barcode that replaced an item
        /// barcode, goes through getPutAwayDataFromSourceBarcode, which ignores closeOnError.
        /// </summary>
        public override void ReloadDocumentData(bool closeOnError)
        {
            String docNumber = (
                (this.SourceBarcode is DocumentBarcode) 
                ? (this.SourceBarcode as DocumentBarcode).DocumentNumber
                : string.Empty
            );

            if (string.IsNullOrEmpty(docNumber))
            {
                docNumber = this.View.GetStandardDocumentNumber();
            }
               
            if (this.SourceBarcode is ActivityBarcode)
            {
                this.getWarehouseActivityData(new ActivityBarcode(docNumber, ConfigurationMode.CurrentActivityType), closeOnError);
            }
            else
            {
                this.getPutAwayDataFromSourceBarcode();
            }
        }

        /// <summary>
        /// Replaces the view's data with the activity document, rebinds the grid and syncs an open
        /// card view. Then it sets ShowTakes from the activity type and refreshes everything.
        /// </summary>
        protected void getWarehouseActivityData(ActivityBarcode bcActivity, bool closeOnError)
        {
            try
            {
                this.View.DataSetFromNav = null;
                this.View.DataSetFromNav = m_mgr.GetWarehouseActivityDocument(bcActivity, true);

                DataGridManager.CreateStandardLineGridView(this.View, this.View.DocumentDataGrid);

                WarehouseView._bindingSource1.DataSource = View.DataSetFromNav.LineTable;
                this.View.DocumentDataGrid.DataSource = WarehouseView._bindingSource1;

                if (this.View.DisplayMode == DisplayMode.DisplayModeCard && this.View.CardViewForm != null)
                {
                    this.View.CardViewForm.DataSetFromNav = this.View.DataSetFromNav;
                    this.View.CardViewForm.UpdateDisplay(this.View.LastSelectedLineNo);
                }
            }
            catch (Exception err)
            {
                // With closeOnError the form closes at once. PostedManually is set first so
                // HandleClosing skips auto-registration, and ShowTakes is left unchanged. Without
                // it, the error is reported and the code below still runs.
                if (closeOnError)
                {
                    ConfigurationMode.PostedManually = true; // setting it to true so it wont ask the confirmation dialog on the closing
                    View.Close();
                    return;
                }
                else
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
                }
            }

            // Pick opens on the place side and Deliver on the take side. Every other type shows
            // the take side unless auto-take is on.
            if (bcActivity.Type == ActivityBarcode.ActivityType.Pick)
            {
                ConfigurationMode.ShowTakes = false;
            }
            else if (bcActivity.Type == ActivityBarcode.ActivityType.Deliver)
            {
                ConfigurationMode.ShowTakes = true;
            }
            else
            {
                ConfigurationMode.ShowTakes = (ConfigurationMode.AutoHandleOnTake == false); 
            }
            
            this.View.UpdateDisplay(-1);
        }

		/// <summary>
		/// Each barcode type is tested in its own if, not an else chain. The return value comes
		/// from the bin or item handler; license plate and template scans leave it at true. An
		/// exception is reported and the current value is returned.
		/// </summary>
		public override bool HandleBarcodeWorkflow(Barcode barcode)
		{
			bool retVal = true;
			try
			{
				if(barcode is BinBarcode)
				{
					BinHandlingOptions binHandlingOption = BinHandlingOptions.NoBins;

					DataRow row = null;
				    if (this.View.DisplayMode == DisplayMode.DisplayModeList)
				    {
				        row = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);
                    }
				    else
				    {
				        row = this.View.CurrentRow;
				    }
                    // Move keeps NoBins. Other types use the bin option of the side currently
                    // shown.
                    if (this.ConfigurationMode.CurrentActivityType != ActivityBarcode.ActivityType.Move)
                    {
                        if (ConfigurationMode.ShowTakes)
                        {
                            binHandlingOption = ConfigurationMode.TakeModeBinHandlingOption;
                        }
                        else
                        {
                            binHandlingOption = ConfigurationMode.PlaceModeBinHandlingOption;
                        }
                    }

					retVal = HandleBinBarcode(row, binHandlingOption, (BinBarcode)barcode);
					// The license plate bin is updated even when HandleBinBarcode rejected the
					// bin.
					HandleBinBarcodeForLicensePlate((BinBarcode)barcode);
				}
				
				// all product item barcode in the list will be handled here. 
				if(barcode is ItemBarcode)
				{
					retVal = HandleItemBarcode(barcode as ItemBarcode);
				}

				if(barcode is LPBarcode && HelperFunctions.IsLicensePlatingEnabled()){
					LPBarcode bcLicensePlate = (LPBarcode)barcode;
					int specificLineNo = 0;
                    // The target line always comes from the grid selection, even in card view. 0
                    // means no specific line.
                    DataRow row = DataGridManager.GetSelectedRow(this.View.DocumentDataGrid);
                    if (row != null)
                    {
                        specificLineNo = NavTable.GetLineNo(row);
					}                    
                    HandleLicensePlateScan(bcLicensePlate, specificLineNo);
				}

                if (barcode is LPTemplateBarcode && HelperFunctions.IsLicensePlatingEnabled())
                {
                    LPTemplateBarcode bcLicensePlate = (LPTemplateBarcode)barcode;
                    HandleLPTemplateScan(bcLicensePlate);
                }
			}
			catch (Exception err)
			{
                ExceptionHandler.GetExceptionHandler().HandleException(err);
			}
			return retVal;
		}

		/// <summary>
		/// Decides whether a scanned bin changes the line's bin or only selects a bin. Without a
		/// row, nothing is changed. EnforceBins always changes it, UseBinsWhenEmpty changes it only
		/// when the line has no bin, and PromptToChangeBin changes it only when the user confirms.
		/// </summary>
		public override bool HandleBinBarcode(DataRow row, BinHandlingOptions binHandlingOption, BinBarcode binBarcode)
		{
            bool handleBinBarcode = false;

            bool retVal = true;

			if(row != null)
			{
				switch(binHandlingOption)
				{
					case BinHandlingOptions.NoBins:
						handleBinBarcode = false;
						break;
					case BinHandlingOptions.EnforceBins:
						handleBinBarcode = true;
						break;
					case BinHandlingOptions.UseBinsWhenEmpty:
                    {
                        string sLinesBinCode = NavTable.GetBin(row);

                        if (string.IsNullOrEmpty(sLinesBinCode))
						{
							handleBinBarcode = true;
						}
						break;
                    }
					case BinHandlingOptions.PromptToChangeBin:
						if(HelperFunctions.ShowConfirm(resn.update_bin_prompt)==DialogResult.Yes)
						{
							handleBinBarcode = true;
						}
						break;
				}
			}
			if(handleBinBarcode)
			{
				if(row == null)
				{
					throw new WMDM.Common.Exceptions.WMDMDataException(resn.select_bin_before_change);
				}

                CommonFunctions.ShowWaitCursor();
                // The bin is changed through the data manager first, then copied into the row
                // locally, so the grid shows it without a reload.
                m_mgr.changeBin(this.View.DataSetFromNav, NavTable.GetLineNo(row), binBarcode.BinNumber);

                CommonFunctions.ShowDefaultCursor();

                NavTable.SetBin(row, binBarcode.BinNumber);
                this.View.CurrentBinBarcode = binBarcode;
				this.View.UpdateDisplay(-1);
			}
			else if((binHandlingOption == BinHandlingOptions.NoBins)||(binHandlingOption == BinHandlingOptions.UseBinsWhenEmpty))
			{
				// If the BINs are required, then make sure the Entered bin equals the current BIN code.
				if((this.View.BinsAreRequired)&&(this.View.IgnoreBins==false)){
					// In list view the bin only has to appear on some line, and that line is then
					// selected. In card view it must equal the current row's bin, ignoring case.
					// Either failure shows an error and returns false. A declined prompt reaches
					// neither check.
					if(this.View.DisplayMode == DisplayMode.DisplayModeList)
					{
                        if (!isBinInList(binBarcode.BinNumber, true))
                        {
                            HelperFunctions.ShowError(string.Format(resn.whse_act_18, binBarcode.BinNumber));
                            retVal = false;
                        }
                        else
                        {
                            this.View.CurrentBinBarcode = binBarcode;
                        }
					}
					else
					{
                        String binOfrow = NavTable.GetBin(row);
						if (!binOfrow.Equals(binBarcode.BinNumber, StringComparison.InvariantCultureIgnoreCase))
						{
							HelperFunctions.ShowError(string.Format(resn.whse_act_18, binBarcode.BinNumber));
							retVal = false;
						}
                        else
                        {
                            this.View.CurrentBinBarcode = binBarcode;
                        }
					}
				}
			}

			// update it, after the thing is done. 
			this.View.UpdateStatusBar();

			return retVal;
		}

        /// <summary>
        /// Finds the first line whose bin equals binNumber, ignoring case. When selectMatch is set,
        /// it selects that line in the grid through its index in the binding source.
        /// </summary>
        protected bool isBinInList(string binNumber, bool selectMatch)
        {
            foreach (DataRow linesRow in View.DataSetFromNav.LineTable.Rows)
            {
                string bin = NavTable.GetBin(linesRow);
                if (binNumber.Equals(bin, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (selectMatch)
                    {
                        DataGridManager.SelectRow(View.DocumentDataGrid, DataGridManager.GetIndexByLineNumber(WarehouseView._bindingSource1, linesRow));
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when any line for the item is bin-exempt. While selecting, it moves through
        /// matching lines until one has outstanding quantity and a bin, and that line stays
        /// selected. For example, line A with 0 outstanding and line B with 3 outstanding in bin X
        /// selects A, then B, and stops. If no line qualifies, the last match stays selected, even
        /// if its bin is empty.
        /// </summary>
        protected bool isExemptItemInList(string itemNumber, bool selectMatch)
        {
            bool bFound = false, bFoundExceptItem = false;
            
            foreach (DataRow linesRow in View.DataSetFromNav.LineTable.Rows)
            {
                if (itemNumber.Equals(NavTable.GetItem(linesRow), StringComparison.CurrentCultureIgnoreCase) && View.isBinExceptOnRow(linesRow))
                {
                    bFound = true;
                    if (selectMatch && !bFoundExceptItem)
                    {
                        DataGridManager.SelectRow(View.DocumentDataGrid, DataGridManager.GetIndexByLineNumber(WarehouseView._bindingSource1, linesRow));
                        decimal outstandingQty = 0, lineQty = 0, lineQtyhandled = 0, lineQtyhandling = 0;
                        View.getQuantitiesFromRow(linesRow, out lineQty, out lineQtyhandled, out lineQtyhandling);
                        string exceptionBin = NavTable.GetBin(linesRow);
                        outstandingQty = (lineQty - lineQtyhandling - lineQtyhandled);
                        if (outstandingQty > 0 && string.IsNullOrEmpty(exceptionBin) == false)
                        {
                            bFoundExceptItem = true;
                        }

                        this.View.CurrentBinBarcode = new BinBarcode(exceptionBin);
                        this.View.UpdateStatusBar();
                    }
                }
            }
            return bFound;
        }

        /// <summary>
        /// Lets the user choose lot or serial only for an inventory put-away whose selected line
        /// comes from production output. Any other case returns false, including having no selected
        /// row.
        /// </summary>
        public override bool AllowChooseLotSerial()
        {
            bool retVal = false;
            HeaderDocumentType docType = HeaderDocumentType.None;
            SourceDocumentType srcDoc = SourceDocumentType.Unknown;
            if (View.DataSetFromNav != null && View.DataSetFromNav.HeaderTable != null)
            {
                docType = (HeaderDocumentType) Convert.ToInt32(View.DataSetFromNav.HeaderTable.Rows[0]["Type"]);
                DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                if (row != null)
                {
                    srcDoc = (SourceDocumentType) Convert.ToInt32(row["Source Document"]);
                    if ((docType == HeaderDocumentType.InventoryPutAway && (srcDoc == SourceDocumentType.ProductionOutput)))
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Both allow flags are reset first. Since &amp;&amp; binds tighter than ||, the result is
        /// true for inventory put-away lines from production output, and for any inventory pick or
        /// warehouse put-away. Empty values are then allowed only for the tracking kinds the item
        /// actually has.
        /// </summary>
        public override bool AllSetupDefaultLotSerial(ref bool allowEmptyLot, ref bool allowEmptySerial, bool isSerialTracked, bool isLotTracked)
        {
            bool retVal = false;
            HeaderDocumentType docType = HeaderDocumentType.None;
            SourceDocumentType srcDoc = SourceDocumentType.Unknown;

            allowEmptyLot = false;
            allowEmptySerial = false;
            if (View.DataSetFromNav != null && View.DataSetFromNav.HeaderTable != null)
            {
                docType = (HeaderDocumentType)Convert.ToInt32(View.DataSetFromNav.HeaderTable.Rows[0]["Type"]);
                DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                if (row != null)
                {
                    srcDoc = (SourceDocumentType)Convert.ToInt32(row["Source Document"]);

                    if (docType == HeaderDocumentType.InventoryPutAway && (srcDoc == SourceDocumentType.ProductionOutput) || (docType == HeaderDocumentType.InventoryPick || docType == HeaderDocumentType.WarehousePutAway))
                    {
                        retVal = true;

                        if (isSerialTracked)
                        {
                            allowEmptySerial = true;
                        }
                        if (isLotTracked)
                        {
                            allowEmptyLot = true;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Pick and Deliver always show the form for a tracked item. Take and Put show it only with
        /// warehouse-level tracking. Place shows it with warehouse-level tracking or when the
        /// selected line ships automatically. Move and untracked items return false.
        /// </summary>
        public override bool CheckToShowEnterLotSerialForm(bool isLotTracked, bool isSerialTracked, bool isWhseLotTracked, bool isWhseSerialTracked)
        {
            bool needToShowForm = false;
            if (isSerialTracked || isLotTracked)
            {
                if (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Place)
                {
                    if (isWhseLotTracked || isWhseSerialTracked)
                    {
                        needToShowForm = true;
                    }
                    else
                    {
                        DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                        if (IsAutoShip(row))
                        {
                            needToShowForm = true;
                        }
                    }
                }
                else if (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Take)
                {
                    if (isWhseLotTracked || isWhseSerialTracked)
                    {
                        needToShowForm = true;
                    }
                }
                else if (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Put)
                {
                    if (isWhseLotTracked || isWhseSerialTracked)
                    {
                        needToShowForm = true;
                    }
                }
                else if (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Pick)
                {
                    needToShowForm = true;
                }
                else if (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.Deliver)
                {
                    needToShowForm = true;
                }                
            }
            return needToShowForm;
        }

		/// <summary>
		/// Take/place is always visible. It is disabled in the pick and pick/deliver menu contexts.
		/// The side shown follows ShowTakes, defaulting to the take side when no configuration
		/// exists.
		/// </summary>
		public override void GetDefaultTakePlackVlaue(out bool isTakePlaceVisible, out bool isTakePlaceEnable, out bool isShowTake)
		{
			isTakePlaceVisible = true;
			isTakePlaceEnable = true;
			isShowTake = true;

            if (this.View.MenuFormContext == Common.MenuManagement.MenuForm.WarehouseActivityPick
                || this.View.MenuFormContext == Common.MenuManagement.MenuForm.WarehouseActivityPickDeliver)
            {
                isTakePlaceEnable = false;
            }

            if (ConfigurationMode != null)
            {
                isShowTake = ConfigurationMode.ShowTakes;
            }
		}

        /// <summary>
        /// Selects the given row and switches the side shown. IgnoreBins is not recomputed here.
        /// </summary>
        public override void SetCurrentValuesToForm(bool showTake, DataRow row)
        {
            if (View != null && View.DocumentDataGrid != null)
            {
                DataGridManager.SelectRow(View.DocumentDataGrid, row);
            }

            if (ConfigurationMode != null)
            {
                ConfigurationMode.ShowTakes = showTake;
            }
        }

    }
}
