/*
 * Wraps four controls that a caller already owns (a quantity caption, a quantity value, a
 * change-quantity button and a description label) as an ILineDetailsControl. Filling the display
 * from a DataRow and clearing it both pass this object to static helpers on
 * DynamicLineDetailsControl.
 */
using System.Windows.Forms;
using System.Data;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class OldScreensLineDetails : ILineDetailsControl
    {
        /// <summary>
        /// With this constructor private, callers outside the class can only build the object from
        /// the four controls, and the control properties can only be set there.
        /// </summary>
        private OldScreensLineDetails() { }

        /// <summary>
        /// This constructor is used to create a OldScreensLineDetails object from controls that are stored on the caller object.
        /// </summary>
        public OldScreensLineDetails(Label quantityCaptionLabel, Label quantityValueLabel, Button changeQuantityButton, Label descriptionLabel)
        {
            this.QuantityCaptionLabel = quantityCaptionLabel;
            this.QuantityValueLabel = quantityValueLabel;
            this.ChangeQuantityButton = changeQuantityButton;
            this.DescriptionLabel = descriptionLabel;
        }

        #region Properties

        public Label QuantityCaptionLabel { get; private set; }

        public Label QuantityValueLabel { get; private set; }

        public Button ChangeQuantityButton { get; private set; }

        public Label DescriptionLabel { get; private set; }

        public LineDetailsMode DetailsMode { get; set; }

        #endregion

        #region Public methods

        public void UpdateWithRow(DataRow row)
        {
            DynamicLineDetailsControl.UpdateCommonLineDetails(this, row);
        }

        public void ClearDisplay()
        {
            DynamicLineDetailsControl.ClearCommonLineDetails(this);
        }

        #endregion
    }
}
