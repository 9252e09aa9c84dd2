using System.Drawing;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Controls
{
    public class DecisionItem : UserControl
    {
        private PictureBox picBox;
        private ImageList largeImages;
        private ImageList smallImageList;
        private Label lblDecisionMessage;

        private System.ComponentModel.IContainer components = null;

        public DecisionItem()
        {
            InitializeComponent();
        }

        public string DecisionMessage
        {
            set
            {
                lblDecisionMessage.Text = value;
            }
        }
        public int ImageIndex
        {
            set
            {
                picBox.Image = largeImages.Images[value];
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DecisionItem));
            this.picBox = new System.Windows.Forms.PictureBox();
            this.largeImages = new System.Windows.Forms.ImageList();
            this.smallImageList = new System.Windows.Forms.ImageList();
            this.lblDecisionMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // picBox
            // 
            this.picBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.picBox.Image = (System.Drawing.Image)(resources.GetObject("picBox.Image"));
            this.picBox.Location = new System.Drawing.Point(0, 0);
            this.picBox.Name = "picBox";
            this.picBox.Size = new System.Drawing.Size(44, 67);
            // 
            // largeImages
            // 
            this.largeImages.ImageSize = new System.Drawing.Size(32, 32);
            this.largeImages.Images.Clear();
            this.largeImages.Images.Add((System.Drawing.Image)(resources.GetObject("resource")));
            this.largeImages.Images.Add((System.Drawing.Image)(resources.GetObject("resource1")));
            // 
            // smallImageList
            // 
            this.smallImageList.Images.Clear();
            this.smallImageList.Images.Add((System.Drawing.Image)(resources.GetObject("resource2")));
            this.smallImageList.Images.Add((System.Drawing.Image)(resources.GetObject("resource3")));
            // 
            // lblDecisionMessage
            // 
            this.lblDecisionMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDecisionMessage.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.lblDecisionMessage.Location = new System.Drawing.Point(44, 0);
            this.lblDecisionMessage.Name = "lblDecisionMessage";
            this.lblDecisionMessage.Size = new System.Drawing.Size(196, 67);
            // 
            // DecisionItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.lblDecisionMessage);
            this.Controls.Add(this.picBox);
            this.Name = "DecisionItem";
            this.Size = new System.Drawing.Size(240, 67);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
