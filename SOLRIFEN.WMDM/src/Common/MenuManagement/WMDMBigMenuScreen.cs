/*
 * A full-screen menu form that lists menu items in a MenuControl under a go-back header. Its items
 * come either from the standard menu, built in OnFirstLoad when a MenuForm context is set, or from
 * a parent item's children through SetupMenuItemsFromParent. Depending on MenuActionReturnType, a
 * click on an item does one of two things. It either closes the form with DialogResult.OK and
 * keeps the item in LastClickedMenuItem, or it runs the item at once through DefaultOnMenuClick.
 * The back control, the Back menu item and Escape all close the form, the first two with
 * DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Exceptions;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
    public class WMDMBigMenuScreen : WMDMStandardFormBase
    {
        /// <summary>
        /// Backing store for the overridden Menu property; the designer's mainMenu1, with its Back
        /// item, ends up here through the Menu setter.
        /// </summary>
        private MainMenu menuItemDetails;

        #region generated

        private System.Windows.Forms.MainMenu mainMenu1;
        private GoBackUserControl goBackUserControl1;
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MenuControl menuControl1;

        #endregion

        #region definitions and enums

        /// <summary>
        /// Chooses what an item click does. CloseAndReturnToParent is the first member, so it is
        /// the value of a field that was never set.
        /// </summary>
        public enum BigMenuActionReturnType
        {
            CloseAndReturnToParent,
            StartMenuItemWithContext,
        }

        #endregion

        #region private fields

        private BigMenuActionReturnType _bigMenuActionReturnType;
        /// <summary>
        /// Form whose DefaultOnMenuClick handles clicks in StartMenuItemWithContext mode; when it
        /// is null, this form handles them itself.
        /// </summary>
        private WMDMStandardFormBase _performMenuActionOnScreen;
        private WMDMMenuItem _lastClickedMenuItem;

        #endregion

        #region public properties

        public BigMenuActionReturnType MenuActionReturnType
        {
            get { return _bigMenuActionReturnType; }
            set { _bigMenuActionReturnType = value; }
        }

        public WMDMStandardFormBase PerformMenuActionOnScreen
        {
            get { return _performMenuActionOnScreen; }
            set { _performMenuActionOnScreen = value; }
        }

        /// <summary>
        /// Reads and writes only menuItemDetails and never calls the base property, so
        /// Menu.MenuItems in OnFirstLoad comes from this field.
        /// </summary>
        public override MainMenu Menu 
        {
            get
            {
                return menuItemDetails;
            }
            set
            {
                menuItemDetails = value;
            }
        }

        public WMDMMenuItem LastClickedMenuItem
        {
            get { return _lastClickedMenuItem; }
            set { _lastClickedMenuItem = value; }
        }
        #endregion

        #region constructors

        public WMDMBigMenuScreen()
            : base()
        {
            // Handlers are attached after InitializeComponent because the controls do not exist
            // before it; subscribing earlier would throw NullReferenceException.
            InitializeComponent();
            goBackUserControl1.Click += new EventHandler(goBackUserControl1_Click);
            menuControl1.MenuItemClick += new EventHandler(iconMenuControl1_MenuItemClick);
            KeyDown += new KeyEventHandler(WMDMBigMenuScreen_KeyDown);
        }

        /// <summary>
        /// close big menu on ESC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WMDMBigMenuScreen_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// constructor to initialize the context of this form
        /// </summary>
        /// <param name="context"></param>
        public WMDMBigMenuScreen(MenuForm context)
            : this()
        {
            // Chains to the parameterless constructor first so the controls are built; OnFirstLoad
            // later reads this context.
            this.MenuFormContext = context;
        }

        #endregion

        #region public methods

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base call comes first, so KeyDown subscribers see the key before the form reacts
            // to Escape.
            base.OnKeyDown (e);
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        public override void OnFirstLoad()
        {
            base.OnFirstLoad ();
            // With an Undefined context nothing is loaded here, and SetupMenuItemsFromParent is
            // the shown way to fill menuControl1. In both places SetReady comes after
            // LoadMenuItems.
            if (MenuForm.Undefined != MenuFormContext)
            {
                InitializeStandardMenu();
                menuControl1.LoadMenuItems(Menu.MenuItems);
                menuControl1.SetReady(true);
            }
        }

        void iconMenuControl1_MenuItemClick(object sender, EventArgs e)
        {
            try
            {
                // In this mode the sender is kept, and it may be null when it is not a
                // WMDMMenuItem. The OK result tells the caller to read LastClickedMenuItem.
                if (BigMenuActionReturnType.CloseAndReturnToParent == MenuActionReturnType)
                {
                    _lastClickedMenuItem = sender as WMDMMenuItem;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    WMDMMenuItem iconMenuItemClicked = sender as WMDMMenuItem;
                    if (null != iconMenuItemClicked)
                    {
                        if (null != this.PerformMenuActionOnScreen)
                        {
                            this.PerformMenuActionOnScreen.DefaultOnMenuClick(iconMenuItemClicked, e);
                        }
                        else
                        {
                            DefaultOnMenuClick(iconMenuItemClicked, e);
                        }
                    }
                    else
                    {
                        // The catch below takes this exception and passes it to ExceptionHandler,
                        // so no exception leaves the click handler.
                        throw new WMDMNotConfiguredException("The source of the menu action isn't a menu!");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        
        public void SetupMenuItemsFromParent(WMDMMenuItem parentMenuItem, Color backColor, Color foreColor)
        {
            Text = parentMenuItem.Text;

            goBackUserControl1.SetupWithMenuItemData(parentMenuItem, backColor, foreColor);
            menuControl1.LoadMenuItems(parentMenuItem.MenuItems);
            // Forces close-and-return mode, so a click on a child hands the item back to whoever
            // opened this screen. parentMenuItem must not be null, because its Text is read first.
            MenuActionReturnType = BigMenuActionReturnType.CloseAndReturnToParent;
            menuControl1.SetReady(true);
        }

        private void goBackUserControl1_Click(object sender, EventArgs e)
        {
            // Cancel separates going back from picking an item, which returns OK.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion

        #region private methods

        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.goBackUserControl1 = new SOLRIFEN.WMDM.Common.MenuManagement.GoBackUserControl();
            this.menuControl1 = new SOLRIFEN.WMDM.Common.MenuManagement.MenuControl();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Back";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // goBackUserControl1
            // 
            this.goBackUserControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.goBackUserControl1.Location = new System.Drawing.Point(0, 0);
            this.goBackUserControl1.Name = "goBackUserControl1";
            this.goBackUserControl1.Size = new System.Drawing.Size(240, 48);
            this.goBackUserControl1.TabIndex = 1;
            // 
            // menuControl1
            // 
            this.menuControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.menuControl1.Location = new System.Drawing.Point(0, 48);
            this.menuControl1.Name = "menuControl1";
            this.menuControl1.Size = new System.Drawing.Size(240, 220);
            this.menuControl1.TabIndex = 2;
            // 
            // WMDMBigMenuScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.menuControl1);
            this.Controls.Add(this.goBackUserControl1);
            this.Menu = this.mainMenu1;
            this.Name = "WMDMBigMenuScreen";
            this.Text = "WMDMBigMenuScreen";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
