/*
 * Manages one item's units of measure: it fetches unit codes and their quantity-per-base factors
 * from the server as XML, looks units up by code, and converts quantities either locally or
 * through a server call. Lookups, string-based conversions and selection load the list once into
 * itemUOMList and reuse it, while GetItemUnitsOfMeasure and GetBaseUnitOfMeasure fetch afresh on
 * every call. The static helpers build a short-lived instance for a single item.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.Linq;

namespace SOLRIFEN.WMDM.Common.ItemControl
{
    public class ItemUnitOfMeasureManagement
    {
        public string ItemNumber { get; set; }
        /// <summary>
        /// Starts empty and is set only by DoUnitOfMeasureSelection, when the user picks a code
        /// different from the current one.
        /// </summary>
        public string LastSelectedUom { get; set; }

        /// <summary>
        /// Filled by ensureItemUnitOfMeasureList only while null, so later changes on the server
        /// are not seen by this instance.
        /// </summary>
        private List<ItemUnitOfMeasure> itemUOMList = null;

        public ItemUnitOfMeasureManagement(string itemNumber)
        {
            ItemNumber = itemNumber;
            LastSelectedUom = string.Empty;
        }

        /// <summary>
        /// Returns the first cached unit whose code matches inputUOM ignoring case, or null when
        /// none does.
        /// </summary>
        public ItemUnitOfMeasure GetItemUOMInfo(string inputUOM)
        {
            ItemUnitOfMeasure result = null;

            ensureItemUnitOfMeasureList();

            if (null != itemUOMList)
            {
                foreach (ItemUnitOfMeasure item in itemUOMList)
                {
                    if (item.UnitOfMeasure.Equals(inputUOM, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result = item;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A null or empty code returns the input unchanged; an unknown code makes the lookup give
        /// null, which the other overload also treats as no conversion.
        /// </summary>
        public decimal ConvertValue(string fromUom, string toUom, decimal inputValue)
        {
            decimal convertedValue = inputValue;
            if (!string.IsNullOrEmpty(fromUom) && !string.IsNullOrEmpty(toUom))
            {
                return ConvertValue(GetItemUOMInfo(fromUom), GetItemUOMInfo(toUom), inputValue);
            }
            return convertedValue;
        }

        /// <summary>
        /// Converts by way of the base unit: value times the source factor, divided by the target
        /// factor, then rounded to the configured decimal places. For example, 3 of a factor-12
        /// unit into a factor-1 unit gives 36, and 30 of factor 1 into factor 12 gives 2.5. A zero
        /// source factor yields 0, and an overflow is logged and returns the input unchanged.
        /// </summary>
        public decimal ConvertValue(ItemUnitOfMeasure fromUom, ItemUnitOfMeasure toUom, decimal inputValue)
        {
            decimal convertedValue = inputValue;

            if (fromUom != null && toUom != null)
            {
                if (0 == fromUom.QuantityPerBaseUnitOfMeasure)
                {
                    return 0;
                }

                // Convert
                try
                {
                    convertedValue = RoundAwayFromZero((inputValue * fromUom.QuantityPerBaseUnitOfMeasure) / toUom.QuantityPerBaseUnitOfMeasure, ConfigManager.Instance.GetDecimalPlaces());
                }
                catch (OverflowException ex)
                {
                    convertedValue = inputValue;
                    Loggy.LogError(ex);
                }
            }
            return convertedValue;
        }

        /// <summary>
        /// For positive values it rounds half up by looking one digit past the kept places. With
        /// digits 2, 2.345 becomes 2345, the last digit 5 lifts 234 to 235, and dividing by 100
        /// gives 2.35; 2.3449 has last digit 4 and gives 2.34. Values between -0.0001 and 0.0001
        /// come back unrounded.
        /// </summary>
        public static decimal RoundAwayFromZero(decimal value, int digits)
        {
            decimal result = value;

            if (value < .0001m && value > -.0001m) //  -0.0001 < value < 0.0001
            {
                return result;  //  quantity and price calc logic will catch zeroes.
            }

            decimal multValue = value * (decimal)Math.Pow(10, digits + 1);
            decimal lastDigit = Decimal.Floor(multValue) - Decimal.Floor(multValue / 10) * 10;
            decimal shiftedValue = Decimal.Floor(multValue / 10);
            if (lastDigit >= 5)
                shiftedValue++;
            decimal finalValue = shiftedValue / (decimal)Math.Pow(10, digits);

            result = finalValue;

            return result;
        }


        /// <summary>
        /// Shows the item's units in a selection list keyed on the Code column and returns the
        /// chosen code. LastSelectedUom changes only for a non-empty choice that differs from
        /// currentUnitOfMeasure, ignoring case.
        /// </summary>
        public string DoUnitOfMeasureSelection(string currentUnitOfMeasure)
        {
            ensureItemUnitOfMeasureList();

            string selectionKeyName = "Code";
            Hashtable ht = new Hashtable
            {
                {"item_number", ItemNumber},
                {"wmdm_dataset", "1"}
            };

            string nextUOM = GenericListForm.GetSelection(NavGenEventID.WMDMMiscMgmt_getItemUnitsOfMeasure, ht, selectionKeyName);
            if (!string.IsNullOrEmpty(nextUOM))
            {
                if (!nextUOM.Equals(currentUnitOfMeasure, StringComparison.InvariantCultureIgnoreCase))
                {
                    LastSelectedUom = nextUOM;
                }
            }
            return nextUOM;
        }

        private void ensureItemUnitOfMeasureList()
        {
            if (null == itemUOMList)
            {
                itemUOMList = GetItemUnitsOfMeasure();
            }
        }


        /// <summary>
        /// Builds text such as "3 BOX = 36 EACH". The result is empty when the codes match ignoring
        /// case or the value is not above zero. fromUom must not be null, because Equals is called
        /// on it.
        /// </summary>
        public string GetConversionHelperText(string fromUom, string toUom, decimal inputValue)
        {
            string strResult = string.Empty;
            if (!fromUom.Equals(toUom, StringComparison.InvariantCultureIgnoreCase))
            {
                if (inputValue > 0)
                {
                    decimal convertedValue = ConvertValue(fromUom, toUom, inputValue);
                    strResult = string.Format("{0} {1} = {2} {3}", inputValue, fromUom, convertedValue, toUom);
                }
            }
            return strResult;
        }

        public static List<ItemUnitOfMeasure> GetItemUnitsOfMeasure(string itemNumber)
        {
            return new ItemUnitOfMeasureManagement(itemNumber).GetItemUnitsOfMeasure();
        }

        /// <summary>
        /// Maps each UOM element found anywhere in the server reply into an ItemUnitOfMeasure,
        /// treating a missing base-unit flag as false. The reply goes through
        /// HelperFunctions.CheckForXmlError before it is parsed.
        /// </summary>
        public List<ItemUnitOfMeasure> GetItemUnitsOfMeasure()
        {
            List<ItemUnitOfMeasure> result = new List<ItemUnitOfMeasure>();

            Hashtable ht = new Hashtable();
            ht["item_number"] = ItemNumber;
            string XmlStr = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMMiscMgmt_getItemUnitsOfMeasure, ht);
            HelperFunctions.CheckForXmlError(ref XmlStr);

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(XmlStr);
            XmlNodeList xmlNL = xmlDoc.SelectNodes("//UOM");

            foreach (XmlElement xeUOM in xmlNL)
            {
                //<UOM>
                //  <BASEUNITOFMEASURE>false</BASEUNITOFMEASURE>
                //  <CODE>EACH</CODE>
                //  <DESCRIPTION>EACH</DESCRIPTION>
                //  <QTYPERBASE>1.0000</QTYPERBASE>
                //</UOM>
                result.Add(new ItemUnitOfMeasure
                    {
                        ItemNo = ItemNumber,
                        Description = XmlTools.GetText(xeUOM, "DESCRIPTION"),
                        QuantityPerBaseUnitOfMeasure = XmlTools.GetServerFormatDecimal(xeUOM, "QTYPERBASE"),
                        UnitOfMeasure = XmlTools.GetText(xeUOM, "CODE"),
                        IsBaseUnitOfMeasure = XmlTools.GetBoolWithDefault(false, xeUOM, "BASEUNITOFMEASURE"),
                    });
            }
            return result;
        }

        public static ItemUnitOfMeasure GetBaseUnitOfMeasure(string itemNumber)
        {
            return new ItemUnitOfMeasureManagement(itemNumber)
                .GetBaseUnitOfMeasure();
        }

        /// <summary>
        /// Returns the first unit flagged as base. If no unit is flagged, it returns a placeholder
        /// with factor 1 and an empty code instead of null.
        /// </summary>
        public ItemUnitOfMeasure GetBaseUnitOfMeasure()
        {
            ItemUnitOfMeasure matchingUOM = new ItemUnitOfMeasure();

            // This local hides the itemUOMList field, so the cache is neither read nor filled
            // here.
            List<ItemUnitOfMeasure> itemUOMList = this.GetItemUnitsOfMeasure();

            var baseUnitUOMList = new List<ItemUnitOfMeasure>(itemUOMList.Where(x => x.IsBaseUnitOfMeasure));

            if (null != baseUnitUOMList && baseUnitUOMList.Count > 0)
            {
                matchingUOM = baseUnitUOMList.First();
            }
            else
            {
                matchingUOM.IsBaseUnitOfMeasure = false;
                matchingUOM.QuantityPerBaseUnitOfMeasure = 1;
                matchingUOM.UnitOfMeasure = string.Empty;
            }

            return matchingUOM;
        }

        /// <summary>
        /// Returns the input unchanged when either code is empty or the two are equal. Here the
        /// codes are compared case-sensitively, unlike the other methods. Any failure is logged and
        /// shown to the user, and the input is returned unchanged.
        /// </summary>
        public static decimal ConvertUnitOfMeasureWithNAV(string itemNumber, decimal inputValue, string fromUom, string toUom)
        {
            decimal convertedValue = inputValue;

            if (!string.IsNullOrEmpty(fromUom) && !string.IsNullOrEmpty(toUom) && fromUom != toUom)
            {
                Hashtable ht = new Hashtable();
                ht["item_number"] = itemNumber;
                ht["from_uom"] = fromUom;
                ht["to_uom"] = toUom;
                ht["value_to_convert"] = CommonFunctions.ConvertDecimalToStringForNAVServer(inputValue);
                try
                {
                    string XmlStr = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMMiscMgmt_convertUnitOfMeasure, ht);
                    var xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(XmlStr);
                    convertedValue = CommonFunctions.GetNAVServerFormatDecimal(XmlTools.GetText(xmlDoc, "//VALUE"));
                }
                catch (Exception ex)
                {
                    Loggy.LogError(ex);
                    HelperFunctions.ShowError(string.Format("Can not convert {0} from [{1}] to [{2}]", inputValue, fromUom, toUom));
                }
            }
            return convertedValue;
        }
    }
}
