/*
 * Contract for an item-bound dialog that adds a title, a quantity with minimum and maximum, a
 * decimals flag, a source barcode and data row, and a modal show method that returns a
 * DialogResult.
 */
using SOLRIFEN.WMDM.Common.Barcode;
using System.Windows.Forms;
using System.Collections;
using System.Data;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMContextForm : IWMDMItemInformation
  {
    string Title { get; set; }
    decimal Quantity { get; set; }
    decimal MaxValue { get; set; }
    decimal MinValue { get; set; }
    bool AllowDecimals { get; set; }
    
    Hashtable AdditionalParameters { get; set; }

    ItemBarcode SourceItemBarcode { get; set; }
    DataRow SourceDataRow { get; set; }
    
    
    DialogResult ShowEnvironmentAwareDialog(Form owner);
  }
}
