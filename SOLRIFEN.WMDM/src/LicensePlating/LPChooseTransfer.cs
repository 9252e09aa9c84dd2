/*
 * Dialog for picking the license-plate transfer target: a combo box lists a new entry followed by
 * the transfers LPDataManager reports as available for the given LPDocument, and scanning a
 * license-plate barcode selects that plate directly. The choice ends up in TransferLPNumber with
 * DialogResult OK; Enter with empty text, Escape or the cancel menu item close with Cancel. Key
 * presses go first to KeyEventManager, whose barcode event this form subscribes to in its
 * constructor.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Resources;
using System.Collections.Generic;

namespace SOLRIFEN.WMDM.LicensePlating
{
	public class LPChooseTransfer : EnvironmentAwareForm
	{
		private MainMenu mainMenu1;
		private Label lblIntro;
		private Splitter splitTopBottom;
		private Label lblManualSearch;
		private MenuItem miCancel;
		private MenuItem miOK;
		private ComboBox cmbOptions;

		/// <summary>
		/// Stays empty unless OK is chosen or a license-plate barcode is scanned.
		/// </summary>
		private string m_sTransferToLPNumber = "";
		public string TransferLPNumber
		{
			get
			{
				return m_sTransferToLPNumber;
			}
			set
			{
				this.m_sTransferToLPNumber = value;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public LPChooseTransfer(LPDocument lpDoc)
		{
			InitializeComponent();
			KeyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler( OnBarcodeEntered );
			populateDropDown(lpDoc);
		}

		private void populateDropDown(LPDocument lpDoc)
		{
			Loggy.LogFunctionEnter("populateDropDown");
			try
			{
				Loggy.Log.Debug("Getting available transfers");
				// Add the "new" option into the drop down first.
				cmbOptions.Items.Add( resn.new_option );
				Loggy.Log.Debug("Added new option");

				// Transfers are appended after the new option, so index 0 is never a transfer.
				ArrayList transfers = LPDataManager.getInstance().getAvailableTransfers(lpDoc);
				Loggy.Log.Debug(
					string.Format("List of available transfers retrieved.  Count: {0}", transfers.Count)
					);
				// Ok, let's add the options into the drop down list box.
				foreach(String sLP in transfers)
				{
					cmbOptions.Items.Add(sLP);
					Loggy.Log.Debug(
						string.Format("Added: {0}", sLP)
					);

				}
			}
			catch(Exception ex)
			{
				// A failure while loading transfers is logged and the form still opens with
				// whatever entries were added before it.
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log );
			}
			Loggy.LogFunctionLeave("populateDropDown");

		}

		private void handleKeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e )
		{
			KeyEventManager.KeyPressEvent( sender, e );
		}
		private void handleKeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
		{
			KeyEventManager.KeyDownEvent( sender, e );

			// Enter and Escape are acted on only if KeyEventManager left the key unhandled.
			if( e.Handled == false )
			{
				if( e.KeyCode == Keys.Enter ) 
				{	
					if( cmbOptions.Text != "" ) doOK();
					else doCancel();
				}
				else if( e.KeyCode == Keys.Escape ) 
				{
					doCancel();
				}
			}
		}

		private void OnBarcodeEntered( object sender, string sBarCode )
		{
			SOLRIFEN.WMDM.Common.Barcode.Barcode barcode = BarcodeFactory.getBarcode( sBarCode );
			if( null == barcode ) return;

			Loggy.LogBarcode( barcode );

			// Barcodes of any other type are logged and ignored, leaving the dialog open.
			if( barcode is LPBarcode )
			{
				this.TransferLPNumber = (barcode as LPBarcode).LicenseNumber;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void doOK()
		{
			// Typed text is accepted as it is; choosing the first entry yields the resn.new_option
			// text itself, not a plate number.
			this.TransferLPNumber = cmbOptions.Text;
			this.DialogResult = DialogResult.OK;
			this.Close();		
		}
		private void doCancel()
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}


		private void miOK_Click(object sender, System.EventArgs e)
		{
			doOK();
		}

		private void miCancel_Click(object sender, System.EventArgs e)
		{
			doCancel();
		}

		private void cmbOptions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// OK is enabled only while the combo box shows text.
			miOK.Enabled = (cmbOptions.Text != "");
		}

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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LPChooseTransfer));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miCancel = new System.Windows.Forms.MenuItem();
			this.miOK = new System.Windows.Forms.MenuItem();
			this.lblIntro = new System.Windows.Forms.Label();
			this.splitTopBottom = new System.Windows.Forms.Splitter();
			this.lblManualSearch = new System.Windows.Forms.Label();
			this.cmbOptions = new System.Windows.Forms.ComboBox();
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
			// lblIntro
			// 
			resources.ApplyResources(this.lblIntro, "lblIntro");
			this.lblIntro.Name = "lblIntro";
			// 
			// splitTopBottom
			// 
			resources.ApplyResources(this.splitTopBottom, "splitTopBottom");
			this.splitTopBottom.Name = "splitTopBottom";
			// 
			// lblManualSearch
			// 
			resources.ApplyResources(this.lblManualSearch, "lblManualSearch");
			this.lblManualSearch.Name = "lblManualSearch";
			// 
			// cmbOptions
			// 
			resources.ApplyResources(this.cmbOptions, "cmbOptions");
			this.cmbOptions.Name = "cmbOptions";
			this.cmbOptions.SelectedIndexChanged += new System.EventHandler(this.cmbOptions_SelectedIndexChanged);
			this.cmbOptions.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
			this.cmbOptions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
			// 
			// LPChooseTransfer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.cmbOptions);
			this.Controls.Add(this.lblManualSearch);
			this.Controls.Add(this.splitTopBottom);
			this.Controls.Add(this.lblIntro);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "LPChooseTransfer";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
