namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
	/// Summary description for frmMessage.
	/// </summary>
	public class MessageForm : EnvironmentAwareForm
	{
		private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TextBox textBox1;
		private System.ComponentModel.IContainer components = null;

		public MessageForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // MessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBox1);
            this.Menu = this.mainMenu1;
            this.Name = "frmMessage";
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The text lives in the read-only text box. Setting it replaces the whole message, and get
		/// returns what the box currently holds.
		/// </summary>
		public string Msg
		{
			// Assign after construction, since the text box exists only once InitializeComponent
			// has run.
			set{this.textBox1.Text = value;}
			get{return this.textBox1.Text;}
		}
	}
}
