namespace SOLRIFEN.WMDM.Common
{
    partial class ItemTrackingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemTrackingForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miAdd = new System.Windows.Forms.MenuItem();
            this.miEdit = new System.Windows.Forms.MenuItem();
            this.miRemove = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miShowExpected = new System.Windows.Forms.MenuItem();
            this.miLotInformation = new System.Windows.Forms.MenuItem();
            this.pnlItemNumber = new System.Windows.Forms.Panel();
            this.lblItemNumber = new System.Windows.Forms.Label();
            this.lblItemNumberKey = new System.Windows.Forms.Label();
            this.pnlQuantity = new System.Windows.Forms.Panel();
            this.lblUndefined = new System.Windows.Forms.Label();
            this.lblQtyEntered = new System.Windows.Forms.Label();
            this.lblTotalQuantity = new System.Windows.Forms.Label();
            this.lblTotalQuantityKey = new System.Windows.Forms.Label();
            this.lvReservations = new System.Windows.Forms.ListView();
            this.colQty = new System.Windows.Forms.ColumnHeader();
            this.colSerialNumber = new System.Windows.Forms.ColumnHeader();
            this.colLotNumber = new System.Windows.Forms.ColumnHeader();
            this.colExpirationDate = new System.Windows.Forms.ColumnHeader();
            this.pnlVariant = new System.Windows.Forms.Panel();
            this.variantValueLabel = new System.Windows.Forms.Label();
            this.variantKeyLabel = new System.Windows.Forms.Label();
            this.pnlItemNumber.SuspendLayout();
            this.pnlQuantity.SuspendLayout();
            this.pnlVariant.SuspendLayout();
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
            this.miMenu.MenuItems.Add(this.miAdd);
            this.miMenu.MenuItems.Add(this.miEdit);
            this.miMenu.MenuItems.Add(this.miRemove);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(this.miShowExpected);
            this.miMenu.MenuItems.Add(this.miLotInformation);
            // 
            // miAdd
            // 
            resources.ApplyResources(this.miAdd, "miAdd");
            this.miAdd.Click += new System.EventHandler(this.miAdd_Click);
            // 
            // miEdit
            // 
            resources.ApplyResources(this.miEdit, "miEdit");
            this.miEdit.Click += new System.EventHandler(this.miEdit_Click);
            // 
            // miRemove
            // 
            resources.ApplyResources(this.miRemove, "miRemove");
            this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miShowExpected
            // 
            resources.ApplyResources(this.miShowExpected, "miShowExpected");
            this.miShowExpected.Click += new System.EventHandler(this.miShowExpected_Click);
            // 
            // miLotInformation
            // 
            resources.ApplyResources(this.miLotInformation, "miLotInformation");
            this.miLotInformation.Click += new System.EventHandler(this.miLotInformation_Click);
            // 
            // pnlItemNumber
            // 
            resources.ApplyResources(this.pnlItemNumber, "pnlItemNumber");
            this.pnlItemNumber.Controls.Add(this.lblItemNumber);
            this.pnlItemNumber.Controls.Add(this.lblItemNumberKey);
            this.pnlItemNumber.Name = "pnlItemNumber";
            // 
            // lblItemNumber
            // 
            resources.ApplyResources(this.lblItemNumber, "lblItemNumber");
            this.lblItemNumber.Name = "lblItemNumber";
            // 
            // lblItemNumberKey
            // 
            resources.ApplyResources(this.lblItemNumberKey, "lblItemNumberKey");
            this.lblItemNumberKey.Name = "lblItemNumberKey";
            // 
            // pnlQuantity
            // 
            resources.ApplyResources(this.pnlQuantity, "pnlQuantity");
            this.pnlQuantity.Controls.Add(this.lblUndefined);
            this.pnlQuantity.Controls.Add(this.lblQtyEntered);
            this.pnlQuantity.Controls.Add(this.lblTotalQuantity);
            this.pnlQuantity.Controls.Add(this.lblTotalQuantityKey);
            this.pnlQuantity.Name = "pnlQuantity";
            // 
            // lblUndefined
            // 
            resources.ApplyResources(this.lblUndefined, "lblUndefined");
            this.lblUndefined.Name = "lblUndefined";
            // 
            // lblQtyEntered
            // 
            resources.ApplyResources(this.lblQtyEntered, "lblQtyEntered");
            this.lblQtyEntered.ForeColor = System.Drawing.Color.Blue;
            this.lblQtyEntered.Name = "lblQtyEntered";
            // 
            // lblTotalQuantity
            // 
            resources.ApplyResources(this.lblTotalQuantity, "lblTotalQuantity");
            this.lblTotalQuantity.Name = "lblTotalQuantity";
            // 
            // lblTotalQuantityKey
            // 
            resources.ApplyResources(this.lblTotalQuantityKey, "lblTotalQuantityKey");
            this.lblTotalQuantityKey.Name = "lblTotalQuantityKey";
            // 
            // lvReservations
            // 
            resources.ApplyResources(this.lvReservations, "lvReservations");
            this.lvReservations.Columns.Add(this.colQty);
            this.lvReservations.Columns.Add(this.colSerialNumber);
            this.lvReservations.Columns.Add(this.colLotNumber);
            this.lvReservations.Columns.Add(this.colExpirationDate);
            this.lvReservations.FullRowSelect = true;
            this.lvReservations.Name = "lvReservations";
            this.lvReservations.View = System.Windows.Forms.View.Details;
            this.lvReservations.SelectedIndexChanged += new System.EventHandler(this.lvBarcodes_SelectedIndexChanged);
            this.lvReservations.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onKeyDown);
            // 
            // colQty
            // 
            resources.ApplyResources(this.colQty, "colQty");
            // 
            // colSerialNumber
            // 
            resources.ApplyResources(this.colSerialNumber, "colSerialNumber");
            // 
            // colLotNumber
            // 
            resources.ApplyResources(this.colLotNumber, "colLotNumber");
            // 
            // colExpirationDate
            // 
            resources.ApplyResources(this.colExpirationDate, "colExpirationDate");
            // 
            // pnlVariant
            // 
            resources.ApplyResources(this.pnlVariant, "pnlVariant");
            this.pnlVariant.Controls.Add(this.variantValueLabel);
            this.pnlVariant.Controls.Add(this.variantKeyLabel);
            this.pnlVariant.Name = "pnlVariant";
            // 
            // variantValueLabel
            // 
            resources.ApplyResources(this.variantValueLabel, "variantValueLabel");
            this.variantValueLabel.Name = "variantValueLabel";
            // 
            // variantKeyLabel
            // 
            resources.ApplyResources(this.variantKeyLabel, "variantKeyLabel");
            this.variantKeyLabel.Name = "variantKeyLabel";
            // 
            // ItemTrackingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lvReservations);
            this.Controls.Add(this.pnlQuantity);
            this.Controls.Add(this.pnlVariant);
            this.Controls.Add(this.pnlItemNumber);
            this.Menu = this.mainMenu1;
            this.Name = "ItemTrackingForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onKeyDown);
            this.pnlItemNumber.ResumeLayout(false);
            this.pnlQuantity.ResumeLayout(false);
            this.pnlVariant.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Panel pnlItemNumber;
        private System.Windows.Forms.Label lblItemNumber;
        private System.Windows.Forms.Label lblItemNumberKey;
        private System.Windows.Forms.Panel pnlQuantity;
        private System.Windows.Forms.Label lblTotalQuantity;
        private System.Windows.Forms.Label lblTotalQuantityKey;
        private System.Windows.Forms.ListView lvReservations;
        private System.Windows.Forms.ColumnHeader colQty;
        private System.Windows.Forms.Label lblUndefined;
        private System.Windows.Forms.Label lblQtyEntered;
        private System.Windows.Forms.ColumnHeader colSerialNumber;
        private System.Windows.Forms.ColumnHeader colLotNumber;
        private System.Windows.Forms.MenuItem miClose;
        private System.Windows.Forms.MenuItem miMenu;
        private System.Windows.Forms.MenuItem miRemove;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miShowExpected;
        private System.Windows.Forms.ColumnHeader colExpirationDate;
        private System.Windows.Forms.MenuItem miAdd;
        private System.Windows.Forms.Panel pnlVariant;
        private System.Windows.Forms.Label variantValueLabel;
        private System.Windows.Forms.Label variantKeyLabel;
        private System.Windows.Forms.MenuItem miLotInformation;
        private System.Windows.Forms.MenuItem miEdit;
    }
}
