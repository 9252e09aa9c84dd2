using System;
using System.Text.RegularExpressions;
using SOLRIFEN.WMDM.Common.MenuManagement;

namespace SOLRIFEN.WMDM.Common.Barcode
{
	///-----------------------------------------------------------------
	/// Static Class: BarcodeFactory
	///
	/// Overview:
    /// This definition of the factory was designed to take the scanned barcode and 
    /// determine which object to return.  This allowed for dynamic parsing of bar
    /// codes, which is extremely helpful for supporting devices that might be able
    /// to decode a variety of barcodes.  
	/// </summary>
	public class BarcodeFactory
	{
		/// <summary>
		/// A static event, so subscribers stay attached across all forms until they unsubscribe.
		/// </summary>
		public static event BarcodeProcessedEventHandler WMDMBarcodeProcessed; //event to tell caller(s) which barcode has been processed
		/// <summary>
		/// All members are static, so no instance is ever created.
		/// </summary>
		private BarcodeFactory() {}
		
		#region public methods		
		/// <summary>
		/// Overview: Create a Barcode based on the value of the barcode
		/// BarcodeProcessed event is triggered (if an event is registered ) if a valid scannedBarcode is passed in.
		/// </summary>
		/// <param name="scannedBarcode">barcode data from scanner
		/// <returns>subclass of barcode</returns>
		public static Barcode getBarcode(string scannedBarcode)
		{
			// No previous item and no menu context, so the NAV item lookup gets nothing to relate
			// this scan to.
			return getBarcode(scannedBarcode, null, MenuForm.Undefined);
		}


        public static Barcode getBarcode(string scannedBarcode, bool showError)
        {
            // Same as the single-argument overload, but the caller decides whether failures are
            // shown or only logged.
            return getBarcode(scannedBarcode, null, MenuForm.Undefined, showError);
        }

        /// <summary>
        /// Overview: Create a Barcode based on the value of the barcode
        /// BarcodeProcessed event is triggered (if an event is registered ) if a valid scannedBarcode is passed in.
        /// </summary>
        /// <param name="scannedBarcode">barcode data from scanner.
        /// <param name="standardForm">the form that is calling this method to allow us to remember last barcode per form</param>
        /// <returns>subclass of barcode</returns>
        public static Barcode getBarcodeWithContext(string scannedBarcode, WMDMStandardFormBase standardForm)
        {
            // Errors are shown to the user by default.
            return getBarcodeWithContext(scannedBarcode, standardForm, true    );
        }

        public static Barcode getBarcodeWithContext(string scannedBarcode, WMDMStandardFormBase standardForm, bool showError)
        {
            // Without a form there is no previous item and no menu context to pass to the NAV item
            // lookup.
            ItemBarcode lastBarcode = null;
            MenuForm menuContext = MenuForm.Undefined;
            if (null != standardForm)
            {
                lastBarcode = standardForm.LastRememberedItemBarcode;
                menuContext = standardForm.MenuFormContext;
            }
            Barcode toReturn = getBarcode(scannedBarcode, lastBarcode, menuContext, showError);

            /**
             * record this last barcode so we can remember for this form's next scan the last barcode we read
             */
            if (null != standardForm)
            {
                // Overwritten on every scan, including with null when parsing failed.
                standardForm.LastRememberedOriginalBarcode = toReturn;
           
                // Only item scans replace the remembered item, so a bin or document scan between
                // two item scans keeps the earlier item as context for the next one.
                if (null != toReturn && toReturn is ItemBarcode)
                {
                    standardForm.LastRememberedItemBarcode = toReturn as ItemBarcode;
                }
            }

            return toReturn;
        }

        public static Barcode getBarcode(string scannedBarcode, ItemBarcode lastScannedBarcode, MenuForm menuContext)
        {
            // Defaults to showing errors and checking against NAV.
            return getBarcode(scannedBarcode, lastScannedBarcode, menuContext, true);
        }

        public static Barcode getBarcode(string scannedBarcode, ItemBarcode lastScannedBarcode, MenuForm menuContext, bool showError)
        {
            return getBarcode(scannedBarcode, lastScannedBarcode, menuContext, showError, true);
        }

