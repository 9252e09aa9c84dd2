/*
 * Dialog in which the user chooses how a license-plate document should be updated from a set of
 * radio buttons. The caller may set SourceDocumentOption to reveal the extra "update source
 * document" choice, shows the form, and on OK reads getUpdateAction to get the matching
 * LPDocument.UpdateAction. OK asks for confirmation first, while Cancel closes at once.
 */
using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common;
namespace SOLRIFEN.WMDM.LicensePlating
{
    /// <summary>
    /// This form is used to tell NAV if the user would like to "Move MPOs only,"
    /// or "Split" the MPOs.
    /// </summary>
    public class frmActionSelect : SOLRIFEN.WMDM.Common.EnvironmentAwareForm
    {
        private MainMenu mainMenu1;
        private MenuItem miOK;
        private MenuItem miCancel;
        private System.Windows.Forms.Panel pnlActions;
        private System.Windows.Forms.Label lblGroup1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton rbBreakApart;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rbRemoveExcess;
        private System.Windows.Forms.Label lblCreateNew;
        private System.Windows.Forms.RadioButton rbCreateNew;
        private System.Windows.Forms.RadioButton rbRemoveUsed;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblUpdateDocument;
        private System.Windows.Forms.RadioButton rbUpdateDocument;



        /// <summary>
        /// Backing field for SourceDocumentOption. It affects the form only through UpdateControls.
        /// </summary>
        private SOLRIFEN.WMDM.Common.SourceDocumentAllowUpdate m_sourceDocumentOption;
        #region Windows Form Designed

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmActionSelect));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.pnlActions = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.rbRemoveUsed = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.rbBreakApart = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.lblUpdateDocument = new System.Windows.Forms.Label();
            this.rbUpdateDocument = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.rbRemoveExcess = new System.Windows.Forms.RadioButton();
            this.lblCreateNew = new System.Windows.Forms.Label();
            this.rbCreateNew = new System.Windows.Forms.RadioButton();
            this.lblGroup1 = new System.Windows.Forms.Label();
            this.pnlActions.SuspendLayout();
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
            // pnlActions
            // 
            resources.ApplyResources(this.pnlActions, "pnlActions");
            this.pnlActions.Controls.Add(this.label2);
            this.pnlActions.Controls.Add(this.rbRemoveUsed);
            this.pnlActions.Controls.Add(this.label3);
            this.pnlActions.Controls.Add(this.rbBreakApart);
            this.pnlActions.Controls.Add(this.label4);
            this.pnlActions.Controls.Add(this.lblUpdateDocument);
            this.pnlActions.Controls.Add(this.rbUpdateDocument);
            this.pnlActions.Controls.Add(this.label1);
            this.pnlActions.Controls.Add(this.rbRemoveExcess);
            this.pnlActions.Controls.Add(this.lblCreateNew);
            this.pnlActions.Controls.Add(this.rbCreateNew);
            this.pnlActions.Controls.Add(this.lblGroup1);
            this.pnlActions.Name = "pnlActions";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // rbRemoveUsed
            // 
            resources.ApplyResources(this.rbRemoveUsed, "rbRemoveUsed");
            this.rbRemoveUsed.Name = "rbRemoveUsed";
            this.rbRemoveUsed.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // rbBreakApart
            // 
            resources.ApplyResources(this.rbBreakApart, "rbBreakApart");
            this.rbBreakApart.Name = "rbBreakApart";
            this.rbBreakApart.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label4.Name = "label4";
            // 
            // lblUpdateDocument
            // 
            resources.ApplyResources(this.lblUpdateDocument, "lblUpdateDocument");
            this.lblUpdateDocument.Name = "lblUpdateDocument";
            // 
            // rbUpdateDocument
            // 
            resources.ApplyResources(this.rbUpdateDocument, "rbUpdateDocument");
            this.rbUpdateDocument.Name = "rbUpdateDocument";
            this.rbUpdateDocument.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbRemoveExcess
            // 
            resources.ApplyResources(this.rbRemoveExcess, "rbRemoveExcess");
            this.rbRemoveExcess.Checked = true;
            this.rbRemoveExcess.Name = "rbRemoveExcess";
            this.rbRemoveExcess.TabStop = false;
            this.rbRemoveExcess.CheckedChanged += new System.EventHandler(this.rbRemoveExcess_CheckedChanged_1);
            // 
            // lblCreateNew
            // 
            resources.ApplyResources(this.lblCreateNew, "lblCreateNew");
            this.lblCreateNew.Name = "lblCreateNew";
            // 
            // rbCreateNew
            // 
            resources.ApplyResources(this.rbCreateNew, "rbCreateNew");
            this.rbCreateNew.Name = "rbCreateNew";
            this.rbCreateNew.TabStop = false;
            // 
            // lblGroup1
            // 
            resources.ApplyResources(this.lblGroup1, "lblGroup1");
            this.lblGroup1.ForeColor = System.Drawing.SystemColors.Highlight;
            this.lblGroup1.Name = "lblGroup1";
            // 
            // frmActionSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlActions);
            this.Menu = this.mainMenu1;
            this.Name = "frmActionSelect";
            this.Load += new System.EventHandler(this.frmActionSelect_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmActionSelect_KeyDown);
            this.pnlActions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        /// <summary>
        /// Must be set before the form loads or first shows, because it is only read when
        /// UpdateControls runs at those points.
        /// </summary>
        public SOLRIFEN.WMDM.Common.SourceDocumentAllowUpdate SourceDocumentOption { get { return m_sourceDocumentOption; } set { m_sourceDocumentOption = value; } }
        private System.ComponentModel.IContainer components = null;


        #region Methods
        public frmActionSelect()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Calls UpdateControls again after the Load handler has already done so; repeating it is
        /// harmless because the call only ever sets Visible to true.
        /// </summary>
        public override void OnFirstLoad()
        {
            base.OnFirstLoad();
            UpdateControls();
        }
        #endregion

        #region Event Handlers
        private void miOK_Click(object sender, EventArgs e)
        {
            doOK();
        }

        private void miCancel_Click(object sender, EventArgs e)
        {
            doCancel();
        }

        /// <summary>
        /// Answering No to the confirmation leaves the form open with no DialogResult set, so the
        /// user can change the choice.
        /// </summary>
        private void doOK()
        {
            //Ask user if they if they are sure before continuing.
            if (Common.HelperFunctions.ShowConfirm(Resources.resn.lp_8) == DialogResult.Yes)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void doCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Enter and Escape are checked separately, but one key press can only match one of them.
        /// </summary>
        private void frmActionSelect_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                doOK();
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                doCancel();
            }
        }
        #endregion
        #region Utility Methods

        /// <summary>
        /// The first checked button in this order wins. The buttons share one panel, so normally
        /// only one is checked, and rbRemoveExcess starts checked, so an untouched form returns
        /// REMOVE_EXCESS. NONE comes back only when no button is checked.
        /// </summary>
        public LPDocument.UpdateAction getUpdateAction()
        {
            if (rbCreateNew.Checked) //The 'Move MPOs only' button.
                return LPDocument.UpdateAction.MOVE_EXCESS;
            else if (rbBreakApart.Checked) //The 'Split' button.
                return LPDocument.UpdateAction.UNBUILD;
            else if (rbRemoveExcess.Checked) //The 'Move to Empty scan only"
                return LPDocument.UpdateAction.REMOVE_EXCESS;
            else if (rbRemoveUsed.Checked) //The 'Delete MPO'
                return LPDocument.UpdateAction.REMOVE;
            else if (rbUpdateDocument.Checked) //The 'update standard staff.'
                return LPDocument.UpdateAction.UpdateSourceDocument;
            else
                return LPDocument.UpdateAction.NONE;
        }
        #endregion

        private void rbRemoveExcess_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void rbRemoveExcess_CheckedChanged_1(object sender, EventArgs e)
        {

        }

        private void frmActionSelect_Load(object sender, EventArgs e)
        {
            UpdateControls();
        }


        /// <summary>
        /// Never sets Visible to false, so rbUpdateDocument stays in its designer state unless the
        /// option is AllowUpdatingSourceDocument.
        /// </summary>
        public void UpdateControls()
        {
            //Only show the update door controls if this setting was sent in.
            if (this.SourceDocumentOption == SourceDocumentAllowUpdate.AllowUpdatingSourceDocument)
            {
                this.rbUpdateDocument.Visible = true;
            }
        }
    }
}
