/*
 * Defines a line details display: LineDetailsMode holds its visibility state, and implementers
 * expose their quantity and description labels and change button, clear the display, and refill it
 * from a DataRow.
 */
using System.Data;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public enum LineDetailsMode
  {
    Undefined = 0,
    FullyVisible = 1,
    CompletelyHidden = 2,
    DescriptionOnly = 3
  }

  public interface ILineDetailsControl
  {
    Label QuantityCaptionLabel { get;  }
    Label QuantityValueLabel { get; }
    Button ChangeQuantityButton { get; }
    Label DescriptionLabel { get; }

    LineDetailsMode DetailsMode { get; set; }
    
    void ClearDisplay();
    void UpdateWithRow(DataRow row);
  }
}
