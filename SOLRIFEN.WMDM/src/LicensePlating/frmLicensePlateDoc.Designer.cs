using System;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.LicensePlating
{
    /// <summary>
    /// Form to view and maintain a License Plate
    /// Inherits from the Document Base Class
    /// </summary>
    public class frmLicensePlateDoc : WMDMStandardFormBase
    {
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlTopLevelItem;
        private System.Windows.Forms.Label lblLicensePlateNumber;
        private System.Windows.Forms.Label lblDocNumberKey;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label lblSourceDocNo;
        private System.Windows.Forms.Label lblTotalLines;
        private System.Windows.Forms.Label lblTotalQty;
        private System.Windows.Forms.Panel pnlBin;
        private System.Windows.Forms.Label lblBin;
        private System.Windows.Forms.Label lblBinLabel;
        private System.Windows.Forms.DataGrid lvPlateLines;
        private System.Windows.Forms.BindingSource bindingSource1;
        private SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl dynamicHeaderControl1;

		#region Custom Members
		private LPDocument currentLPDocument;
		private NavDataSet dataSetFromSourceDocument;

		public LPDocument CurrentLPDocument
		{
			get { return this.currentLPDocument; }
			set { this.currentLPDocument = value; }
		}

		public NavDataSet DataSetFromSourceDocument
		{
			get { return this.dataSetFromSourceDocument; }
			set { this.dataSetFromSourceDocument = value; }
		}
		#endregion //Custom Members

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (frmLicensePlateDoc));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblTotalLines = new System.Windows.Forms.Label();
            this.lblTotalQty = new System.Windows.Forms.Label();
            this.pnlBin = new System.Windows.Forms.Panel();
            this.lblBin = new System.Windows.Forms.Label();
            this.lblBinLabel = new System.Windows.Forms.Label();
            this.lblSourceDocNo = new System.Windows.Forms.Label();
            this.pnlTopLevelItem = new System.Windows.Forms.Panel();
            this.lblLicensePlateNumber = new System.Windows.Forms.Label();
            this.lblDocNumberKey = new System.Windows.Forms.Label();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.lblDescription = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lvPlateLines = new System.Windows.Forms.DataGrid();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.pnlTop.SuspendLayout();
            this.pnlBin.SuspendLayout();
            this.pnlTopLevelItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            //
            // pnlTop
            //
            this.pnlTop.Controls.Add(this.lblTotalLines);
            this.pnlTop.Controls.Add(this.lblTotalQty);
            this.pnlTop.Controls.Add(this.pnlBin);
            this.pnlTop.Controls.Add(this.lblSourceDocNo);
            this.pnlTop.Controls.Add(this.pnlTopLevelItem);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            //
            // lblTotalLines
            //
            resources.ApplyResources(this.lblTotalLines, "lblTotalLines");
            this.lblTotalLines.Name = "lblTotalLines";
            //
            // lblTotalQty
            //
            resources.ApplyResources(this.lblTotalQty, "lblTotalQty");
            this.lblTotalQty.Name = "lblTotalQty";
            //
            // pnlBin
            //
            this.pnlBin.Controls.Add(this.lblBin);
            this.pnlBin.Controls.Add(this.lblBinLabel);
            resources.ApplyResources(this.pnlBin, "pnlBin");
            this.pnlBin.Name = "pnlBin";
            //
            // lblBin
            //
            resources.ApplyResources(this.lblBin, "lblBin");
            this.lblBin.Name = "lblBin";
            //
            // lblBinLabel
            //
            resources.ApplyResources(this.lblBinLabel, "lblBinLabel");
            this.lblBinLabel.Name = "lblBinLabel";
            //
            // lblSourceDocNo
            //
            resources.ApplyResources(this.lblSourceDocNo, "lblSourceDocNo");
            this.lblSourceDocNo.Name = "lblSourceDocNo";
            //
            // pnlTopLevelItem
            //
            this.pnlTopLevelItem.Controls.Add(this.lblLicensePlateNumber);
            this.pnlTopLevelItem.Controls.Add(this.lblDocNumberKey);
            resources.ApplyResources(this.pnlTopLevelItem, "pnlTopLevelItem");
            this.pnlTopLevelItem.Name = "pnlTopLevelItem";
            //
            // lblLicensePlateNumber
            //
            resources.ApplyResources(this.lblLicensePlateNumber, "lblLicensePlateNumber");
            this.lblLicensePlateNumber.Name = "lblLicensePlateNumber";
            //
            // lblDocNumberKey
            //
            resources.ApplyResources(this.lblDocNumberKey, "lblDocNumberKey");
            this.lblDocNumberKey.Name = "lblDocNumberKey";
            //
            // statusBar1
            //
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            //
            // lblDescription
            //
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            //
            // splitter1
            //
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            //
            // lvPlateLines
            //
            this.lvPlateLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lvPlateLines, "lvPlateLines");
            this.lvPlateLines.Name = "lvPlateLines";
            this.lvPlateLines.CurrentCellChanged += new System.EventHandler(this.lvPlateLines_CurrentCellChanged);
            this.lvPlateLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            //
            // dynamicHeaderControl1
            //
            resources.ApplyResources(this.dynamicHeaderControl1, "dynamicHeaderControl1");
            this.dynamicHeaderControl1.Name = "dynamicHeaderControl1";
            //
            // frmLicensePlateDoc
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lvPlateLines);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Name = "frmLicensePlateDoc";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlTop.ResumeLayout(false);
            this.pnlBin.ResumeLayout(false);
            this.pnlTopLevelItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (this.bindingSource1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Form Overrides
        public frmLicensePlateDoc(Common.Barcode.Barcode oBarcode)
        {
            CommonFunctions.ShowWaitCursor();
            commonInit(false);
            Controller.InitForm(oBarcode);
            CommonFunctions.ShowDefaultCursor();
        }

        public frmLicensePlateDoc(LPBarcode bcLicensePlate, bool bSingleInstance, string binCode)
        {
            CommonFunctions.ShowWaitCursor();
            commonInit(bSingleInstance);
            Controller.InitForm(bcLicensePlate);
            CommonFunctions.ShowDefaultCursor();
        }

        private void commonInit(bool bSingleInstance)
        {
            //Setup the form
            InitializeComponent();
            Controller = new LicensePlateController(this);
            ((LicensePlateController) Controller).SingleInstance = bSingleInstance;
            ConfigManager cm = ConfigManager.Instance;

            //Set Member Variables
            MenuFormContext = MenuForm.LicensePlate;
            CurrentFormForQuantityBehavior = FormForScanQuantity.LicensePlate;

            //Touch all controls to ensure they're in the correct mode
            EnvironmentAwareForm.TouchAllControlsOnThisThread(this);

            // The those control references to the base class
            BindingSource = bindingSource1;
            DocumentDataGrid = lvPlateLines;
            StatusBar = statusBar1;
            HeaderDetailsControl = dynamicHeaderControl1;
            CommonFields = new CommonLineFields();
            CommonFields.LineNumberColumn = "Line No.";
            CommonFields.TotalQuantityColumn = "Quantity";
            CommonFields.QuantityToProcessColumn = "Quantity";
            CommonFields.QuantityAllReadyProcessedColumn = "Quantity";
        }

        public override void ClearDisplay()
        {
            base.ClearDisplay();
            lblLicensePlateNumber.Text = "";
            setTotalQuantityLabel(0);
            setTotalLinesLabel(0);
            lblDescription.Text = "";
            statusBar1.Text = "";
            lblSourceDocNo.Text = "";
            lblSourceDocNo.Visible = false;
            setBinLabel("");
        }

        private void setTotalQuantityLabel(decimal dQty)
        {
            lblTotalQty.Text = String.Format(resn.lp_13, dQty);
        }

        private void setTotalLinesLabel(int iNumLines)
        {
            lblTotalLines.Text = String.Format(resn.lp_14, iNumLines);
        }

        private void setBinLabel(string bincode)
        {
            lblBin.Text = bincode;
        }

        private void setLPNumberText()
        {
            if (CurrentLPDocument.Status == LPDocument.LicensePLateStatus.NONE)
            {
                lblLicensePlateNumber.Text = CurrentLPDocument.LicenseNumber;
                lblLicensePlateNumber.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            else
            {
                lblLicensePlateNumber.Text = String.Format("{0} ({1})", CurrentLPDocument.LicenseNumber, CurrentLPDocument.getStatusText());
                lblLicensePlateNumber.ForeColor = System.Drawing.Color.Red;
            }
        }

        private void setLPSourceText()
        {
            if (CurrentLPDocument.SourceDoc == LPDocument.SourceDocument.NONE)
            {
                lblSourceDocNo.Visible = false;
                lblSourceDocNo.Text = "";
            }
            else
            {
                lblSourceDocNo.Text = String.Format("{0}::{1}", CurrentLPDocument.getSourceDocText(), CurrentLPDocument.SourceNumber);
                lblSourceDocNo.Visible = true;
            }
        }

        public override void UpdateDisplay(int iLineNumber)
        {
            if (CurrentLPDocument == null)
                return; // nothing to do 

            base.UpdateDisplay(iLineNumber);
            setLPNumberText();
            setLPSourceText();
            setTotalQuantityLabel(CurrentLPDocument.QtyCount);
            setTotalLinesLabel(CurrentLPDocument.LineCount);
            setBinLabel(CurrentLPDocument.BinCode);
            updateMenuStatus();

            //We need to find out if we have any controls on the dynamic header control
            if (dynamicHeaderControl1.Controls.Count > 0)
            {
                dynamicHeaderControl1.Visible = true;
                pnlTop.Visible = false;
            }
            else
            {
                dynamicHeaderControl1.Visible = false;
                pnlTop.Visible = true;
            }
        }

        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (!e.Handled)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Enter)
                {
                    // this defacto makes the form editable with the edit box
                    Controller.ChangeQuantityOnSelectedLine();
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                {
                    deleteLine();
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                {
                    Close();
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.F3)
                {
                    doTransferContent();
                }
            }
        }

        public override void UpdateDetailView()
        {
            lblDescription.Text = "";

            System.Data.DataRow drSelectedRow = DataGridManager.GetSelectedRow(DocumentDataGrid);
            if (null != drSelectedRow)
            {
                string sDescription = NavTable.GetDescription(drSelectedRow, true);
                lblDescription.Text = sDescription;
            }
        }

        public override void UpdateStatusBar()
        {
            statusBar1.Text = resn.lp_15;
        }

        private void miClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void doChangeStatus()
        {
            if (CurrentLPDocument.Status == LPDocument.LicensePLateStatus.SHIPPED)
            {
                //nothing is allowed if it's shipped
                return;
            }

            if (CurrentLPDocument.Status == LPDocument.LicensePLateStatus.UNBUILT)
            {
                return;
            }
            
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            list.Add(" ");
            list.Add("Quarantined");

            if (CurrentLPDocument.SourceNumber == "")
            {
                list.Add("Unbuilt");
            }

            string menuName = "Change Status";
            WMDMMenuItem mi = getMenuByName(menuName);
            ChooseOptionForm CO = new ChooseOptionForm(
                mi.Text,
                resn.lp_18,
                list
                );

            if (CO.ShowEnvironmentAwareDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    int iStatus = CO.OptionIndex;
                    if (iStatus != (int)CurrentLPDocument.Status)
                    {

                        if (HelperFunctions.ShowConfirm(resn.lp_19) == System.Windows.Forms.DialogResult.Yes)
                        {
                            LPDataManager.getInstance().changeStatus(CurrentLPDocument, iStatus);
                            setLPNumberText();
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(exception, Common.Loggy.Log);
                }
            }
            CO.Dispose();
            CO = null;
        }

        private void doPrint()
        {
            try
            {
                LPDataManager.getInstance().doPrint(CurrentLPDocument);
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception, Common.Loggy.Log);
            }
        }

        private void deleteLine()
        {
            System.Data.DataRow drSelectedRow = DataGridManager.GetSelectedRow(DocumentDataGrid);

            // nothing to do if the row is not set
            if (null == drSelectedRow || null == CurrentLPDocument)
                return;

            if (!TestEditable())
                return;

            int iLineNo = NavTable.GetLineNo(drSelectedRow);

            if (HelperFunctions.ShowConfirm(resn.lp_20) == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    LPEntry entry = CurrentLPDocument.GetLPEntry(iLineNo);
                    LPDataManager.getInstance().deleteLine(CurrentLPDocument, entry);
                    DataSetFromNav.LineTable.deleteRow(iLineNo);
                    UpdateDisplay(-1); // already selecting next
                }
                catch (System.Exception exception)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(exception, Common.Loggy.Log);
                }
            }
        }

        public override decimal GetDefaultQuantityForManual(QuantityFormDefaultValues quantityFormDefaultValue, System.Data.DataRow row, string defaultUOM)
        {
            decimal _qty = 0;
            ManualQuantityBehavior _MQB;
            string _calledBy = this.Text;

            if (null == quantityFormDefaultValue)
                _MQB = ManualQuantityBehavior.DefaultToLineQuantity;
            else
                _MQB = quantityFormDefaultValue.ManualQuantityBehavior;

            // Just in Case the previous form set these flags for the manual scan
            if ((_MQB == ManualQuantityBehavior.DefaultToRemaining) || (_MQB == ManualQuantityBehavior.DeafultToBarcodeQuantity))
                _MQB = ManualQuantityBehavior.DefaultToLineQuantity;

            string itemNumber = NavTable.GetItem(row);
            string variant = NavTable.GetVariant(row);
            string binCode = CurrentLPDocument.BinCode;
            string serial = NavTable.GetSerial(row);
            string lot = NavTable.GetLot(row);

            switch (_MQB)
            {
                case ManualQuantityBehavior.DefaultToZero:
                    _qty = 0;
                    break;
                case ManualQuantityBehavior.DefaultToOne:
                    _qty = 1;
                    break;
                case ManualQuantityBehavior.DeafultToBarcodeQuantity:
                    break;
                case ManualQuantityBehavior.DefaultToBinQuantity:
                    _qty = this.GetItemBinQtyByUOM(itemNumber, variant, binCode, defaultUOM);
                    break;
                case ManualQuantityBehavior.NoDialogDefaultToOne:
                    _qty = 1;
                    break;
                case ManualQuantityBehavior.DefaultToLotQuantity:
                    _qty = this.GetLotSerialQtyByUOM(itemNumber, serial, lot, variant, binCode, defaultUOM);
                    break;
                case ManualQuantityBehavior.DefaultToLineQuantity:
                    _qty = GetLineQuantity(row, itemNumber, defaultUOM);
                    break;
            }

            return _qty;
        }

        public override decimal GetLineQuantity(System.Data.DataRow row, string itemNumber, string toUOM)
        {
            decimal _qty = 0;

            if (null != row)
            {
                _qty = NavTable.GetQuantity(row);
                // convert the quantity to the UOM the form was called with
                string valueUOM = NavTable.GetUOM(row);

                if ((valueUOM != "") &&
                    (toUOM != "") &&
                    (valueUOM != toUOM) &&
                    (_qty != 0))
                {
                    _qty = ItemUnitOfMeasureManagement.ConvertUnitOfMeasureWithNAV(itemNumber, _qty, valueUOM, toUOM);
                }
            }

            return _qty;
        }

        public bool TestEditable()
        {
            if (CurrentLPDocument == null)
                return false;

            if (CurrentLPDocument.Status == LPDocument.LicensePLateStatus.UNBUILT ||
                CurrentLPDocument.Status == LPDocument.LicensePLateStatus.SHIPPED)
            {
                HelperFunctions.ShowError(String.Format(resn.lp_21, CurrentLPDocument.getStatusText()));
                return false;
            }

            if (CurrentLPDocument.SourceNumber != "")
            {
                HelperFunctions.ShowError(resn.lp_22);
                return false;
            }

            return true;
        }

        public LPDocument getLicenseDocument()
        {
            return CurrentLPDocument;
        }

        private void doNew()
        {
            if (!((LicensePlateController) Controller).SingleInstance)
            {
                ((LicensePlateController) Controller).SourceBarcode = null;
                Controller.ReloadDocumentData(true);
            }
        }

        private void changeLPCharacters()
        {
            try
            {
                if (null == this.CurrentLPDocument)
                    return;

                LicensePlatePropertiesForm lppf = new LicensePlatePropertiesForm(CurrentLPDocument.LicenseNumber,
                                                                                 CurrentLPDocument.Description,
                                                                                 CurrentLPDocument.Status);

                if (lppf.ShowEnvironmentAwareDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    //retrieve the data again
                    Controller.ReloadDocumentData(true);
                }

                lppf.Dispose();
                lppf = null;
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception, Common.Loggy.Log);
            }
        }

        private void miTransfer_Click(object sender, System.EventArgs e)
        {
            try
            {
                doTransferContent();
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception);
            }
        }

        private void doTransferContent()
        {
            Loggy.LogFunctionEnter("doTransferContent");

            if (!TestEditable())
            {
                Loggy.Log.Debug(String.Format("License Plate: {0} is not editable", null == this.CurrentLPDocument ? "" : this.CurrentLPDocument.LicenseNumber));
                return;
            }

            IWMDMCheckLPTransfer checkLPTransfer = ExtensibilityManager.Instance.GetCustomLPTransferChecking();
            bool doTransfer = true;
            System.Collections.Generic.Dictionary<LPEntryBase, string> userSelectedUnits = null;
            System.Collections.Generic.Dictionary<LPEntryBase, decimal> userInputQuantity = null;

            if (checkLPTransfer.GetNeedToShowTransferDialog(CurrentLPDocument, out doTransfer))
            {
                frmLPTransferSelect transferSelect = new frmLPTransferSelect(CurrentLPDocument);
                doTransfer = (transferSelect.ShowDialog() == System.Windows.Forms.DialogResult.OK);
                userSelectedUnits = transferSelect.UserSelectedUOM;
                userInputQuantity = transferSelect.UserInputQuantity;
                transferSelect.Dispose();
                transferSelect = null;
            }

            if (doTransfer)
            {
                Loggy.Log.Debug("Transfer selection completed.");

                doTransfer = true;
                if (null != checkLPTransfer)
                {
                    System.Collections.Hashtable extraData = new System.Collections.Hashtable();
                    doTransfer = checkLPTransfer.PerformLPTransferCheck(this, CurrentLPDocument, extraData);
                }

                if (doTransfer)
                {
                    string targetLicense = getLPtoTransferTo();

                    if (!string.IsNullOrEmpty(targetLicense))
                    {
                        Loggy.Log.Debug(String.Format("Transfering to: [{0}]", targetLicense));

                        try
                        {
                            IWMDMLPEntryConverter lpEntryConverter = ExtensibilityManager.Instance.GetCustomLPEntryConverter();
                            lpEntryConverter.SetLPEntriesForTransferTo(CurrentLPDocument);
                            foreach (LPEntry lpe in CurrentLPDocument.Entries)
                            {

                                if (lpe.SelectedQty > 0)
                                {
                                    Loggy.Log.Debug(String.Format("Transfering: {0}, {1} Alt {2} ", lpe.ItemNumber, lpe.SelectedQty, lpe.SelectedAltQty));
                                    LPDataManager.getInstance().transferLine(this.CurrentLPDocument, lpe, targetLicense, 
                                        null == userInputQuantity ? lpe.SelectedQty : Convert.ToDecimal(userInputQuantity[lpe]), null == userSelectedUnits ? lpe.UnitOfMeasure : userSelectedUnits[lpe]);
                                }
                            }
                        }
                        catch (System.Exception exception)
                        {
                            ExceptionHandler.GetExceptionHandler().HandleException(exception, Common.Loggy.Log);
                        }

                        Controller.ReloadDocumentData(true);
                    }
                }
            }
            Loggy.LogFunctionLeave("doTransferContent");
        }

        private string getLPtoTransferTo()
        {
            Loggy.LogFunctionEnter("getLPtoTransferTo");
            string toLicenseNumber = "";

            try
            {
                LPChooseTransfer ct = new LPChooseTransfer(CurrentLPDocument);

                if (ct.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    toLicenseNumber = ct.TransferLPNumber;
                    if (toLicenseNumber == resn.new_option)
                    {
                        //create a new license plate to move it to
                        Loggy.Log.Debug("User selected to transfer to new license plate.  Creating now.");
                        LPDocument newLP = LPDataManager.getInstance().GetDocument("","", CurrentLPDocument.BinCode);
                        toLicenseNumber = newLP.LicenseNumber;
                        Loggy.Log.Debug(String.Format("New license plate created: {0}", toLicenseNumber));
                    }
                }

                ct.Dispose();
                ct = null;
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception, Common.Loggy.Log);
            }
            Loggy.LogFunctionLeave("getLPtoTransferTo");
            return toLicenseNumber;
        }

        /// <summary>
        /// Runs the action that matches the Custom1 name of the clicked menu item.
        /// </summary>
        public override bool ProcessMenuClick(WMDMMenuItem mi, System.Data.DataRow drLine)
        {
            try
            {
                if (mi.Custom1.Equals("New License Plate", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    doNew();
                }
                if (mi.Custom1.Equals("Enter Item", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // Get entered barcode number
                    string manualBarcode = PromptForManualItemBarcode(this);
                    if (!string.IsNullOrEmpty(manualBarcode))
                    {
                        OnBarcodeEntered(this, manualBarcode);
                    }
                }
                if (mi.Custom1.Equals("Delete Line", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    deleteLine();
                    drLine = null;
                }
                if (mi.Custom1.Equals("Change Bin", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    //prompt keypad for the new bin no
                    ((LicensePlateController) Controller).AutoChangeBin = true;
                    HelperFunctions.ShowInfo(resn.lp_25);
                }

                if (mi.Custom1.Equals("Change Status", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    doChangeStatus();
                }

                if (mi.Custom1.Equals("Change Properties", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    changeLPCharacters();
                }

                if (mi.Custom1.Equals("F3 - Transfer", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    doTransferContent();
                }

                if (mi.Custom1.Equals("Print", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    doPrint();
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception);
            }

            return base.ProcessMenuClick(mi, drLine);
        }

        /// <summary>
        /// Updates the menu status based on the current data
        /// </summary>
        private void updateMenuStatus()
        {
            if (Menu != null && Menu.MenuItems.Count > 0)
            {
                string menuChangeQty = "Change Qty";
                WMDMMenuItem mChangeQty = getMenuByName(menuChangeQty);
                string menuDeleteLine = "Delete Line";
                WMDMMenuItem mDeleteLine = getMenuByName(menuDeleteLine);
                string menuNewLP = "New License Plate";
                WMDMMenuItem mNewLP = getMenuByName(menuNewLP);
                string menuStatusLP = "Change Status";
                WMDMMenuItem mStatusLP = getMenuByName(menuStatusLP);
                string menuChangeBin = "Change Bin";
                WMDMMenuItem mChangeBin = getMenuByName(menuChangeBin);

                //set the defaults
                if (mChangeQty != null)
                {
                    mChangeQty.Enabled = false;
                }

                if (mDeleteLine != null)
                {
                    mDeleteLine.Enabled = false;
                }

                if (mChangeBin != null)
                {
                    mChangeBin.Enabled = (string.IsNullOrEmpty(CurrentLPDocument.SourceNumber) && 
                                          CurrentLPDocument.Status != LPDocument.LicensePLateStatus.SHIPPED &&
                                          CurrentLPDocument.Status != LPDocument.LicensePLateStatus.UNBUILT &&
                                          !((LicensePlateController) Controller).SingleInstance);
                }

                if (mNewLP != null)
                {
                    mNewLP.Enabled = !((LicensePlateController) Controller).SingleInstance;
                }

                if (mStatusLP != null)
                {
                    mStatusLP.Enabled = (CurrentLPDocument.Status != LPDocument.LicensePLateStatus.SHIPPED && CurrentLPDocument.Status != LPDocument.LicensePLateStatus.UNBUILT);
                }


                //Determine Qty Menu status
                //   Only available if License Plate has not been used (fresh) and Serial Numbers do not exist in any entries
                System.Data.DataRow drSelectedRow = DataGridManager.GetSelectedRow(DocumentDataGrid);
                if (null != drSelectedRow && CurrentLPDocument.Status != LPDocument.LicensePLateStatus.UNBUILT)
                {
                    string sSerialNo = NavTable.GetSerial(drSelectedRow);
                    if (null != mChangeQty)
                        mChangeQty.Enabled = (string.IsNullOrEmpty(sSerialNo) && string.IsNullOrEmpty(CurrentLPDocument.SourceNumber));
                    if (null != mDeleteLine)
                        mDeleteLine.Enabled = string.IsNullOrEmpty(CurrentLPDocument.SourceNumber);
                }
            }
        }

        /// <summary>
        /// Gets a menu item by its Custom1 name.
        /// </summary>
        private WMDMMenuItem getMenuByName(string menuNameToSearch)
        {
            WMDMMenuItem mi = null;
            bool FOUND = false;
            foreach (System.Windows.Forms.Menu miTopLevel in this.Menu.MenuItems)
            {
                if (null != miTopLevel.MenuItems && miTopLevel.MenuItems.Count > 0)
                {
                    foreach (System.Windows.Forms.Menu miSecondLevel in miTopLevel.MenuItems)
                    {
                        if (null != miSecondLevel.MenuItems && miSecondLevel.MenuItems.Count > 0)
                        {
                            foreach (System.Windows.Forms.Menu miThirdLevel in miSecondLevel.MenuItems)
                            {
                                if (miThirdLevel is WMDMMenuItem)
                                {
                                    if ((miThirdLevel as WMDMMenuItem).Custom1.Equals(menuNameToSearch, System.StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        mi = miThirdLevel as WMDMMenuItem;
                                        FOUND = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (miSecondLevel is WMDMMenuItem)
                            {
                                if ((miSecondLevel as WMDMMenuItem).Custom1.Equals(menuNameToSearch, System.StringComparison.InvariantCultureIgnoreCase))
                                {
                                    mi = miSecondLevel as WMDMMenuItem;
                                    FOUND = true;
                                    break;
                                }
                            }
                        }
                        if (FOUND) break;
                    }
                    if (FOUND) break;
                }
            }
            return mi;
        }

        #region GUI Events

        private void lvPlateLines_CurrentCellChanged(object sender, System.EventArgs e)
        {
            DocumentDataGrid.Select(DocumentDataGrid.CurrentRowIndex);
            OnRowSelect(); // force the line to be selected
        }
        #endregion //GUI Events
        #endregion //Form Overrides
    }
}
