using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class DocumentWorkflowForm : WMDMStandardFormBase,IStartWithSubType,IStartWithBarcode,SOLRIFEN.WMDM.Common.Controls.ISupportsLookup
    {
        private System.Windows.Forms.MainMenu mainMenu;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;
        private System.Windows.Forms.DataGrid lineDataGrid;
        private DynamicHeaderControl dynamicHeaderControl1;
        
       
        private Splitter splitter1;
        private StatusBar statusBar;
     
        private ManualSearchControl manualSearchControl1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.lineDataGrid = new System.Windows.Forms.DataGrid();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.manualSearchControl1 = new SOLRIFEN.WMDM.Common.Controls.ManualSearchControl();
            this.SuspendLayout();
            // 
            // dynamicLineDetailsControl1
            // 
            this.dynamicLineDetailsControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dynamicLineDetailsControl1.Location = new System.Drawing.Point(0, 208);
            this.dynamicLineDetailsControl1.Name = "dynamicLineDetailsControl1";
            this.dynamicLineDetailsControl1.Size = new System.Drawing.Size(240, 38);
            this.dynamicLineDetailsControl1.TabIndex = 2;
            // 
            // lineDataGrid
            // 
            this.lineDataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.lineDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineDataGrid.Location = new System.Drawing.Point(0, 26);
            this.lineDataGrid.Name = "lineDataGrid";
            this.lineDataGrid.RowHeadersVisible = false;
            this.lineDataGrid.Size = new System.Drawing.Size(240, 140);
            this.lineDataGrid.TabIndex = 1;
            this.lineDataGrid.CurrentCellChanged += new System.EventHandler(this.lineDataGrid_CurrentCellChanged);
            // 
            // dynamicHeaderControl1
            // 
            this.dynamicHeaderControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.dynamicHeaderControl1.Location = new System.Drawing.Point(0, 0);
            this.dynamicHeaderControl1.Name = "dynamicHeaderControl1";
            this.dynamicHeaderControl1.Size = new System.Drawing.Size(240, 23);
            this.dynamicHeaderControl1.TabIndex = 3;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 23);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(240, 3);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 246);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(240, 22);
            // 
            // manualSearchControl1
            //
            this.manualSearchControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.manualSearchControl1.Location = new System.Drawing.Point(0, 166);
            this.manualSearchControl1.Name = "manualSearchControl1";
            this.manualSearchControl1.Size = new System.Drawing.Size(240, 42);
            this.manualSearchControl1.TabIndex = 5;
            this.manualSearchControl1.Visible = false;
            // 
            // DocumentWorkflowForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lineDataGrid);
            this.Controls.Add(this.manualSearchControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.statusBar);
            this.Menu = this.mainMenu;
            this.Name = "DocumentWorkflowForm";
            this.Text = "Document Workflow Form";
            this.Closed += new System.EventHandler(this.WorkflowForm_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WorkflowForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WorkflowForm_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion
        public string WorkflowName { get; set;  }  

        public Controls.ManualSearchControl ManualSearchControl { get; set; }
        public EventBehavior CurrentEventBehavior { get; set; }

        private System.ComponentModel.IContainer components = null;
        Dictionary<String, DataColumn> generatedDynamicColumns = new Dictionary<string, DataColumn>();     
        public DocumentWorkflowForm()
        {
            InitializeComponent();
            DocumentDataGrid = lineDataGrid;
            LineDetailsControl = dynamicLineDetailsControl1;
            ManualSearchControl = manualSearchControl1;
            StatusBar = statusBar;
            HeaderDetailsControl = dynamicHeaderControl1;
            CurrentEventBehavior = EventBehavior.None;
            
        }
        public DocumentWorkflowForm(Barcode.Barcode sourceBarcode,string workflow)
        {
            InitializeComponent();

            WorkflowName = workflow;

            StartWithBarcode = sourceBarcode;

           
            DocumentDataGrid = lineDataGrid;
            LineDetailsControl = dynamicLineDetailsControl1;
            ManualSearchControl = manualSearchControl1;
            StatusBar = statusBar;
            HeaderDetailsControl = dynamicHeaderControl1;
            if (IsDesignTime)
            {
                return;
            }
            
            initializeWorkflow();
        }
        void initializeWorkflow() {
            this.KeyEventManager.DiscardedKeyPressed += new DiscardedKeyCharacter(KeyEventManager_DiscardedKeyPressed);

            CommonFunctions.ShowWaitCursor();

            Controller = new DocumentWorkflowFormController(this, WorkflowName);
            this.Text = WorkflowName;

         

            Controller.InitForm(StartWithBarcode);

            CommonFunctions.ShowDefaultCursor();
        }
        private void WorkflowForm_Closed(object sender, System.EventArgs e)
        {
            try
            {
            }
            catch (ObjectDisposedException)
            {
                // do nothing
            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }     
        }
        private void WorkflowForm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                Controller.HandleClosing(e);
            }
            catch (ObjectDisposedException)
            {
                // do nothing
            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }     
        }
        private void WorkflowForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }

        }
        private void KeyEventManager_DiscardedKeyPressed(object sender, KeyPressEventArgs optionalE, char keyChar)
        {
            try
            {
                HandleUnusedKeyCharacter(sender, optionalE, keyChar);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }
        }
        /// <summary>
        /// Selects the given line and refreshes the header, enabled states and status bar.
        /// </summary>
        /// <param name="iLineNumber">Negative to use the last selected line, 0 to select the first row, otherwise the document line number to select.</param>
        public override void UpdateDisplay(int iLineNumber)
        {
            try
            {
                if (DataSetFromNav == null) return;

                if (iLineNumber < 0)
                {
                    iLineNumber = LastSelectedLineNo;                    
                }

                DataRow rtnRowA;

                if (iLineNumber > 0)
                {
                    rtnRowA = GetRowByDocumentLineNumber(iLineNumber);

                    if (rtnRowA != null)
                        DataGridManager.SelectRow(DocumentDataGrid, rtnRowA);
                    else
                        DataGridManager.SelectFirstRow(DocumentDataGrid);
                }
                else
                    DataGridManager.SelectFirstRow(DocumentDataGrid);
                   
                OnRowSelect();

                DataRow rtnRow = DataSetFromNav.GetHeaderRow(false);
                dynamicHeaderControl1.UpdateWithRow(rtnRow);            
                SetEnabledStates();
                UpdateStatusBar();
            }
            catch (ObjectDisposedException)
            {
                // this will be called if we click the + in the data grid for a header that has no lines
                // so do nothing
            }
        }
        public void SetHeaderLabel(String label,String value) {

            try{
                String internalLabel = label;
                if (null == DataSetFromNav)
                {
                    DataSetFromNav = new NavDataSet();
                }
                NavTable headerTable = DataSetFromNav.GetOrAddHeaderTable();
                if (!(headerTable.Rows.Count > 0))
                {
                    headerTable.Rows.Add(headerTable.NewRow());
                }
                
                
                if (String.IsNullOrEmpty(internalLabel))
                {
                    Random rand = new Random();
                    internalLabel = Convert.ToString(rand.Next(100));
                }

                DataColumn objColumn =null;
                if (generatedDynamicColumns.Count >0 && generatedDynamicColumns.ContainsKey(label))
                {
                    objColumn = generatedDynamicColumns[label];
                }
                else {
                    objColumn = headerTable.Columns.Add(internalLabel, typeof(String));

                    int size = 1 + this.Width / 2;

                    if (size < 30)
                    {
                        size = 30;
                    }
                    NavFieldFactory.addCommonDataColumnAttributes(objColumn, size, true, -1, true, 0, "", "S");

                    objColumn.Caption = label;

                    generatedDynamicColumns[label] = objColumn;

                }
                
                DataRow rtnRow = DataSetFromNav.GetHeaderRow();
                rtnRow[objColumn.ColumnName] = value;

                dynamicHeaderControl1.UpdateWithRow(rtnRow);

            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void lineDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {

            if (IsDesignTime)
            {
                return;
            }

            try
            {
                DocumentDataGrid.Select(DocumentDataGrid.CurrentRowIndex);
                OnRowSelect();
            }
            catch (Exception exc)
            {
                Loggy.LogError(exc);
            }
        }


        /// <summary>
        /// Update dynamic column controls with newly selected row
        /// </summary>
        protected override void OnRowSelect()
        {
            base.OnRowSelect();

            ((DocumentWorkflowFormController)Controller).OnAfterRowSelected();
        }

        public override void UpdateStatusBar()
        {
            if (String.IsNullOrEmpty(statusBar.Text)) {
                this.statusBar.Visible = false;
            }
            else
                this.statusBar.Visible = true;
        }

        #region IStartWithSubType Members

        public object SubType
        {
            get
            {
                return WorkflowName;
            }
            set
            {
                WorkflowName = Convert.ToString(value);
            }
        }

        public void SubTypeInitializerBeforeShowModalDialog()
        {
            initializeWorkflow();
        }
        #endregion

        #region IStartWithBarcode Members
        Barcode.Barcode startWithBarcode;
        public Barcode.Barcode StartWithBarcode
        {
            get
            {
                return startWithBarcode;
            }
            set
            {
                startWithBarcode = value;
            }
        }

        public void WithBarcodeStartScreen(Barcode.Barcode barcode)
        {
        }
        #endregion

        #region Interpretation and Advanced Charge Definition Mode
        public override WorkflowInterpreter GetConfigurableWorkflow(){
            return ((DocumentWorkflowFormController)Controller).Workflow;
        }
        #endregion

        #region ISupportsLookup Members

        public void DoLookup()
        {
            generatedDynamicColumns.Clear();
            FormContext["filter"] = ManualSearchControl.SearchText;
            Controller.ReloadDocumentData(true);
        }
        #endregion
    }
}
