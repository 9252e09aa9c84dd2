namespace SOLRIFEN.WMDM.InventoryInquiry
{
    partial class frmInventoryAdjust
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.MenuItem miClose;
        private System.Windows.Forms.MenuItem miMenu;
        private System.Windows.Forms.MenuItem miAdjust;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.Panel pnlNewQty;
        private System.Windows.Forms.TextBox edtQuantity;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnlSearch2;
        private System.Windows.Forms.ComboBox cbVariant;
        private System.Windows.Forms.TextBox edtSerialLot;
        private System.Windows.Forms.Label lblItemTracking;
        private System.Windows.Forms.Label lblVariantCode;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox edtItem;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Label lblCurrentQuantity;
        private System.Windows.Forms.Label lblCurrentQty;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label lblItemInfo;
        private System.Windows.Forms.Label lblBinInfo;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblBinNumber;
        private System.Windows.Forms.Label lblItemNumber;
        private System.Windows.Forms.Panel pnlItem;
        private System.Windows.Forms.Panel pnlBin;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.Panel pnlBody;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInventoryAdjust));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miAdjust = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.pnlNewQty = new System.Windows.Forms.Panel();
            this.lblCurrentQuantity = new System.Windows.Forms.Label();
            this.lblCurrentQty = new System.Windows.Forms.Label();
            this.edtQuantity = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pnlSearch2 = new System.Windows.Forms.Panel();
            this.cbVariant = new System.Windows.Forms.ComboBox();
            this.edtSerialLot = new System.Windows.Forms.TextBox();
            this.lblItemTracking = new System.Windows.Forms.Label();
            this.lblVariantCode = new System.Windows.Forms.Label();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.edtItem = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lblItemInfo = new System.Windows.Forms.Label();
            this.lblBinInfo = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblBinNumber = new System.Windows.Forms.Label();
            this.lblItemNumber = new System.Windows.Forms.Label();
            this.pnlItem = new System.Windows.Forms.Panel();
            this.pnlBin = new System.Windows.Forms.Panel();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.pnlBody = new System.Windows.Forms.Panel();
            System.Windows.Forms.MenuItem menuItem2 = new System.Windows.Forms.MenuItem();
            this.pnlNewQty.SuspendLayout();
            this.pnlSearch2.SuspendLayout();
            this.pnlSearch.SuspendLayout();
            this.pnlItem.SuspendLayout();
            this.pnlBin.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miClose);
            this.mainMenu1.MenuItems.Add(this.miMenu);
            // 
            // miClose
            // 
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // miMenu
            // 
            resources.ApplyResources(this.miMenu, "miMenu");
            this.miMenu.MenuItems.Add(this.miAdjust);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(menuItem2);
            //
            // miAdjust
            // 
            resources.ApplyResources(this.miAdjust, "miAdjust");
            this.miAdjust.Click += new System.EventHandler(this.miAdjust_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miClear
            // 
            resources.ApplyResources(menuItem2, "miClear");
            menuItem2.Click += new System.EventHandler(this.miClear_Click);
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            //
            // pnlNewQty
            // 
            resources.ApplyResources(this.pnlNewQty, "pnlNewQty");
            this.pnlNewQty.Controls.Add(this.lblCurrentQuantity);
            this.pnlNewQty.Controls.Add(this.lblCurrentQty);
            this.pnlNewQty.Controls.Add(this.edtQuantity);
            this.pnlNewQty.Controls.Add(this.label3);
            this.pnlNewQty.Name = "pnlNewQty";
            //
            // lblCurrentQuantity
            // 
            resources.ApplyResources(this.lblCurrentQuantity, "lblCurrentQuantity");
            this.lblCurrentQuantity.Name = "lblCurrentQuantity";
            //
            // lblCurrentQty
            // 
            resources.ApplyResources(this.lblCurrentQty, "lblCurrentQty");
            this.lblCurrentQty.Name = "lblCurrentQty";
            //
            // edtQuantity
            // 
            resources.ApplyResources(this.edtQuantity, "edtQuantity");
            this.edtQuantity.Name = "edtQuantity";
            this.edtQuantity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.edtQuantity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            //
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            //
            // pnlSearch2
            // 
            resources.ApplyResources(this.pnlSearch2, "pnlSearch2");
            this.pnlSearch2.Controls.Add(this.cbVariant);
            this.pnlSearch2.Controls.Add(this.edtSerialLot);
            this.pnlSearch2.Controls.Add(this.lblItemTracking);
            this.pnlSearch2.Controls.Add(this.lblVariantCode);
            this.pnlSearch2.Name = "pnlSearch2";
            //
            // cbVariant
            // 
            resources.ApplyResources(this.cbVariant, "cbVariant");
            this.cbVariant.Name = "cbVariant";
            this.cbVariant.SelectedIndexChanged += new System.EventHandler(this.cbVariant_SelectedIndexChanged);
            this.cbVariant.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.cbVariant.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // edtSerialLot
            // 
            resources.ApplyResources(this.edtSerialLot, "edtSerialLot");
            this.edtSerialLot.Name = "edtSerialLot";
            this.edtSerialLot.TextChanged += new System.EventHandler(this.edtSerialLot_TextChanged);
            this.edtSerialLot.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.edtSerialLot.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            // 
            // lblItemTracking
            // 
            resources.ApplyResources(this.lblItemTracking, "lblItemTracking");
            this.lblItemTracking.Name = "lblItemTracking";
            //
            // lblVariantCode
            // 
            resources.ApplyResources(this.lblVariantCode, "lblVariantCode");
            this.lblVariantCode.Name = "lblVariantCode";
            //
            // pnlSearch
            // 
            resources.ApplyResources(this.pnlSearch, "pnlSearch");
            this.pnlSearch.Controls.Add(this.edtItem);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Name = "pnlSearch";
            //
            // edtItem
            // 
            resources.ApplyResources(this.edtItem, "edtItem");
            this.edtItem.Name = "edtItem";
            this.edtItem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDownSearch);
            this.edtItem.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            //
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            //
            // lblItemInfo
            // 
            resources.ApplyResources(this.lblItemInfo, "lblItemInfo");
            this.lblItemInfo.Name = "lblItemInfo";
            //
            // lblBinInfo
            // 
            resources.ApplyResources(this.lblBinInfo, "lblBinInfo");
            this.lblBinInfo.Name = "lblBinInfo";
            //
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            //
            // lblBinNumber
            // 
            resources.ApplyResources(this.lblBinNumber, "lblBinNumber");
            this.lblBinNumber.Name = "lblBinNumber";
            //
            // lblItemNumber
            // 
            resources.ApplyResources(this.lblItemNumber, "lblItemNumber");
            this.lblItemNumber.Name = "lblItemNumber";
            //
            // pnlItem
            // 
            resources.ApplyResources(this.pnlItem, "pnlItem");
            this.pnlItem.Controls.Add(this.lblItemNumber);
            this.pnlItem.Controls.Add(this.lblItemInfo);
            this.pnlItem.Name = "pnlItem";
            //
            // pnlBin
            // 
            resources.ApplyResources(this.pnlBin, "pnlBin");
            this.pnlBin.Controls.Add(this.lblBinNumber);
            this.pnlBin.Controls.Add(this.lblBinInfo);
            this.pnlBin.Name = "pnlBin";
            //
            // inputPanel1
            // 
            this.inputPanel1.EnabledChanged += new System.EventHandler(this.inputPanel1_EnabledChanged);
            //
            // pnlBody
            // 
            resources.ApplyResources(this.pnlBody, "pnlBody");
            this.pnlBody.Controls.Add(this.lblDescription);
            this.pnlBody.Controls.Add(this.pnlItem);
            this.pnlBody.Controls.Add(this.pnlBin);
            this.pnlBody.Controls.Add(this.pnlSearch);
            this.pnlBody.Controls.Add(this.pnlSearch2);
            this.pnlBody.Controls.Add(this.pnlNewQty);
            this.pnlBody.Controls.Add(this.splitter1);
            this.pnlBody.Controls.Add(this.lblIntro);
            this.pnlBody.Name = "pnlBody";
            // 
            // frmInventoryAdjust
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlBody);
            this.Menu = this.mainMenu1;
            this.Name = "frmInventoryAdjust";
            this.pnlNewQty.ResumeLayout(false);
            this.pnlSearch2.ResumeLayout(false);
            this.pnlSearch.ResumeLayout(false);
            this.pnlItem.ResumeLayout(false);
            this.pnlBin.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
