/*
 * Saves lot or serial information edited as name/value rows, where column 0 holds a field name and
 * column 1 its value. Every named row becomes a field to update. Rows whose name is in NavTable's
 * item, variant, lot or serial column lists also supply the key values for a record filter. The
 * fields and filter go out in one SetRecordValue call; any exception is passed to the exception
 * handler and nothing is thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SOLRIFEN.WMDM.Common
{
    public class LotInformationDataManager
    {
        public void SaveLotInformation(DataTable dataTable)
        {
            try
            {
                MiscDataManager.FieldsToUpdate fieldsToUpdate = new MiscDataManager.FieldsToUpdate();
                DataColumn dataColumnFieldName = dataTable.Columns[0];
                DataColumn dataColumnFieldValue = dataTable.Columns[1];

                List<string> item = new List<string>();
                List<string> variant = new List<string>();
                List<string> lot = new List<string>();
                List<string> serial = new List<string>();

                item.AddRange(NavTable.ItemColumns);
                variant.AddRange(NavTable.variantColumns);
                lot.AddRange(NavTable.lotColumns);
                serial.AddRange(NavTable.serialColumns);

                string item_no = string.Empty;
                string variant_code = string.Empty;
                string lot_no = string.Empty;
                string serial_no = string.Empty;
                bool bLot = false;
                bool bSerial = false;
                int tableNumber = 0;
                foreach (DataRow row in dataTable.Rows)
                {
                    string fieldName = System.Convert.ToString(row[dataColumnFieldName]);
                    string fieldValue = System.Convert.ToString(row[dataColumnFieldValue]);

                    // Rows with an empty name are left out of the update but are still checked as
                    // key columns below.
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        fieldsToUpdate[fieldName] = fieldValue;
                    }

                    // When several rows match the same key list, the last one wins.
                    if (item.Contains(System.Convert.ToString(row[0])))
                    {
                        item_no = System.Convert.ToString(row[1]);
                    }
                    if (variant.Contains(System.Convert.ToString(row[0])))
                    {
                        variant_code = System.Convert.ToString(row[1]);
                    }
                    if (lot.Contains(System.Convert.ToString(row[0])))
                    {
                        lot_no = System.Convert.ToString(row[1]);
                        bLot = true;
                        // Lot and serial each set their own table number, and whichever matching
                        // row comes last decides it; with neither present, it stays 0.
                        tableNumber = 6505;
                    }
                    if (serial.Contains(System.Convert.ToString(row[0])))
                    {
                        serial_no = System.Convert.ToString(row[1]);
                        bSerial = true;
                        tableNumber = 6504;
                    }
                }

                // For item "A" and an empty variant, the base filter is WHERE (Item
                // No.=CONST(A),Variant Code=CONST(), and a lot row "L1" that set the table number
                // appends ,Lot No.=CONST(L1)) to close it.
                string filters = string.Format("WHERE (Item No.=CONST({0}),Variant Code=CONST({1})", item_no, variant_code);

                // The filter uses whichever of lot or serial set the table number.
                if (bLot && tableNumber == 6505)
                {
                    filters += string.Format(",Lot No.=CONST({0}))", lot_no);
                }
                else if (bSerial)
                {
                    filters += string.Format(",Serial No.=CONST({0}))", serial_no);
                }

                MiscDataManager.getInstance().SetRecordValue(NavGenEventID.WMDMMiscMgmt_getLotSerialInformation, tableNumber, filters, fieldsToUpdate, 1);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }
    }
}
