using System;
using System.Windows.Forms;
using log4net;

using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
    /// <summary>
    /// Manages all of the details about a given menu item.
    /// </summary>
    public class WMDMMenuItem : MenuItem
    {
        #region Private Members



        private int _nodeId;
        private int _parentId;
        private string shortCut;
        private StandardMenuAction _eStdAction = StandardMenuAction.Undefined;
        private int eventGenId;

        /// <summary>
        /// These defaults only survive on items from the parameterless constructor or
        /// GetDefaultModuleMenuItem. The row constructor overwrites each of them from its row.
        /// </summary>
        private bool _bRequireLineSelect    = false;
        private bool _bCheckable            = false;
        private bool _bRefreshOnSuccess     = false;
        private MenuForm _eMenuForm         = MenuForm.Undefined;
        private string _textTitle           = "";
        private string _textPrompt          = "";
        private string _textDefault         = "";
        /// <summary>
        /// Kept as text and not checked here; the consumer parses it.
        /// </summary>
        private string _textMaxLength       = "100";
        private string _quantityTitle       = "";
        private string _quantityPrompt1      = "";
        private string _quantityPrompt2      = "";
        private string _quantityPrompt3      = "";
        private string _defaultQuantity     = "0";
        private string _minQuantity         = "0";
        /// <summary>
        /// Kept as text: 9999999999 is larger than Int32.MaxValue (2147483647), so parsing it as an
        /// int would overflow.
        /// </summary>
        private string _maxQuantity         = "9999999999";
        private bool _requireConfirm        = false;
        private string _confirmTitle        = "";
        private string _confirmMessage      = "";
        private bool _forceDisabled         = false;
        private int lookupTable;
        private string custom1;
        private string custom2;
        private string lookupFilter;
        private MenuWorkflow workflow;
        private string imageFileName;
        #endregion

        #region Public Constants
        public const string LookupTableColumn        = "Lookup Table";
        public const string LookupFilterColumn       = "Lookup Filter";
        public const string WebServiceColumn         = "WebService";
        public const string WebServiceMethodColumn   = "WebService Method";
        public const string WorkflowColumn           = "Workflow";
        public const string ImageFileNameColumn      = "Image File Name";
        #endregion

        #region Public Properties
        /// <summary>
        /// The node ID of the menu item.
        /// </summary>
        public int NodeId
        {
            get { return _nodeId; }
            private set { _nodeId = value; }
        }
        /// <summary>
        /// The node ID of the parent menu item.
        /// </summary>
        public int ParentId
        {
            get { return _parentId; }
            private set { _parentId = value; }
        }
        /// <summary>
        /// The Keyboard Shortcut that will activate this menu item.
        /// </summary>
        public string Shortcut
        {
            get { return shortCut; }
            set { shortCut = value; }
        }
        /// <summary>
        /// The standard action that will be taken when this menu item is activated.
        /// </summary>
        public StandardMenuAction StdAction
        {
            get { return _eStdAction; }
            private set { _eStdAction = value; }
        }
        /// <summary>
        /// The event generator id of a custom action item.
        /// </summary>
        public int EventGenId
        {
            get { return eventGenId; }
            set { eventGenId = value; }
        }
        /// <summary>
        /// Indicates whether this menu item requires a line selection in order to enable it.
        /// </summary>
        public bool RequireLine
        {
            get { return _bRequireLineSelect; }
            private set { _bRequireLineSelect = value; }
        }
        /// <summary>
        /// Indicates whether this menu item should be checkable.
        /// </summary>
        public bool Checkable
        {
            get { return _bCheckable; }
            private set { _bCheckable = value; }
        }
        /// <summary>
        /// Indicates whether the app should refresh data after menu processing.
        /// </summary>
        public bool RefreshOnSuccess
        {
            get { return _bRefreshOnSuccess; }
            private set { _bRefreshOnSuccess = value; }
        }
        /// <summary>
        /// The menu form that opens this menu.
        /// </summary>
        public MenuForm MenuApp
        {
            get { return _eMenuForm; }
            set { _eMenuForm = value; }
        }
        /// <summary>
        /// TEXT - Prompt title.  Used by popup input form command.
        /// </summary>
        public string TextTitle
        {
            get { return _textTitle; }
            private set { _textTitle = value; }
        }
        /// <summary>
        /// TEXT - Input prompt text.  Used by popup input form command.
        /// </summary>
        public string TextPrompt
        {
            get { return _textPrompt; }
            private set { _textPrompt = value; }
        }
        /// <summary>
        /// TEXT Default value for the input prompt.
        /// </summary>
        public string TextDefault
        {
            get { return _textDefault; }
            private set { _textDefault = value; }
        }
        /// <summary>
        /// TEXT Maximum input length.
        /// </summary>
        public string TextMaxLength
        {
            get { return _textMaxLength; }
            private set { _textMaxLength = value; }
        }
        /// <summary>
        /// QTY Title for quantity input.
        /// </summary>
        public string QtyTitle
        {
            get { return _quantityTitle; }
            private set { _quantityTitle = value; }
        }
        /// <summary>
        /// QTY Primary Prompt for quantity input.
        /// </summary>
        public string QtyPrompt1
        {
            get { return _quantityPrompt1; }
            private set { _quantityPrompt1 = value; }
        }
        /// <summary>
        /// QTY Secondary Prompt for quantity input.
        /// </summary>
        public string QtyPrompt2
        {
            get { return _quantityPrompt2; }
            private set { _quantityPrompt2 = value; }
        }
        /// <summary>
        /// QTY Tertiary Prompt for quantity input.
        /// </summary>
        public string QtyPrompt3
        {
            get { return _quantityPrompt3; }
            private set { _quantityPrompt3 = value; }
        }
        /// <summary>
        /// QTY Default quantity value.
        /// </summary>
        public string QtyDefault
        {
            get { return _defaultQuantity; }
            private set { _defaultQuantity = value; }
        }
        /// <summary>
        /// QTY Minimum quantity value.
        /// </summary>
        public string QtyMin
        {
            get { return _minQuantity; }
            private set { _minQuantity = value; }
        }
        /// <summary>
        /// QTY Maximum quantity value.
        /// </summary>
        public string QtyMax
        {
            get { return _maxQuantity; }
            private set { _maxQuantity = value; }
        }
        /// <summary>
        /// Indicates whether confirmation is required before the action is taken.
        /// </summary>
        public bool RequireConfirm
        {
            get { return _requireConfirm; }
            private set { _requireConfirm = value; }
        }
        /// <summary>
        /// Confirmation title to use if required.
        /// </summary>
        public string ConfirmTitle
        {
            get { return _confirmTitle; }
            private set { _confirmTitle = value; }
        }
        /// <summary>
        /// Confirmation message to use if required.
        /// </summary>
        public string ConfirmMessage
        {
            get { return _confirmMessage; }
            private set { _confirmMessage = value; }
        }
        /// <summary>
        /// Indicates whether this menu item should be forced to be disabled.
        /// </summary>
        public bool ForcedDisable
        {
            get { return _forceDisabled; }
            // Setting true also disables the item. Setting false never re-enables it, so a
            // disabled item stays disabled.
            private set
            {
                _forceDisabled = value;
                if (_forceDisabled)
                    Enabled = false;
            }
        }
        /// <summary>
        /// LOOKUP Table number.
        /// </summary>
        public int LookupTable
        {
            get { return lookupTable; }
            set { lookupTable = value; }
        }
        /// <summary>
        /// Custom string parameter 1.
        /// </summary>
        public string Custom1
        {
            get { return custom1; }
            set { custom1 = value; }
        }
        /// <summary>
        /// Custom string parameter 2.
        /// </summary>
        public string Custom2
        {
            get { return custom2; }
            set { custom2 = value; }
        }
        /// <summary>
        /// Filter applied to the lookup table.
        /// </summary>
        public string LookupFilter
        {
            get { return lookupFilter; }
            set { lookupFilter = value; }
        }

        public MenuWorkflow Workflow
        {
            get { return workflow; }
            set { workflow = value; }
        }

        public string ImageFileName
        {
            get { return imageFileName; }
            set { imageFileName = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public WMDMMenuItem()
            : base()
        {
            // The row constructor does not call this one. Without a Workflow column, its Workflow
            // stays at the enum's zero value, not this one.
            Workflow = MenuWorkflow.None;
        }

        /// <summary>
        /// Gets a default menu item for a given module.
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="parent">Can be null</param>
        /// <param name="menuText"></param>
        /// <param name="form"></param>
        /// <returns>Default Module Menu Item</returns>
        public static WMDMMenuItem GetDefaultModuleMenuItem(MainMenu menu, WMDMMenuItem parent, string menuText, MenuForm form)
        {
            WMDMMenuItem item = new WMDMMenuItem();

            // A null parent makes the item a child of node 1.
            if (null != parent)
            {
                item.ParentId = parent.NodeId;
            }
            else
            {
                item.ParentId = 1;
            }

            // The id comes from position: with 3 items already in the menu the new item gets 4.
            // The item is not added to the menu here. If two items are built before either is
            // added, they get the same id.
            item.NodeId = menu.MenuItems.Count + 1;
            item.Text = menuText;
            item.StdAction = StandardMenuAction.StartModule;
            // Custom1 carries the caption and Custom2 the form's numeric value as text, e.g. a
            // form whose value is 5 gives "5". Row-built items use these two fields for web
            // service name and method instead.
            item.Custom1 = menuText;
            item.Custom2 = Convert.ToInt32(form).ToString();

            // Forms with no case below stay enabled. A missing setting also counts as enabled
            // because every lookup defaults to true.
            bool menuEnabled = true;
            ConfigManager cfg = ConfigManager.Instance;
            switch (form)
            {
                case MenuForm.InventoryInquiry:
                    menuEnabled = cfg.GetValueAsBool("inquiry_enabled", true);
                    break;
                case MenuForm.Pick:
                    menuEnabled = cfg.GetValueAsBool("pick_enabled", true);
                    break;
                case MenuForm.PutAway:
                    menuEnabled = cfg.GetValueAsBool("putaway_enabled", true);
                    break;
                // One setting covers several forms: move_enabled false disables Movement,
                // ADHocMovement and WarehouseReclass together. Receiving, shipping and production
                // work the same way.
                case MenuForm.Movement:
                case MenuForm.ADHocMovement:
                case MenuForm.WarehouseReclass:
                    menuEnabled = cfg.GetValueAsBool("move_enabled", true);
                    break;
                case MenuForm.InventoryCount:
                    menuEnabled = cfg.GetValueAsBool("count_enabled", true);
                    break;
                case MenuForm.Consumption:
                case MenuForm.Output:
                    menuEnabled = cfg.GetValueAsBool("production_enabled", true);
                    break;
                case MenuForm.PurchaseOrder:
                case MenuForm.WarehouseReceipt:
                case MenuForm.TransferInbound:
                    menuEnabled = cfg.GetValueAsBool("receiving_enabled", true);
                    break;
                case MenuForm.SalesOrder:
                case MenuForm.WarehouseShipment:
                case MenuForm.TransferOutbound:
                    menuEnabled = cfg.GetValueAsBool("shipping_enabled", true);
                    break;
                case MenuForm.LicensePlate:
                    menuEnabled = cfg.GetValueAsBool("lp_enabled", true);
                    break;
                case MenuForm.Scratchpad:
                    menuEnabled = cfg.GetValueAsBool("scratchpad_enabled", true);
                    break;
                default:
                    break;
            }
            // Enabled is set directly, not through ForcedDisable, so ForcedDisable stays false for
            // module items.
            item.Enabled = menuEnabled;
            
            return item;
        }

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="row"></param>
        public WMDMMenuItem(System.Data.DataRow row)
            : base()
        {
            // Every column read without a Contains check must exist, or the DataRow indexer
            // throws. A DBNull here makes Convert.ToInt32 throw InvalidCastException.
            NodeId = Convert.ToInt32(row["Node ID"]);
            ParentId = Convert.ToInt32(row["Parent Node ID"]);
            Text = Convert.ToString(row["Caption"]);
            Shortcut = Convert.ToString(row["Shortcut"]);
            // The shortcut is rewritten before it is added to the caption, so the caption shows
            // ENTER.
            if (CommonFunctions.ContainsAnyStringCaseIC(Shortcut, new string[] { "RETURN" }))
            {
                Shortcut = CommonFunctions.ReplaceString(Shortcut, "RETURN", "ENTER", StringComparison.InvariantCulture);
            }
            // Top-level items (ParentId 0) never get the suffix. A child with caption "Pick" and
            // shortcut "F2" becomes "Pick (F2)".
            if (ParentId != 0 && !string.IsNullOrEmpty(Shortcut))
                Text += " (" + Shortcut + ")";
            StdAction = (StandardMenuAction)Convert.ToInt32(row["Standard Action"]);
            EventGenId = Convert.ToInt32(row["NavEventGenID"]);
            RequireLine = CommonFunctions.ConvertToBool(Convert.ToString(row["Require Line"]));
            Checkable = CommonFunctions.ConvertToBool(row["Checkable"].ToString());
            RefreshOnSuccess = CommonFunctions.ConvertToBool(row["Refresh On Success"].ToString());
            // Goes through text first: a DBNull or empty cell becomes "", and Convert.ToInt32("")
            // throws FormatException.
            MenuApp = (MenuForm)Convert.ToInt32(row["Form ID"].ToString());
            TextTitle = row["Text - Title"].ToString();
            TextPrompt = row["Text - Prompt"].ToString();
            TextDefault = row["Text - Default"].ToString();
            TextMaxLength = row["Text - Max Length"].ToString();
            QtyTitle = row["Qty - Title"].ToString();
            QtyPrompt1 = row["Qty - Prompt1"].ToString();
            QtyPrompt2 = row["Qty - Prompt2"].ToString();
            QtyPrompt3 = row["Qty - Prompt3"].ToString();
            QtyDefault = row["Qty - Default"].ToString();
            QtyMin = row["Qty - Min"].ToString();
            QtyMax = row["Qty - Max"].ToString();
            RequireConfirm = CommonFunctions.ConvertToBool(row["Require Confirm"].ToString());
            ConfirmMessage = row["Confirm Message"].ToString();
            ConfirmTitle = row["Confirm Title"].ToString();
            // Must run after the fields above. Its setter can only turn Enabled off, and nothing
            // in this constructor turns it back on.
            ForcedDisable = CommonFunctions.ConvertToBool(row["Disabled"].ToString());
            // With license plating off, the three license plate actions are disabled whatever the
            // Disabled column says.
            if (!HelperFunctions.IsLicensePlatingEnabled())
            {
                switch (StdAction)
                {
                    case StandardMenuAction.LicensePlateShow:
                    case StandardMenuAction.LicensePlateCreate:
                    case StandardMenuAction.LicensePlateAuto:
                        Enabled = false;
                        ForcedDisable = true;
                        break;
                    default:
                        //Do Nothing
                        break;
                }
            }

            // Optional columns that only some tables carry. When one is absent, the property keeps
            // its prior value: LookupTable stays 0, the strings stay null. A DBNull cell in an int
            // column throws, while Convert.ToString turns it into "".
            if (row.Table.Columns.Contains(LookupTableColumn))
            {
                LookupTable = Convert.ToInt32(row[LookupTableColumn]);
            }
            if (row.Table.Columns.Contains(WebServiceColumn))
            {
                Custom1 = Convert.ToString(row[WebServiceColumn]);
            }
            if (row.Table.Columns.Contains(WebServiceMethodColumn))
            {
                Custom2 = Convert.ToString(row[WebServiceMethodColumn]);
            }
            if (row.Table.Columns.Contains(LookupFilterColumn))
            {
                LookupFilter = Convert.ToString(row[LookupFilterColumn]);
            }
            if (row.Table.Columns.Contains(WorkflowColumn))
            {
                Workflow = (MenuWorkflow)Convert.ToInt32(row[WorkflowColumn]);
            }
            if (row.Table.Columns.Contains(ImageFileNameColumn))
            {
                ImageFileName = Convert.ToString(row[ImageFileNameColumn]);
            }
        }
        #endregion
    }
}
