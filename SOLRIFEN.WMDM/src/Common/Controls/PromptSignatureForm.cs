/*
 * Shows a signature pad and, when OK is chosen, keeps the drawn signature either as a file or as
 * bytes, depending on the configuration setting read at that moment. The caller sets
 * FileNameToSave before showing the form and reads ImageBytes after it returns OK. Reset clears
 * the pad.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Controls
{
    public class PromptSignatureForm : EnvironmentAwareForm
    {
        /// <summary>
        /// Filled only when the configuration says to connect to the cloud directly; otherwise it
        /// stays null.
        /// </summary>
        public byte[] ImageBytes { get { return imageBytes; } set { imageBytes = value; } }
        private byte[] imageBytes = null;
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Public Constructor Method
        /// </summary>
        public PromptSignatureForm()
        {
            // Only the parameterless constructor restores the default cursor.
            CommonFunctions.ShowDefaultCursor();
            InitializeComponent();
        }
        /// <summary>
        /// Property gets or sets name of the file, the function will save the image to that file.
        /// </summary>
        public string FileNameToSave { get { return fileNameToSave; } set { fileNameToSave = value; } }
        private string fileNameToSave = null;

        public PromptSignatureForm(string title, string prompt)
        {
            InitializeComponent();
            // InitializeComponent must run first, because it creates lblIntro; touching it earlier
            // would throw a NullReferenceException.
            this.lblIntro.Text = prompt;
            this.Text = title;
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // have to DoEvents here to get the window to paint before we save it.
                Application.DoEvents();

                if (!ConfigManager.Instance.IsconnectCloudDirectly())
                {
                    // An empty or null file name skips saving, yet the dialog still returns OK
                    // with nothing stored.
                    if (!String.IsNullOrEmpty(FileNameToSave))
                    {
                        signatureCapture1.Save(FileNameToSave);
                    }
                }
                else
                {
                    ImageBytes = signatureCapture1.GetImageInBytes();
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On failure DialogResult is not set to OK, so the caller never sees a signature
                // that failed to save.
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                // Reset only clears the pad; a file already saved and ImageBytes already set are
                // left as they are.
                signatureCapture1.Clear();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        #region Windows Form Designer generated code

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

        private void InitializeComponent()
        {
            this.lblIntro = new System.Windows.Forms.Label();
            this.signatureCapture1 = new SOLRIFEN.WMDM.Common.Controls.SignatureCaptureControl();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.resetMenuItem = new System.Windows.Forms.MenuItem();
            this.okMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // lblIntro
            // 
            this.lblIntro.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblIntro.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblIntro.Location = new System.Drawing.Point(0, 0);
            this.lblIntro.Name = "lblIntro";
            this.lblIntro.Size = new System.Drawing.Size(240, 25);
            this.lblIntro.Text = "Sign the signature pad below:";
            // 
            // signatureCapture1
            // 
            this.signatureCapture1.BackColor = System.Drawing.Color.White;
            this.signatureCapture1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.signatureCapture1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.signatureCapture1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.signatureCapture1.Location = new System.Drawing.Point(0, 28);
            this.signatureCapture1.Name = "signatureCapture1";
            this.signatureCapture1.Size = new System.Drawing.Size(240, 240);
            this.signatureCapture1.TabIndex = 2;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.resetMenuItem);
            this.mainMenu1.MenuItems.Add(this.okMenuItem);
            // 
            // resetMenuItem
            // 
            this.resetMenuItem.Text = "Reset";
            this.resetMenuItem.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // okMenuItem
            // 
            this.okMenuItem.Text = "OK";
            this.okMenuItem.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // PromptSignatureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.signatureCapture1);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.Name = "PromptSignatureForm";
            this.Text = "Signature";
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label lblIntro;
        private SignatureCaptureControl signatureCapture1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem okMenuItem;
        private System.Windows.Forms.MenuItem resetMenuItem;
    }
}
