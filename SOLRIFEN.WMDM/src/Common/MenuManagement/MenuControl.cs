/*
 * Shows a menu as a list view of icons and turns item activation into actions. Activating an
 * enabled item raises MenuItemClick and, when the item has children, opens a modal screen listing
 * those children. An item picked there goes back through the same path, so deeper submenus open in
 * turn.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
    public class MenuControl : UserControl, IMenuControl
    {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListView listView1;

        public MenuControl()
		{
			InitializeComponent();
		}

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
			this.listView1 = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(150, 150);
			this.listView1.TabIndex = 0;
			this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
			// 
			// MenuControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.Controls.Add(this.listView1);
			this.Name = "MenuControl";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Passing false does nothing: focus is only moved to the list, never taken away.
		/// </summary>
		public void SetReady(bool ready)
		{
			if (ready)
			{
				listView1.Focus();
			}
		}

		public event EventHandler MenuItemClick;

		#region Load Menu

		public void LoadMenuItems(Menu.MenuItemCollection menuItemCollection)
		{
			listView1.LargeImageList = ImageListManager.Instance.CommonBigImageList;
			listView1.SmallImageList = listView1.LargeImageList;

			// Existing entries are cleared first, so repeated loads replace the list rather than
			// append to it.
			listView1.Items.Clear();

			foreach (WMDMMenuItem menuItem in menuItemCollection)
			{
				addMenuItem(menuItem);
			}
		}

		private void addMenuItem(WMDMMenuItem menuItem)
		{
			ListViewItem listItem = new ListViewItem();
			listItem.ImageIndex = ImageListManager.Instance.GetImageIndex(menuItem);
			listItem.Text = menuItem.Text;
			// The menu item is kept in Tag so that activation can recover it.
			listItem.Tag = menuItem;

			// Disabled or force-disabled items are still listed but greyed, and the activation
			// handler ignores them.
			if (!menuItem.Enabled || menuItem.ForcedDisable)
			{
				listItem.ForeColor = System.Drawing.Color.LightGray;
			}

			listView1.Items.Add(listItem);
		}

		#endregion

		public void ForceResize()
		{
			System.Windows.Forms.Application.DoEvents();

			//Force the control to resize
			this.Invalidate();
		}

		#region Invoke Menu Action

		public void InvokeActionOnMenuItem(WMDMMenuItem selectedItem)
		{
			if (null != this.MenuItemClick)
			{
				// The sender is the menu item itself, not this control.
				MenuItemClick(selectedItem, new EventArgs());
			}

			//Check if this element has children - if so now display those as well
			if (selectedItem.MenuItems.Count > 0)
			{
				StartScreenForSubmenu(selectedItem, EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(this));
			}

		}

        public void StartScreenForSubmenu(WMDMMenuItem parentMenuItem, Form owner)
        {
            System.Windows.Forms.Application.DoEvents();

            WMDMBigMenuScreen bms = new WMDMBigMenuScreen();
            bms.SetupMenuItemsFromParent(parentMenuItem, this.BackColor, this.ForeColor);

            //Return a result based on the button that was used to close the screen
            System.Windows.Forms.DialogResult result = bms.ShowEnvironmentAwareDialog(owner);

            // Only OK or Yes with a clicked item triggers an action; any other close just discards
            // the screen.
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                if (bms.LastClickedMenuItem != null)
                {
                    //Now we have the menu item that was displayed - fire on it	
                    InvokeActionOnMenuItem(bms.LastClickedMenuItem);
                }
            }

            bms.Dispose();
            bms = null;
            
        }

		private void listView1_ItemActivate(object sender, EventArgs e)
		{
			ListViewItem item = ListViewHelpers.GetSelectedItem(listView1);
			if (null != item)
			{
				WMDMMenuItem menuItem = item.Tag as WMDMMenuItem;
				// The enabled test is done here rather than in InvokeActionOnMenuItem, so direct
				// callers of that method skip it.
				if (menuItem.Enabled && !menuItem.ForcedDisable)
				{
					InvokeActionOnMenuItem(menuItem);
				}
			}
		}

		#endregion

	}
}
