/*
 * ReservationEntry holds one reservation line for an item: entry and source references, serial and
 * lot numbers, a sign flag, base quantities, an expiration date kept as text, and a
 * per-unit-of-measure factor. Instances are built in one of three ways: empty with defaults,
 * directly from values, or through the static normalize, which reads each field from an XmlNode by
 * handing XmlTools both a bare tag name and the same name under LINE. createDefaultItemBarcode
 * turns the item, serial and lot numbers into a Barcode.ItemBarcode. The properties are plain
 * get/set wrappers with no validation, so any value, including a null string, is stored unchanged.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Description of ReservationEntry.
    /// </summary>
    public class ReservationEntry
    {
        /// <summary>
        /// Gives every string field an empty string instead of null and every number zero, except
        /// QtyPerUOM, which starts at 1; IsPositive starts false.
        /// </summary>
        public ReservationEntry() {
            this.EntryNumber = 0;
            this.ItemNumber = String.Empty;
            this.SerialNumber = String.Empty;
            this.LotNumber = String.Empty;
            this.SourceID = String.Empty;
            this.IsPositive = false;
            this.SourceRefNumber = 0;
            this.QtyBase = 0;
            this.QtyToHandleBase = 0;
            this.ExpirationDate = String.Empty;
            this.QtyPerUOM = 1;
        }
        /// <summary>
        /// Copies each argument as given, with no null or range checks, so a null string passed
        /// here stays null, unlike with the parameterless constructor. Serial number, source ID,
        /// lot number and expiration date are all strings, so a caller that swaps two of them still
        /// compiles; normalize relies on this exact positional order.
        /// </summary>
        public ReservationEntry(int iEntryNumber, string itemNumber, string sSerialNumber, string sSourceID, 
            int iSourceRefNumber, bool bPositive, decimal dQtyBase,  
            decimal dQtyToHandleBase, String lotNumber, 
            String sExpirationDate, decimal dQtyPerUOM )
        {
            EntryNumber = iEntryNumber;
            ItemNumber = itemNumber;
            SerialNumber = sSerialNumber;
            SourceRefNumber = iSourceRefNumber;
            SourceID = sSourceID;
            IsPositive = bPositive;
            QtyBase = dQtyBase;
            QtyToHandleBase = dQtyToHandleBase;
            LotNumber = lotNumber;
            ExpirationDate = sExpirationDate;
            QtyPerUOM = dQtyPerUOM;
        }
        
        /// <summary>
        /// Retourne un code barre contenant l'identifiant d'article
        /// </summary>
        /// <returns>Code barre construit avec l'identifiant d'article</returns>
        public Barcode.ItemBarcode createDefaultItemBarcode()
        {
            
            // The barcode is created from ItemNumber alone; serial and lot are set on it
            // afterwards, so an entry with empty serial and lot still yields a barcode carrying
            // just the item number.
            Barcode.ItemBarcode ib = new Barcode.ItemBarcode(ItemNumber);
            
            ib.SerialNumber = this.SerialNumber;
            
            ib.LotNumber = LotNumber;
            
            // A new ItemBarcode is built on each call, so changing the returned object does not
            // touch this entry.
            return ib;
        }
        
        #region Properties
        /// <summary>
        /// Description of EntryNumber.
        /// </summary>
        private int m_entryNumber;
        public int EntryNumber
        {
            get
            {
                return this.m_entryNumber;
            }
            set
            {
                this.m_entryNumber = value;
            }
        }
        /// <summary>
        /// Description of ItemNumber.
        /// </summary>
        private string m_itemNumber;
        public string ItemNumber
        {
            get
            {
                return this.m_itemNumber;
            }
            set
            {
                this.m_itemNumber = value;
            }
        }
        /// <summary>
        /// Description of SerialNumber.
        /// </summary>
        private string m_serialNumber;
        public string SerialNumber
        {
            get
            {
                return this.m_serialNumber;
            }
            set
            {
                this.m_serialNumber = value;
            }
        }
        /// <summary>
        /// Description of SourceRefNumber.
        /// </summary>
        private int m_sourceRefNumber;
        public int SourceRefNumber
        {
            get
            {
                return this.m_sourceRefNumber;
            }
            set
            {
                this.m_sourceRefNumber = value;
            }
        }
        /// <summary>
        /// Description of SourceID.
        /// </summary>
        private string m_sourceID;
        public string SourceID
        {
            get
            {
                return this.m_sourceID;
            }
            set
            {
                this.m_sourceID = value;
            }
        }
        /// <summary>
        /// Description of IsPositive.
        /// </summary>
        private bool m_positive;
        /// <summary>
        /// Backed by m_positive; normalize fills it from the POSITIVE tag, not from a tag named
        /// after the property.
        /// </summary>
        public bool IsPositive
        {
            get
            {
                return this.m_positive;
            }
            set
            {
                this.m_positive = value;
            }
        }
        /// <summary>
        /// Description of QtyBase.
        /// </summary>
        private decimal m_qtyBase;
        /// <summary>
        /// Decimal base quantity; normalize fills it through GetServerFormatDecimal from QTY_BASE.
        /// </summary>
        public decimal QtyBase
        {
            get
            {
                return this.m_qtyBase;
            }
            set
            {
                this.m_qtyBase = value;
            }
        }
                /// <summary>
        /// Description of m_qtyToHandleBase.
        /// </summary>
        private decimal m_qtyToHandleBase;
        /// <summary>
        /// Filled by normalize from the QTY_HANDLE_BASE tag, whose name differs from the
        /// property's, so a search for QTY_TO_HANDLE will not find the mapping.
        /// </summary>
        public decimal QtyToHandleBase
        {
            get
            {
                return this.m_qtyToHandleBase;
            }
            set
            {
                this.m_qtyToHandleBase = value;
            }

        }
        /// <summary>
        /// Description of LotNumber.
        /// </summary>
        private string m_lotNumber;
        public string LotNumber
        {
            get
            {
                return this.m_lotNumber;
            }
            set
            {
                this.m_lotNumber = value;
            }
        }

        /// <summary>
        /// Description of ExpirationDate.
        /// </summary>
        private string m_expirationDate;
        /// <summary>
        /// Kept as raw text and never parsed as a date here, so whatever format arrives in the EXP
        /// tag is passed on unchanged.
        /// </summary>
        public string ExpirationDate {
            get
            {
                return this.m_expirationDate;
            }
            set
            {
                this.m_expirationDate = value;
            }

        }
        
                                        /// <summary>
                /// Description of QtyPerUOM.
                /// </summary>
        private decimal m_QtyPerUOM;
        /// <summary>
        /// Only the parameterless constructor defaults this to 1; normalize stores whatever
        /// GetServerFormatDecimal returns for QTY_PER_UOM.
        /// </summary>
        public decimal QtyPerUOM {
                  get
                  {
                          return this.m_QtyPerUOM;
                  }
                  set
                  {
                          this.m_QtyPerUOM = value;
                  }
          
          }

          
        
        #endregion
        

        #region static methods
        /// <summary>
        /// Normalize a Reservation from XmlNode
        /// </summary>
        /// <param name="xnReservation">XmlNode with Reservation's data.</param>
        /// <returns>ReservationEntry object containing Reservation's data.</returns>
        public static ReservationEntry normalize(XmlNode xnReservation)
        {

            // Each argument pairs a top-level tag with its LINE/ path, in the constructor's
            // positional order: ENTRY_NUMBER, ITEM_NUMBER, SERIAL_NUMBER, SOURCE_ID,
            // SOURCE_REF_NUMBER, POSITIVE, QTY_BASE, QTY_HANDLE_BASE, LOT_NUMBER, EXP,
            // QTY_PER_UOM. Integers go through GetInt, the flag through GetBool, the three
            // quantities through GetServerFormatDecimal, and the rest through GetText. Adding a
            // field means changing this list and the constructor signature together.
            ReservationEntry reservation = new ReservationEntry(XmlTools.GetInt(xnReservation,"ENTRY_NUMBER", "LINE/ENTRY_NUMBER"),
                                                                XmlTools.GetText(xnReservation,"ITEM_NUMBER", "LINE/ITEM_NUMBER"),
                                                                XmlTools.GetText(xnReservation,"SERIAL_NUMBER", "LINE/SERIAL_NUMBER"), 
                                                                XmlTools.GetText(xnReservation,"SOURCE_ID", "LINE/SOURCE_ID"), 
                                                                XmlTools.GetInt(xnReservation,"SOURCE_REF_NUMBER", "LINE/SOURCE_REF_NUMBER"), 
                                                                XmlTools.GetBool(xnReservation,"POSITIVE", "LINE/POSITIVE"), 
                                                                XmlTools.GetServerFormatDecimal(xnReservation,"QTY_BASE", "LINE/QTY_BASE"), 
                                                                XmlTools.GetServerFormatDecimal(xnReservation,"QTY_HANDLE_BASE", "LINE/QTY_HANDLE_BASE"), 
                                                                XmlTools.GetText(xnReservation,"LOT_NUMBER", "LINE/LOT_NUMBER"), 
                                                                XmlTools.GetText(xnReservation,"EXP", "LINE/EXP"),
                                                                XmlTools.GetServerFormatDecimal(xnReservation,"QTY_PER_UOM", "LINE/QTY_PER_UOM"));
            // The node itself is not checked for null here; what happens on a missing node or tag
            // depends on the XmlTools calls above.
            return reservation;                                                
        }        
        #endregion
        

        
    }
}
