/*
 * Holds one scanned item barcode together with the item data attached to it: codes, descriptions,
 * units of measure, bin quantities and a set of lot and serial tracking flags. The constructor
 * passes the raw barcode to the Barcode base, resets most fields to empty strings, false or zero,
 * and stores the trimmed barcode as ItemNumber. Almost every property is a plain read/write
 * wrapper over its own field. IsAnyLotTracked, IsAnySerialTracked and UseReservationSystem combine
 * the flags each time they are read, so they follow the current flag values. log writes a short
 * debug summary.
 */
using System;
using log4net;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    /// <summary>
    /// specialised barcode data object
    /// 
    /// for details, please refer to
    /// EAN UCC System and Identification Keys User Manual 5th edition
    /// 
    /// </summary>
    public class ItemBarcode : Barcode, IWMDMItemInformation
    {
        #region private members

        private string _itemCategory;
        private string _productGroup;
        private string _itemTrackingCode;
        private string _itemNumber;
        private string _variantNumber;
        /// <summary>
        /// Starts as an empty string rather than null, and the SerialNumber getter also turns a
        /// later null back into string.Empty.
        /// </summary>
        private string _serial = string.Empty;
        private string _lotNumber;
        private bool _serialTracked;
        private bool _lotTracked;
        private string _description;
        private string _description2;
        private bool _serialWarehouseTracked;
        private bool _lotWarehouseTracked;
        private bool _lotSaleTrackedOut;
        private bool _serialSaleTrackedOut;
        private string _expirationDate;
        private string _custom1;
        private string _custom2;
        private string _custom3;
        private string _binCode;
        private decimal _quantityAvailable;
        private decimal _quantityInBarcode;
        private bool _lotManufactureOut;
        private bool _lotManufactureIn;
        private bool _serialManufactureIn;
        private bool _serialManufactureOut;
        private bool _manualExpirationDateRequired;
        private string _unitOfMeasure;
        private string _baseUnitOfMeasure;
        private string _putAwayUnitOfMeasure;
        private string _salesUnitOfMeasure;
        private string _purchaseUnitOfMeasure;
        private bool _lotInformationInboundRequired;
        private bool _lotInformationOutboundRequired;
        private bool _serialInformationInboundRequired;
        private bool _serialInformationOutboundRequired;
        #endregion
        #region public accessors

        public string ItemCategoryCode
        {
            get { return _itemCategory; }
            set { _itemCategory = value; }
        }

        public string ProductGroupCode
        {
            get { return _productGroup; }
            set { _productGroup = value; }
        }

        public string ItemTrackingCode
        {
            get { return _itemTrackingCode; }
            set { _itemTrackingCode = value; }
        }

        public string ItemNumber
        {
            get { return _itemNumber; }
            set { _itemNumber = value; }
        }

        public string VariantCode
        {
            get { return _variantNumber; }
            set { _variantNumber = value; }
        }

        public string SerialNumber
        {
            // Replaces a null with string.Empty and stores it before returning, so callers can use
            // the result without a null check even after SerialNumber was set to null.
            get { if (null == _serial) _serial = string.Empty; return _serial; }
            set { _serial = value; }
        }

        public string LotNumber
        {
            get { return _lotNumber; }
            set { _lotNumber = value; }
        }

        public bool SerialTracked
        {
            get { return _serialTracked; }
            set { _serialTracked = value; }
        }

        /// <summary>
        /// Plain flag, but both IsAnyLotTracked and UseReservationSystem read it, so changing it
        /// changes both derived values.
        /// </summary>
        public bool LotTracked
        {
            get { return _lotTracked; }
            set { _lotTracked = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Description2
        {
            get { return _description2; }
            set { _description2 = value; }
        }

        public bool SerialWarehouseTracked
        {
            get { return _serialWarehouseTracked; }
            set { _serialWarehouseTracked = value; }
        }

        public bool LotWarehouseTracked
        {
            get { return _lotWarehouseTracked; }
            set { _lotWarehouseTracked = value; }
        }

        public bool LotSaleTrackedOut
        {
            get { return _lotSaleTrackedOut; }
            set { _lotSaleTrackedOut = value; }
        }

        public bool SerialSaleTrackedOut
        {
            get { return _serialSaleTrackedOut; }
            set { _serialSaleTrackedOut = value; }
        }

        /// <summary>
        /// Kept as a string; nothing in this class parses or checks it as a date.
        /// </summary>
        public string ExpirationDate
        {
            get { return _expirationDate; }
            set { _expirationDate = value; }
        }

        public string Custom1
        {
            get { return _custom1; }
            set { _custom1 = value; }
        }

        public string Custom2
        {
            get { return _custom2; }
            set { _custom2 = value; }
        }

        public string Custom3
        {
            get { return _custom3; }
            set { _custom3 = value; }
        }

        /// <summary>
        /// True when any one of the five lot flags is set; for example, LotSaleTrackedOut alone
        /// makes it true. It is computed on every read and never cached.
        /// </summary>
        public bool IsAnyLotTracked
        {
            get
            {
                return LotManufactureIn || LotManufactureOut || LotSaleTrackedOut || LotTracked || LotWarehouseTracked;
            }
        }

        /// <summary>
        /// Same rule for the five serial flags: any one of them being set makes it true.
        /// </summary>
        public bool IsAnySerialTracked
        {
            get
            {
                return SerialManufactureIn || SerialManufactureOut || SerialSaleTrackedOut || SerialTracked || SerialWarehouseTracked;
            }
        }

        public string BinCode
        {
            get { return _binCode; }
            set { _binCode = value; }
        }

        /// <summary>
        /// Reads and writes _quantityAvailable. BinQuantity and BarcodeQuantity are separate
        /// values, and setting one leaves the other unchanged.
        /// </summary>
        public decimal BinQuantity
        {
            get { return _quantityAvailable; }
            set { _quantityAvailable = value; }
        }

        public decimal BarcodeQuantity
        {
            get { return _quantityInBarcode; }
            set { _quantityInBarcode = value; }
        }

        public bool LotManufactureOut
        {
            get { return _lotManufactureOut; }
            set { _lotManufactureOut = value; }
        }

        public bool LotManufactureIn
        {
            get { return _lotManufactureIn; }
            set { _lotManufactureIn = value; }
        }

        public bool SerialManufactureIn
        {
            get { return _serialManufactureIn; }
            set { _serialManufactureIn = value; }
        }

        public bool SerialManufactureOut
        {
            get { return _serialManufactureOut; }
            set { _serialManufactureOut = value; }
        }

        public bool ManualExpirationDateRequired
        {
            get { return _manualExpirationDateRequired; }
            set { _manualExpirationDateRequired = value; }
        }

        public string UnitOfMeasure
        {
            get { return _unitOfMeasure; }
            set { _unitOfMeasure = value; }
        }

        public string BaseUnitOfMeasure
        {
            get { return _baseUnitOfMeasure; }
            set { _baseUnitOfMeasure = value; }
        }

        public string PutAwayUnitOfMeasure
        {
            get { return _putAwayUnitOfMeasure; }
            set { _putAwayUnitOfMeasure = value; }
        }

        public string SalesUnitOfMeasure
        {
            get { return _salesUnitOfMeasure; }
            set { _salesUnitOfMeasure = value; }
        }

        public string PurchaseUnitOfMeasure
        {
            get { return _purchaseUnitOfMeasure; }
            set { _purchaseUnitOfMeasure = value; }
        }

        public bool LotInfomationInboundRequired
        {
            get { return _lotInformationInboundRequired; }
            set { _lotInformationInboundRequired = value; }
        }

        public bool LotInfomationOutboundRequired
        {
            get { return _lotInformationOutboundRequired; }
            set { _lotInformationOutboundRequired = value; }
        }

        public bool SerialInfomationInboundRequired
        {
            get { return _serialInformationInboundRequired; }
            set { _serialInformationInboundRequired = value; }
        }

        public bool SerialInfomationOutboundRequired
        {
            get { return _serialInformationOutboundRequired; }
            set { _serialInformationOutboundRequired = value; }
        }

        /// <summary>
        /// Looks only at LotTracked and SerialTracked, not at the warehouse, sale or manufacture
        /// flags. An item with only LotWarehouseTracked set therefore gives IsAnyLotTracked true
        /// but UseReservationSystem false.
        /// </summary>
        public bool UseReservationSystem
        {
            get
            {
                return LotTracked || SerialTracked;
            }
        }
        #endregion
        #region constructors

        /// <summary>
        /// default constructor
        /// will set serial number to string.Empty (for display purpose)
        /// other properties to default too
        /// </summary>
        /// <param name="barcode"></param>
        public ItemBarcode(string barcode)
            : base(barcode)
        {
            // ItemNumber is set empty here and then overwritten with the trimmed barcode at the
            // end. Description, Description2, ExpirationDate, Custom1 to Custom3, BarcodeQuantity,
            // ManualExpirationDateRequired and the four manufacture flags are not assigned. They
            // keep their type defaults of null, zero or false.
            ItemNumber = string.Empty;
            UnitOfMeasure = string.Empty;
            VariantCode = string.Empty;
            SerialNumber = string.Empty;
            LotNumber = string.Empty;
            SerialTracked = false;
            LotTracked = false;
            SerialWarehouseTracked = false;
            LotWarehouseTracked = false;
            LotSaleTrackedOut = false;
            SerialSaleTrackedOut = false;
            BinCode = string.Empty;
            BinQuantity = 0;
            LotInfomationInboundRequired = false;
            LotInfomationOutboundRequired = false;
            SerialInfomationInboundRequired = false;
            SerialInfomationOutboundRequired = false;
            BaseUnitOfMeasure = string.Empty;
            PutAwayUnitOfMeasure = string.Empty;
            SalesUnitOfMeasure = string.Empty;
            PurchaseUnitOfMeasure = string.Empty;
            ItemCategoryCode = string.Empty;
            ProductGroupCode = string.Empty;
            ItemTrackingCode = string.Empty;
            // Trimming happens after base(barcode) has run, so the base gets the untrimmed text
            // while ItemNumber gets "4001234" for " 4001234 ". Reaching this line with a null
            // barcode throws NullReferenceException.
            barcode = barcode.Trim();
            ItemNumber = barcode;
        }

        #endregion
        #region implenmentation of BarcodeBasis

        /// <summary>
        /// outputs configuration of item barcode
        /// </summary>
        /// <param name="log"></param>
        public override void log(ILog log)
        {
            // Nothing is formatted unless debug logging is on. Only ItemNumber and the base's
            // OriginalBarcode are written, not the tracking flags, units or quantities.
            if (log.IsDebugEnabled)
            {
                log.Debug("** Item Barcode Information ** ");
                log.DebugFormat("Number --> {0}", ItemNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
        #endregion

    }
}
