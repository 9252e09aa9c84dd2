/*
 * A modal single-line text prompt. Callers set Title, Prompt, Value and MaxLength, show the form
 * and read Value after an OK result. Enter or the OK menu closes it with OK; Escape or Cancel
 * closes it with Cancel. A scanned barcode replaces the text with the raw scanned code.
 * ShowPromptToBarcode pairs a MenuManager text dialog with a host event call and returns the first
 * value found in the host's reply.
 */
using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using System.Drawing;
using System.Data;
using System.Collections;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Simple form supporting the entry or editing of a string value.
    /// Also supports barcode entry.
    /// </summary>
	public class InputTextForm : WMDMStandardFormBase
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblPrompt;
		private System.Windows.Forms.TextBox edtResult;
		private System.Windows.Forms.MenuItem miOK;
		private System.Windows.Forms.MenuItem miCancel;
		private System.ComponentModel.IContainer components = null;

		public InputTextForm()
        {
            // The wait cursor covers component setup, which loads resources.
            CommonFunctions.ShowWaitCursor();
			// Required XBase designer support
			InitializeComponent();
            CommonFunctions.ShowDefaultCursor();
         
		}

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
		/// <summary>
		/// Required method for Designer support - XBase specific
		/// the contents of this method may or may not have been modified
		/// ensure that any changes to variable/control names are updated
		/// in the designer code
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputTextForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miCancel = new System.Windows.Forms.MenuItem();
			this.miOK = new System.Windows.Forms.MenuItem();
			this.lblPrompt = new System.Windows.Forms.Label();
			this.edtResult = new System.Windows.Forms.TextBox();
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
			// lblPrompt
			// 
			resources.ApplyResources(this.lblPrompt, "lblPrompt");
			this.lblPrompt.Name = "lblPrompt";
			// 
			// edtResult
			// 
			resources.ApplyResources(this.edtResult, "edtResult");
			this.edtResult.Name = "edtResult";
			this.edtResult.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputText_KeyDown);
			this.edtResult.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
			// 
			// InputTextForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.edtResult);
			this.Controls.Add(this.lblPrompt);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "InputTextForm";
			this.Load += new System.EventHandler(this.frmInputText_Load);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputText_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public interface

		public string Title
		{
			get { return Text;}
			set { Text = value;}
		}

		public string Prompt
		{
			get { return lblPrompt.Text;}
			set { lblPrompt.Text = value;}
		}

		public string Value
		{
			get { return edtResult.Text;}
			set { edtResult.Text = value; }
		}

        /// <summary>
        /// Maps to the text box limit, which applies to typing; text assigned through Value is not
        /// cut to this length.
        /// </summary>
        public int MaxLength
        {
            get { return edtResult.MaxLength; }
            set { edtResult.MaxLength = value; }
        }

		#endregion
		
		#region Event handlers

		/// <summary>
		/// Wired to both the text box and the form, so Enter and Escape work whichever one has
		/// focus.
		/// </summary>
		private void frmInputText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
				doOK();
			else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
				doCancel();
		}

		private void frmInputText_Load(object sender, System.EventArgs e)
		{
			//Move caret to the end of the text, otherwise defaulted values will be sorted out of view
			edtResult.Focus();
			// Puts the caret after a preset value; for "1234" the caret lands at position 4.
			edtResult.SelectionStart = edtResult.Text.Length;
		}

		#endregion	// Event handlers

		/// <summary>
		/// Wired to key presses on the form and the text box, but takes no action.
		/// </summary>
		private void handleKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

        /// <summary>
        /// Inside a document form, the scan is parsed with the last remembered item barcode and the
        /// parent's menu context; otherwise it is parsed on its own. Either way only
        /// OriginalBarcode is stored; an unparsed scan leaves Value unchanged, and errors go to the
        /// shared handler.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                WMDMStandardFormBase p = WMDMStandardFormBase.GetWMDMDocumentParent(this);
                Barcode.Barcode bc = null;
                if (null != p)
                {
                    bc = BarcodeFactory.getBarcode(barcode, LastRememberedItemBarcode, p.MenuFormContext, false);
                }
                else
                    bc = BarcodeFactory.getBarcode(barcode, false);

                if (null != bc)
                {
                    Value = bc.OriginalBarcode;
                }
            }
            catch (Exception exx)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exx);
            }

        }
        private void doCancel()
        {
            DialogResult = DialogResult.Cancel;
            Close();    // So we get the OnClosing event
        }

        private void doOK()
        {
            DialogResult = DialogResult.OK;
            Close();    // So we get the OnClosing event
        }

        private void miOK_Click(object sender, EventArgs e)
        {
            doOK();
        }

        private void miCancel_Click(object sender, EventArgs e)
        {
            doCancel();
        }
       

        /// <summary>
        /// Calls the host only when the text dialog returns true; otherwise it returns an empty
        /// string. Failures outside the two inner fallbacks are shown to the user as an error
        /// message.
        /// </summary>
        public static string ShowPromptToBarcode(Form sourceForm, WMDMMenuItem mi, Hashtable parameters ,DataRow header, DataRow line)
        {
            string result = string.Empty;
            try
            {
                if (MenuManager.TextDialog(sourceForm, mi, header, line, parameters))
                {
                    Loggy.Log.DebugFormat("text dialog response");
                    // Lookup settings from the menu item are added to the caller's hashtable
                    // before the host event is raised.
                    parameters["table_id"] = mi.LookupTable;
                    parameters["table_filter"] = mi.LookupFilter;
                    parameters["table_fields"] = mi.Custom1;
                    parameters["lookupformat"] = mi.Custom2;
                    string response = MiscDataManager.getInstance().GenericEvent(mi.EventGenId, parameters);
                    try
                    {
                        result = CommonFunctions.GetFirstValueInDocument(response);
                    }
                    catch (Exception exex)
                    {
                        Loggy.Log.Error(exex);
                    }
                    try
                    {
                        // Fallback when the first read threw or gave nothing: the reply is parsed
                        // as a data set and the first column of the first line row is used; an
                        // empty line table leaves the result empty.
                        if (string.IsNullOrEmpty(result))
                        {
                            NavDataSet nds = FastReader.ReadXml(response, true);
                            NavTable lines = nds.LineTable;
                            if (lines.Rows.Count > 0 && lines.Columns.Count > 0)
                            {
                                result = Convert.ToString(lines.Rows[0][0]);
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        Loggy.Log.Error(exx);
                    }
                }                    
            }
            catch (Exception exmain)
            {
                HelperFunctions.ShowError(exmain.Message);
            }
            return result;
        }
    }   
}
