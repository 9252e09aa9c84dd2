/*
 * Routes user search prompts to a list selection. Text, or a barcode parsed from it, goes to the
 * subclass's PromptUserSearchWithEvent, while the event-id overloads pack the barcode's details
 * into a parameter table and open GenericListForm. The shorter overloads only supply a fresh
 * Hashtable and delegate. A static helper packs a license-plate scan into a context table and
 * sends it as a generic event.
 */
using System.Collections;
using System;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.LicensePlating;


namespace SOLRIFEN.WMDM.Common
{
    public abstract class CommonDataManager
    {
        public abstract string PromptUserSearchWithEvent(Barcode.Barcode barcode, Hashtable parameters);

        public virtual string PromptUserSearchWith(string text, bool forceTextOnly)
        {
            return PromptUserSearchWith(text, forceTextOnly, new Hashtable());
        }

        public virtual string PromptUserSearchWith(string text, bool forceTextOnly,Hashtable parameters)
        {
            // forceTextOnly bypasses BarcodeFactory parsing, so text that looks like a structured
            // barcode is still searched as plain text.
            if (forceTextOnly)
            {
                return PromptUserSearchWithEvent(new TextOnlyBarcode(text), parameters);
            }
            else
            {
                return PromptUserSearchWithEvent(BarcodeFactory.getBarcode(text), parameters);
            }
        }

        public virtual string PromptUserSearchWith(Barcode.Barcode barcode, int searchEventId)
        {
            return PromptUserSearchWith(barcode, searchEventId, new Hashtable());
        }

        public virtual string PromptUserSearchWith(Barcode.Barcode barcode, int searchEventId, Hashtable parameters)
        {
            // A table passed in by the caller is filled in place, so the caller sees the added
            // keys afterwards.
            if (null == parameters)
                parameters = new Hashtable();

            String SearchFilter = barcode.OriginalBarcode;
            // Only item barcodes add the item, serial, lot, variant, quantity and expiry keys;
            // every barcode type sends its raw text as the filter.
            if (barcode is ItemBarcode)
            {
                ItemBarcode ib = barcode as ItemBarcode;
                parameters["item_number"] = ib.ItemNumber;
                parameters["serial_number"] = ib.SerialNumber;
                parameters["lot_number"] = ib.LotNumber;
                parameters["variant_code"] = ib.VariantCode;
                parameters["quantity"] = ib.BarcodeQuantity;
                parameters["exp_date"] = ib.ExpirationDate;
            }

            parameters["filter"] = SearchFilter;
            return GenericListForm.GetSelection(searchEventId, parameters, "Barcode");
        }

        public static void ProcessLPScan(Hashtable context, int eventID, NavDataSet navDS, string binCode, LPDocument lpDoc, bool overrideBlankBins)
        {
            context["doc_num"] = navDS.GetHeaderDocumentNumber();
            context["bin_code"] = binCode;
            context["lp_number"] = lpDoc.LicenseNumber;
            context["update_action"] = (int)lpDoc.UpdatingAction;
            context["override_blank_bin"] = overrideBlankBins;

            foreach (LPEntry lpEntry in lpDoc.Entries)
            {
                context[lpEntry.LineNumber.ToString()] = lpEntry.SelectedQty;
            }
            MiscDataManager.getInstance().GenericEvent(eventID, context, true);
        }
    }
}
