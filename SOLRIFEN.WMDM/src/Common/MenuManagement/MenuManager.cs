/*
 * Builds WinForms MainMenu trees from menu rows that MiscDataManager returns for a form and
 * workflow, falls back to a fixed list of modules, and routes clicks and key presses to actions.
 * Each row becomes a WMDMMenuItem wired to one click handler that raises MenuClickEvent, and
 * parents are found by node id in the tree built so far. Static helpers then set enabled states by
 * line selection, match a pressed key against inquiry and item shortcuts, and show text or
 * quantity dialogs whose expressions are evaluated against a header or line row, leaving the
 * answer in parameters["action_result"].
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Resources;
using System.Linq;

namespace SOLRIFEN.WMDM.Common.MenuManagement 
{
	/// <summary>
	/// This class is meant to manage access to the menu configurations that are stored within the WMDM 
	/// database.  WMDM form creation and menu access and management should occur through this class'
	/// interface.
	/// </summary>
	public class MenuManager
	{
		/// <summary>
		/// Raised through OnMenuClickEvent for each click on an item that getMenuItem created;
		/// nothing happens while no handler is subscribed.
		/// </summary>
		public event MenuClickEventHandler MenuClickEvent;

		public virtual void OnMenuClickEvent(object sender, EventArgs e)
		{
			if( null != MenuClickEvent )
			{
				MenuClickEvent( sender, e );
			}
		}

		public MenuManager()
		{
		}

		public MainMenu GetMenu(MenuForm menuForm)
		{			
			return GetMenu( menuForm, string.Empty );
		}
		
		public MainMenu GetMenu(MenuForm menuForm, string specificWorkflow)
		{			
			return GetMenu( menuForm, specificWorkflow, null );
		}

		/// <summary>
		/// A null optionalExtendMenu gives a fresh MainMenu; otherwise the loaded items are added
		/// to the menu passed in.
		/// </summary>
		public MainMenu GetMenu(MenuForm menuForm, string specificWorkflow, MainMenu optionalExtendMenu)
		{
			string sScannerConfig = ConfigManager.Instance.GetValue( "pda_id" );
			string sMenuKey = getMenuKey( menuForm, specificWorkflow, sScannerConfig );

			MainMenu menu;
			menu = (MainMenu)retrieveMenu(
				(int)menuForm, specificWorkflow, optionalExtendMenu );

			return menu;
		}

		private static string getMenuKey(MenuForm menuForm, string specificWorkflow, string scannerConfig)
		{
			return String.Format( "{0},{1},{2}", menuForm.ToString(), scannerConfig.ToLower(), specificWorkflow );
		}

		private Menu retrieveMenu(int iFormID, string optionalWorkflow, MainMenu optionalMenuToExtend)
		{
			// Loaded items are appended, so an extended menu keeps its existing entries ahead of
			// them.
			MainMenu menu = optionalMenuToExtend;
			if( null == optionalMenuToExtend ) menu = new MainMenu();

			try
			{
				Hashtable paramTable = new Hashtable();
				paramTable["form_id"]	= iFormID;
				paramTable["workflow"]	= optionalWorkflow;

				// The query is keyed by the numeric form id and the workflow text, which is passed
				// through even when empty.
				NavDataSet parentDataSet = MiscDataManager.getInstance().getDataSet( NavGenEventID.WMDMMenuMgmt_generateMenu,
					paramTable, true);
				NavTable dataView = parentDataSet.Tables[0] as NavTable;
				dataView.Select( null, "Parent Node ID" );

				foreach( DataRow row in dataView.Rows )
				{
					int iNodeID				= Convert.ToInt32( row["Node ID"] );
					int iParentNodeID		= Convert.ToInt32( row["Parent Node ID"] );

					// Both lookups search the whole tree built so far; an id not found yields a
					// new item built from this row, and a parent id of 0 yields null, meaning top
					// level.
					WMDMMenuItem menuItem		= getMenuItem( iNodeID, row, menu );
					MenuItem parentMenuItem		= getMenuItem( iParentNodeID, row, menu );

					// A parent lookup that returns an item carrying this row's own node id is
					// dropped, so the row is never nested under itself and goes to the top level
					// instead.
					if( (parentMenuItem is WMDMMenuItem) &&
						((parentMenuItem as WMDMMenuItem).NodeId == iNodeID) )
					{
						parentMenuItem = null;
					}

					// Add Custom is in the extended menu and is never a child node.
					if( iParentNodeID > 0 && parentMenuItem == null && 
						optionalMenuToExtend != null )
					{
						// Rows with a parent that is not in the tree are placed under the second
						// item of the menu being extended; with fewer than two items they fall
						// through to the top level.
						if( optionalMenuToExtend.MenuItems.Count >= 2 )
						{
							parentMenuItem = optionalMenuToExtend.MenuItems[1];
						}
					}

					if( parentMenuItem != null ) parentMenuItem.MenuItems.Add( menuItem );
					else menu.MenuItems.Add( menuItem );

				}

				// Only the custom main menu falls back to the built-in modules, and only when the
				// query gave no rows; an empty result for any other form leaves the menu as it
				// was.
				if( iFormID == Convert.ToInt32( MenuForm.CustomMainMenu ) && 
					dataView.Rows.Count <= 0 )
				{
					this.SetupDefaultMainMenu( menu );
				}

			}
			catch( Exception ex )
			{
				// Exceptions are logged and swallowed here, so callers get a menu back even when
				// loading failed part way.
				ExceptionHandler.GetExceptionHandler().HandleException( ex, Loggy.Log );
			}

			return menu;
		}

		/// <summary>
		/// Appends ten module entries in a fixed order and then numbers them, so the shortcuts are
		/// 1 to 9 and A for Movement.
		/// </summary>
		public void SetupDefaultMainMenu( MainMenu menu )
		{
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_invmgmt, MenuForm.InventoryInquiry ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_count, MenuForm.InventoryCount ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_scratchpad, MenuForm.Scratchpad ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_licenseplate, MenuForm.LicensePlate ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_production, MenuForm.Output ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_receive, MenuForm.WarehouseReceipt ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_ship, MenuForm.WarehouseShipment ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_pick, MenuForm.Pick ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_putaway, MenuForm.PutAway ) );
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_move, MenuForm.Movement ) );

			setupDefaultKeyboardShortcuts( menu );
		}

		/// <summary>
		/// Renumbers every item now in the menu, including any that were there before, and tags
		/// each one as part of the custom main menu. The foreach casts each entry, so all of them
		/// must be WMDMMenuItem. Example: the 10th item gets 'A' + (10 - 10) = "A", the 11th gets
		/// "B".
		/// </summary>
		private static void setupDefaultKeyboardShortcuts(MainMenu menu)
		{
			int iNumberedShortcut = 1;
			foreach( WMDMMenuItem item in menu.MenuItems )
			{
				item.MenuApp = MenuForm.CustomMainMenu;
				if( iNumberedShortcut <= 9 )
				{
					item.Shortcut = (iNumberedShortcut++).ToString();
				}
				else
				{
					// After 9 shortcuts begin alphabetically going forward from A.
					item.Shortcut = Convert.ToString( Convert.ToChar(
						'A' + (iNumberedShortcut - 10) ) );
					iNumberedShortcut++;
				}
			}
		}

		public MainMenu SetupDefaultOfflineMainMenu()
		{
			MainMenu menu = new MainMenu();
			SetupDefaultOfflineMainMenu( menu );
			return menu;
		}

		/// <summary>
		/// The offline menu has the scratchpad only, which gets shortcut 1.
		/// </summary>
		public void SetupDefaultOfflineMainMenu( MainMenu menu )
		{
			menu.MenuItems.Add( WMDMMenuItem.GetDefaultModuleMenuItem(
				menu, null, resn.menu_scratchpad, MenuForm.Scratchpad ) );

			setupDefaultKeyboardShortcuts( menu );
		}

		/// <summary>
		/// Searches top-level items and then their subtrees; only if nothing matches does it build
		/// a new item from row and hook its Click to menu_Click. The new item is not added to the
		/// menu here, the caller does that.
		/// </summary>
		private WMDMMenuItem getMenuItem(int iNodeID, DataRow row, MainMenu menu)
		{
			if( iNodeID == 0 ) return null;
			
			WMDMMenuItem menuItem = null;
			foreach( WMDMMenuItem item in menu.MenuItems.OfType<WMDMMenuItem>() )
			{
				if( item.NodeId == iNodeID )
				{
					return item;
				}

				if( item.MenuItems.Count > 0 )
				{
					getMenuItemRecurse( iNodeID, item, ref menuItem );
					if( null != menuItem ) return menuItem;
				}
			}

			if( null == menuItem )
			{
				menuItem = new WMDMMenuItem( row );
				menuItem.Click += new EventHandler( menu_Click );
			}

			return menuItem;
		}

		/// <summary>
		/// Depth-first: a child that has its own items is searched before the child itself is
		/// compared, and each later match overwrites miResult, so the last match visited wins.
		/// miResult is left as it was when nothing matches.
		/// </summary>
		private void getMenuItemRecurse(int iNodeID, WMDMMenuItem miParent, ref WMDMMenuItem miResult)
		{
			if( miParent.NodeId == iNodeID )
				miResult = miParent;
			else
			{
				foreach( WMDMMenuItem m in miParent.MenuItems.OfType<WMDMMenuItem>() )
				{
					if( m.MenuItems.Count > 0 )
					{
						WMDMMenuItem wmdmMenuItem = null;
						if( m is WMDMMenuItem )
						{
							wmdmMenuItem = m;
						}

						if( null != wmdmMenuItem )
						{
							getMenuItemRecurse( iNodeID, wmdmMenuItem, ref miResult );
						}
					}

					if (m.NodeId == iNodeID)
					{
						miResult = m;
					}
				}
			}
		}

		private void menu_Click( object sender, EventArgs e )
		{
			OnMenuClickEvent( sender, e );
		}

		/// <summary>
		/// An item is enabled unless it is force-disabled or needs a selected line while none is
		/// selected; the same rule is applied down every submenu, and each entry must be a
		/// WMDMMenuItem because of the cast.
		/// </summary>
		public static void setEnabledStates(Menu.MenuItemCollection menuItems, bool bLineSelected)
		{
			foreach( WMDMMenuItem item in menuItems )
			{
				item.Enabled = (
					item.ForcedDisable ? false :
					( !bLineSelected && item.RequireLine ) ? false :
					true );

				if( item.MenuItems.Count > 0 ) 
					setEnabledStates( item.MenuItems, bLineSelected );
			}
		}

		public static void CheckShortcut(KeyEventArgs e, MainMenu menu, WMDMStandardFormBase form)
		{
			if( null == menu ) return;
			CheckShortcut( e, menu.MenuItems, form );
		}

		/// <summary>
		/// Turns the key into shortcut text: a digit when GetNumberFromKeyCode returns zero or
		/// more, otherwise the upper-case key name. Only a single modifier adds a prefix, so
		/// Ctrl+Shift with a key keeps the bare text; with Alt held, a key read as 3 gives "ALT+3".
		/// </summary>
		public static void CheckShortcut(KeyEventArgs e, Menu.MenuItemCollection menuSourceItems, WMDMStandardFormBase form)
		{
			if( null == e ) return;
			if( null == form ) return;

			int num				= KeyEventManager.GetNumberFromKeyCode( e );
			string sShortCut	= ( num < 0 ) ? 
				Convert.ToString( e.KeyCode ).ToUpper() : Convert.ToString( num );

			if( e.Modifiers == Keys.Alt ) sShortCut = "ALT+" + sShortCut;
			if( e.Modifiers == Keys.Shift ) sShortCut = "SHIFT+" + sShortCut;
			if( e.Modifiers == Keys.Control ) sShortCut = "CTRL+" + sShortCut;
			// Only the bare key is renamed; with a modifier the prefixed text is kept as it is.
			if (sShortCut.Equals("RETURN")) //return is what the enter key actually is
			{
				sShortCut = "ENTER";
			}

			// The key is marked handled only when an inquiry or menu shortcut claimed it.
			if( checkShortcut( sShortCut, menuSourceItems, form ) )
				e.Handled = true;
		}

		private static bool checkShortcut(string shortcutToCheckFor, Menu.MenuItemCollection menuSourceItems, WMDMStandardFormBase form)
		{
			// Inquiry shortcuts are checked before menu items and take precedence; if both inquiry
			// shortcuts are configured to the same text, both inquiries start.
			bool bParentHandled = false;
			// First check the form-specific item inquiry and bin inquiry shortcuts!
			if( shortcutToCheckFor == ConfigManager.Instance.GetItemInquiryShortcut() )
			{
				if( null != form )
				{
					form.StartItemInquiry();
					bParentHandled = true;
				}
			}
			if( shortcutToCheckFor == ConfigManager.Instance.GetBinInquiryShortcut() )
			{
				if( null != form )
				{
					form.StartBinInquiry();
					bParentHandled = true;
				}
			}


			// Then check the menu item shortcuts!
			if( !bParentHandled && null != menuSourceItems ) 
			{
				foreach( MenuItem item in menuSourceItems ) 
				{
					if( item is WMDMMenuItem ) 
					{
						WMDMMenuItem wmdmMenuItem = item as WMDMMenuItem;
						// Matching ignores case. A matching item that is disabled still counts as
						// handled, so the key is consumed and no further items at this level are
						// tried.
						if( 0 == String.Compare( wmdmMenuItem.Shortcut, shortcutToCheckFor, true ) ) 
						{
							if( wmdmMenuItem.Enabled ) 
							{
								form.DefaultOnMenuClick( wmdmMenuItem, new EventArgs() );
							}
							bParentHandled = true;
							break;
						}
						
						// Submenus are searched with the same rules.
						if( wmdmMenuItem.MenuItems.Count > 0 )
						{
							bParentHandled = checkShortcut( shortcutToCheckFor, wmdmMenuItem.MenuItems, form );
						}
					}
				}
			}											  

			return bParentHandled;

		}

		/// <summary>
		/// Evaluates the expression against the row's values and converts the result to decimal;
		/// evaluateText does the same but keeps the text.
		/// </summary>
		private static decimal evaluateDecimal(string expression, DataRow row)
		{
			return Convert.ToDecimal( SOLRIFEN.WMDM.Common.MathSolver.EquationSolver.Solve(
				expression, row) );
		}

		private static string evaluateText(string expression, DataRow row)
		{
			return SOLRIFEN.WMDM.Common.MathSolver.EquationSolver.SolveText( expression, row ); 
		}

		public static bool TextDialog( Form sourceForm, WMDMMenuItem menuItem, 
			DataRow header, DataRow line, Hashtable parameters)
		{
			bool qtyOK = false;

			// Expressions are evaluated against the line row when the item requires a line,
			// otherwise against the header row.
			DataRow rationalRow = (menuItem.RequireLine ? line : header);

			InputTextForm dlg = new InputTextForm();
			// Each empty setting falls back to a fixed value: title "Enter Value", prompt "Value",
			// empty default text and a maximum length of 100; a max-length expression is evaluated
			// as a decimal and converted to int.
			dlg.Title		= (menuItem.TextTitle == "")		? 
				"Enter Value" : evaluateText( menuItem.TextTitle, rationalRow) ;

			dlg.Prompt		= (menuItem.TextPrompt == "")		? 
				"Value" : evaluateText( menuItem.TextPrompt, rationalRow);

			dlg.Value		= (menuItem.TextDefault == "")		? 
				"" : evaluateText( menuItem.TextDefault, rationalRow );

			dlg.MaxLength	= (menuItem.TextMaxLength == "")	? 
				100 : Convert.ToInt32( evaluateDecimal( menuItem.TextMaxLength, rationalRow) );

			// On OK the entered text is stored under "action_result" and true is returned; on
			// cancel parameters is left untouched and false is returned.
			if( dlg.ShowEnvironmentAwareDialog( sourceForm ) == DialogResult.OK)
			{
				// Store Quantity
				parameters["action_result"] = dlg.Value;
				qtyOK = true;
			}
			else
			{
				// Reset
				qtyOK = false;
			} 
			
			dlg.Dispose();
			dlg = null;

			return qtyOK;

		}
		public static bool QuantityDialog( WMDMStandardFormBase owner, WMDMMenuItem menuItem, 
			DataRow header, DataRow line, Hashtable parameters)
		{
			bool qtyOK = false;

			DataRow rationalRow = (menuItem.RequireLine ? line : header);

			// The dialog comes from the extensibility manager, so only interface members are used,
			// apart from the extra Prompt for an InputQuantityForm.
			Extensibility.IWMDMEnterQuantityForm dlg = Extensibility.ExtensibilityManager.
				Instance.GetEnterQuantityDialog( 
				(string.IsNullOrEmpty( menuItem.QtyPrompt1 ) ? "" : evaluateText( menuItem.QtyPrompt1, rationalRow)), 
				(string.IsNullOrEmpty( menuItem.QtyPrompt2 ) ? "" : evaluateText( menuItem.QtyPrompt2, rationalRow)),
				ConfigManager.Instance.GetAllowDecimals(), null, parameters, null);

			dlg.Title		= (string.IsNullOrEmpty( menuItem.QtyTitle )) ? 
				"" : evaluateText( menuItem.QtyTitle, rationalRow);
			if( dlg is InputQuantityForm )
			{
				(dlg as InputQuantityForm).Prompt = (
					string.IsNullOrEmpty( menuItem.QtyTitle ) ? 
					"" : evaluateText( menuItem.QtyTitle, rationalRow));

			}
			// Empty default, minimum and maximum expressions all become 0.
			dlg.Quantity	= (string.IsNullOrEmpty( menuItem.QtyDefault )) ? 
				0 : evaluateDecimal( menuItem.QtyDefault, rationalRow);
			dlg.MinValue	= (string.IsNullOrEmpty( menuItem.QtyMin )) ? 
				0 : evaluateDecimal( menuItem.QtyMin, rationalRow);
			dlg.MaxValue	= (string.IsNullOrEmpty( menuItem.QtyMax )) ? 
				0 : evaluateDecimal( menuItem.QtyMax, rationalRow);

			// On OK the decimal quantity is stored under "action_result"; on cancel parameters is
			// left untouched.
			if( dlg.ShowEnvironmentAwareDialog( owner ) == DialogResult.OK)
			{
				// Store Quantity
				parameters["action_result"] = dlg.Quantity;
				qtyOK = true;
			}
			else
			{
				// Reset
				qtyOK = false;
			} 

			// Only dialogs that are EnvironmentAwareForm instances are disposed here.
			if( dlg is EnvironmentAwareForm )
			{
				(dlg as EnvironmentAwareForm).Dispose();
				dlg = null;
			}

			return qtyOK;

		}

		/// <summary>
		/// Copies every column of the row into parameters as its string value, keyed by column name
		/// and overwriting existing keys; DBNull values become empty strings.
		/// </summary>
		public static void CopyRowToParams( DataRow row, Hashtable parameters )
		{
			foreach( DataColumn cRow in row.Table.Columns ) 
			{
				parameters[cRow.ColumnName] = row[cRow].ToString();
			}
		}
	}

}