        /// <summary>
        /// Overview: Create a Barcode based on the value of the barcode
        /// BarcodeProcessed event is triggered (if an event is registered ) if a valid scannedBarcode is passed in.
        /// </summary>
        /// <param name="scannedBarcode">barcode data from scanner.
        /// <param name="lastScannedBarcode">barcode that was scanned previously
        /// <returns>subclass of barcode</returns>
        public static Barcode getBarcode(string scannedBarcode, ItemBarcode lastScannedBarcode, MenuForm menuContext, bool showError, bool updateWithNAV)
        {
            Barcode toReturn = null;
            try {
                // A null scan throws here and is caught below, so the method returns null rather
                // than propagating the exception.
                scannedBarcode = scannedBarcode.Trim();
 
                int iPos; //position of the prefix
                
                // The bin check runs before every prefix test, so a bin_decode pattern that also
                // matches a prefixed scan such as a %so% one claims it as a bin. Only patterns
                // anchored with ^ or $ keep it to its own format.
                toReturn = checkForBinBarcode(scannedBarcode);
                
                if (null == toReturn)
                {
                    // Prefixes are compared lower-cased, so %A% and %a% are equal. The remainder
                    // after Remove keeps the scan's original case.
                    iPos = scannedBarcode.ToLower().IndexOf("%a%");//check if this is an activity barcode
                    if ((null == toReturn) && (iPos == 0))
                        toReturn = new ActivityBarcode(scannedBarcode.Remove(0, 3));
                    else
                    {
                        iPos = scannedBarcode.ToLower().IndexOf("%c%");//check if this is an tru count barcode
                        if ((null == toReturn) && (iPos == 0))
                            toReturn = new CountBarcode(scannedBarcode.Remove(0, 3));
                        else
                        {
                            iPos = scannedBarcode.ToLower().IndexOf("%p%");//check if this is an production barcode
                            if ((null == toReturn) && (iPos == 0))
                                toReturn = new ProductionBarcode(scannedBarcode.Remove(0, 3));
                            else
                            {
                                iPos = scannedBarcode.ToLower().IndexOf("%r%");//check if this is a warehouse receipt barcode
                                if ((null == toReturn) && (iPos == 0))
                                    toReturn = new ReceiptBarcode(scannedBarcode.Remove(0, 3));
                                else
                                {
                                    iPos = scannedBarcode.ToLower().IndexOf("%wr%");//check if this is a warehouse receipt barcode
                                    if ((null == toReturn) && (iPos == 0))
                                        toReturn = new ReceiptBarcode(scannedBarcode.Remove(0, 4));
                                    else
                                    {
                                        iPos = scannedBarcode.ToLower().IndexOf("%t%");//check if this is a transfer barcode
                                        if ((null == toReturn) && (iPos == 0))
                                            toReturn = new TransferBarcode(scannedBarcode.Remove(0, 3));
                                        else
                                        {
                                            iPos = scannedBarcode.ToLower().IndexOf("%s%");//check if this is a sales barcode
                                            if ((null == toReturn) && (iPos == 0))
                                                toReturn = new SalesBarcode(scannedBarcode.Remove(0, 3));
                                            else
                                            {
                                                iPos = scannedBarcode.ToLower().IndexOf("%so%");//check if this is a sales barcode
                                                if ((null == toReturn) && (iPos == 0))
                                                    toReturn = new SalesBarcode(scannedBarcode.Remove(0, 4));
                                                else
                                                {
                                                    iPos = scannedBarcode.ToLower().IndexOf("%po%");//check if this is a purchase barcode
                                                    if ((null == toReturn) && (iPos == 0))
                                                        toReturn = new PurchaseBarcode(scannedBarcode.Remove(0, 4));
                                                    else
                                                    {
                                                        iPos = scannedBarcode.ToLower().IndexOf("%ws%");//check if this is a shipment barcode
                                                        if ((null == toReturn) && (iPos == 0))
                                                            toReturn = new ShipmentBarcode(scannedBarcode.Remove(0, 4));
                                                        else
                                                        {
                                                            iPos = scannedBarcode.ToLower().IndexOf("%tg%");//check if this is a Tag barcode
                                                            if ((null == toReturn) && (iPos == 0))
                                                                toReturn = new TagBarcode(scannedBarcode.Remove(0, 4));
                                                            else
                                                            {
                                                                iPos = scannedBarcode.ToLower().IndexOf("%bg");//check if this is a Badge barcode
                                                                if ((null == toReturn) && (iPos == 0))
                                                                    toReturn = new BadgeBarcode(scannedBarcode.Remove(0, 4));
                                                                else
                                                                {
                                                                    // "%lpt%..." does not start with "%lp%" because its
                                                                    // fourth character is 't', so testing %lp% first
                                                                    // does not shadow the template prefix. The same
                                                                    // holds for %s% before %so%.
                                                                    iPos = scannedBarcode.ToLower().IndexOf("%lp%");//check if this is an LP barcode
                                                                    if ((null == toReturn) && (iPos == 0))
                                                                        toReturn = new LPBarcode(scannedBarcode.Remove(0, 4));
                                                                    else
                                                                    {
                                                                        iPos = scannedBarcode.ToLower().IndexOf("%lpt%");//check if this is an LP Template barcode
                                                                        if ((null == toReturn) && (iPos == 0))
                                                                            toReturn = new LPTemplateBarcode(scannedBarcode.Remove(0, 5));
                                                                        else
                                                                        {
                                                                            iPos = scannedBarcode.ToLower().IndexOf(LocationBarcode.LocationBarcodePrefix);//check if this is an Location barcode
                                                                            if ((null == toReturn) && (iPos == 0))
                                                                            {
                                                                                toReturn = new LocationBarcode(scannedBarcode, scannedBarcode.Remove(0, LocationBarcode.LocationBarcodePrefix.Length),true); //tell location barcode, it has been prefixed
                                                                            }
                                                                            else
                                                                            {
                                                                                iPos = scannedBarcode.ToLower().IndexOf("%config%");//check if this is an Configuration barcode
                                                                                if ((null == toReturn) && (iPos == 0))
                                                                                    toReturn = new ConfigurationBarcode(scannedBarcode.Remove(0, 8));
                                                                                else
                                                                                {

                                                                                    BinsDecodableOption usingBins = ConfigManager.Instance.GetBinsDecodableOption();
                                                                                    // With updateWithNAV false, no back-office call is
                                                                                    // made at all. Anything without a known prefix
                                                                                    // becomes an ItemBarcode.
                                                                                    if (updateWithNAV && usingBins == BinsDecodableOption.Yes)
                                                                                    {
                                                                                        
                                                                                        if (MiscDataManager.getInstance().isBinValid(scannedBarcode))
                                                                                        {
                                                                                            Loggy.Log.DebugFormat("Barcode was a bin in NAV [{0}]", scannedBarcode);
                                                                                            // This early return bypasses the
                                                                                            // WMDMBarcodeProcessed notification further down, so
                                                                                            // listeners hear nothing about bins found through
                                                                                            // NAV.
                                                                                            return new BinBarcode(scannedBarcode)
                                                                                                        {OriginalBarcode=scannedBarcode};
                                                                                        } 
                                                                                    }
                                                                                    
                                                                                    toReturn = new ItemBarcode(scannedBarcode);
                                                                                    try
                                                                                    {
                                                                                        // The NAV update is attempted only while connected.
                                                                                        // Offline, the raw ItemBarcode is returned
                                                                                        // unchecked.
                                                                                        if ((updateWithNAV) && DataServer.GetIsConnected())
                                                                                        {
                                                                                            MiscDataManager.getInstance().updateItemBarcode((ItemBarcode)toReturn, lastScannedBarcode, menuContext);
                                                                                        }
                                                                                    }
                                                                                    catch
                                                                                    {
                                                                                        // If the connection dropped during the call, the
                                                                                        // error is swallowed and the plain, un-updated
                                                                                        // ItemBarcode is returned and still announced to
                                                                                        // listeners.
                                                                                        if (DataServer.GetIsConnected())
                                                                                        {
                                                                                            // Assigned before rethrowing because the outer catch
                                                                                            // swallows the exception and the method then returns
                                                                                            // toReturn. The caller gets text-only instead of a
                                                                                            // half-updated item, and the processed event is not
                                                                                            // raised.
                                                                                            toReturn = new TextOnlyBarcode(scannedBarcode);     //if the nav call fails, then we just return some text I didn't understand
                                                                                            throw;
                                                                                        }

                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Listeners receive the trimmed scan text. Exceptions thrown by a listener land in
                // the catch below, but the barcode is still returned.
                if (null != toReturn && null != WMDMBarcodeProcessed)
                {
                    WMDMBarcodeProcessed(scannedBarcode, toReturn);
                }
            }
            catch (Exception exBarcode)
            {
                // No exception ever leaves this method. showError only chooses between the
                // user-facing handler and a log entry.
                if (showError)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(exBarcode, Loggy.Log);
                }
                else
                {
                    Loggy.LogError(exBarcode);
                }
            }
            
            return toReturn;
        }


        /**
         * create a barcode that would of been scanned from a %A% type barcode for testing/simulation
         * @param barcode the originating barcode this unprefixed text came from
         * @param unprefixedText the unprefixed version of a barcode
         * @return the barcode string that would of been scanned
         */
        public static string GetExpectedBarcodeFrom(Barcode barcode, string unprefixedText)
        {
            // Rebuilds the text a scanner would have produced, e.g. an ActivityBarcode with "123"
            // gives "%a%123". Receipts and sales orders get the short %r% and %s% forms, which
            // parse back to the same types as %wr% and %so%.
            string toReturn = string.Empty;
            if (barcode is ActivityBarcode)
            {
                toReturn = string.Format("%a%{0}", unprefixedText);
            }
            else if (barcode is BinBarcode)
            {
                toReturn = string.Format("%b%{0}", unprefixedText);
            }
            else if (barcode is CountBarcode)
            {
                toReturn = string.Format("%c%{0}", unprefixedText);
            }
            else if (barcode is ProductionBarcode)
            {
                toReturn = string.Format("%p%{0}", unprefixedText);
            }
            else if (barcode is ReceiptBarcode)
            {
                toReturn = string.Format("%r%{0}", unprefixedText);
            }
            else if (barcode is TransferBarcode)
            {
                toReturn = string.Format("%t%{0}", unprefixedText);
            }
            else if (barcode is SalesBarcode)
            {
                toReturn = string.Format("%s%{0}", unprefixedText);
            }
            else if (barcode is PurchaseBarcode)
            {
                toReturn = string.Format("%po%{0}", unprefixedText);
            }
            else if (barcode is ShipmentBarcode)
            {
                toReturn = string.Format("%ws%{0}", unprefixedText);
            }
            else if (barcode is TagBarcode)
            {
                toReturn = string.Format("%tg%{0}", unprefixedText);
            }
            else if (barcode is LPBarcode)
            {
                toReturn = string.Format("%lp%{0}", unprefixedText);
            }
            else if (barcode is LocationBarcode)
            {
                toReturn = string.Format("%loc%{0}", unprefixedText);
            } 
            else if (barcode is ItemBarcode)
            {
                // Item scans carry no prefix. The item number and the extra text are joined by a
                // single space.
                toReturn = (barcode as ItemBarcode).ItemNumber + " " + unprefixedText;
            }
            else
            {
                // Types with no case above, such as badge, LP template, configuration and
                // text-only, come back as the bare text.
                toReturn = unprefixedText;
            }

            return toReturn;
        }
		#endregion

		#region private methods
        /// <summary>
        /// Handle checking to see if this is a bin barcode
        /// a %b% prefix marks a bin barcode directly;
        /// if that fails try the regex with a bin field which can be set during WMDM install and/or changed
        /// by the end user
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        private static Barcode checkForBinBarcode(string barcode)
        {
            // Returns null when the scan is neither %b%-prefixed nor matched by the configured
            // pattern, which lets getBarcode go on to the prefix checks.
            Barcode ret = null;
            if (barcode.ToLower().Trim().IndexOf("%b%")==0)
                ret = new BinBarcode(barcode.Remove(0,3));
            else
            {
                //no match 
                string regex = ConfigManager.Instance.GetValue("bin_decode");
                // An unset bin_decode disables pattern-based bin detection, leaving only the %b%
                // prefix.
                if (!string.IsNullOrEmpty(regex))
                {
                    Loggy.Log.DebugFormat("bin decode is [{0}] barcode [{1}]", regex, barcode);
                    // A malformed bin_decode pattern throws here, outside the inner try, so
                    // getBarcode's outer catch reports it and returns null for every scan until
                    // the setting is corrected.
                    Regex reg = new Regex(regex);
                    Match barmatch = reg.Match(barcode);
                    Loggy.Log.DebugFormat("decode match is [{0}], match value [{1}] Groups [{2}]",
                                           barmatch.Success, barmatch.Value, barmatch.Groups.Count);
                    if (barmatch.Success)
                    {
                        try
                        {
                            // The first capture group, when the pattern has one, is taken as the
                            // bin code, otherwise the whole scan. For example, pattern ^BIN-(\w+)$
                            // on "BIN-A01" gives bin "A01" with OriginalBarcode "BIN-A01".
                            string binOnly = barmatch.Groups.Count > 1 ? barmatch.Groups[1].Value : barcode;
                            Loggy.Log.DebugFormat("bin only is [{0}]", binOnly);
                            // An optional group that matched nothing yields an empty string, so
                            // fall back to the whole scan rather than build an empty bin.
                            if (string.IsNullOrEmpty(binOnly)) binOnly = barcode;
                            ret = new BinBarcode(binOnly)
                                    {OriginalBarcode = barcode};
                        }
                        catch (Exception ex)
                        {
                            Loggy.Log.Error(ex);
                            // If building the bin from the captured part fails, retry with the
                            // full scan so a regex match still always yields a bin.
                            ret = new BinBarcode(barcode);
                        }
                    }
                }
            }
            return ret;
         }
		
		
		///<summary>
   		/// Overview: Build a barcode as if the document for the given module
   		/// had been scanned.
   		/// </summary>
        /// <param name="module">module for pretend scan</param>
        /// <param name="optionalStartingDocument">optional document to place at the end of scan</param>
		///<returns>Barcode object of pretend document scan</returns>
        public static Barcode SimulateDocumentBarcode(MenuForm module, string optionalStartingDocument)
        {   
            // Modules not listed in the switch fall back to a text-only barcode holding the
            // document as given.
            Barcode simulatedBarcode = new TextOnlyBarcode(optionalStartingDocument); //protect against having no determination which doc type (shouldn't occur!)

            switch (module)
            {
                case MenuForm.SalesOrder:
                    simulatedBarcode = new SalesBarcode(optionalStartingDocument);
                    break;
                // Inbound and outbound both produce a TransferBarcode, so the direction is not
                // carried in the simulated scan.
                case MenuForm.TransferInbound:
					simulatedBarcode = new TransferBarcode(optionalStartingDocument);
                    break;
                case MenuForm.TransferOutbound:
					simulatedBarcode = new TransferBarcode(optionalStartingDocument);
                    break;
                case MenuForm.WarehouseReceipt:
                    simulatedBarcode = new ReceiptBarcode(optionalStartingDocument);
                    break;
                case MenuForm.WarehouseShipment:
                    simulatedBarcode = new ShipmentBarcode(optionalStartingDocument);
                    break;
                case MenuForm.PurchaseOrder:
                    simulatedBarcode = new PurchaseBarcode(optionalStartingDocument);
                    break;
                // The activity type's numeric value follows the document after one space, e.g.
                // document "D1" gives "D1 " plus that number. A null document gives just a space
                // and the number, since C# concatenation treats null as empty.
                case MenuForm.Pick:
                    //we need an activity barcode here which is kinda weird,
                    //but we also need the activity type embedded
                    //so we'll kinda slam it in there
                    simulatedBarcode = new ActivityBarcode(optionalStartingDocument + ' ' +
                        Convert.ToInt32(ActivityBarcode.ActivityType.PICK).ToString());
                    break;
                case MenuForm.PutAway:
                    //we need an activity barcode here which is kinda weird,
                    //but we also need the activity type embedded
                    //so we'll kinda slam it in there
                    simulatedBarcode = new ActivityBarcode(optionalStartingDocument + ' ' +
                        Convert.ToInt32(ActivityBarcode.ActivityType.PUT_AWAY).ToString());
                    break;
                case MenuForm.InventoryPick:
                    //we need an activity barcode here which is kinda weird,
                    //but we also need the activity type embedded
                    //so we'll kinda slam it in there
                    simulatedBarcode = new ActivityBarcode(optionalStartingDocument + ' ' +
                        Convert.ToInt32(ActivityBarcode.ActivityType.INVENTORY_PICK).ToString());
                    break;
                case MenuForm.InventoryPutAway:
                    //we need an activity barcode here which is kinda weird,
                    //but we also need the activity type embedded
                    //so we'll kinda slam it in there
                    simulatedBarcode = new ActivityBarcode(optionalStartingDocument + ' ' +
                        Convert.ToInt32(ActivityBarcode.ActivityType.INVENTORY_PUT_AWAY).ToString());
                    break;
                case MenuForm.Movement:
                    //we need an activity barcode here which is kinda weird,
                    //but we also need the activity type embedded
                    //so we'll kinda slam it in there
                    simulatedBarcode = new ActivityBarcode(optionalStartingDocument + ' ' +
                      Convert.ToInt32(ActivityBarcode.ActivityType.MOVE).ToString());
                    break;
            }
            return simulatedBarcode;
        }     


        #endregion
			
	}
}
