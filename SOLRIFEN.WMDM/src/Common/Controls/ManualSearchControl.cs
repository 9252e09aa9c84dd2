/*
 * User control with a document-number text box and a lookup picture box. Enter in the box asks the
 * hosting form to run its lookup, and Escape closes that form. The control keeps a minimum height
 * of 70 pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common.Controls
{
	/// <summary>
	/// Summary description for ManualSearchControl.
	/// </summary>
	public class ManualSearchControl : System.Windows.Forms.UserControl
	{
		private WMDMDocSearchPictureBox pbLookupList;
		private System.Windows.Forms.TextBox edtDocumentNumber;
		private System.Windows.Forms.Label lblDocumentNumber;
		private System.Windows.Forms.Label lblManualSearch;
		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.IContainer components = null;

		public ManualSearchControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		protected override void OnResize(EventArgs e)
		{
			// Clamps before the base handler runs, so layout never sees a height under 70.
			if (base.Height < 70) base.Height = 70;
			base.OnResize (e);
		}
		/// <summary>
		/// Reads and writes the text box directly. There is no separate backing field.
		/// </summary>
		public String SearchText
		{
			get { return edtDocumentNumber.Text; }
			set { edtDocumentNumber.Text = value; }
		}

    #region Event Handlers

    private void pbLookupList_Click(object sender, EventArgs e)
    {
    }

    private void pbLookupList_GotFocus(object sender, EventArgs e)
    {
      // This will cause the leave event on the data directive
			edtDocumentNumber.Focus();
    }

    /// <summary>
    /// The designer wires this handler to both the text box and the control itself.
    /// </summary>
    private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      try
      {
        EnvironmentAwareForm parentForm = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(this);
        if ((e.KeyCode == Keys.Enter))
        {
          // A parent form that does not implement ISupportsLookup gets a Click raised on this
          // control instead.
          if ((null != parentForm) && (parentForm is ISupportsLookup))
          {
            (parentForm as ISupportsLookup).DoLookup();
          }
          else
          {
            base.OnClick(e);
          }
        }
        if (e.KeyCode == System.Windows.Forms.Keys.Escape)
        {
          // Closing only happens when the control sits inside an EnvironmentAwareForm.
          if (!((null == parentForm) || parentForm == null))
          {
            parentForm.Close();
          }
        }
      }
      catch (Exception ex)
      {
        // Errors from the lookup or from closing go to the shared handler and are not thrown back
        // into the key event.
        ExceptionHandler.GetExceptionHandler().HandleException(ex);
      }
    }

    private void handleKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
    }

    #endregion


		#region Dispose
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
		#endregion 
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManualSearchControl));
			this.edtDocumentNumber = new System.Windows.Forms.TextBox();
			this.lblDocumentNumber = new System.Windows.Forms.Label();
			this.lblManualSearch = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pbLookupList = new SOLRIFEN.WMDM.Common.Controls.WMDMDocSearchPictureBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbLookupList)).BeginInit();
			this.SuspendLayout();
			// 
			// edtDocumentNumber
			// 
			resources.ApplyResources(this.edtDocumentNumber, "edtDocumentNumber");
			this.edtDocumentNumber.Name = "edtDocumentNumber";
			this.edtDocumentNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
			this.edtDocumentNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
			// 
			// lblDocumentNumber
			// 
			resources.ApplyResources(this.lblDocumentNumber, "lblDocumentNumber");
			this.lblDocumentNumber.Name = "lblDocumentNumber";
			// 
			// lblManualSearch
			// 
			resources.ApplyResources(this.lblManualSearch, "lblManualSearch");
			this.lblManualSearch.Name = "lblManualSearch";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.edtDocumentNumber);
			this.panel1.Controls.Add(this.pbLookupList);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// pbLookupList
			// 
			resources.ApplyResources(this.pbLookupList, "pbLookupList");
			this.pbLookupList.Name = "pbLookupList";
			this.pbLookupList.Click += new System.EventHandler(this.pbLookupList_Click);
			// 
			// ManualSearchControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblDocumentNumber);
			this.Controls.Add(this.lblManualSearch);
			this.Name = "ManualSearchControl";
			resources.ApplyResources(this, "$this");
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbLookupList)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
