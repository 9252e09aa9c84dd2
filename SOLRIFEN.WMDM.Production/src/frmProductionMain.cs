/*
 * Lets the user choose between consumption and output, then opens a ChooseProductionOrderForm
 * dialog for that action. The Next menu item or the Return key goes forward, and the Close menu
 * item or Escape closes the form. A barcode in StartWithBarcode is handed to the dialog on the
 * next forward step and then cleared.
 */
using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Production
{
    public partial class frmProductionMain : EnvironmentAwareForm, IStartWithBarcode
                                             {
        #region Process Initiation Functionality

        public Barcode StartWithBarcode { get; set; }

        public frmProductionMain()
        {
            InitializeComponent();
            try
            {
                // Any exception from the reset is swallowed, so the form still opens.
                MiscDataManager.Reset();
            }
            catch
            {
            }
        }

        #endregion

        #region Menu Event Handlers

        private void miClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void miNext_Click(object sender, EventArgs e)
        {
            doNext();
        }

        #endregion

        private void doNext()
        {
            WithBarcodeStartScreen(StartWithBarcode);
            // Cleared once the dialog returns, so a later Next opens the dialog without the old
            // barcode.
            StartWithBarcode = null;
        }

        public void WithBarcodeStartScreen(Barcode barcode)
        {
            Application.DoEvents();
            // Whenever consumption is not checked, the output branch runs.
            if (rbConsumption.Checked)
            {
                ChooseProductionOrderForm consumptionOrderForm = new ChooseProductionOrderForm(
                    ProductionActionType.Consumption);

                if (barcode != null)
                {
                    consumptionOrderForm.StartWithBarcode = barcode;
                }

                consumptionOrderForm.ShowEnvironmentAwareDialog(this);
                // The dialog is disposed as soon as it returns.
                consumptionOrderForm.Dispose();
                consumptionOrderForm = null;
            }
            else
            {
                ChooseProductionOrderForm outputOrderForm = new ChooseProductionOrderForm(
                    ProductionActionType.Output);

                if (barcode != null)
                {
                    outputOrderForm.StartWithBarcode = barcode;
                }

                outputOrderForm.ShowEnvironmentAwareDialog(this);
                outputOrderForm.Dispose();
                outputOrderForm = null;
            }
        }

        private void frmProductionMain_KeyDown(object sender, KeyEventArgs e)
        {
            // The designer attaches this handler to both radio buttons as well as the form, so
            // Return and Escape also work while a radio button has focus.
            if (e.KeyCode == Keys.Return)
            {
                this.doNext();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void rbConsumption_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
