/*
 * Lists the serial numbers available for an item so the user can pick one. SerialNumber holds a
 * serial's text, quantity and reserved flag, all fixed at construction, and orders serials by
 * their text. The form's constructor sorts the supplied list, fills the list view with one row per
 * serial, and shows the item number, description and location. OK and Cancel set DialogResult and
 * close; the caller then reads the chosen serial through getSelectedLotSerial.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Class to store serial number information
    /// </summary>
    public class SerialNumber : IComparable
    {
        private string _sSerialNumber = "";                                         // Serial number
        private bool _bReserved = false;                                            // Serial Number selected or not
        private decimal _dQty = (decimal)0.0;                                       // Serial Number Qty

        /// <summary>
        /// Ctor for SerialNumber class, initialize
        /// </summary>
        /// <param name="sSerialNumber">Serial number</param>
        /// <param name="bReserved">Selected or not</param>
        /// <param name="dQty">Serial Number Qty</param>
        public SerialNumber(string sSerialNumber, 
                            bool bReserved, 
                            decimal dQty)
        {
            // Assigned through the private setters, so a SerialNumber cannot change after
            // construction.
            SN = sSerialNumber;
            Reserved = bReserved;
            Qty = dQty;
        }

        /// <summary>
        /// Serial number
        /// </summary>
        public string SN
        {
            get { return _sSerialNumber; }

            private set { _sSerialNumber = value; }
        }

        /// <summary>
        /// Reserved flag - 
        /// determines if serial number has already been reserved.
        /// </summary>
        public bool Reserved
        {
            get { return _bReserved; }

            private set { _bReserved = value; }
        }

        /// <summary>
        /// Serial Number Qty
        /// </summary>
        public decimal Qty
        {
            get { return _dQty; }

            private set { _dQty = value; }
        }

        #region IComparable Members

        /// <summary>
        /// Compare 2 serialnumbers. To be used for sorting!
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public int CompareTo(object x)
        {
            // Orders by serial text with string comparison, so "B10" sorts before "B9". An
            // argument that is not a SerialNumber fails on the cast.
            return SN.CompareTo(((SerialNumber)x).SN);
        }

        #endregion
    }

    public class SerialAvailabilityForm : EnvironmentAwareForm
    {
        #region UI Members

        private System.Windows.Forms.Label lblItemNumber;
        private System.Windows.Forms.Label lblItemDescription;
        private System.Windows.Forms.StatusBar sbLocation;
        private System.Windows.Forms.ListView lvSerialNumbers;
        private System.Windows.Forms.ColumnHeader colSerialNumber;
        private System.Windows.Forms.ColumnHeader colReserved;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miCancel;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.ColumnHeader colQty;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="itemNumber"></param>
        /// <param name="sItemDescr"></param>
        /// <param name="alSerialNumbers"></param>
        /// <param name="location"></param>
        public SerialAvailabilityForm(string itemNumber,
                                        string sItemDescr,
                                        ArrayList alSerialNumbers,
                                        string location)
            : base()
        {
            InitializeComponent();

            // Add to our list, sort in the process!
            this.lvSerialNumbers.BeginUpdate();
            // Removes the placeholder row that InitializeComponent adds from resources.
            this.lvSerialNumbers.Items.Clear();

            // Sorts the caller's ArrayList in place through SerialNumber.CompareTo; every element
            // must be a SerialNumber, both for the sort and for the loop below.
            alSerialNumbers.Sort();

            foreach (SerialNumber sn in alSerialNumbers)
            {
                ListViewItem lvi = new ListViewItem(sn.SN);
                // Add QTY subItem
                lvi.SubItems.Add(sn.Qty.ToString());

                // Unreserved serials get no third subitem, which leaves the Reserved column blank
                // in that row.
                if (sn.Reserved)
                    lvi.SubItems.Add("Yes");

                this.lvSerialNumbers.Items.Add(lvi);
            }

            // Pairs with the BeginUpdate above so the list redraws once after all rows are added.
            this.lvSerialNumbers.EndUpdate();

            // Load the item & serial number
            this.lblItemNumber.Text = itemNumber;
            this.lblItemDescription.Text = sItemDescr;
            this.sbLocation.Text = location;
        }

        /// <summary>
        /// Returns the serial number currently selected inside the serial list view
        /// </summary>
        /// <returns></returns>
        public string getSelectedLotSerial()
        {
            string lot = "";

            // With nothing selected the result stays an empty string; otherwise only the first
            // selected row's serial text is returned.
            if (this.lvSerialNumbers.SelectedIndices.Count > 0)
            {
                ListViewItem lvi = this.lvSerialNumbers.Items[this.lvSerialNumbers.SelectedIndices[0]];
                lot = lvi.Text;
            }

            return lot;
        }

        #endregion

        #region UI Event Handlers

        private void miClose_Click(object sender, System.EventArgs e)
        {
            // miCancel is wired to this handler in InitializeComponent.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void miOK_Click(object sender, System.EventArgs e)
        {
            // OK is set even when no row is selected, and getSelectedLotSerial then returns an
            // empty string.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        #region Dispose Method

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

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialAvailabilityForm));
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem();
			this.lblItemNumber = new System.Windows.Forms.Label();
			this.lblItemDescription = new System.Windows.Forms.Label();
			this.sbLocation = new System.Windows.Forms.StatusBar();
			this.lvSerialNumbers = new System.Windows.Forms.ListView();
			this.colSerialNumber = new System.Windows.Forms.ColumnHeader();
			this.colQty = new System.Windows.Forms.ColumnHeader();
			this.colReserved = new System.Windows.Forms.ColumnHeader();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miCancel = new System.Windows.Forms.MenuItem();
			this.miOK = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// lblItemNumber
			// 
			resources.ApplyResources(this.lblItemNumber, "lblItemNumber");
			this.lblItemNumber.Name = "lblItemNumber";
			// 
			// lblItemDescription
			// 
			resources.ApplyResources(this.lblItemDescription, "lblItemDescription");
			this.lblItemDescription.Name = "lblItemDescription";
			// 
			// sbLocation
			// 
			resources.ApplyResources(this.sbLocation, "sbLocation");
			this.sbLocation.Name = "sbLocation";
			// 
			// lvSerialNumbers
			// 
			resources.ApplyResources(this.lvSerialNumbers, "lvSerialNumbers");
			this.lvSerialNumbers.Columns.Add(this.colSerialNumber);
			this.lvSerialNumbers.Columns.Add(this.colQty);
			this.lvSerialNumbers.Columns.Add(this.colReserved);
			this.lvSerialNumbers.FullRowSelect = true;
			resources.ApplyResources(listViewItem3, "listViewItem3");
			listViewItem3.Text = resources.GetString("lvSerialNumbers.Items");
			this.lvSerialNumbers.Items.Add(listViewItem3);
			this.lvSerialNumbers.Name = "lvSerialNumbers";
			this.lvSerialNumbers.View = View.Details;
			// 
			// colSerialNumber
			// 
			resources.ApplyResources(this.colSerialNumber, "colSerialNumber");
			// 
			// colQty
			// 
			resources.ApplyResources(this.colQty, "colQty");
			// 
			// colReserved
			// 
			resources.ApplyResources(this.colReserved, "colReserved");
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miCancel);
			this.mainMenu1.MenuItems.Add(this.miOK);
			// 
			// miCancel
			// 
			resources.ApplyResources(this.miCancel, "miCancel");
			this.miCancel.Click += new System.EventHandler(this.miClose_Click);
			// 
			// miOK
			// 
			resources.ApplyResources(this.miOK, "miOK");
			this.miOK.Click += new System.EventHandler(this.miOK_Click);
			// 
			// SerialAvailabilityForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.lvSerialNumbers);
			this.Controls.Add(this.sbLocation);
			this.Controls.Add(this.lblItemDescription);
			this.Controls.Add(this.lblItemNumber);
			this.Menu = this.mainMenu1;
			this.Name = "SerialAvailabilityForm";
			this.ResumeLayout(false);
		}

        #endregion

    }
}
