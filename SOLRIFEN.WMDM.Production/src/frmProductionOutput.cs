/*
 * Shows the routing operations of one scanned production order line in a grid and posts output
 * against the selected operation. The constructor reads the over-output, scrap and batch settings,
 * then calls GetOutputData. GetOutputData fetches header and line data through MiscDataManager
 * into DataSetFromNav, binds the lines to dgLines and fills the labels. Menu clicks reach
 * ProcessMenuClick, which routes output to doOutput and then productOutput. productOutput picks a
 * starting quantity and lets ProductionExtensibilityManager supply either an extension quantity
 * dialog or frmChangeOutputQty. It posts the result through ConsumptionDataManager and reloads,
 * carrying the lot and serial numbers in m_bcProdOrder from one posting to the next.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Resources;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;
using SOLRIFEN.WMDM.Common.MenuManagement;


namespace SOLRIFEN.WMDM.Production
{
    #region frmProductionOutput
    /// <summary>
    /// Form used to output consumption hours, items, and capacity.
    /// </summary>
    public class frmProductionOutput : WMDMStandardFormBase
    {
        /// <summary>
        /// Designer container for components; disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #region Windows Designer Generated Fields
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblOrderNumber;
        private System.Windows.Forms.Label lblOrderNumberKey;
        private System.Windows.Forms.Panel pnlOrderInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblItemNumber;
        private System.Windows.Forms.Label lblSourceItemNo;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblOrderQty;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Label lblRoutingDescr;
        private System.Windows.Forms.DataGrid dgLines;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lblItemDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblFinishedQty;
        private System.Windows.Forms.Label lbFinishedQtyUOM;
        private System.Windows.Forms.Label lbOrderQtyUOM;
        #endregion


        /// <summary>
        /// Posts output, prints output and auto-creates lot or serial numbers; created once in the
        /// constructor and used for every posting from this form.
        /// </summary>
        private ConsumptionDataManager m_mgr;
        /// <summary>
        /// Batch name read from the "output_batch" setting and passed unchanged to every addOutput
        /// call.
        /// </summary>
        private string m_sBatchName = "";
        /// <summary>
        /// Current bar code scanned.
        /// </summary>
        public ProductionBarcode CurrentProductBarcode
        {
            get { return m_bcProdOrder; }
            set { m_bcProdOrder = value; }
        }

        /// <summary>
        /// Scanned production order whose order and line numbers key every data load. Its lot and
        /// serial numbers are overwritten after a posting that returns either value.
        /// </summary>
        private ProductionBarcode m_bcProdOrder;
        /// <summary>
        /// Unit of measure from the order header, refreshed on every updateDisplay and shown beside
        /// both quantities and in the output dialog.
        /// </summary>
        private string uomForQuantity = string.Empty;

        /// <summary>
        /// From "output_scrap" (default false); passed to the quantity dialog to allow scrap entry.
        /// </summary>
        private bool m_bAllowScrap;
        /// <summary>
        /// From "output_excess_qty" (default false); when false, the dialog's MaxValue is capped at
        /// the remaining quantity.
        /// </summary>
        private bool m_bAllowOverOutput;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="bcProdOrder">Scanned production order</param>
        public frmProductionOutput(ProductionBarcode bcProdOrder)
        {
            // The wait cursor stays on until the first data load below has finished.
            CommonFunctions.ShowWaitCursor();

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // The controller is created after InitializeComponent because it is built around this
            // form.
            Controller = new ProductionController(this);
            

            // Registered so base-class and dialog code reading DocumentDataGrid see the same grid
            // as dgLines.
            DocumentDataGrid = dgLines;

            EnvironmentAwareForm.TouchAllControlsOnThisThread(this);

            // In the designer the method stops here, so no settings are read and no data is
            // loaded.
            if (IsDesignTime) return;

            // Set status bar
            StatusBar = statusBar1;


            // The controller is initialised with the scanned order before any form state below is
            // set.
            Controller.InitForm(bcProdOrder);

            ConfigManager cfgMgr = ConfigManager.Instance;
            m_bAllowOverOutput = cfgMgr.GetValueAsBool("output_excess_qty", false);
            m_bAllowScrap = cfgMgr.GetValueAsBool("output_scrap", false);
            m_sBatchName = cfgMgr.GetValue("output_batch");

            m_mgr = new ConsumptionDataManager();

            MenuFormContext = MenuForm.OUTPUT;

            // Set the quantity behaviors
            CurrentFormForQuantityBehavior = FormForScanQuantity.OUTPUT;

            InitializeStandardMenu();

            // m_bcProdOrder must be assigned before GetOutputData, which reads its order and line
            // numbers.
            this.m_bcProdOrder = bcProdOrder;

            // First load: no operation is preselected and the form stays open if loading fails.
            // The output dialog may open automatically, depending on "show_output_dialog".
            GetOutputData(false, "", true);

            CommonFunctions.ShowDefaultCursor();
        }

        #region Windows Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the designer components only happens on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base class disposes the remaining form resources after the components.
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProductionOutput));
            this.pnlMain = new System.Windows.Forms.Panel();
            this.dgLines = new System.Windows.Forms.DataGrid();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblItemDescription = new System.Windows.Forms.Label();
            this.lblRoutingDescr = new System.Windows.Forms.Label();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblFinishedQty = new System.Windows.Forms.Label();
            this.lbFinishedQtyUOM = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblOrderQty = new System.Windows.Forms.Label();
            this.lbOrderQtyUOM = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblItemNumber = new System.Windows.Forms.Label();
            this.lblSourceItemNo = new System.Windows.Forms.Label();
            this.lblOrderNumber = new System.Windows.Forms.Label();
            this.lblOrderNumberKey = new System.Windows.Forms.Label();
            this.pnlOrderInfo = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlOrderInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Controls.Add(this.dgLines);
            this.pnlMain.Controls.Add(this.panel4);
            this.pnlMain.Controls.Add(this.lblRoutingDescr);
            this.pnlMain.Controls.Add(this.statusBar1);
            this.pnlMain.Controls.Add(this.panel2);
            this.pnlMain.Controls.Add(this.panel3);
            this.pnlMain.Controls.Add(this.panel1);
            this.pnlMain.Name = "pnlMain";
            // 
            // dgLines
            // 
            resources.ApplyResources(this.dgLines, "dgLines");
            this.dgLines.BackgroundColor = System.Drawing.Color.White;
            this.dgLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgLines.Name = "dgLines";
            this.dgLines.RowHeadersVisible = false;
            this.dgLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgLines.CurrentCellChanged += new System.EventHandler(this.dgLines_CurrentCellChanged);
            this.dgLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Controls.Add(this.lblItemDescription);
            this.panel4.Name = "panel4";
            // 
            // lblItemDescription
            // 
            resources.ApplyResources(this.lblItemDescription, "lblItemDescription");
            this.lblItemDescription.Name = "lblItemDescription";
            // 
            // lblRoutingDescr
            // 
            resources.ApplyResources(this.lblRoutingDescr, "lblRoutingDescr");
            this.lblRoutingDescr.Name = "lblRoutingDescr";
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.lblFinishedQty);
            this.panel2.Controls.Add(this.lbFinishedQtyUOM);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Name = "panel2";
            // 
            // lblFinishedQty
            // 
            resources.ApplyResources(this.lblFinishedQty, "lblFinishedQty");
            this.lblFinishedQty.Name = "lblFinishedQty";
            // 
            // lbFinishedQtyUOM
            // 
            resources.ApplyResources(this.lbFinishedQtyUOM, "lbFinishedQtyUOM");
            this.lbFinishedQtyUOM.Name = "lbFinishedQtyUOM";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.lblOrderQty);
            this.panel3.Controls.Add(this.lbOrderQtyUOM);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Name = "panel3";
            // 
            // lblOrderQty
            // 
            resources.ApplyResources(this.lblOrderQty, "lblOrderQty");
            this.lblOrderQty.Name = "lblOrderQty";
            // 
            // lbOrderQtyUOM
            // 
            resources.ApplyResources(this.lbOrderQtyUOM, "lbOrderQtyUOM");
            this.lbOrderQtyUOM.Name = "lbOrderQtyUOM";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.lblItemNumber);
            this.panel1.Controls.Add(this.lblSourceItemNo);
            this.panel1.Name = "panel1";
            // 
            // lblItemNumber
            // 
            resources.ApplyResources(this.lblItemNumber, "lblItemNumber");
            this.lblItemNumber.Name = "lblItemNumber";
            // 
            // lblSourceItemNo
            // 
            resources.ApplyResources(this.lblSourceItemNo, "lblSourceItemNo");
            this.lblSourceItemNo.Name = "lblSourceItemNo";
            // 
            // lblOrderNumber
            // 
            resources.ApplyResources(this.lblOrderNumber, "lblOrderNumber");
            this.lblOrderNumber.Name = "lblOrderNumber";
            // 
            // lblOrderNumberKey
            // 
            resources.ApplyResources(this.lblOrderNumberKey, "lblOrderNumberKey");
            this.lblOrderNumberKey.Name = "lblOrderNumberKey";
            // 
            // pnlOrderInfo
            // 
            resources.ApplyResources(this.pnlOrderInfo, "pnlOrderInfo");
            this.pnlOrderInfo.Controls.Add(this.lblOrderNumber);
            this.pnlOrderInfo.Controls.Add(this.lblOrderNumberKey);
            this.pnlOrderInfo.Name = "pnlOrderInfo";
            // 
            // frmProductionOutput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlOrderInfo);
            this.Name = "frmProductionOutput";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlMain.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlOrderInfo.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion


        /// <summary>
        /// Loads the output data of the production order and refreshes the display.
        /// </summary>
        /// <param name="bCloseOnException">Close the form when loading fails</param>
        /// <param name="sOperationNumber">Operation to select after loading</param>
        /// <param name="showOutputDialog">Show the output dialog if configured</param>
        public void GetOutputData(bool bCloseOnException, string sOperationNumber, bool showOutputDialog)
        {
            try
            {
                // Request parameters for the order-output query: order number, line number and the
                // last-only flag.
                Hashtable ht = new Hashtable();
                ht["doc_num"] = m_bcProdOrder.ProdOrderNumber;
                ht["line_number"] = m_bcProdOrder.ProdOrderLineNumber;
				ConfigManager cfgMgr = ConfigManager.Instance;
					
                bool bLast = cfgMgr.GetValueAsBool("output_last_only", false);
				
				// The setting is sent as 1 or 0 rather than as a boolean.
				ht["last_only"] = bLast ? 1 : 0;

                DataSetFromNav = MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMProductionMgmt_getProdOrderOutput, ht, true);

                // When the query returns nothing, the grid keeps its previous binding.
                // updateDisplay still runs and clears the labels if DataSetFromNav is null.
                if (DataSetFromNav != null && DataSetFromNav.Tables.Count > 0)
                {
                    NavTable lineTable = DataSetFromNav.LineTable;
                    // The grid columns are built from the line table before it is bound as the
                    // data source.
                    DataGridManager.CreateGridView(lineTable, dgLines);
                    dgLines.DataSource = lineTable;
                }

                // Passing the operation number lets a reload keep the operation that was just
                // posted selected.
                updateDisplay(sOperationNumber);

                // Only the constructor's load passes true. The reload after posting passes false,
                // so the dialog does not reopen after every posting.
                if (showOutputDialog)
                {
                    showOutputDialogIfNeeded();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                // On a failed reload after posting, the form closes. On the first load it stays
                // open with whatever was displayed.
                if (bCloseOnException) Close();
            }
        }


        private void clearDisplay()
        {
            // The unit-of-measure labels are not cleared here; updateDisplay hides or fills them.
            lblOrderNumber.Text = "";
            lblItemDescription.Text = "";
            lblItemNumber.Text = "";
            lblOrderQty.Text = "";
            lblFinishedQty.Text = "";
        }

        private void updateDisplay(string sOperationNumber)
        {
            // Labels are cleared first so that a null DataSetFromNav leaves an empty display
            // rather than stale values.
            clearDisplay();

            if (DataSetFromNav == null) return;

            lblOrderNumber.Text = string.Format("{0} ({1})",
                DataSetFromNav.getHeaderValue("Prod. Order No."),
                DataSetFromNav.getHeaderValue("Line No."));

            lblItemNumber.Text = DataSetFromNav.getHeaderValue("Item No.");
            lblItemDescription.Text = DataSetFromNav.getHeaderValue("Description");
            lblOrderQty.Text = DataSetFromNav.getHeaderValue("Quantity");
            lblFinishedQty.Text = DataSetFromNav.getHeaderValue("Finished Quantity");
            uomForQuantity = DataSetFromNav.getHeaderValue("Unit of Measure Code");

            // Both unit labels are hidden together when the header has no unit, so no empty unit
            // text is shown.
            if (string.IsNullOrEmpty(uomForQuantity))
            {
                this.lbFinishedQtyUOM.Visible = false;
                this.lbOrderQtyUOM.Visible = false;
            }
            else
            {
                this.lbFinishedQtyUOM.Text = this.uomForQuantity;
                this.lbOrderQtyUOM.Text = this.uomForQuantity;
                this.lbFinishedQtyUOM.Visible = true;
                this.lbOrderQtyUOM.Visible = true;
            }

            // An empty operation number skips the search. Otherwise every line whose "Operation
            // No." text equals it is passed to SelectRow.
            if (sOperationNumber != "")
            {
                foreach (DataRow row in DataSetFromNav.LineTable.Rows)
                {
                    if (row["Operation No."].ToString() == sOperationNumber)
                    {
                        DataGridManager.SelectRow(dgLines, row);
                    }
                }
            }

            // Falls back to the first line when no operation matched or none was requested.
            if (DataGridManager.GetSelectedRow(dgLines) == null)
            {
                DataGridManager.SelectFirstRow(dgLines);
            }

            // Refreshes the routing description label for whichever row ended up selected.
            onRowSelect();
        }


        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Keys another handler already marked as handled are ignored. This handler is attached
            // to both the grid and the form.
            if (e.Handled == false)
            {
                if (e.KeyCode == Keys.Enter)
                {
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    // Escape closes the form without posting anything.
                    Close();
                }
            }
        }


        /// <summary>
        /// Show the Output dialog form and capture input
        /// </summary>
        /// <param name="row">Selected row</param>
        private void changeOutput(DataRow row)
        {
            // Remaining Quantity is converted through its text, so an empty or non-numeric value
            // throws FormatException.
            decimal remQty = Convert.ToDecimal(row["Remaining Quantity"].ToString());
            string opNo = NavTable.GetOperationNo(row);
            string desc = NavTable.GetDescription(row);
            string timeUOM = NavTable.GetTimeUOM(row);
            string nextOperationNo = NavTable.GetNextOperationNo(row);

            // Item, order quantity and finished quantity come from the order header, not from the
            // routing line.
            string itemNo = DataSetFromNav.getHeaderValue("Item No.");
            string orderQty = DataSetFromNav.getHeaderValue("Quantity");
            string finishedQty = DataSetFromNav.getHeaderValue("Finished Quantity");

            string serialNumber = string.Empty;
            string lotNumber = string.Empty;
            // The scanned lot and serial numbers are used as defaults; they stay empty when no
            // barcode is set.
            if (this.m_bcProdOrder != null)
            {
                serialNumber = this.m_bcProdOrder.SerialNumber;
                lotNumber = this.m_bcProdOrder.LotNumber;
            }

            // The routing line's remaining quantity becomes the dialog's starting value and,
            // unless over-output is allowed, its maximum.
            productOutput(itemNo, orderQty, finishedQty, opNo, nextOperationNo, desc, timeUOM, remQty, serialNumber, lotNumber);
        }


        /// <summary>
        /// Post the output quantity via makler
        /// </summary>
        /// <param name="itemNo">Item No of the product output</param>
        /// <param name="orderQty">Order quantity for this operation</param>
        /// <param name="finishedQty">Finished quantity for this operation</param>
        /// <param name="operationNo">Operation No</param>
        /// <param name="nextOperationNo">Next Operation No</param>
        /// <param name="description">Description</param>
        /// <param name="timeUOM">Time unit of measure</param>
        /// <param name="dRemainingQty">Remaining quantity</param>
        /// <param name="serialNumber">Serial number</param>
        /// <param name="lotNumber">Lot number</param>
        private void productOutput(string itemNo, string orderQty, string finishedQty, string operationNo,
            string nextOperationNo, string description, string timeUOM, decimal dRemainingQty,
            string serialNumber, string lotNumber)
        {
            // A missing setting gives HoldOff.
            ScanQuantityBehavior qtyBehavior = (ScanQuantityBehavior)ConfigManager.Instance.GetValueAsInt(
                "quantity_behavior", Convert.ToInt32(ScanQuantityBehavior.HoldOff));

            // Starting quantity shown in the dialog. Optional and CoffeeHouseDialog keep 0.
            // OneAtATime gives 1 and ContinuousOutput gives the remaining quantity, for example 5
            // when 5 remain. HoldOff gives 0.
            decimal outputQty = 0;

            // dialog return value
            decimal setupTimeInput = 0;
            decimal runTimeInput = 0;
            decimal entryQty = 0;
            decimal scrapQtyInput = 0;

            // Stays true when the dialog is skipped, so the CoffeeHousePrint path still posts.
            bool isDialogSuccess = true;
            // Passed to the dialog and then to addOutput, so values an extension dialog places in
            // it reach the posting.
            Hashtable optData = new Hashtable();

            // Selected grid row handed to the dialog; it is null when the order has no routing
            // lines.
            DataRow row = DataGridManager.GetSelectedRow(DocumentDataGrid);

            // Set the quantity based on quantity behavior
            if (
                (qtyBehavior != ScanQuantityBehavior.Optional) &&
                (qtyBehavior != ScanQuantityBehavior.CoffeeHouseDialog)
                )
            {
                if (qtyBehavior == ScanQuantityBehavior.OneAtATime)
                {
                    // can always change the quantity when needed
                    outputQty = 1;
                }
                else if (qtyBehavior == ScanQuantityBehavior.ContinuousOutput)
                {
                    // Set the quantity to remaining qty
                    outputQty = dRemainingQty;
                }
                else if (qtyBehavior == ScanQuantityBehavior.HoldOff)
                {
                    // Set the quantity to zero
                    outputQty = 0;
                }
            }
            // Builds an item barcode from the header item and the scanned lot and serial.
            // UpdateItemDetails is then called before the tracking flags are read.
            ItemBarcode itemBarcode = new ItemBarcode(itemNo);
            itemBarcode.LotNumber = this.m_bcProdOrder.LotNumber;
            itemBarcode.SerialNumber = this.m_bcProdOrder.SerialNumber;
            MiscDataManager.getInstance().UpdateItemDetails(itemBarcode);
            // Lot or serial numbers are generated only when the item is tracked, neither number is
            // known yet, and "gen_ti_output" is on.
            if (itemBarcode.IsAnyLotTracked || itemBarcode.IsAnySerialTracked)
            {
                if (string.IsNullOrEmpty(itemBarcode.LotNumber) && string.IsNullOrEmpty(itemBarcode.SerialNumber))
                {
                    if (GetNeedToAutoCreateLotSerial())
                    {
                        this.m_mgr.AutoCreateLotSerialNumbers(ref itemBarcode);
                    }
                }
            }

            string expirationDate = string.Empty;
            // CoffeeHousePrint skips the dialog and posts 1 with no scrap or time. The lot and
            // serial sent are the values passed in.
            if (qtyBehavior != ScanQuantityBehavior.CoffeeHousePrint)
            {
                ProductionExtensibilityManager productionExtensibilityManager = ProductionExtensibilityManager.Instance;
                // Returns an extension dialog when one is configured, otherwise the standard
                // frmChangeOutputQty. Time entry follows the "output_time" setting.
                IWMDMOutputQuantityForm form = productionExtensibilityManager.GetOutputQuantityDialog(operationNo, description,
                        ConfigManager.Instance.GetAllowDecimals(), m_bAllowScrap, ConfigManager.Instance.GetValueAsBool("output_time", false),
                        DataSetFromNav.getHeaderValue("Prod. Order No."), Convert.ToInt32(DataSetFromNav.getHeaderValue("Line No.")),
                        timeUOM, itemNo, orderQty, finishedQty, row, optData, itemBarcode);

                // Output and scrap are both shown in the order header's unit of measure.
                form.SourceItemBarcode = itemBarcode;
                form.OutputUOM = uomForQuantity;
                form.ScrapUOM = uomForQuantity;

                form.OutputQuantity = outputQty;
                // A minimum of 0 keeps negative output from being entered in the dialog.
                form.MinValue = 0;

                // do not check this if we allow excess output!
                if (m_bAllowOverOutput == false) form.MaxValue = dRemainingQty;

                // Only OK posts. Any other result marks the dialog as failed, so nothing is posted
                // or reloaded.
                if (form.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                {
                    // validation - can't have all zero values!
                    if ((form.RunTime == 0) && (form.SetupTime == 0) && (form.OutputQuantity == 0) && (form.ScrapQuantity == 0))
                    {
                        // Returns without posting or reloading when output, scrap, setup and run
                        // time are all zero.
                        return;
                    }

                    entryQty = form.OutputQuantity;
                    scrapQtyInput = form.ScrapQuantity;
                    setupTimeInput = form.SetupTime;
                    runTimeInput = form.RunTime;

                    // get serial number and lot number
                    itemBarcode = form.SourceItemBarcode;
                    serialNumber = itemBarcode.SerialNumber;
                    lotNumber = itemBarcode.LotNumber;
                    expirationDate = itemBarcode.ExpirationDate;
                }
                else
                {
                    // A cancelled dialog skips both the posting and the reload.
                    isDialogSuccess = false;
                }

                // The dialog is disposed only after its values have been copied out.
                form.Dispose();
                form = null;
            }
            else
            {
                // If Qty form is not displayed, then user is unable to key in any quantity
                entryQty = 1;
            }

            if (isDialogSuccess == true)
            {
                try
                {
                    // Sends the order, line, operation, quantities and times to addOutput. An
                    // empty operation number is sent when the order has no routing. The license
                    // plate number is sent when LicensePlateAddTo is set, otherwise an empty
                    // string.
                    CommonFunctions.ShowWaitCursor();
                    // Register this time on Nav - do the output!
                    m_mgr.addOutput(m_sBatchName,
                        DataSetFromNav.getHeaderValue("Prod. Order No."),
                        Convert.ToInt32(DataSetFromNav.getHeaderValue("Line No.")),
                        operationNo,
                        entryQty,
                        scrapQtyInput,
                        setupTimeInput,
                        runTimeInput,
                        ref serialNumber,
                        ref lotNumber,
                        expirationDate, this.LicensePlateAddTo == null ? "" : this.LicensePlateAddTo.LicenseNumber, optData);

                    // Lot and serial come back by ref from addOutput. When either is set, both are
                    // stored on the scanned order so the next output starts with them.
                    if ((string.IsNullOrEmpty(lotNumber) == false) || (string.IsNullOrEmpty(serialNumber) == false))
                    {
                        this.m_bcProdOrder.LotNumber = lotNumber;
                        this.m_bcProdOrder.SerialNumber = serialNumber;

                        if (itemBarcode.LotInfomationOutboundRequired || itemBarcode.SerialInfomationOutboundRequired)
                        {
                            // The default cursor is restored before the lot or serial information
                            // window opens.
                            CommonFunctions.ShowDefaultCursor();
                            this.ShowLotSerialInformation(itemBarcode.ItemNumber, itemBarcode.VariantCode, 
                                lotNumber, serialNumber);
                        }
                    }

                    // Reloads with the posted operation preselected, closes the form if the reload
                    // fails, and keeps the dialog from opening again.
                    GetOutputData(true, operationNo, false);
                    CommonFunctions.ShowDefaultCursor();
                }
                catch (Exception ex)
                {
                    // The cursor is reset before the error is shown so the user is not left with a
                    // wait cursor.
                    CommonFunctions.ShowDefaultCursor();
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }
        }



        private void miClose_Click(object sender, System.EventArgs e)
        {
            // Closes without posting.
            Close();
        }

        private void miPrint_Click(object sender, System.EventArgs e)
        {
            // Prints for the operation selected in the grid, or for none when no row is selected.
            doPrint();
        }

        private void doOutput()
        {
            // With a selected routing line, the quantities come from that line. Without one, they
            // are taken from the order header.
            DataRow row = DataGridManager.GetSelectedRow(dgLines);
            if (row != null)
            {
                // Change output quantity
                changeOutput(row);
            }
            else
            {
                // no routing defined - report output with qty 1, no route

                string nextOperationNo = string.Empty;
                // With no routing line, operation, next operation and time unit are sent empty.
                string opNo = string.Empty;
                string timeUOM = string.Empty;
                string desc = DataSetFromNav.getHeaderValue("Description");
                string itemNo = DataSetFromNav.getHeaderValue("Item No.");
                string orderQty = DataSetFromNav.getHeaderValue("Quantity");
                string finishedQty = DataSetFromNav.getHeaderValue("Finished Quantity");
                // Remaining quantity is derived from the header, for example 10 ordered minus 4
                // finished gives 6. Empty or non-numeric header text throws FormatException.
                decimal remQty = Convert.ToDecimal(orderQty) - Convert.ToDecimal(finishedQty);

                string serialNumber = string.Empty;
                string lotNumber = string.Empty;
                if (this.m_bcProdOrder != null)
                {
                    serialNumber = this.m_bcProdOrder.SerialNumber;
                    lotNumber = this.m_bcProdOrder.LotNumber;
                }

                // Posts against the order line as a whole, using the same dialog and posting path
                // as a routing line.
                productOutput(itemNo, orderQty, finishedQty, opNo, nextOperationNo, desc, timeUOM, remQty, serialNumber, lotNumber);
            }
        }


        private void doPrint()
        {
            try
            {
                // An empty operation number is sent when no grid row is selected.
                string opNo = "";
                DataRow row = DataGridManager.GetSelectedRow(dgLines);
                if (row != null)
                {
                    opNo = row["Operation No."].ToString();
                }

                m_mgr.printOutput(DataSetFromNav.
                    getHeaderValue("Prod. Order No."),
                    Convert.ToInt32(DataSetFromNav.getHeaderValue("Line No.")), opNo);

                // The confirmation is shown only when printOutput returns without throwing.
                HelperFunctions.ShowInfo(resn.common_doc_printed);
            }
            catch (Exception ex)
            {
                // Print errors are reported and the form stays open.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }


        #region Pop-up context menu event handlers


        private void dgLines_CurrentCellChanged(object sender, System.EventArgs e)
        {
            // Selects the whole row of the current cell so that GetSelectedRow returns the same
            // row the user moved to.
            dgLines.Select(dgLines.CurrentRowIndex);
            onRowSelect();
        }

        private void onRowSelect()
        {
            // Cleared first so the label is empty when no row is selected.
            lblRoutingDescr.Text = "";

            DataRow row = DataGridManager.GetSelectedRow(dgLines);
            if (row != null)
            {
                lblRoutingDescr.Text = row["Description"].ToString();
            }
        }

        /// <summary>
        /// ProcessMenuClick, used to process the menu item click of a form that uses a menu.
        /// </summary>
        /// <param name="mi">WMDMMenuItem mi - the WMDMMenuItem that was clicked</param>
        /// <param name="drLine">DataRow drLine - a generic data row that contains some data for this menu item.  It MAY be null.</param>
        /// <returns>true if this WMDMStandardFormBase consumed the event, false if the event was not consumed and should bubble up.</returns>		
        public override bool ProcessMenuClick(WMDMMenuItem mi, System.Data.DataRow drLine)
        {
            // Custom1 is matched case-insensitively, so "Output" and "OUTPUT" both start an
            // output.
            string output = "output";
            if (mi.Custom1.Equals(output, StringComparison.OrdinalIgnoreCase))
            {
                doOutput();
            }
            if (mi.Custom1.Equals("print", StringComparison.OrdinalIgnoreCase))
            {
                doPrint();
            }
            // For an item transfer, bins are required when the order header has a Bin Code. The
            // previous setting is put back once the base class has handled the click.
            if (mi.StdAction == StandardMenuAction.ItemTransfer)
            {
                bool oldBinRequired = Controller.View.BinsAreRequired;

                if (DataSetFromNav.getHeaderValue("Bin Code") != string.Empty)
                {
                    Controller.View.BinsAreRequired = true;
                }

                base.ProcessMenuClick(mi, drLine);
                Controller.View.BinsAreRequired = oldBinRequired;
            }
            else
            {
                // Every other click, including output and print, is still passed to the base class
                // after the local handling.
                base.ProcessMenuClick(mi, drLine);
            }


            // Always reports the click as consumed, so it never bubbles further.
            return true;
        }


        #endregion


        public override bool GetNeedToAutoCreateLotSerial()
        {
            // Controls whether productOutput auto-creates lot or serial numbers for tracked items
            // that have none; defaults to false.
            return ConfigManager.Instance.GetValueAsBool("gen_ti_output", false);
        }
        
        private void showOutputDialogIfNeeded()
        {
            ShowOutputDialogOptions outputOption = ShowOutputDialogOptions.Undefined;
            ConfigManager cfgMgr = ConfigManager.Instance;

            // The "show_output_dialog" setting is read as an integer (default 0) and cast to the
            // option enum. Values matching neither option below open nothing.
            outputOption = (ShowOutputDialogOptions)cfgMgr.GetValueAsInt("show_output_dialog", 0);


            // Always preselects the line with the highest operation number, for example operation
            // 30 among 10, 20 and 30, then starts output.
            if (outputOption == ShowOutputDialogOptions.Always)
            {
                // Return the operation with highest operation number
                DataRow operationIndex = this.getLastOperationIndex();

                if (operationIndex != null)
                {
                    DataGridManager.SelectRow(this.DocumentDataGrid, operationIndex);
                }

                doOutput();
            }
            else if (outputOption == ShowOutputDialogOptions.SingleOperation)
            {
                NavTable lineTable = DataGridManager.GetNavTable(this.DocumentDataGrid);

                // SingleOperation starts output only when there is at most one line. With no
                // lines, doOutput takes the header-only path.
                if (lineTable != null && lineTable.Rows.Count <= 1)
                {
                    doOutput();
                }
            }
        }

        private DataRow getLastOperationIndex()
        {
            // Starting at 0 means lines whose operation number is 0 or negative are never chosen.
            // The method returns null when no line is above 0.
            int maxOperationNumber = 0;
            DataRow maxOperationIndex = null;

            NavTable lineTable = DataGridManager.GetNavTable(this.DocumentDataGrid);

            if (lineTable != null && lineTable.Rows != null && lineTable.Rows.Count > 0)
            {
                int currentRunningOperationNumber;

                // Operation numbers are parsed with Convert.ToInt32, so a non-numeric one throws.
                foreach (DataRow row in lineTable.Rows)
                {
                    currentRunningOperationNumber = Convert.ToInt32(NavTable.GetOperationNo(row));
                    // Strict comparison keeps the first of several lines with the same highest
                    // number.
                    if (currentRunningOperationNumber > maxOperationNumber)
                    {
                        maxOperationIndex = row;
                        maxOperationNumber = currentRunningOperationNumber;
                    }
                }
            }

            return maxOperationIndex;
        }

    }
    #endregion

    #region ProductionExtensibilityManager
    /// <summary>
    /// Supplies the output quantity dialog, preferring a type from the configured extensions over
    /// the standard frmChangeOutputQty. It is reached through one shared instance.
    /// </summary>
    public class ProductionExtensibilityManager
    {
        // Singleton instance of this class
        private static ProductionExtensibilityManager _instance;

        /// <summary>
        /// Null constructor should never be used.
        /// </summary>
        private ProductionExtensibilityManager()
        {
        }

        /// <summary>
        /// Created on first access and reused until Reset is called.
        /// </summary>
        public static ProductionExtensibilityManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProductionExtensibilityManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Drops the shared instance so the next Instance access creates a new one.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
        }

        /// <summary>
        /// Scans the types returned by ExtensibilityManager.getTypes after refreshing the
        /// configured extensions, and takes the first one that implements IWMDMOutputQuantityForm.
        /// It creates that type with a parameterless constructor and initializes it with every
        /// argument. If no instance was created, because there is no such type, the cast failed or
        /// an error occurred, frmChangeOutputQty is built instead. The standard form does not
        /// receive the row, the additional parameters or the item barcode.
        /// </summary>
        public IWMDMOutputQuantityForm GetOutputQuantityDialog(string sOperation,
            string sDescription, bool bAllowDecimals, bool bAllowScrap,
            bool bAllowTimeOutput, string sProdOrderNumber, int iProdOrderLineNumber,
            string sTimeUOM, string itemNo, string orderQty, string finishedQty, DataRow row,
            Hashtable additionalParameters, ItemBarcode optionalItemBarcode)
        {
            IWMDMOutputQuantityForm form = null;
            try
            {
                ExtensibilityManager mgr = ExtensibilityManager.Instance;
                mgr.EnsureCurrentConfiguredExtensions();

                Type transferType = null;
                try
                {
                    List<Type> types = mgr.getTypes();
                    foreach (Type type in types)
                    {
                        if (typeof(IWMDMOutputQuantityForm).IsAssignableFrom(type))
                        {
                            transferType = type;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while listing types is only logged at debug level, and the search
                    // falls through to the standard dialog.
                    Loggy.LogDebug(ex.Message);
                }

                if (transferType != null)
                {
                    form = Activator.CreateInstance(transferType) as IWMDMOutputQuantityForm;

                    if (form != null)
                    {
                        form.Initialize(sOperation, sDescription, bAllowDecimals, bAllowScrap,
                            bAllowTimeOutput, sProdOrderNumber, iProdOrderLineNumber,
                            sTimeUOM, itemNo, orderQty, finishedQty, row, additionalParameters, optionalItemBarcode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from loading or creating the extension are reported, and the method still
                // falls back to the standard dialog when no form exists.
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
            if (form == null)
            {
                form = new frmChangeOutputQty(sOperation, sDescription, bAllowDecimals,
                    bAllowScrap, bAllowTimeOutput, sProdOrderNumber, iProdOrderLineNumber, sTimeUOM, itemNo, orderQty, finishedQty);
            }

            return form;
        }
    }
    #endregion
}
