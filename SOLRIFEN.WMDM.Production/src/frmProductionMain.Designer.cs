using System.Resources;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Production
{
    partial class frmProductionMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // NOTE: the following procedure is required by the Windows Form Designer
        // It can be Modified using the Windows Form Designer.  
        // Do not Modify it using the code editor.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProductionMain));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miNext = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.rbConsumption = new System.Windows.Forms.RadioButton();
            this.splitTopBottom = new System.Windows.Forms.Splitter();
            this.rbOutput = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miClose);
            this.mainMenu1.MenuItems.Add(this.miNext);
            // 
            // miClose
            // 
            resources.ApplyResources(this.miClose, "miClose");

            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // miNext
            // 
            resources.ApplyResources(this.miNext, "miNext");

            this.miNext.Click += new System.EventHandler(this.miNext_Click);
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");

            this.lblIntro.Name = "lblIntro";
            // 
            // rbConsumption
            // 
            resources.ApplyResources(this.rbConsumption, "rbConsumption");
            this.rbConsumption.Checked = true;
            this.rbConsumption.Name = "rbConsumption";
            this.rbConsumption.CheckedChanged += new System.EventHandler(this.rbConsumption_CheckedChanged);
            this.rbConsumption.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmProductionMain_KeyDown);
            // 
            // splitTopBottom
            // 
            resources.ApplyResources(this.splitTopBottom, "splitTopBottom");

            this.splitTopBottom.Name = "splitTopBottom";
            // 
            // rbOutput
            // 
            resources.ApplyResources(this.rbOutput, "rbOutput");
            this.rbOutput.Name = "rbOutput";
            this.rbOutput.TabStop = false;
            this.rbOutput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmProductionMain_KeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");

            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");

            this.label2.Name = "label2";
            // 
            // frmProductionMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rbOutput);
            this.Controls.Add(this.splitTopBottom);
            this.Controls.Add(this.rbConsumption);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.Name = "frmProductionMain";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmProductionMain_KeyDown);
            this.ResumeLayout(false);

        }

        private MainMenu mainMenu1;
        private MenuItem miClose;
        private Label lblIntro;
        private RadioButton rbConsumption;
        private Splitter splitTopBottom;
        private MenuItem miNext;
        private RadioButton rbOutput;
        private Label label1;
        private Label label2;
    }
}
