using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
	/// Dialog that shows a friendly error message with optional details.
	/// </summary>
	public class ExceptionDialog : EnvironmentAwareForm
	{
		private System.Windows.Forms.TextBox edtFriendlyMsg;
		private System.Windows.Forms.CheckBox cbShowDetailed;
		private System.Windows.Forms.TextBox edtDetailedMsg;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miClose;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public string FriendlyMessage
		{
			get { return edtFriendlyMsg.Text; }
			set { edtFriendlyMsg.Text = value; }
		}
		public string DetailedMessage
		{
			get { return edtDetailedMsg.Text; }
			set { edtDetailedMsg.Text = value; }
		}

		public ExceptionDialog() : this("", "")
		{}
		public ExceptionDialog(string friendly) : this (friendly, "")
		{}

		public ExceptionDialog(string friendly, string detailed)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			FriendlyMessage = friendly;
			DetailedMessage = detailed;

			toggleDisplay();
			this.Text = String.Format("Error ({0})", Troubleshoot.SupportHelper.GetCachedVersionString());
		}

		private void toggleDisplay()
		{
			if (cbShowDetailed.Checked)
			{
				edtDetailedMsg.Visible = true;
				this.Height = 294;
			}
			else
			{
				edtDetailedMsg.Visible = false;
				this.Height = 152;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionDialog));
			this.edtFriendlyMsg = new System.Windows.Forms.TextBox();
			this.cbShowDetailed = new System.Windows.Forms.CheckBox();
			this.edtDetailedMsg = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miClose = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// edtFriendlyMsg
			// 
			resources.ApplyResources(this.edtFriendlyMsg, "edtFriendlyMsg");
			this.edtFriendlyMsg.Name = "edtFriendlyMsg";
			this.edtFriendlyMsg.ReadOnly = true;
			this.edtFriendlyMsg.TabStop = false;
			// 
			// cbShowDetailed
			// 
			resources.ApplyResources(this.cbShowDetailed, "cbShowDetailed");
			this.cbShowDetailed.BackColor = System.Drawing.Color.FromArgb(192, 224, 255);
			this.cbShowDetailed.Name = "cbShowDetailed";
			this.cbShowDetailed.CheckStateChanged += new System.EventHandler(this.cbShowDetailed_CheckStateChanged);
			// 
			// edtDetailedMsg
			// 
			resources.ApplyResources(this.edtDetailedMsg, "edtDetailedMsg");
			this.edtDetailedMsg.Name = "edtDetailedMsg";
			this.edtDetailedMsg.ReadOnly = true;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miClose);
			// 
			// miClose
			// 
			resources.ApplyResources(this.miClose, "miClose");
			this.miClose.Click += new System.EventHandler(this.miClose_Click);
			// 
			// ExceptionDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.edtDetailedMsg);
			this.Controls.Add(this.cbShowDetailed);
			this.Controls.Add(this.edtFriendlyMsg);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ExceptionDialog";
			this.ResumeLayout(false);

		}
		#endregion

		private void cbShowDetailed_CheckStateChanged(object sender, System.EventArgs e)
		{
			toggleDisplay();
		}

		private void miClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
