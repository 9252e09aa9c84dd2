/*
 * Form that lists decision messages as a stack of DecisionItem controls, one for each row of a
 * supplied NavDataSet's line table. Callers set DecisionsList before the form loads. OnFirstLoad
 * then builds the items into pnlDecisionMessages, and each item shows a row's message with an icon
 * chosen from its message level. The form's only menu item closes it. The three context properties
 * are only stored; of the four properties, this class reads only DecisionsList.
 */
using System;
using System.Data;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common.Decisions
{
    /// <summary>
    /// Summary description for DecisionSupportForm.
    /// </summary>
    public class DecisionSupportForm : WMDMStandardFormBase
    {
        #region Members
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItem1;
        
        private ImageList largeImages;
        private ImageList smallImageList;
        
        private MenuForm _MenuFormContext;
        private ItemBarcode _DecisonItem;
        
        private DataRow _DecisionDetailsContext;
        private NavDataSet _DecisionsList;
        
        private Panel pnlDecisionMessages;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructors
        public DecisionSupportForm()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
        }
        #endregion

        #region Properites

        public MenuForm DecisionFormContext
        {
            get { return _MenuFormContext; }
            set { _MenuFormContext = value; }
        }
        
        public ItemBarcode DecisionItemContext
        {
            get { return _DecisonItem; }
            set { _DecisonItem = value; }
        }

        public DataRow DecisionDetailsContext
        {
            get { return _DecisionDetailsContext; }
            set { _DecisionDetailsContext = value; }
        }
        
        public NavDataSet DecisionsList
        {
            get { return _DecisionsList; }
            set { _DecisionsList = value; }
        }
        
        #endregion

        #region Event Handlers
        
        /// <summary>
        /// Errors are logged and swallowed, so a failure while building items leaves the form open
        /// with fewer items or none instead of failing the load.
        /// </summary>
        public override void OnFirstLoad()
        {
            try
            {
                this.ensureItems();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);

                // Don't care
            }
        }

        /// <summary>
        /// Does nothing when DecisionsList is null or its line table is missing or empty. Each call
        /// adds one new item per row without clearing the panel, so calling it twice would show
        /// every message twice.
        /// </summary>
        private void ensureItems()
        {
            try
            {
                if (this.DecisionsList != null)
                {
                    if ((this.DecisionsList.LineTable != null) && (this.DecisionsList.LineTable.Rows.Count > 0))
                    {
                        // add as many items as there are rows
                        DecisionItem DecisionItem;
                        // An exception on any row ends the loop through the catch below, so later
                        // rows get no item while items already added stay on the panel.
                        foreach (DataRow row in this.DecisionsList.LineTable.Rows)
                        {
                            // The level is converted to an int so it can be used directly as an
                            // image index.
                            int iLevel = (int)NavTable.GetMessageLevel(row);
                            DecisionItem = new DecisionItem();
                            // Docked to the top so each new item stacks in the panel and spans its
                            // full width.
                            DecisionItem.Dock = DockStyle.Top;
                            DecisionItem.DecisionMessage = NavTable.GetMessage(row);

                            // a value greater than one picks the last image of the smallImageList collection
                            if (iLevel > 1) iLevel = 1;

                            // Levels above 1 are clamped: level 0 maps to index 0, and levels 1
                            // and 3 both map to index 1. smallImageList holds two images, at
                            // indices 0 and 1.
                            DecisionItem.ImageIndex = iLevel;
                            this.pnlDecisionMessages.Controls.Add(DecisionItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
                // Don't care
            }
        }

        /// <summary>
        /// Closing is the only action the menu offers; any exception from Close is logged and
        /// ignored.
        /// </summary>
        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);

                // Don't care
            }
        }
        #endregion

        #region UI Methods
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DecisionSupportForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.largeImages = new System.Windows.Forms.ImageList();
            this.smallImageList = new System.Windows.Forms.ImageList();
            this.pnlDecisionMessages = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // largeImages
            // 
            resources.ApplyResources(this.largeImages, "largeImages");
            this.largeImages.Images.Clear();
            this.largeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.largeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            // 
            // smallImageList
            // 
            this.smallImageList.Images.Clear();
            this.smallImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.smallImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            // 
            // pnlDecisionMessages
            // 
            resources.ApplyResources(this.pnlDecisionMessages, "pnlDecisionMessages");
            this.pnlDecisionMessages.Name = "pnlDecisionMessages";
            // 
            // DecisionSupportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlDecisionMessages);
            this.Menu = this.mainMenu;
            this.Name = "DecisionSupportForm";
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
