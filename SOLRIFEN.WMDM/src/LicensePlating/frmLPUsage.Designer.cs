namespace SOLRIFEN.WMDM.LicensePlating {
    partial class frmLPUsage {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLPUsage));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miPrint = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miUnbuildAll = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miRemove = new System.Windows.Forms.MenuItem();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lvHeader = new System.Windows.Forms.ListView();
            this.colLPNumber = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.label1 = new System.Windows.Forms.Label();
            this.lvLines = new System.Windows.Forms.ListView();
            this.colItemNumber = new System.Windows.Forms.ColumnHeader();
            this.colQty = new System.Windows.Forms.ColumnHeader();
            this.colSerialNumber = new System.Windows.Forms.ColumnHeader();
            this.colLotNumber = new System.Windows.Forms.ColumnHeader();
            this.colUOM = new System.Windows.Forms.ColumnHeader();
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
            this.miMenu.MenuItems.Add(this.miPrint);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(this.miUnbuildAll);
            this.miMenu.MenuItems.Add(this.menuItem2);
            this.miMenu.MenuItems.Add(this.miRemove);
            // 
            // miPrint
            // 
            resources.ApplyResources(this.miPrint, "miPrint");
            this.miPrint.Click += new System.EventHandler(this.miPrint_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miUnbuildAll
            // 
            resources.ApplyResources(this.miUnbuildAll, "miUnbuildAll");
            this.miUnbuildAll.Click += new System.EventHandler(this.miUnbuildAll_Click);
            // 
            // menuItem2
            // 
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // miRemove
            // 
            resources.ApplyResources(this.miRemove, "miRemove");
            this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblHeader.Name = "lblHeader";
            // 
            // lvHeader
            // 
            resources.ApplyResources(this.lvHeader, "lvHeader");
            this.lvHeader.CheckBoxes = true;
            this.lvHeader.Columns.Add(this.colLPNumber);
            this.lvHeader.Columns.Add(this.colStatus);
            this.lvHeader.Name = "lvHeader";
            this.lvHeader.View = System.Windows.Forms.View.Details;
            this.lvHeader.SelectedIndexChanged += new System.EventHandler(this.lvHeader_SelectedIndexChanged);
            this.lvHeader.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvHeader_ItemCheck);
            // 
            // colLPNumber
            // 
            resources.ApplyResources(this.colLPNumber, "colLPNumber");
            // 
            // colStatus
            // 
            resources.ApplyResources(this.colStatus, "colStatus");
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label1.Name = "label1";
            // 
            // lvLines
            // 
            this.lvLines.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.lvLines, "lvLines");
            this.lvLines.Columns.Add(this.colItemNumber);
            this.lvLines.Columns.Add(this.colQty);
            this.lvLines.Columns.Add(this.colSerialNumber);
            this.lvLines.Columns.Add(this.colLotNumber);
            this.lvLines.Columns.Add(this.colUOM);
            this.lvLines.FullRowSelect = true;
            this.lvLines.Name = "lvLines";
            this.lvLines.View = System.Windows.Forms.View.Details;
            // 
            // colItemNumber
            // 
            resources.ApplyResources(this.colItemNumber, "colItemNumber");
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
            // colUOM
            // 
            resources.ApplyResources(this.colUOM, "colUOM");
            // 
            // frmLPUsage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lvLines);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.lvHeader);
            this.Controls.Add(this.lblHeader);
            this.Menu = this.mainMenu1;
            this.Name = "frmLPUsage";
            this.ResumeLayout(false);

        }

        #endregion

    }
}
