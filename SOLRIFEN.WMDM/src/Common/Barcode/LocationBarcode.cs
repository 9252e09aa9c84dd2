/*
 * Describes a scanned warehouse location: its code and name, plus flags for mandatory bins and for
 * required receipts, shipments, put-aways, picks and directed picks/put-aways. The constructor
 * stores the location code and, when asked, hands the object to the MiscDataManager singleton to
 * fill in the rest. Without that load, every flag stays false and LocationName stays null. log
 * writes a debug summary.
 */
using System;
using log4net;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    /// <summary>
    /// specialised barcode data object
    /// </summary>
    public class LocationBarcode : Barcode
    {
        public static readonly string LocationBarcodePrefix = "%loc%";
        private string _location;
        private string _locationName;
        private bool _binsMandatoryInLocation;
        private bool _locationReceived;
        private bool _locationShipment;
        private bool _putAwayEnabled;
        private bool _pickEnabled;
        private bool _directedPutAways;

        #region public attributes

        public string LocationCode
        {
            get { return _location; }
            set { _location = value; }
        }

        public string LocationName
        {
            get { return _locationName; }
            set { _locationName = value; }
        }

        public bool BinsMandatoryInLocation
        {
            get { return _binsMandatoryInLocation; }
            set { _binsMandatoryInLocation = value; }
        }

        public bool RequireReceive
        {
            get { return _locationReceived; }
            set { _locationReceived = value; }
        }

        public bool RequireShipment
        {
            get { return _locationShipment; }
            set { _locationShipment = value; }
        }

        public bool RequirePutAways
        {
            get { return _putAwayEnabled; }
            set { _putAwayEnabled = value; }
        }

        public bool RequirePicks
        {
            get { return _pickEnabled; }
            set { _pickEnabled = value; }
        }

        public bool DirectedPicksAndPutAways
        {
            get { return _directedPutAways; }
            set { _directedPutAways = value; }
        }
        #endregion

        #region constructors

        /// <summary>
        /// constructor.
        /// sets the location and optionally loads its configuration
        /// </summary>
        /// <param name="barcode"></param>
        public LocationBarcode(string barcode, string location, bool loadConfiguration)
            : base(barcode)
        {
            // Set before the load call, so the object handed to MiscDataManager already carries
            // its code.
            LocationCode = location;
            if (loadConfiguration)
            {
                // Any exception from the load is logged through Loggy and swallowed, so
                // construction never fails because of it. The caller then gets an object whose
                // configuration may be only partly filled or not filled at all.
                try
                {
                    MiscDataManager.getInstance().updateLocationBarcode(this);
                }catch(Exception e)
                {
                    Loggy.Log.Error(e);
                }
            }
        }
        #endregion

        #region implenmentation of BarcodeBasis

        /// <summary>
        /// outputs configuration of location barcode
        /// </summary>
        /// <param name="log"></param>
        public override void log(ILog log)
        {
            // Only the code, the bins-mandatory flag and the raw barcode are written; LocationName
            // and the other flags are not logged.
            if (log.IsDebugEnabled)
            {
                log.Debug("** Location Barcode Information ** ");
                log.DebugFormat("Location --> {0}", LocationCode);
                log.DebugFormat("Bins Mandatory --> {0}", BinsMandatoryInLocation);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
        #endregion
    }
}
