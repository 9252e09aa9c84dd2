/*
 * Extends the context form with lot, serial and expiration values held as strings, flags for which
 * of them and the quantity may change, and an Initialize that takes tracking flags, a row,
 * parameters and an item barcode.
 */
using System.Collections;
using System.Data;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMItemTrackingQuantityForm : IWMDMContextForm, IWMDMItemInformation
	{
    string SerialNumber { get; set; }
    string LotNumber { get; set; }
    string ExpirationDate { get; set; }

    bool AllowQtyChange { get; set; }
    bool AllowLotChange { get; set; }
    bool AllowSerialChange { get; set; }
    bool AllowExpirationChange { get; set; }

    bool AllowChooseLotSerialFromNav { get; set; }

    void Initialize(bool allowExpirationChange, bool lotTracked, bool serialTracked, DataRow row, Hashtable additionalParameters, ItemBarcode itemBarcode);
	}
}
