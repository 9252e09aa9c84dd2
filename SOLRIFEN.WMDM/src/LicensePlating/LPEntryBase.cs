/*
 * Holds the item fields shared by detail and summary license-plate entries: item, variant,
 * descriptions, quantities, lot and serial, barcode data, tracking flags, unit of measure and
 * catch values. Identity fields have protected setters, so only derived classes can change them
 * after construction. Quantities, selection state and the unit and catch values stay publicly
 * settable. GetBarcodeFromEntry turns an entry back into an ItemBarcode and can refresh it through
 * MiscDataManager.
 */
namespace SOLRIFEN.WMDM.LicensePlating
{
    public abstract class LPEntryBase
    {
        public string ItemNumber
        {
            get { return m_itemNumber;}
            protected set { m_itemNumber = value;}
        }

        public string VariantCode
        {
            get { return m_sVariantCode;}
            protected set { m_sVariantCode = value;}
        }

        public string Description
        {
            get { return m_sDescription;}
            protected set { m_sDescription = value;}
        }

        public string Description2
        {
            get { return m_sDescription2;}
            protected set { m_sDescription2 = value;}
        }

        public decimal Quantity
        {
            get { return m_dQuantity;}
            // Setting Quantity later does not update SelectedQty, which keeps the value seeded at
            // construction.
            set { m_dQuantity = value;}
        }

        public decimal SelectedQty
        {
            get { return m_dSelectedQty;}
            set{ m_dSelectedQty = value;}
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 until a caller assigns it.
        /// </summary>
        public decimal SelectedAltQty {
          get { return _selectedAltQty; }
          set { _selectedAltQty = value; }
        }

        public bool CanSelect
        {
            get { return m_bCanSelect; }
            set  { m_bCanSelect = value;}
        }

        public string SerialNumber
        {
            get { return m_sSerialNumber;}
            protected set	{ m_sSerialNumber = value;}
        }

        public string LotNumber
        {
            get { return m_lotNumber;}
            protected set	{ m_lotNumber = value;}
        }

        public string BarcodeData
        {
            get { return m_barcode;}
            protected set{ m_barcode = value;}
        }

        /// <summary>
        /// Read-only: the tracking flags are fixed at construction and have no setter.
        /// </summary>
        public bool ISLotTracked
        {
            get{ return m_isLotTracked;}
        }

        public bool ISSerialTracked
        {
            get{ return m_isSerialTracked;}
        }

        /// <summary>
        /// None of these catch or scanned values are constructor parameters; derived code sets the
        /// catch and scanned ones afterward.
        /// </summary>
        public decimal AltQuantity { get => _altQuantity; set => _altQuantity = value; }
        public string AltUnitOfMeasure { get => _altUnitOfMeasure; set => _altUnitOfMeasure = value; }
        public bool IsCatchQuantity { get => _isCatchQuantity; set => _isCatchQuantity = value; }
        public decimal ScannedQuantity { get => _scannedQuantity; set => _scannedQuantity = value; }
        public string ScannedUnitOfMeasure { get => _scannedUnitOfMeasure; set => _scannedUnitOfMeasure = value; }
        public string UnitOfMeasure { get => _unitOfMeasure; set => _unitOfMeasure = value; }
        public decimal QtyPerUOM { get => _qtyPerUOM; set => _qtyPerUOM = value; }
        public string ExpirationDate { get => _expirationDate; set => _expirationDate = value; }

        #region Data Members---------------------------------------

        private string m_itemNumber="";
        private string m_sVariantCode="";
        private string m_sDescription="";
        private string m_sDescription2="";
        private decimal m_dQuantity=0;
        private decimal m_dSelectedQty=0;

        /// <summary>
        /// The constructor overrides this false default, so every constructed entry starts
        /// selectable.
        /// </summary>
        private bool    m_bCanSelect=false;
        private string  m_lotNumber="";
        private string  m_sSerialNumber="";
        private string  m_barcode="";

        private bool m_isLotTracked=false;
        private bool m_isSerialTracked=false;

        private decimal _altQuantity = 0;
        /// <summary>
        /// String fields without initializers stay null until assigned, unlike the identity strings
        /// above, which default to empty.
        /// </summary>
        private string _altUnitOfMeasure;
        private bool _isCatchQuantity;
        private decimal _scannedQuantity = 0;
        private string _scannedUnitOfMeasure;
        private string _unitOfMeasure;
        private decimal _qtyPerUOM;
        private string _expirationDate;
        private decimal _selectedAltQty;

        #endregion

        #region constructor
        /// <summary>
        /// All parameters are stored as given, with no null or range checks.
        /// </summary>
        public LPEntryBase(string itemNumber, string sVariantCode, string sDescription, string sDescription2, decimal dQuantity, string lotNumber, string sSerialNumber, string barcodeData, bool isLotTracked, bool isSerialTracked, string uom, decimal qtyPerUOM, string expirationDate)
        {
            this.ItemNumber=itemNumber;
            this.VariantCode=sVariantCode;
            this.Description=sDescription;
            this.Description2=sDescription2;
            this.Quantity = dQuantity;
            this.LotNumber = lotNumber;
            this.SerialNumber = sSerialNumber;
            this.BarcodeData = barcodeData;
            // Selection starts at the full quantity, e.g. a quantity of 12 gives SelectedQty 12.
            this.SelectedQty = dQuantity;
            this.CanSelect = true;
            // The tracking flags are written to their fields directly because their properties
            // have no setter.
            m_isLotTracked=isLotTracked;
            m_isSerialTracked=isSerialTracked;
            this.UnitOfMeasure = uom;
            this.QtyPerUOM = qtyPerUOM;
            this.ExpirationDate = expirationDate;
        }
        #endregion
  

        public SOLRIFEN.WMDM.Common.Barcode.ItemBarcode GetBarcodeFromEntry(bool refreshDetailsFromNav)
        {
            // Only the item, variant, lot and serial are carried into the barcode; quantity, unit
            // and expiration are not.
            SOLRIFEN.WMDM.Common.Barcode.ItemBarcode b = new SOLRIFEN.WMDM.Common.Barcode.ItemBarcode(this.ItemNumber);
            b.ItemNumber = this.ItemNumber;
            b.VariantCode = this.VariantCode;
            b.LotNumber = this.LotNumber;
            b.SerialNumber = this.SerialNumber;

            // When requested, the barcode is passed to MiscDataManager to update its details
            // before it is returned.
            if (refreshDetailsFromNav)
            {
                SOLRIFEN.WMDM.Common.MiscDataManager.getInstance().updateKnownBarcode(b);
            }
            return b;
        }
    }
}
