/*
 * Extends the context form with an Initialize that takes item, description, decimal flag, row,
 * parameters and an optional item barcode, and adds DoOk.
 */
using System.Collections;
using System.Data;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMEnterQuantityForm : IWMDMContextForm, IWMDMItemInformation
  {
    void Initialize(string item, string description, bool allowDecimals, DataRow row, Hashtable additionalParameters, ItemBarcode optionalItemBarcode);
    void DoOk();
  }
}
