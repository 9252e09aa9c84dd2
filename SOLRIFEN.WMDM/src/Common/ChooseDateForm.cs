/*
 * A dialog that picks one date from a month calendar, a text box or a scanned barcode, and returns
 * it through SelectedDate with DialogResult OK or Cancel. The text box and calendar mirror each
 * other. Typing parses the text and moves the calendar, and a calendar change writes the short
 * date back into the box. The _bSetByTB flag stops that write-back while the user is typing. Item
 * barcodes supply their expiration date, text-only barcodes are parsed as a date, and Enter or
 * Escape act as OK or Cancel.
 */
using System;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Common
{
    public class ChooseDateForm : WMDMStandardFormBase
    {
        /// <summary>
        /// True only while edtCurrentExpDate_TextChanged is moving the calendar, so
        /// monthCalendar1_DateChanged leaves the typed text as it is instead of reformatting it.
        /// </summary>
        private bool _bSetByTB;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.MenuItem miCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MonthCalendar monthCalendar1;
        private System.Windows.Forms.TextBox edtCurrentExpDate;
        public string Title { get { return this.Text; } set { this.Text = value; } }
        /// <summary>
        /// Setting writes the short-date text into the box, which fires
        /// edtCurrentExpDate_TextChanged and parses it back into the calendar.
        /// </summary>
        public DateTime SelectedDate { get { return monthCalendar1.SelectionStart; } set { monthCalendar1.SelectionStart = value; this.edtCurrentExpDate.Text = monthCalendar1.SelectionStart.ToShortDateString(); } }

        private System.ComponentModel.IContainer components = null;

        public ChooseDateForm()
        {
            InitializeComponent();
        }

        private void doCancel()
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void doOK()
        {

            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void miOK_Click(object sender, EventArgs e)
        {
            doOK();
        }

        private void miCancel_Click(object sender, EventArgs e)
        {
            doCancel();
        }


        /// <summary>
        /// Attached to the calendar, the text box and the form, so Enter confirms and Escape
        /// cancels whichever of them has focus.
        /// </summary>
        private void frmDateSelect_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                this.doOK();
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.doCancel();
            }
        }

        private void monthCalendar1_DateChanged(object sender, System.Windows.Forms.DateRangeEventArgs e)
        {
            try
            {
                if (!_bSetByTB)
                {
                    this.edtCurrentExpDate.Text = monthCalendar1.SelectionStart.ToShortDateString();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void frmDateSelect_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {

        }

        /// <summary>
        /// A scan that yields no barcode object is ignored. Any recognized barcode sets the
        /// calendar, and falls back to today when no date can be read, such as an item barcode with
        /// an empty expiration date or a barcode of another type.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                var bc = BarcodeFactory.getBarcode(barcode, false);
                if (bc != null)
                {
                    DateTime expdate = DateTime.Today.Date;
                    if (bc is ItemBarcode)
                    {
                        ItemBarcode bcItem = bc as ItemBarcode;
                        if (!string.IsNullOrEmpty(bcItem.ExpirationDate))
                        {
                            expdate = CommonFunctions.GetMultiLanguageDateTime(bcItem.ExpirationDate, true);
                        }
                    }
                    else if (bc is TextOnlyBarcode)
                    {
                        // The whole scanned text is treated as the date string.
                        string expdatetext = (bc as TextOnlyBarcode).OriginalBarcode;
                        if (!string.IsNullOrEmpty(expdatetext))
                        {
                            expdate = CommonFunctions.GetMultiLanguageDateTime(expdatetext, true);
                        }
                    }
                    // When this changes the selection, DateChanged copies the new date into the
                    // text box.
                    monthCalendar1.SelectionStart = expdate;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed date conversion, is only logged, and the
                // calendar keeps its previous date because it is assigned only after parsing.
                Loggy.Log.ErrorFormat("scanned barcode is not a date [{0}]", barcode);
                Loggy.Log.Error(ex);
            }
        }

        private void edtCurrentExpDate_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Empty text is skipped, and an exception from parsing is only logged, so the
                // calendar keeps its last date while an entry is incomplete.
                if (!string.IsNullOrEmpty(edtCurrentExpDate.Text))
                {
                    DateTime expdate = CommonFunctions.GetMultiLanguageDateTime(edtCurrentExpDate.Text, true);
                    // The flag brackets the assignment so that the DateChanged it raises does not
                    // rewrite the box being edited.
                    _bSetByTB = true;
                    monthCalendar1.SelectionStart = expdate;
                    _bSetByTB = false;
                }
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }
        }

        private void edtCurrentExpDate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The calendar allows a single selected day and hides the today marker and circle.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseDateForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
            this.edtCurrentExpDate = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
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
            // panel1
            // 
            this.panel1.Controls.Add(this.monthCalendar1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // monthCalendar1
            // 
            resources.ApplyResources(this.monthCalendar1, "monthCalendar1");
            this.monthCalendar1.MaxSelectionCount = 1;
            this.monthCalendar1.Name = "monthCalendar1";
            this.monthCalendar1.ShowToday = false;
            this.monthCalendar1.ShowTodayCircle = false;
            this.monthCalendar1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDateSelect_KeyDown);
            this.monthCalendar1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmDateSelect_KeyPress);
            this.monthCalendar1.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.monthCalendar1_DateChanged);
            // 
            // edtCurrentExpDate
            // 
            resources.ApplyResources(this.edtCurrentExpDate, "edtCurrentExpDate");
            this.edtCurrentExpDate.Name = "edtCurrentExpDate";
            this.edtCurrentExpDate.TextChanged += new System.EventHandler(this.edtCurrentExpDate_TextChanged);
            this.edtCurrentExpDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDateSelect_KeyDown);
            this.edtCurrentExpDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmDateSelect_KeyPress);
            this.edtCurrentExpDate.Validating += new System.ComponentModel.CancelEventHandler(this.edtCurrentExpDate_Validating);
            // 
            // ChooseDateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.edtCurrentExpDate);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Name = "ChooseDateForm";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmDateSelect_KeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDateSelect_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
