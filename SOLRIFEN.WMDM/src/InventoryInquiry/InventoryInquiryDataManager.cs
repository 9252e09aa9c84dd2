/*
 * Wraps the inventory inquiry and label printing server events. Each method puts its arguments
 * into a Hashtable under the parameter names the server expects and sends a NavGenEventID event
 * through the shared MiscDataManager instance. Queries return the server's NavDataSet. Serial and
 * lot availability instead parse an XML reply into SerialNumber objects. Labels and journal lines
 * are fire-and-forget calls whose replies are not read.
 */
using System;
using System.Collections;
using System.Xml;
using SOLRIFEN.WMDM.Common;
using log4net;

namespace SOLRIFEN.WMDM.InventoryInquiry
{
  /// <summary>
  /// Summary description for InventoryInquiryDataManager.
  /// </summary>
  public class InventoryInquiryDataManager {
    public InventoryInquiryDataManager()
    {
    }

    public NavDataSet getItemInfo(String itemNumber, String sSerialNumber, String lotNumber, String sVariantCode)
    {
    	Hashtable ht = new Hashtable();
      // Null arguments are stored as null entries; how they are sent depends on MiscDataManager.
      ht["item_number"] = itemNumber;
      ht["serial_number"] = sSerialNumber;
			ht["lot_number"] = lotNumber;
      ht["variant_code"] = sVariantCode;

    	return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMInvInquiryMgmt_getPartData, ht, true);
    }

    public NavDataSet getItemQuantityForSpecificBin(String itemNumber, String sSerialNumber, String lotNumber, String sVariantCode, String sBin)
    {
    	Hashtable ht = new Hashtable();
      ht["item_number"] = itemNumber;
      ht["serial_number"] = sSerialNumber;
			ht["lot_number"] = lotNumber;
      ht["variant_code"] = sVariantCode;
    	// Same item keys as getItemInfo, plus the bin to restrict the quantity to.
    	ht["bin_code"] = sBin;

    	return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMInvInquiryMgmt_getItemQuantityForSpecificBin, ht, true);
    }
    
		public NavDataSet getBinInfo(String sBinCode)
		{
			Hashtable ht = new Hashtable();
			ht["bin_code"] = sBinCode;

			return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMInvInquiryMgmt_getBinData, ht, true);			
		}

		public NavDataSet getItemVariant(String itemNumber)
		{
			Hashtable ht = new Hashtable();
			ht["item_number"] = itemNumber;

			return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMInvInquiryMgmt_getItemVariant, ht, true);
		}

		public void createItemJournalLine(String sBatch, String itemNumber, String sBinCode, String sSerialNumber, String lotNumber,
			decimal dQty, String sVariantCode, bool bAutoPost)
    {
			Hashtable ht = new Hashtable();
			ht["batch"]=sBatch;
			ht["item_number"]=itemNumber;
			ht["serial_number"]=sSerialNumber;
			ht["lot_number"]=lotNumber;
			ht["bin_code"]=sBinCode;
			// The quantity is turned into the server's decimal text format, not the device
			// culture's.
			ht["qty"]=CommonFunctions.ConvertDecimalToStringForNAVServer(dQty);
			ht["variant_code"]=sVariantCode;
			ht["auto_post_inv_adjust"]=bAutoPost;
			// The same batch name goes out under both "batch" and "inv_adj_batch".
			ht["inv_adj_batch"]=sBatch;

			String response = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMInvInquiryMgmt_addItemJournalLine, ht);
		}

		public NavDataSet getShelfInfo(String sShelfCode)
		{
			Hashtable ht = new Hashtable();
			ht["shelf_code"] = sShelfCode;

			return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMInvInquiryMgmt_getShelfData, ht, true);			
		}

    public ArrayList getItemSNAvailability(String itemNumber)
		{
			ArrayList a = new ArrayList();
			Hashtable ht = new Hashtable();
			ht["item_number"]=itemNumber;

			String response = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMInvInquiryMgmt_getSerialNumberAvail, ht, true);

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(response);
			// Expects a SERIAL_NUMBERS root with ENTRY children that each have SN, RESERVED and
			// QTY. A missing child throws NullReferenceException, and a reply that is not XML
			// throws XmlException.
			XmlNodeList nl = doc.SelectNodes("SERIAL_NUMBERS/ENTRY");
			foreach (XmlNode node in nl)
			{
				SerialNumber sn = new SerialNumber(node.SelectSingleNode("SN").InnerText, CommonFunctions.ConvertToBool(node.SelectSingleNode("RESERVED").InnerText), CommonFunctions.GetNAVServerFormatDecimal(node.SelectSingleNode("QTY").InnerText));
				a.Add(sn);
			}

			// With no ENTRY nodes the list is empty, not null.
			return a;
		}
		
		public void doItemPrint(String itemNumber, String sVariantCode, String lotNumber, String sSerialNumber)
		{
			Hashtable ht = new Hashtable();
			ht["item_number"] = itemNumber;
			ht["variant_code"] = sVariantCode;
			ht["lot_number"] = lotNumber;
			ht["serial_number"] = sSerialNumber;

			// Sends a request to print an item label.
			MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMPrintingManagement_printItemLabel, ht, true);
		}
		
		public void doBinPrint(String sBinCode)
		{
			Hashtable ht = new Hashtable();
			ht["bin_code"] = sBinCode;

			// Sends a request to print a bin label.
			MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMPrintingManagement_printBinLabel, ht, true);
		}

		public ArrayList getItemLotAvailability(String itemNumber)
		{
			ArrayList a = new ArrayList();
			Hashtable ht = new Hashtable();
			ht["item_number"]=itemNumber;

			String response = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMInvInquiryMgmt_getLotNumberAvail, ht, true);

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(response);
			// Same layout as the serial reply, but with LN for the lot number. Lots are also
			// returned as SerialNumber objects.
			XmlNodeList nl = doc.SelectNodes("LOT_NUMBERS/ENTRY");
			foreach (XmlNode node in nl)
			{
				SerialNumber sn = new SerialNumber(node.SelectSingleNode("LN").InnerText, CommonFunctions.ConvertToBool(node.SelectSingleNode("RESERVED").InnerText), CommonFunctions.GetNAVServerFormatDecimal(node.SelectSingleNode("QTY").InnerText));
				a.Add(sn);
			}

			return a;
		}

    public NavDataSet GetWarehouseEntries(String binNumber, String itemNumber, String variantCode, String uom)
    {
      Hashtable ht = new Hashtable();
      ht["bin_code"] = binNumber;
      ht["item_number"] = itemNumber;
      ht["variant_code"] = variantCode;
      // The unit of measure is passed along with the bin, item and variant.
      ht["uom"] = uom;

      return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMInvInquiryMgmt_getWhseEntries, ht, true);			
    }

  }
}
