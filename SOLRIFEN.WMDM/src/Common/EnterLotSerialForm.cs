using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using System.Globalization;
using log4net;

using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Config;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Resources;
using Welmefen.Mobile.UI;

using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Common
{

	/// <summary>
	/// Summary description for frmLotSNPrompt.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute]
	public class EnterLotSerialForm : WMDMStandardFormBase, 
		IWMDMItemTrackingQuantityForm, IWMDMContextForm, 
		IWMDMItemInformation, IWMDMUnitOfMeasureSupport, IWMDMQuantityValidation
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox edtLotNumber;
		private System.Windows.Forms.TextBox edtSerialNumber;
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.Label lblLotNumber;
		private System.Windows.Forms.Label lblIntro;
		private System.Windows.Forms.Panel pnlItemNo;
		private System.Windows.Forms.Label lblItemNoKey;
		private System.Windows.Forms.Label lblItemNoValue;
		private System.Windows.Forms.Label lblItemDescr;
		private System.Windows.Forms.MenuItem miOK;
		private System.Windows.Forms.MenuItem miCancel;
		private System.Windows.Forms.Label lblExpiration;
		private System.Windows.Forms.TextBox edtExpirationDate;
		private System.Windows.Forms.Button btnSelectExpDate;
		private System.Windows.Forms.Label lblQuantity;
		private System.Windows.Forms.Button btnLotInfo;
		private System.Windows.Forms.Label lbUOM;
		private System.Windows.Forms.TextBox tbUOM;
		private System.Windows.Forms.Panel pnlMainPanel;
		private System.Windows.Forms.Panel pnlEditControls;
		private System.Windows.Forms.Button btnChooseItemTrackingDetails;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Button btShowItemDetails;
		private System.Windows.Forms.Button btnChangeUOM;
		private System.Windows.Forms.Label lblConversion;
		private Welmefen.Mobile.UI.WelmefenNumericTextBox edtQuantity;
		private System.Windows.Forms.Button btnCalculator;

		private System.ComponentModel.IContainer components = null;

		public EnterLotSerialForm()
		{
            //Required for Windows NetCompactFramework Form Designer support
            InitializeComponent();
            try
            {
			    UnitOfMeasureBehavior = UnitOfMeasureBehavior.Automatic;
                QuantityValidationBehavior = QuantityValidationBehavior.PreventExcess;

                SerialNumber = string.Empty; //Note this assumes the user did not input a serial number. (Otherwise, if the user pressed F5, this screen would pass that serialnumber to the InventoryInquiry form.)
                LotNumber = string.Empty;   
                VariantCode = string.Empty;
		        ItemNumber = string.Empty;
                AllowChooseLotSerialFromNav = false;
                ExpirationDateRequired = false;
                AllowEmptyLot = false;
                AllowEmptySerial = false;
 
            }
            catch (System.Exception eX)
            {
                Loggy.LogError(eX);
            }
		}

        public EnterLotSerialForm(ItemBarcode bcItem, bool lotTracked, bool serialTracked)
            : this(bcItem, true, lotTracked, serialTracked)
        {
        }
  
        public EnterLotSerialForm(ItemBarcode itemBarcode, bool allowExpirationChange, bool lotTracked, bool serialTracked) 
		{
		    UnitOfMeasureBehavior = UnitOfMeasureBehavior.Automatic;
            QuantityValidationBehavior = QuantityValidationBehavior.PreventExcess;
			InitializeComponent();
            Initialize(allowExpirationChange, lotTracked, serialTracked, null, new Hashtable(), itemBarcode);
		}

        public void Initialize(bool allowExpirationChange,
            bool lotTracked,
            bool serialTracked,
            DataRow row,
            Hashtable additionalParameters,
            ItemBarcode optionalItemBarcode)
        {
            CommonFunctions.ShowWaitCursor();

            MinValue = -10000000m;
            MaxValue = 10000000m;

            SourceItemBarcode = optionalItemBarcode;
            SourceDataRow = row;
            this.AllowExpirationChange = allowExpirationChange;
            this.AllowQtyChange = false;
            this.lbUOM.Visible = false;
            this.tbUOM.Visible = false;
            this.AllowLotChange = true;
            this.AllowSerialChange = true;
            this.AllowChooseLotSerialFromNav = false;
            this.ExpirationDateRequired = false;
            this.AllowEmptyLot = false;
            this.AllowEmptySerial = false;
            AllowDecimals = true;
            this.AdditionalParameters = additionalParameters;


            LotRequired = lotTracked;
            SerialRequired = serialTracked;
            setupNumericTextBox();

            
            if (null != SourceDataRow)
            {
                ItemNumber =NavTable.GetItem(SourceDataRow);
                VariantCode =NavTable.GetVariant(SourceDataRow);
            }
           
            if (String.IsNullOrEmpty(ItemNumber))
            {
				if (null != optionalItemBarcode)
				{
                    ItemNumber = optionalItemBarcode.ItemNumber;
                    VariantCode = optionalItemBarcode.VariantCode;
				}
            }
            
            tbUOM.Visible = false;
            btnChangeUOM.Visible = false;
            lbUOM.Visible = false;
            lblConversion.Visible = false;

            itemUomManagement = new ItemUnitOfMeasureManagement(ItemNumber);

            if (!LotRequired && !SerialRequired)
            {
                if (null != optionalItemBarcode)
                {
                    throw new WMDMDataException(String.Format(resn.common_sn_dlg_not_required, optionalItemBarcode.ItemNumber));
                }
            }

            UpdateControls(optionalItemBarcode);

            if (!String.IsNullOrEmpty(UserUnitOfMeasure))
            {
                tbUOM.Text = UserUnitOfMeasure;
            }

            CommonFunctions.ShowDefaultCursor();

        }

        private void setupNumericTextBox()
        {
            edtQuantity.MinValue = MinValue;
            edtQuantity.MaxValue = MaxValue;
            edtQuantity.AllowNegatives = MinValue < 0;
            int decimals = ConfigManager.Instance.GetDecimalPlaces();
            if (AllowDecimals)
            {
                edtQuantity.DecimalPlaces = decimals;
            }
            else
            {
                edtQuantity.DecimalPlaces = 0;
            }
        }

        private void setExpirationDateRequiredFlag()
        {
            WMDMStandardFormBase parentDoc = WMDMStandardFormBase.GetWMDMDocumentParent(this);
            if (null != parentDoc)
            {
                if (parentDoc.MenuFormContext == MenuForm.PurchaseOrder ||
                    parentDoc.MenuFormContext == MenuForm.TransferInbound ||
                    parentDoc.MenuFormContext == MenuForm.WarehouseReceipt ||
                    parentDoc.MenuFormContext == MenuForm.PutAway ||
                    parentDoc.MenuFormContext == MenuForm.InventoryPutAway ||
                    parentDoc.MenuFormContext == MenuForm.Output)

                {
                    if (null != SourceItemBarcode)
                    {
                        ExpirationDateRequired = SourceItemBarcode.ManualExpirationDateRequired;
                    }
                }
            }
        }

        private void UpdateControls(ItemBarcode optionalItemBarcode)
        {
            
            ScreenType screenType = ConfigManager.Instance.GetDeviceScreenType(false);
            if (screenType == ScreenType.RectanglePortrait)
            {
                lblItemDescr.Height = lblIntro_Size.Height + 10;
            }
            else
            {
                topPanel.Height = 25;
                this.lblItemDescr.Visible = false;
                this.lblIntro.Visible = false;

                if (Screen.PrimaryScreen.WorkingArea.Height > 285)
                {
                    topPanel.Height = 45;
                }

            }

            setupDefaultLotAndSerial();

            this.edtExpirationDate.Enabled = this.AllowExpirationChange;
            this.edtExpirationDate.ReadOnly = this.edtExpirationDate.Enabled;
            this.btnSelectExpDate.Enabled = this.AllowExpirationChange;

            if (null != optionalItemBarcode)
            {
                if (string.IsNullOrEmpty(this.edtExpirationDate.Text))
                {
                    this.edtExpirationDate.Text = AllowExpirationChange ? optionalItemBarcode.ExpirationDate : "";
                }
            }

            //If the user already input the expiration date, the default from the barcode will not overwrite it.
            if (string.IsNullOrEmpty(this.edtExpirationDate.Text) && null != SourceDataRow)
            {
                this.edtExpirationDate.Text = NavTable.GetExpirationDate(SourceDataRow);
            }

            //We supply a dataRow, or we supply a barcode so that we have item/variant data when we double click on serial/lot
            //(We need this for the inventory inquiry for tracked items.)
            this.lblItemNoValue.Text = ItemNumber;
            if (null != optionalItemBarcode)
            {
                lblItemDescr.Text = optionalItemBarcode.Description + optionalItemBarcode.Description2;
            }
            else
            {
                if (null != SourceDataRow)
                {
				    lblItemDescr.Text = NavTable.GetDescription(SourceDataRow);
				}
                else
                {
                    lblItemDescr.Text = String.Empty;
                }
            }

            edtQuantity.Enabled = AllowQtyChange;
            edtQuantity.Visible = edtQuantity.Enabled;
            lblQuantity.Visible = edtQuantity.Enabled;
            btnCalculator.Visible = AllowQtyChange;
            btnChooseItemTrackingDetails.Enabled = AllowChooseLotSerialFromNav;
            btnChooseItemTrackingDetails.Visible = btnChooseItemTrackingDetails.Enabled;
        }

        private String uomOnTheRow = String.Empty;
        private String lastSelectedUOM = String.Empty;
		private void setupUnitOfMeasureDisplay()
		{
			bool UOMVisible = false;
			if (null != SourceDataRow)
			{
				uomOnTheRow = NavTable.GetUOM(SourceDataRow);

			}


            if (String.IsNullOrEmpty(this.tbUOM.Text) && !String.IsNullOrEmpty(this.UserUnitOfMeasure))
            {
                this.tbUOM.Text = UserUnitOfMeasure;
            }

    
			if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.Automatic)
			{
                if (null != SourceDataRow && string.IsNullOrEmpty(this.tbUOM.Text))
				{
					tbUOM.Text = uomOnTheRow;
					UOMVisible = true;
				}
			}
			else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOff)
			{
				UOMVisible = false;
			}
            else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToBase ||
                     UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToLine ||
                     UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnUserValue)
			{
				UOMVisible = true;
				
				// if this is to be the "line value" then set it after we get the default/base unit since this will
                // be the same until they change it.
                if (null != SourceDataRow && string.IsNullOrEmpty(this.tbUOM.Text))
				{
					tbUOM.Text = uomOnTheRow;
				}

                //If still no Unit Of Measure is set, use the base unit of measure!
                if (string.IsNullOrEmpty(this.tbUOM.Text))
                {

                    ItemUnitOfMeasure baseUOM = ItemUnitOfMeasureManagement.GetBaseUnitOfMeasure(ItemNumber);
                    tbUOM.Text = baseUOM.UnitOfMeasure;
                }

			}

			if (String.IsNullOrEmpty(this.tbUOM.Text) && 
				null != SourceItemBarcode && 
				!String.IsNullOrEmpty(SourceItemBarcode.UnitOfMeasure))
			{
				tbUOM.Text = SourceItemBarcode.UnitOfMeasure;
				SourceItemBarcode.UnitOfMeasure = String.Empty;
			}

			if (String.IsNullOrEmpty(this.tbUOM.Text) && 
				null != SourceItemBarcode)
			{
				tbUOM.Text = SourceItemBarcode.BaseUnitOfMeasure;
            }

            lastSelectedUOM = tbUOM.Text;


			UOMVisible = (UnitOfMeasureBehavior != UnitOfMeasureBehavior.AlwaysOff) && !String.IsNullOrEmpty(tbUOM.Text);
			setUOMStatus(UOMVisible,UOMVisible, UOMVisible);
				
		}

		private void setUOMStatus(bool enableLabelUOM, bool enableTBUOM, bool enableChangeUOMButton)
		{
			lbUOM.Visible = enableLabelUOM;
			tbUOM.Visible = enableTBUOM;
			btnChangeUOM.Visible = enableChangeUOMButton;
		}

        public override void OnFirstLoad()
        {
            try
            {
                base.OnFirstLoad();
                UpdateControls(SourceItemBarcode);
                setupUnitOfMeasureDisplay();
                setupNumericTextBox();
                edtQuantity.DecimalValue = Convert.ToDecimal(Quantity);

                ShowExtraColumnsManagement.SetExtraColumnsToShow(this, SourceDataRow, DockStyle.Bottom);

                if (AllowQtyChange &&
                    ((!string.IsNullOrEmpty(edtLotNumber.Text) && LotRequired) ||
                    (!string.IsNullOrEmpty(edtSerialNumber.Text) && SerialRequired)))
                {
                    edtQuantity.Focus();
                    edtQuantity.SelectAll();
                }
                setExpirationDateRequiredFlag();

            }
            catch (Exception eX)
            {
                Loggy.Log.Error(eX);
            }
        }

		private void frmLotSNPrompt_Load(object sender, System.EventArgs e)
		{
			UpdateControls(SourceItemBarcode);

			if(LotRequired)
			{
				edtLotNumber.Focus();
				edtLotNumber.SelectionStart = edtLotNumber.Text.Length;
			}
			else
			{
				edtSerialNumber.Focus();
				edtSerialNumber.SelectionStart = edtSerialNumber.Text.Length;
			}

			focusOnQuantityIfEnabled();

		}

		

		private void focusOnQuantityIfEnabled()
		{
			try
			{
				bool serialFilled = !String.IsNullOrEmpty(edtSerialNumber.Text);
				bool lotFilled = !String.IsNullOrEmpty(edtLotNumber.Text);

				if ((serialFilled || lotFilled || (!AllowLotChange && !AllowSerialChange))&&
					 (AllowQtyChange==true))
				{
				
					edtQuantity.Focus();
					edtQuantity.SelectAll();
				}

			}
			catch (System.Exception eX)
			{
				Loggy.Log.Error(eX);
			}
		}

        
		private void doOK()
		{
			try
			{
				if (LotRequired && String.IsNullOrEmpty(edtLotNumber.Text.Trim()) && !AllowEmptyLot)
				{
					edtLotNumber.Focus();
					HelperFunctions.ShowError(resn.common_sn_dlg_lot_required);
					return;
				}

				if(ExpirationDateRequired && String.IsNullOrEmpty(this.ExpirationDate))
				{
					this.edtExpirationDate.Focus();
					HelperFunctions.ShowError(resn.common_exp_date_reqd);
					return;
				}

				if(!String.IsNullOrEmpty(this.ExpirationDate))
				{
					try
					{
                        DateTime dt = CommonFunctions.GetMultiLanguageDateTime(this.ExpirationDate);
					}
					catch
					{
						this.edtExpirationDate.Focus();
						HelperFunctions.ShowError(String.Format(resn.common_sn_dlg_invalid_exp_date,this.ExpirationDate));
						return;
					}
				}

				if (SerialRequired && String.IsNullOrEmpty(this.edtSerialNumber.Text.Trim()) && !AllowEmptySerial )
				{
					edtSerialNumber.Focus();
					HelperFunctions.ShowError(resn.common_sn_dlg_sn_required);
					return;
			
				}

			
				if (!this.validateQuantity())
				{
					this.edtQuantity.Focus();
					this.edtQuantity.SelectAll();
					return;
				}

				// ---------------- success, save result and close the window
                ShowExtraColumnsManagement.RemoveShowedExtraColumns();
                UserUnitOfMeasure = tbUOM.Text;
                UserInputQuantity = edtQuantity.DecimalValue;
                
                //THIS UPDATES the settings on the source item barcode (e.g. from item scanned).
                //If i wanted to make a copy of the source item barcode and not modify it, i would do it right here!
                if(null != SourceItemBarcode)
                {
                    SourceItemBarcode.LotNumber = edtLotNumber.Text;
                    SourceItemBarcode.SerialNumber = edtSerialNumber.Text;
                    SourceItemBarcode.UnitOfMeasure = tbUOM.Text;
                }

				DialogResult = DialogResult.OK;
				Close();
			}
			catch(Exception eX)
			{
				SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(eX);
			}

		}

		private void doCancel()
		{
			try
			{
                ShowExtraColumnsManagement.RemoveShowedExtraColumns();

				DialogResult = DialogResult.Cancel;
				Close();
			}
			catch(Exception eX)
			{
				SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(eX);
			}

		}

		private void miOK_Click(object sender, System.EventArgs e)
		{
			doOK();
		}

		

		private void miCancel_Click(object sender, System.EventArgs e)
		{
			doCancel();
		}

		private void btnSelectExpDate_Click(object sender, System.EventArgs e)
		{
			try
			{
				ChooseDateForm f1 = new ChooseDateForm();
				if (DialogResult.OK == f1.ShowEnvironmentAwareDialog(this))
				{
					this.edtExpirationDate.Text = f1.SelectedDate.ToShortDateString();
				}
				f1.Dispose();
				f1 = null;

			}
			catch(Exception eX)
			{
				SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(eX);
			}

		}

		private void frmLotSNPrompt_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				doOK();
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				doCancel();
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.F5)
			{
				handleF5ShortCut();
			}
		}

		

		private void frmLotSNPrompt_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

	    public override void OnBarcodeEntered(object sender, string barcode)
	    {
	        try
	        {
	            try
	            {
	                HelperFunctions.ShowWaitCursor();
	                WMDMStandardFormBase wmdmDocument = WMDMStandardFormBase.GetWMDMDocumentParent(this);
	                Barcode.Barcode scannedBarcode = null;
	                if (null != wmdmDocument)
	                {
	                    if (wmdmDocument.MenuFormContext == MenuForm.PurchaseOrder ||
	                        wmdmDocument.MenuFormContext == MenuForm.WarehouseReceipt)
	                    {
	                        scannedBarcode = BarcodeFactory.getBarcode(barcode, LastRememberedItemBarcode,
	                                                                   wmdmDocument.MenuFormContext, false);
	                    }
	                    else
	                    {
	                        scannedBarcode = BarcodeFactory.getBarcode(barcode, LastRememberedItemBarcode,
	                                                                   wmdmDocument.MenuFormContext, false);
	                    }
	                }
	                else
	                {
	                    scannedBarcode = BarcodeFactory.getBarcode(barcode);
	                }

	                if (null != scannedBarcode)
	                {
	                    // if we got an item barcode that has extra parameters for lot/serial/expdate - use them.
	                    // if not - determine if it is a text only and assign it to the proper place
	                    var itembc = scannedBarcode as ItemBarcode;
	                    if (null == itembc)
	                    {
	                        this.putBarcodeInFocussedControl(scannedBarcode);
	                    }
	                    else
	                    {
	                        // there are 4 fields which can be trigger for an action when serial(+fields) is in the barcode
	                        // see if any of them are filled out, in that case, process.
	                        // we don't care if they are r/o or not.
	                        bool hasProcessed = false;

	                        if (!String.IsNullOrEmpty(itembc.SerialNumber)
	                            && (AllowSerialChange))
	                        {
	                            this.edtSerialNumber.Text = itembc.SerialNumber;
	                            hasProcessed = true;
	                        }

	                        if (!String.IsNullOrEmpty(itembc.LotNumber)
	                            && (AllowLotChange))
	                        {
	                            this.edtLotNumber.Text = itembc.LotNumber;
	                            hasProcessed = true;
	                        }

	                        if (!String.IsNullOrEmpty(itembc.ExpirationDate)
	                            && (AllowExpirationChange))
	                        {
	                            this.edtExpirationDate.Text = itembc.ExpirationDate;
	                            hasProcessed = true;
	                        }

	                        if (!hasProcessed)
	                        {
	                            this.putBarcodeInFocussedControl(scannedBarcode);
	                        }
	                    }
	                }
	                focusOnQuantityIfEnabled();
	            }
	            catch (Exception eX)
	            {
	                Loggy.Log.Error(eX);
	            }
	        }
	        finally
	        {
	            HelperFunctions.ShowDefaultCursor();
	        }
	    }

        private void putBarcodeInFocussedControl(Barcode.Barcode oBarcode)
        {
            bool success = false;
			if(oBarcode is TextOnlyBarcode)
			{
                if (edtExpirationDate.Focused == true && this.AllowExpirationChange)
                {
                    this.edtExpirationDate.Text = oBarcode.OriginalBarcode;
                    success = true;
                }
                else if (edtSerialNumber.Focused == true && this.SerialRequired == true && AllowSerialChange)
                {
                    this.edtSerialNumber.Text = oBarcode.OriginalBarcode;
                    success = true;
                }
                else if (edtLotNumber.Focused == true && this.LotRequired == true && AllowLotChange)
                {
                    this.edtLotNumber.Text = oBarcode.OriginalBarcode;
                    success = true;
                }
                else if (edtQuantity.Focused == true && AllowQtyChange)
                {
                    bool isNumber = false;
                    try
                    {
                        CommonFunctions.GetMultiLanguageDecimalFromObject(oBarcode.OriginalBarcode);
                        isNumber = true;
                    }
                    catch (FormatException)
                    {
                        isNumber = false;
                    }

                    if (isNumber)
                    {
                        edtQuantity.Text = oBarcode.OriginalBarcode;
                        success = true;
                    }
                }

                if (!success)
                {
                    if (LotRequired && AllowLotChange)
                        edtLotNumber.Text = oBarcode.OriginalBarcode;
                    else if (SerialRequired && AllowSerialChange)
                        edtSerialNumber.Text = oBarcode.OriginalBarcode;
                    else
                        Loggy.Log.DebugFormat("Not sure what to do with the scanned text {0}", oBarcode.OriginalBarcode);
                }
            }
        }

		

		private void edtExpirationDate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

        public bool validateQuantity()
        {
            bool okToContinue = true;
            try
            {
                if (this.Quantity > this.MaxValue)
                {
                    if (QuantityValidationBehavior == QuantityValidationBehavior.PreventExcess)
                    {
                        okToContinue = false;
                        HelperFunctions.ShowInfo(String.Format(resn.common_input_dlg_max, this.MaxValue));
                    }
                    else if (QuantityValidationBehavior == QuantityValidationBehavior.Validate)
                    {
                        //we don't do anything - we're just validating
                    }
                    else if (QuantityValidationBehavior == QuantityValidationBehavior.PromptandValidate)
                    {
                        string sMessage = string.Format(resn.confirm_exceed_quantity, edtQuantity.DecimalValue, MaxValue);
                        DialogResult result = HelperFunctions.ShowConfirm(sMessage);
                        if (result != DialogResult.Yes && result != DialogResult.OK)
                        {
                            okToContinue = false;
                        }
                    }
                }
                else if (this.Quantity < this.MinValue)
                {
                    okToContinue = false;
                    HelperFunctions.ShowInfo(String.Format(resn.common_input_dlg_min, this.MinValue));
                }

                if (okToContinue) //we're good especially with the min/max
                {
                    string navUom = uomOnTheRow;
                    if (String.IsNullOrEmpty(navUom))
                    {
                        navUom = this.UserUnitOfMeasure;
                    }

                    // we need to convert the results - first case - convert to the value on the line.
                    if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.Automatic ||
                        UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToLine)
                    {
                        // handle automatic uom - where it came from the line first
                        if (!String.IsNullOrEmpty(navUom))
                        {
                            if (!navUom.Equals(tbUOM.Text, StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (!String.IsNullOrEmpty(edtQuantity.Text))
                                {
                                    //dataview.UnitOfMeasure has to have a value in it, we assume its for the entire document,
                                    // but the actual quantity could come in with the uom on the barcode - so the choosen
                                    // uom has to be converted
                                    this.Quantity = itemUomManagement.ConvertValue(tbUOM.Text,
                                                                     navUom,
                                                                     edtQuantity.DecimalValue);
                                }
                                else
                                {
                                    this.Quantity = 0; //So if they None they should get an error message!
                                }
                            }
                        }
                        else // in this case - since there is no UOM on the line - take whatever the user entered
                        {
                            this.Quantity = edtQuantity.DecimalValue;
                        }
                    }
                    else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnUserValue)
                    {
                        this.Quantity = edtQuantity.DecimalValue;
                    }
                    else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToBase)
                    {
                        //take what was entered and convert to the base amount for this unit of measure
                        this.Quantity = itemUomManagement.ConvertValue(tbUOM.Text,
                            itemUomManagement.GetBaseUnitOfMeasure().UnitOfMeasure,
                            edtQuantity.DecimalValue);
                    }
                }

                return okToContinue;
            }
            catch (System.Exception eX)
            {
                okToContinue = false;
                ExceptionHandler.GetExceptionHandler().HandleException(eX, Loggy.Log);
            }

            return okToContinue;
        }

		private void edtQuantity_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == System.Windows.Forms.Keys.Enter)
				{
					this.doOK();
				}
				else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
				{
					this.doCancel();
				}
				else if (e.KeyCode == System.Windows.Forms.Keys.F5)
				{
					handleF5ShortCut();
				}
			}
			catch(System.Exception eX)
			{
				Loggy.LogError(eX);
			}
		}

		private void handleF5ShortCut()
		{
                ItemBarcode itemBarcode = new ItemBarcode(ItemNumber);
                itemBarcode.SerialNumber = this.SerialNumber;
				itemBarcode.LotNumber = LotNumber;
				if (null != SourceDataRow)
				{
					string variant =NavTable.GetVariant(SourceDataRow);
					if (!String.IsNullOrEmpty(variant))	{ itemBarcode.VariantCode = variant; }
				}

                ShowInventoryInquiry(itemBarcode);
		}

		private void edtQuantity_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		  
		}

		private void btnLotInfo_Click(object sender, System.EventArgs e)
		{
            try
            {
                if (string.IsNullOrEmpty(this.edtLotNumber.Text.Trim()) && LotRequired)
                {
                    HelperFunctions.ShowInfo(resn.Input_Lot_No_First);
                }
                else if (string.IsNullOrEmpty(this.edtSerialNumber.Text.Trim()) && SerialRequired)
                {
                    //ERROR: Serial number required, but none supplied.
                    HelperFunctions.ShowInfo(resn.common_sn_dlg_sn_required);
                }
                else
                {
                    ShowLotSerialInformation(ItemNumber, VariantCode, LotNumber, SerialNumber, true);
                }
            }
            catch (Exception ex)
            {
                SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
		}

        private void btnChooseItemTrackingDetails_Click(object sender, EventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(ItemNumber))
                {
                    //Default to view item tracking even if we don't have a main menu item, card, list!
                    int dataItem = NavGenEventID.WMDMShippingMgmt_getSuggestedItemTracking;
                    Hashtable parameters = new Hashtable();

                    WMDMStandardFormBase parentDoc = WMDMStandardFormBase.GetWMDMDocumentParent(this);
                    if (null != parentDoc)
                    {
                        //this is the only time im going after the source documents item tracking details.  
                        if (parentDoc.MenuFormContext == MenuForm.InventoryPutAway)
                        {
                            if (null != SourceDataRow)
                            {
                                parameters["doc_num"] = NavTable.GetDocument(SourceDataRow , "Source No.");
                                parameters["line_number"] = NavTable.GetLineNo(SourceDataRow , "Source Line No.");
                                dataItem = NavGenEventID.WMDMProductionMgmt_getReservationEntriesForLine;
                            }
                        }
                    }
                    parameters["item_number"] = ItemNumber;
                    parameters["variant_code"] = VariantCode;
                    DataRow row = GenericListForm.GetSelectedRow(dataItem, parameters, "", this);
                    if (null != row)
                    {
                        edtLotNumber.Text = NavTable.GetLot(row);
                        edtSerialNumber.Text = NavTable.GetSerial(row);
                        string uom = NavTable.GetUOM(row);
                        Decimal qty = NavTable.GetQuantity(row);
                        //Do conversion on qty if necessary.
                        if (!String.IsNullOrEmpty(tbUOM.Text) &&
                            !String.IsNullOrEmpty(uom) &&
                            !uom.Equals(tbUOM.Text, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (SerialRequired)
                            {
                                qty = 1;
                            }
                            else
                            {
                                qty = ItemUnitOfMeasureManagement.ConvertUnitOfMeasureWithNAV(ItemNumber,
                                                                                                 qty,
                                                                                                 uom,
                                                                                                 this.tbUOM.Text);
                            }
                        }

                        if (Quantity == 0)
                        {
                            //since it is fast, add qty if possible.
                            if (qty <= MaxValue)
                            {
                                Quantity = qty;
                                edtQuantity.DecimalValue = Quantity;
                            }
                            else
                            {
                                //add the max amount if we can.
                                if (MaxValue != Decimal.MaxValue && MaxValue > 0)
                                {
                                    this.Quantity = this.MaxValue;
                                    edtQuantity.DecimalValue = this.Quantity;
                                }
                            }
                        }
                        edtExpirationDate.Text = NavTable.GetExpirationDate(row);
                    }


                    //Finally assume they changed the lot etc. - so go after the field so they can confirm it.
                    if (this.AllowQtyChange)
                    {
                        this.edtQuantity.Focus();
                        this.edtQuantity.SelectAll();
                    }
                }
            }
            catch (Exception eX)
            {
                SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(eX);
            }
        }

        private void btShowItemDetails_Click(object sender, EventArgs e)
		{
			ItemBarcode itemBarcode = new ItemBarcode(ItemNumber);
			itemBarcode.SerialNumber = this.SerialNumber;
			itemBarcode.LotNumber = LotNumber;
			if (null != SourceDataRow)
			{
				string variant =NavTable.GetVariant(SourceDataRow);
				if (!String.IsNullOrEmpty(variant))
				{
					itemBarcode.VariantCode = variant;
				}
			}
			ShowInventoryInquiry(itemBarcode);
		}

		private void btnChangeUOM_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.doUOMSelection();
			}
			catch(Exception eX)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(eX);
			}
		}

		private void doUOMSelection()
		{
			string currentUOM = itemUomManagement.DoUnitOfMeasureSelection(tbUOM.Text);

			if (!String.IsNullOrEmpty(currentUOM))
			{
				if (!currentUOM.Equals(uomOnTheRow,StringComparison.InvariantCultureIgnoreCase) ||
					 !currentUOM.Equals(tbUOM.Text,StringComparison.InvariantCultureIgnoreCase))
				{
					if (!String.IsNullOrEmpty(edtQuantity.Text))
					{
                        string conversionFromUOM = lastSelectedUOM;
                        if (String.IsNullOrEmpty(conversionFromUOM))
                        {
                            conversionFromUOM = uomOnTheRow;
                        }
                        if (String.IsNullOrEmpty(conversionFromUOM))
						{
							conversionFromUOM = UserUnitOfMeasure;
						}

						if(!String.IsNullOrEmpty(conversionFromUOM))
						{
                            lblConversion.Text = itemUomManagement.GetConversionHelperText(currentUOM,
																						   conversionFromUOM,
																						   edtQuantity.DecimalValue);
						}

						this.MaxValue = itemUomManagement.ConvertValue(conversionFromUOM, currentUOM,this.MaxValue);
						this.MinValue = itemUomManagement.ConvertValue(conversionFromUOM,currentUOM, this.MinValue);

						this.lblConversion.Visible = !String.IsNullOrEmpty(this.lblConversion.Text) && !String.IsNullOrEmpty(conversionFromUOM);
					}
				}
        
				tbUOM.Text = currentUOM;
                lastSelectedUOM = tbUOM.Text;
			}
		}

		private void edtQuantity_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				//this method allows us to redo the label when the qty changes
                if (String.IsNullOrEmpty(edtQuantity.Text))
                {
                    Quantity = 0;
                }
                else
                {
                    Quantity = edtQuantity.DecimalValue;
                }
                if (Quantity <= 0)
                {
                    lblConversion.Visible = false;
                    lblConversion.Text = String.Empty;
                }
				else
				{
                    if (!uomOnTheRow.Equals(tbUOM.Text,StringComparison.InvariantCultureIgnoreCase))
                    {
                        lblConversion.Visible = true;
                    }
				}

        		string conversionFromUOM = uomOnTheRow;
				if (String.IsNullOrEmpty(conversionFromUOM))
				{
					conversionFromUOM = UserUnitOfMeasure;
				}

				if (!String.IsNullOrEmpty(conversionFromUOM))
				{
					if (!String.IsNullOrEmpty(tbUOM.Text) && !conversionFromUOM.Equals(tbUOM.Text, StringComparison.InvariantCultureIgnoreCase)
						&& !String.IsNullOrEmpty(edtQuantity.Text))
					{
						lblConversion.Text = itemUomManagement.GetConversionHelperText(tbUOM.Text, conversionFromUOM, edtQuantity.DecimalValue);
					}
					else
					{
						lblConversion.Visible = false;
					}
				}
				else
				{
					lblConversion.Visible = false;
				}
			}
			catch(Exception eX)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(eX, Loggy.Log);
			}
		}

		private void edtQuantity_GotFocus(object sender, System.EventArgs e)
		{
			edtQuantity.SelectAll();
		}

		private void setupDefaultLotAndSerial()
		{
			bool foundAdditionalParms = false;
			// only change them to readonly if we didn't start out that way - default
			if ( !AllowLotChange )
			{
				edtLotNumber.ReadOnly = true;
			}
			if ( !AllowSerialChange )
			{
				edtSerialNumber.ReadOnly=true;
			}
			
			// this control is only enabled if lot/serial are required!
			edtLotNumber.Enabled = LotRequired;
			edtSerialNumber.Enabled = SerialRequired;
			
			
			// first we'll see if any pre-populated lots and serials came with the barcode
			if (null != SourceItemBarcode)
			{
				if (AllowLotChange && LotRequired && !string.IsNullOrEmpty(SourceItemBarcode.LotNumber))
				{
					edtLotNumber.Text = SourceItemBarcode.LotNumber;
				}
				if (AllowSerialChange && SerialRequired && !string.IsNullOrEmpty(SourceItemBarcode.SerialNumber))
				{
					edtSerialNumber.Text = SourceItemBarcode.SerialNumber;
				}
			}

			// still empty - which occurs when they pick from the list - try the additional params the are extra to these lines
			// if both where blank - we'll also try the columns from the display item as a last result...
			if (String.IsNullOrEmpty(edtLotNumber.Text) && String.IsNullOrEmpty(edtSerialNumber.Text) &&
				null != AdditionalParameters)
			{
				if(AdditionalParameters.ContainsKey("default_lot"))
				{
					string lotitem = Convert.ToString(AdditionalParameters["default_lot"]);
					edtLotNumber.Text = lotitem;
					foundAdditionalParms = true;
				}
				if(AdditionalParameters.ContainsKey("default_serial"))
				{
					string serialiitem = Convert.ToString(AdditionalParameters["default_serial"]);
					edtSerialNumber.Text = serialiitem;
					foundAdditionalParms = true;
				}

			}

			// still empty?  if this is part of a screen form - try the params/columns to see is something is loaded...
			if (String.IsNullOrEmpty(edtLotNumber.Text) && String.IsNullOrEmpty(edtSerialNumber.Text) && 
					null != SourceDataRow && !foundAdditionalParms)
			{
				string serialitem = NavTable.GetSerial(SourceDataRow);
				string lotitem = NavTable.GetLot(SourceDataRow);
				if (!String.IsNullOrEmpty(serialitem))
				{
					edtSerialNumber.Text = serialitem;
				}
				if (!String.IsNullOrEmpty(lotitem))
				{
					edtLotNumber.Text = lotitem;
				}
				
			}
			
		}

		private void btnCalculator_Click(object sender, EventArgs e)
		{
			try
			{
				Calculator calculator = new Calculator(this, Convert.ToDecimal(edtQuantity.Text));
				DialogResult result = calculator.ShowDialog();
				if (result == DialogResult.OK)
				{
					this.edtQuantity.Text = Convert.ToString(calculator.CalculatedQuantity);

				}
                calculator.Dispose();
                calculator = null;
			}
			catch (System.Exception eX)
			{
				SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(eX, Loggy.Log);
			}
		}

		#region IWMDMItemTrackingQuantityForm Members

		public bool LotRequired
		{
			get { return lotRequired; }
			set { lotRequired = value; }
		}

		public bool SerialRequired
		{
			get { return serialRequired; }
			set { serialRequired = value; }
		}

		public String LotNumber
		{
			get { return this.edtLotNumber.Text; }
			set { this.edtLotNumber.Text = value; }
		}

		public String SerialNumber
		{
			get { return this.edtSerialNumber.Text; }
			set { this.edtSerialNumber.Text = value; }
		}

		public Hashtable AdditionalParameters
		{
			get { return additionalParameters; }
			set { additionalParameters = value; }
		}

		public bool AllowDecimals
		{
			get
			{
                return allowDecimals;
			}
			set
			{
                allowDecimals = value;
			}
		}

		public bool AllowExpirationChange
		{
			get
			{
				return allowExpirationChange;
			}
			set
			{
				allowExpirationChange = value;
			}
		}

		public bool AllowQtyChange
		{
			get
			{
				return allowQtyChange;
			}
			set
			{
				allowQtyChange = value;
			}
		}

		public bool AllowLotChange
		{
			get
			{
				return allowLotChange;
			}
			set
			{
				allowLotChange = value;
			}
		}

		public bool AllowSerialChange
		{
			get
			{
				return allowSerialChange;
			}
			set
			{
                allowSerialChange = value;
			}
		}

        #endregion

        #region IWMDMItemInformation Members

        public String ItemNumber
        {
            get
            {
                return itemNumber;
            }
            set
            {
                itemNumber = value;
            }
        }

        public String VariantCode
        {
            get
            {
                return variantCode;
            }
            set
            {
                variantCode = value;
            }
        }

        public DataRow SourceDataRow
        {
            get
            {
                return sourceDataRow;
            }
            set
            {
                sourceDataRow = value;
            }
        }

        #endregion

        public bool AllowEmptyLot
        {
            get
            {
                return allowEmptyLot;
            }
            set
            {
                allowEmptyLot = value;
            }
        }

        public bool AllowEmptySerial
        {
            get
            {
                return allowEmptySerial;
            }
            set
            {
                allowEmptySerial = value;
            }
        }

		#region IWMDMUnitOfMeasureSupport Members

		public UnitOfMeasureBehavior UnitOfMeasureBehavior
		{
			get
			{
				return unitOfMeasureBehavior;
			}
			set
			{
				unitOfMeasureBehavior = value;
			}
		}

		public QuantityFormDefaultValues QuantityFormDefaultValue
		{
			get
			{
				return quantityFormDefaultValue;
			}
			set
			{
				quantityFormDefaultValue = value;
			}
		}

		public String UserUnitOfMeasure
		{
			get
			{
				return userUnitOfMeasure;
			}
			set
			{
				userUnitOfMeasure = value;
			}
		}

		public Decimal UserInputQuantity
		{
			get
			{
                return userInputQuantity;
			}
			set
			{
				userInputQuantity = value;
			}
		}

		#endregion

		#region IWMDMQuantityValidation Members

		public Decimal Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				quantity = value;
			}
		}

		public Decimal MinValue
		{
			get
			{
				return minValue;
			}
			set
			{
				minValue = value;
			}
		}

		public Decimal MaxValue
		{
			get
			{
				return maxValue;
			}
			set
			{
				maxValue = value;
			}
		}

		#endregion

        #region IWMDMBarcodeSupport Members

		//since the parent class - the WMDMStandardFormBase also contains this property - we shadow it with another 
		//usage of a new property - we do it like this in the base class because i don't want to create another class 
		//just so the EnterLotSerialForm can use the implementation.
		new public Barcode.ItemBarcode SourceItemBarcode
		{
			get
			{
				return sourceItemBarcode;
			}
			set
			{
				sourceItemBarcode = value;
			}
		}

		#endregion

        #region IWMDMContextForm Members

        public string Title
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        #endregion        

        /* members to determine how usage of reg control/barcode will work */
        private bool lotRequired;
        private bool serialRequired;
        private bool allowChooseLotSerialFromNav;
        private bool expirationDateRequired;

        Hashtable additionalParameters;
        private bool allowDecimals;
        private bool allowExpirationChange;
        private bool allowQtyChange;
        private bool allowLotChange;
        private bool allowSerialChange;
        private QuantityValidationBehavior quantityValidationBehavior;
        private bool allowEmptyLot;
        private bool allowEmptySerial;

        private String itemNumber;
        private String variantCode;
        private DataRow sourceDataRow;

        private ItemUnitOfMeasureManagement itemUomManagement;
        
        private UnitOfMeasureBehavior unitOfMeasureBehavior;

        private QuantityFormDefaultValues quantityFormDefaultValue;
        private String userUnitOfMeasure;
        private Decimal userInputQuantity;

        private Decimal quantity;
        private Decimal minValue;
        private Decimal maxValue;

		new private Barcode.ItemBarcode sourceItemBarcode;

        public bool AllowChooseLotSerialFromNav
        {
            get
            {
                return this.allowChooseLotSerialFromNav;
            }
            set
            {
                this.allowChooseLotSerialFromNav = value;
            }
        }
        public bool ExpirationDateRequired
        {
            get
            {
                return this.expirationDateRequired;
            }
            set
            {
                this.expirationDateRequired = value;
            }
        }
        public QuantityValidationBehavior QuantityValidationBehavior
        {
            get
            {
                return quantityValidationBehavior;
            }
            set
            {
                quantityValidationBehavior = value;
            }
        }

        public string ExpirationDate
        {
            get
            {
                return edtExpirationDate.Text.Trim();
            }
            set
            {
                this.edtExpirationDate.Text = value;
            }
        }

        #region Resources

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("SOLRIFEN.WMDM.Common.EnterLotSerialForm", typeof(EnterLotSerialForm).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static bool btnChooseItemTrackingDetails_Enabled
        {
            get { return (bool)ResourceManager.GetObject("btnChooseItemTrackingDetails.Enabled", resourceCulture); }
        }

        public static Font btnChooseItemTrackingDetails_Font
        {
            get { return (Font)ResourceManager.GetObject("btnChooseItemTrackingDetails.Font", resourceCulture); }
        }

        public static Point btnChooseItemTrackingDetails_Location
        {
            get { return (Point)ResourceManager.GetObject("btnChooseItemTrackingDetails.Location", resourceCulture); }
        }

        public static Size btnChooseItemTrackingDetails_Size
        {
            get { return (Size)ResourceManager.GetObject("btnChooseItemTrackingDetails.Size", resourceCulture); }
        }

        public static int btnChooseItemTrackingDetails_TabIndex
        {
            get { return (int)ResourceManager.GetObject("btnChooseItemTrackingDetails.TabIndex", resourceCulture); }
        }

        public static string btnChooseItemTrackingDetails_Text
        {
            get { return ResourceManager.GetString("btnChooseItemTrackingDetails.Text", resourceCulture); }
        }

        public static Font btnLotInfo_Font
        {
            get { return (Font)ResourceManager.GetObject("btnLotInfo.Font", resourceCulture); }
        }

        public static Point btnLotInfo_Location
        {
            get { return (Point)ResourceManager.GetObject("btnLotInfo.Location", resourceCulture); }
        }

        public static Size btnLotInfo_Size
        {
            get { return (Size)ResourceManager.GetObject("btnLotInfo.Size", resourceCulture); }
        }

        public static int btnLotInfo_TabIndex
        {
            get { return (int)ResourceManager.GetObject("btnLotInfo.TabIndex", resourceCulture); }
        }

        public static string btnLotInfo_Text
        {
            get { return ResourceManager.GetString("btnLotInfo.Text", resourceCulture); }
        }

        public static Point btnSelectExpDate_Location
        {
            get { return (Point)ResourceManager.GetObject("btnSelectExpDate.Location", resourceCulture); }
        }

        public static Size btnSelectExpDate_Size
        {
            get { return (Size)ResourceManager.GetObject("btnSelectExpDate.Size", resourceCulture); }
        }

        public static int btnSelectExpDate_TabIndex
        {
            get { return (int)ResourceManager.GetObject("btnSelectExpDate.TabIndex", resourceCulture); }
        }

        public static string btnSelectExpDate_Text
        {
            get { return ResourceManager.GetString("btnSelectExpDate.Text", resourceCulture); }
        }

        public static Point edtExpirationDate_Location
        {
            get { return (Point)ResourceManager.GetObject("edtExpirationDate.Location", resourceCulture); }
        }

        public static Size edtExpirationDate_Size
        {
            get { return (Size)ResourceManager.GetObject("edtExpirationDate.Size", resourceCulture); }
        }

        public static int edtExpirationDate_TabIndex
        {
            get { return (int)ResourceManager.GetObject("edtExpirationDate.TabIndex", resourceCulture); }
        }

        public static Point edtLotNumber_Location
        {
            get { return (Point)ResourceManager.GetObject("edtLotNumber.Location", resourceCulture); }
        }

        public static Size edtLotNumber_Size
        {
            get { return (Size)ResourceManager.GetObject("edtLotNumber.Size", resourceCulture); }
        }

        public static int edtLotNumber_TabIndex
        {
            get { return (int)ResourceManager.GetObject("edtLotNumber.TabIndex", resourceCulture); }
        }

        public static string edtLotNumber_Text
        {
            get { return ResourceManager.GetString("edtLotNumber.Text", resourceCulture); }
        }

        public static Point edtQuantity_Location
        {
            get { return (Point)ResourceManager.GetObject("edtQuantity.Location", resourceCulture); }
        }

        public static Size edtQuantity_Size
        {
            get { return (Size)ResourceManager.GetObject("edtQuantity.Size", resourceCulture); }
        }

        public static int edtQuantity_TabIndex
        {
            get { return (int)ResourceManager.GetObject("edtQuantity.TabIndex", resourceCulture); }
        }

        public static Point edtSerialNumber_Location
        {
            get { return (Point)ResourceManager.GetObject("edtSerialNumber.Location", resourceCulture); }
        }

        public static Size edtSerialNumber_Size
        {
            get { return (Size)ResourceManager.GetObject("edtSerialNumber.Size", resourceCulture); }
        }

        public static int edtSerialNumber_TabIndex
        {
            get { return (int)ResourceManager.GetObject("edtSerialNumber.TabIndex", resourceCulture); }
        }

        public static Font label1_Font
        {
            get { return (Font)ResourceManager.GetObject("label1.Font", resourceCulture); }
        }

        public static Point label1_Location
        {
            get { return (Point)ResourceManager.GetObject("label1.Location", resourceCulture); }
        }

        public static Size label1_Size
        {
            get { return (Size)ResourceManager.GetObject("label1.Size", resourceCulture); }
        }

        public static string label1_Text
        {
            get { return ResourceManager.GetString("label1.Text", resourceCulture); }
        }

        public static AnchorStyles lblIntro_Anchor
        {
            get { return (AnchorStyles)ResourceManager.GetObject("lblIntro.Anchor", resourceCulture); }
        }

        public static Font lblIntro_Font
        {
            get { return (Font)ResourceManager.GetObject("lblIntro.Font", resourceCulture); }
        }

        public static Point lblIntro_Location
        {
            get { return (Point)ResourceManager.GetObject("lblIntro.Location", resourceCulture); }
        }

        public static Size lblIntro_Size
        {
            get { return (Size)ResourceManager.GetObject("lblIntro.Size", resourceCulture); }
        }

        public static string lblIntro_Text
        {
            get { return ResourceManager.GetString("lblIntro.Text", resourceCulture); }
        }

        public static AnchorStyles lblItemDescr_Anchor
        {
            get { return (AnchorStyles)ResourceManager.GetObject("lblItemDescr.Anchor", resourceCulture); }
        }

        public static Font lblItemDescr_Font
        {
            get { return (Font)ResourceManager.GetObject("lblItemDescr.Font", resourceCulture); }
        }

        public static Point lblItemDescr_Location
        {
            get { return (Point)ResourceManager.GetObject("lblItemDescr.Location", resourceCulture); }
        }

        public static Size lblItemDescr_Size
        {
            get { return (Size)ResourceManager.GetObject("lblItemDescr.Size", resourceCulture); }
        }

        public static string lblItemDescr_Text
        {
            get { return ResourceManager.GetString("lblItemDescr.Text", resourceCulture); }
        }

        public static Point lblItemNoKey_Location
        {
            get { return (Point)ResourceManager.GetObject("lblItemNoKey.Location", resourceCulture); }
        }

        public static Size lblItemNoKey_Size
        {
            get { return (Size)ResourceManager.GetObject("lblItemNoKey.Size", resourceCulture); }
        }

        public static string lblItemNoKey_Text
        {
            get { return ResourceManager.GetString("lblItemNoKey.Text", resourceCulture); }
        }

        public static AnchorStyles lblItemNoValue_Anchor
        {
            get { return (AnchorStyles)ResourceManager.GetObject("lblItemNoValue.Anchor", resourceCulture); }
        }

        public static Point lblItemNoValue_Location
        {
            get { return (Point)ResourceManager.GetObject("lblItemNoValue.Location", resourceCulture); }
        }

        public static Size lblItemNoValue_Size
        {
            get { return (Size)ResourceManager.GetObject("lblItemNoValue.Size", resourceCulture); }
        }

        public static string lblItemNoValue_Text
        {
            get { return ResourceManager.GetString("lblItemNoValue.Text", resourceCulture); }
        }

        public static Font lblLotNumber_Font
        {
            get { return (Font)ResourceManager.GetObject("lblLotNumber.Font", resourceCulture); }
        }

        public static Point lblLotNumber_Location
        {
            get { return (Point)ResourceManager.GetObject("lblLotNumber.Location", resourceCulture); }
        }

        public static Size lblLotNumber_Size
        {
            get { return (Size)ResourceManager.GetObject("lblLotNumber.Size", resourceCulture); }
        }

        public static string lblLotNumber_Text
        {
            get { return ResourceManager.GetString("lblLotNumber.Text", resourceCulture); }
        }

        public static Font lblQuantity_Font
        {
            get { return (Font)ResourceManager.GetObject("lblQuantity.Font", resourceCulture); }
        }

        public static Point lblQuantity_Location
        {
            get { return (Point)ResourceManager.GetObject("lblQuantity.Location", resourceCulture); }
        }

        public static Size lblQuantity_Size
        {
            get { return (Size)ResourceManager.GetObject("lblQuantity.Size", resourceCulture); }
        }

        public static string lblQuantity_Text
        {
            get { return ResourceManager.GetString("lblQuantity.Text", resourceCulture); }
        }

        public static Font lblSerialNumber_Font
        {
            get { return (Font)ResourceManager.GetObject("lblSerialNumber.Font", resourceCulture); }
        }

        public static Point lblSerialNumber_Location
        {
            get { return (Point)ResourceManager.GetObject("lblSerialNumber.Location", resourceCulture); }
        }

        public static Size lblSerialNumber_Size
        {
            get { return (Size)ResourceManager.GetObject("lblSerialNumber.Size", resourceCulture); }
        }

        public static string lblSerialNumber_Text
        {
            get { return ResourceManager.GetString("lblSerialNumber.Text", resourceCulture); }
        }

        public static Font lbUOM_Font
        {
            get { return (Font)ResourceManager.GetObject("lbUOM.Font", resourceCulture); }
        }

        public static Point lbUOM_Location
        {
            get { return (Point)ResourceManager.GetObject("lbUOM.Location", resourceCulture); }
        }

        public static Size lbUOM_Size
        {
            get { return (Size)ResourceManager.GetObject("lbUOM.Size", resourceCulture); }
        }

        public static string lbUOM_Text
        {
            get { return ResourceManager.GetString("lbUOM.Text", resourceCulture); }
        }

        public static Point linkLabel1_Location
        {
            get { return (Point)ResourceManager.GetObject("linkLabel1.Location", resourceCulture); }
        }

        public static Size linkLabel1_Size
        {
            get { return (Size)ResourceManager.GetObject("linkLabel1.Size", resourceCulture); }
        }

        public static int linkLabel1_TabIndex
        {
            get { return (int)ResourceManager.GetObject("linkLabel1.TabIndex", resourceCulture); }
        }

        public static string linkLabel1_Text
        {
            get { return ResourceManager.GetString("linkLabel1.Text", resourceCulture); }
        }

        public static Point mainMenu1_TrayLocation
        {
            get { return (Point)ResourceManager.GetObject("mainMenu1.TrayLocation", resourceCulture); }
        }

        public static string miCancel_Text
        {
            get { return ResourceManager.GetString("miCancel.Text", resourceCulture); }
        }

        public static string miOK_Text
        {
            get { return ResourceManager.GetString("miOK.Text", resourceCulture); }
        }

        public static DockStyle pnlEditControls_Dock
        {
            get { return (DockStyle)ResourceManager.GetObject("pnlEditControls.Dock", resourceCulture); }
        }

        public static Point pnlEditControls_Location
        {
            get { return (Point)ResourceManager.GetObject("pnlEditControls.Location", resourceCulture); }
        }

        public static Size pnlEditControls_Size
        {
            get { return (Size)ResourceManager.GetObject("pnlEditControls.Size", resourceCulture); }
        }

        public static AnchorStyles pnlItemNo_Anchor
        {
            get { return (AnchorStyles)ResourceManager.GetObject("pnlItemNo.Anchor", resourceCulture); }
        }

        public static Point pnlItemNo_Location
        {
            get { return (Point)ResourceManager.GetObject("pnlItemNo.Location", resourceCulture); }
        }

        public static Size pnlItemNo_Size
        {
            get { return (Size)ResourceManager.GetObject("pnlItemNo.Size", resourceCulture); }
        }

        public static DockStyle pnlMainPanel_Dock
        {
            get { return (DockStyle)ResourceManager.GetObject("pnlMainPanel.Dock", resourceCulture); }
        }

        public static Point pnlMainPanel_Location
        {
            get { return (Point)ResourceManager.GetObject("pnlMainPanel.Location", resourceCulture); }
        }

        public static Size pnlMainPanel_Size
        {
            get { return (Size)ResourceManager.GetObject("pnlMainPanel.Size", resourceCulture); }
        }

        public static Point tbUOM_Location
        {
            get { return (Point)ResourceManager.GetObject("tbUOM.Location", resourceCulture); }
        }

        public static Size tbUOM_Size
        {
            get { return (Size)ResourceManager.GetObject("tbUOM.Size", resourceCulture); }
        }

        public static int tbUOM_TabIndex
        {
            get { return (int)ResourceManager.GetObject("tbUOM.TabIndex", resourceCulture); }
        }

        public static DockStyle topPanel_Dock
        {
            get { return (DockStyle)ResourceManager.GetObject("topPanel.Dock", resourceCulture); }
        }

        public static Point topPanel_Location
        {
            get { return (Point)ResourceManager.GetObject("topPanel.Location", resourceCulture); }
        }

        public static Size topPanel_Size
        {
            get { return (Size)ResourceManager.GetObject("topPanel.Size", resourceCulture); }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterLotSerialForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.edtLotNumber = new System.Windows.Forms.TextBox();
            this.edtSerialNumber = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.lblLotNumber = new System.Windows.Forms.Label();
            this.lblIntro = new System.Windows.Forms.Label();
            this.pnlItemNo = new System.Windows.Forms.Panel();
            this.btShowItemDetails = new System.Windows.Forms.Button();
            this.lblItemNoValue = new System.Windows.Forms.Label();
            this.lblItemNoKey = new System.Windows.Forms.Label();
            this.lblItemDescr = new System.Windows.Forms.Label();
            this.lblExpiration = new System.Windows.Forms.Label();
            this.edtExpirationDate = new System.Windows.Forms.TextBox();
            this.btnSelectExpDate = new System.Windows.Forms.Button();
            this.lblQuantity = new System.Windows.Forms.Label();
            this.btnLotInfo = new System.Windows.Forms.Button();
            this.lbUOM = new System.Windows.Forms.Label();
            this.tbUOM = new System.Windows.Forms.TextBox();
            this.pnlMainPanel = new System.Windows.Forms.Panel();
            this.pnlEditControls = new System.Windows.Forms.Panel();
            this.btnCalculator = new System.Windows.Forms.Button();
            this.edtQuantity = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.btnChangeUOM = new System.Windows.Forms.Button();
            this.btnChooseItemTrackingDetails = new System.Windows.Forms.Button();
            this.lblConversion = new System.Windows.Forms.Label();
            this.topPanel = new System.Windows.Forms.Panel();
            this.pnlItemNo.SuspendLayout();
            this.pnlMainPanel.SuspendLayout();
            this.pnlEditControls.SuspendLayout();
            this.topPanel.SuspendLayout();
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
            // edtLotNumber
            // 
            resources.ApplyResources(this.edtLotNumber, "edtLotNumber");
            this.edtLotNumber.Name = "edtLotNumber";
            this.edtLotNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            this.edtLotNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            // 
            // edtSerialNumber
            // 
            resources.ApplyResources(this.edtSerialNumber, "edtSerialNumber");
            this.edtSerialNumber.Name = "edtSerialNumber";
            this.edtSerialNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            this.edtSerialNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            // 
            // lblSerialNumber
            // 
            resources.ApplyResources(this.lblSerialNumber, "lblSerialNumber");
            this.lblSerialNumber.Name = "lblSerialNumber";
            // 
            // lblLotNumber
            // 
            resources.ApplyResources(this.lblLotNumber, "lblLotNumber");
            this.lblLotNumber.Name = "lblLotNumber";
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            // 
            // pnlItemNo
            // 
            resources.ApplyResources(this.pnlItemNo, "pnlItemNo");
            this.pnlItemNo.Controls.Add(this.btShowItemDetails);
            this.pnlItemNo.Controls.Add(this.lblItemNoValue);
            this.pnlItemNo.Controls.Add(this.lblItemNoKey);
            this.pnlItemNo.Name = "pnlItemNo";
            // 
            // btShowItemDetails
            // 
            resources.ApplyResources(this.btShowItemDetails, "btShowItemDetails");
            this.btShowItemDetails.Name = "btShowItemDetails";
            this.btShowItemDetails.Click += new System.EventHandler(this.btShowItemDetails_Click);
            this.btShowItemDetails.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            this.btShowItemDetails.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            // 
            // lblItemNoValue
            // 
            resources.ApplyResources(this.lblItemNoValue, "lblItemNoValue");
            this.lblItemNoValue.Name = "lblItemNoValue";
            // 
            // lblItemNoKey
            // 
            resources.ApplyResources(this.lblItemNoKey, "lblItemNoKey");
            this.lblItemNoKey.Name = "lblItemNoKey";
            // 
            // lblItemDescr
            // 
            resources.ApplyResources(this.lblItemDescr, "lblItemDescr");
            this.lblItemDescr.Name = "lblItemDescr";
            // 
            // lblExpiration
            // 
            resources.ApplyResources(this.lblExpiration, "lblExpiration");
            this.lblExpiration.Name = "lblExpiration";
            // 
            // edtExpirationDate
            // 
            resources.ApplyResources(this.edtExpirationDate, "edtExpirationDate");
            this.edtExpirationDate.Name = "edtExpirationDate";
            this.edtExpirationDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            this.edtExpirationDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            this.edtExpirationDate.Validating += new System.ComponentModel.CancelEventHandler(this.edtExpirationDate_Validating);
            // 
            // btnSelectExpDate
            // 
            resources.ApplyResources(this.btnSelectExpDate, "btnSelectExpDate");
            this.btnSelectExpDate.Name = "btnSelectExpDate";
            this.btnSelectExpDate.Click += new System.EventHandler(this.btnSelectExpDate_Click);
            this.btnSelectExpDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            this.btnSelectExpDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            // 
            // lblQuantity
            // 
            resources.ApplyResources(this.lblQuantity, "lblQuantity");
            this.lblQuantity.Name = "lblQuantity";
            // 
            // btnLotInfo
            // 
            resources.ApplyResources(this.btnLotInfo, "btnLotInfo");
            this.btnLotInfo.Name = "btnLotInfo";
            this.btnLotInfo.Click += new System.EventHandler(this.btnLotInfo_Click);
            this.btnLotInfo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            this.btnLotInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            // 
            // lbUOM
            // 
            resources.ApplyResources(this.lbUOM, "lbUOM");
            this.lbUOM.Name = "lbUOM";
            // 
            // tbUOM
            // 
            resources.ApplyResources(this.tbUOM, "tbUOM");
            this.tbUOM.Name = "tbUOM";
            this.tbUOM.ReadOnly = true;
            this.tbUOM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            this.tbUOM.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            // 
            // pnlMainPanel
            // 
            resources.ApplyResources(this.pnlMainPanel, "pnlMainPanel");
            this.pnlMainPanel.Controls.Add(this.pnlEditControls);
            this.pnlMainPanel.Controls.Add(this.lblConversion);
            this.pnlMainPanel.Controls.Add(this.lblItemDescr);
            this.pnlMainPanel.Controls.Add(this.topPanel);
            this.pnlMainPanel.Name = "pnlMainPanel";
            // 
            // pnlEditControls
            // 
            resources.ApplyResources(this.pnlEditControls, "pnlEditControls");
            this.pnlEditControls.Controls.Add(this.btnCalculator);
            this.pnlEditControls.Controls.Add(this.edtQuantity);
            this.pnlEditControls.Controls.Add(this.btnChangeUOM);
            this.pnlEditControls.Controls.Add(this.lblQuantity);
            this.pnlEditControls.Controls.Add(this.btnChooseItemTrackingDetails);
            this.pnlEditControls.Controls.Add(this.btnSelectExpDate);
            this.pnlEditControls.Controls.Add(this.lblSerialNumber);
            this.pnlEditControls.Controls.Add(this.btnLotInfo);
            this.pnlEditControls.Controls.Add(this.edtLotNumber);
            this.pnlEditControls.Controls.Add(this.lblExpiration);
            this.pnlEditControls.Controls.Add(this.tbUOM);
            this.pnlEditControls.Controls.Add(this.lblLotNumber);
            this.pnlEditControls.Controls.Add(this.edtSerialNumber);
            this.pnlEditControls.Controls.Add(this.edtExpirationDate);
            this.pnlEditControls.Controls.Add(this.lbUOM);
            this.pnlEditControls.Name = "pnlEditControls";
            // 
            // btnCalculator
            // 
            resources.ApplyResources(this.btnCalculator, "btnCalculator");
            this.btnCalculator.Name = "btnCalculator";
            this.btnCalculator.Click += new System.EventHandler(this.btnCalculator_Click);
            // 
            // edtQuantity
            // 
            resources.ApplyResources(this.edtQuantity, "edtQuantity");
            this.edtQuantity.Name = "edtQuantity";
            this.edtQuantity.GotFocus += new System.EventHandler(this.edtQuantity_GotFocus);
            this.edtQuantity.TextChanged += new System.EventHandler(this.edtQuantity_TextChanged);
            this.edtQuantity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edtQuantity_KeyDown);
            // 
            // btnChangeUOM
            // 
            resources.ApplyResources(this.btnChangeUOM, "btnChangeUOM");
            this.btnChangeUOM.Name = "btnChangeUOM";
            this.btnChangeUOM.Click += new System.EventHandler(this.btnChangeUOM_Click);
            // 
            // btnChooseItemTrackingDetails
            // 
            resources.ApplyResources(this.btnChooseItemTrackingDetails, "btnChooseItemTrackingDetails");
            this.btnChooseItemTrackingDetails.Name = "btnChooseItemTrackingDetails";
            this.btnChooseItemTrackingDetails.Click += new System.EventHandler(this.btnChooseItemTrackingDetails_Click);
            this.btnChooseItemTrackingDetails.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            this.btnChooseItemTrackingDetails.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            // 
            // lblConversion
            // 
            resources.ApplyResources(this.lblConversion, "lblConversion");
            this.lblConversion.Name = "lblConversion";
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Controls.Add(this.pnlItemNo);
            this.topPanel.Controls.Add(this.lblIntro);
            this.topPanel.Name = "topPanel";
            // 
            // EnterLotSerialForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlMainPanel);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "EnterLotSerialForm";
            this.Load += new System.EventHandler(this.frmLotSNPrompt_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLotSNPrompt_KeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLotSNPrompt_KeyDown);
            this.pnlItemNo.ResumeLayout(false);
            this.pnlMainPanel.ResumeLayout(false);
            this.pnlEditControls.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
