using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Welmefen.Mobile.UI;
using SOLRIFEN.WMDM.Common.Config;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class BasicInputNumberForm : WMDMStandardFormBase
    {
        #region Fields
        private decimal originalMaxValue;
        private decimal originalMinValue;

        private MainMenu mainMenu1;
        private Label lblPrompt;
        private MenuItem miOK;
        private MenuItem miCancel;
        private WelmefenNumericTextBox numericTextBox;
        private System.Windows.Forms.Panel pnUOM;
        private System.Windows.Forms.Panel pnlMainPanel;
        #endregion

        #region Properties
        public bool AllowDecimals { get; set; }
        public Hashtable AdditionalParameters { get; set; }
        public decimal Quantity { get; set; }
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public string Prompt
        {
            get { return lblPrompt.Text; }
            set { lblPrompt.Text = value; }
        }
        bool _resetOnError = true;
        public bool ResetOnError
        {
            get { return _resetOnError; }
            set { _resetOnError = value; }

        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        public BasicInputNumberForm()
        {
            InitializeComponent();

        }
        public BasicInputNumberForm(
            Boolean allowDecimals,
            String title,
            String prompt)
        {
            InitializeComponent();
            Initialize(allowDecimals, title, prompt, new Hashtable());
        }
        public BasicInputNumberForm(
            bool allowDecimals,
            string title,
            string prompt,
            Hashtable additionalParameters)
        {
            InitializeComponent();
            Initialize(allowDecimals, title, prompt, additionalParameters);
        }
       public void Initialize(
            bool allowDecimals,
            string title,
            string prompt,
            Hashtable additionalParameters)
        {
            if (AdditionalParameters == null)
            {
                AdditionalParameters = new Hashtable();
            }
            if (null != additionalParameters)
            {
                foreach (String sKey in additionalParameters.Keys)
                {
                    AdditionalParameters[sKey] = additionalParameters[sKey];
                }
            }
            MinValue = new decimal(-10000000);
            MaxValue = new decimal(10000000);
            Title = title;
            lblPrompt.Text = prompt;
            CommonFunctions.ShowWaitCursor();
            numericTextBox.MinValue = MinValue;
            numericTextBox.MaxValue = MaxValue;
            int decimals = ConfigManager.Instance.GetDecimalPlaces();
            AllowDecimals = allowDecimals;
            if (allowDecimals)
            {
                numericTextBox.DecimalPlaces = decimals;
            }
            else
            {
                numericTextBox.DecimalPlaces = 0;
            }


            CommonFunctions.ShowDefaultCursor();
        }

        public override void OnFirstLoad()
        {            
            try
            {
                ScreenType screenType = ConfigManager.Instance.GetDeviceScreenType(false);
                numericTextBox.AllowNegatives = MinValue < new decimal(0);

                numericTextBox.DecimalValue = Quantity;
                originalMaxValue = MaxValue;
                originalMinValue = MinValue;
                foucusOnTheQuantity();
            }
            catch (Exception exc)
            {
                Loggy.Log.Error(exc);
            }
        }
        public void DoOk()
        {
            if (ValidateInput())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void DoCancel()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }


        /// <summary> 
        /// return true if the value is within the acceptable ranges
        /// else return false and display an appropriate message
        /// and reset the currentquantity to the max if above the range
        /// or the min if below the range
        /// </summary>
        /// <returns></returns>
        public Boolean ValidateInput()
        {
            Boolean retValue = true;

            try
            {
                if (Quantity > MaxValue)
                {
                    retValue = false;
                    HelperFunctions.ShowInfo(string.Format(Resources.resn.common_input_dlg_max, MaxValue));
                    if (ResetOnError)
                    {
                        numericTextBox.DecimalValue = MaxValue;
                    }
                }
                else if (Quantity < MinValue)
                {
                    retValue = false;
                    HelperFunctions.ShowInfo(string.Format(Resources.resn.common_input_dlg_min, MinValue));
                    if (ResetOnError)
                    {
                        numericTextBox.DecimalValue = MinValue;
                    }
                }
            }
            catch (Exception exc)
            {
                retValue = false;
                ExceptionHandler.GetExceptionHandler().HandleException(exc, Loggy.Log);
            }

            return retValue;

        }
        #region UI Events
        private void frmInputQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                DoOk();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DoCancel();
            }


           
        }

        private void miOK_Click(object sender, EventArgs e)
        {
            DoOk();
        }

        public override void OnBarcodeEntered(object sender, String barcode)
        {
            Barcode.Barcode theBarcode = null;

            try
            {
                theBarcode = BarcodeFactory.getBarcode(barcode, false);
                if (null != theBarcode)
                {
                    try
                    {
                        numericTextBox.DecimalValue = CommonFunctions.GetMultiLanguageDecimal(theBarcode.OriginalBarcode);
                    }
                    catch { } // Do nothing.
                }
                foucusOnTheQuantity();
            }
            catch
            {
                // The input could not be read as a barcode, so take it as a plain amount.
                if (null == theBarcode)
                {
                    if (!String.IsNullOrEmpty(barcode))
                    {
                        try
                        {
                            numericTextBox.DecimalValue = CommonFunctions.GetMultiLanguageDecimal(barcode);
                        }
                        catch { } // Do nothing.
                    }
                }
                else
                    throw; // Something else gone wrong.
            }
        }
        #endregion

        private void frmInputQty_KeyPress(object sender, KeyPressEventArgs e)
        {
            
        }

        private void miCancel_Click(object sender, EventArgs e)
        {
            DoCancel();
        }

        private void InputQuantityForm_Load(object sender, EventArgs e)
        {
            try
            {
                foucusOnTheQuantity();
            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc, Loggy.Log);
            }
        }

        private void foucusOnTheQuantity()
        {
            numericTextBox.Focus();
            numericTextBox.SelectAll();
        }

        private void numericTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                Quantity = numericTextBox.DecimalValue;
            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc, Loggy.Log);
            }
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicInputNumberForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.numericTextBox = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.lblPrompt = new System.Windows.Forms.Label();
            this.pnUOM = new System.Windows.Forms.Panel();
            this.pnlMainPanel = new System.Windows.Forms.Panel();
            this.pnUOM.SuspendLayout();
            this.pnlMainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miCancel);
            this.mainMenu1.MenuItems.Add(this.miOK);
            // 
            // miCancel
            // 
            resources.ApplyResources(this.miCancel, "miCancel");
            this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
            // 
            // miOK
            // 
            resources.ApplyResources(this.miOK, "miOK");
            this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // numericTextBox
            // 
            resources.ApplyResources(this.numericTextBox, "numericTextBox");
            this.numericTextBox.Name = "numericTextBox";
            this.numericTextBox.TextChanged += new System.EventHandler(this.numericTextBox_TextChanged);
            this.numericTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputQty_KeyDown);
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.Name = "lblPrompt";
            // 
            // pnUOM
            // 
            resources.ApplyResources(this.pnUOM, "pnUOM");
            this.pnUOM.Controls.Add(this.numericTextBox);
            this.pnUOM.Controls.Add(this.lblPrompt);
            this.pnUOM.Name = "pnUOM";
            // 
            // pnlMainPanel
            // 
            resources.ApplyResources(this.pnlMainPanel, "pnlMainPanel");
            this.pnlMainPanel.Controls.Add(this.pnUOM);
            this.pnlMainPanel.Name = "pnlMainPanel";
            // 
            // BasicInputNumberForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlMainPanel);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "BasicInputNumberForm";
            this.Load += new System.EventHandler(this.InputQuantityForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmInputQty_KeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputQty_KeyDown);
            this.pnUOM.ResumeLayout(false);
            this.pnlMainPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
