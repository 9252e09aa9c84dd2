/*
 * Declares the contract for a form that captures output and scrap quantities with their units of
 * measure, plus setup and run times. It also carries the context-form and item-information members
 * and must be disposable.
 */
using SOLRIFEN.WMDM.Common.Extensibility;
using System;
using System.Collections;
using System.Data;

namespace SOLRIFEN.WMDM.Production
{
  public interface IWMDMOutputQuantityForm : IWMDMContextForm, IWMDMItemInformation, IDisposable
  {
    String OutputUOM { get; set; }
    String ScrapUOM { get; set; }
    bool ResetOnError { get; set; }
    decimal OutputQuantity { get; set; }
    decimal ScrapQuantity { get; set; }
    decimal SetupTime { get; set; }
    decimal RunTime { get; set; }
    /// <summary>
    /// Quantities and counts arrive as strings, together with a data row, a hashtable of extra
    /// parameters and an item barcode; the three bool flags switch decimal, scrap and time input.
    /// </summary>
    void Initialize(String sOperation, String sDescription, bool bAllowDecimals, bool bAllowScrap, bool bAllowTimeOutput, String sProdOrderNumber, int iProdOrderLineNumber, String sTimeUOM, String itemNo, String orderQty, String finishedQty, DataRow row, Hashtable additionalParameters, Common.Barcode.ItemBarcode optionalItemBarcode);
    void DoOk();
  }
}
