/*
 * Shows and edits the stored properties of one license plate in a three-page tabbed dialog, then
 * writes changes back through LPDataManager. The constructor fixes the numeric ranges. OnFirstLoad
 * must run before DoOk, because it fetches the row, fills the unit-of-measure lists and the unit
 * rate map, and loads the controls. Event handlers keep the shipment cubage derived from the
 * dimensions and unit rates, and tie the EDI sent-date picker to the chosen EDI status. DoOk
 * copies back only controls that are not read-only, plus the status and unit texts; a SHIPPED
 * plate has its shipment fields locked at load.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using SOLRIFEN.WMDM.Common.LicensePlating;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.LicensePlating
{
    /// <summary>
    /// Nothing is fetched in the constructor; OnFirstLoad does all the loading, so until it runs
    /// the controls hold only the defaults set below.
    /// </summary>
    public class LicensePlatePropertiesForm : EnvironmentAwareForm
    {
        /// <summary>
        /// InitializeComponent has to run first so the controls exist and so the settings below
        /// override the designer's values. For example, tbLPHeight is created with AllowNegatives
        /// true and ends up false. An empty licensePlateNumber means OnFirstLoad loads nothing.
        /// </summary>
        public LicensePlatePropertiesForm(string licensePlateNumber, string licensePlateDesc, LPDocument.LicensePLateStatus licensePLateStatus)
        {
            InitializeComponent();

            licensePlateNo = licensePlateNumber;

            // Every numeric box below gets the range 0 to 999999, no negatives, a start value of
            // zero and two decimal places. The bounds are copied once, so setting MaxValue or
            // MinValue later does not reach the boxes.
            MaxValue = 999999M;
            MinValue = 0M;

            // OnFirstLoad reads this to decide whether the shipment fields are locked, so it must
            // be set before loading.
            LicensePLateStatus = licensePLateStatus;

            this.tbShipmentLength.MinValue = MinValue;
            this.tbShipmentLength.MaxValue = MaxValue;
            this.tbShipmentLength.AllowNegatives = false;
            this.tbShipmentLength.DecimalValue = (decimal)0.0;
            tbShipmentLength.DecimalPlaces = 2;


            this.tbShipmentWidth.MinValue = MinValue;
            this.tbShipmentWidth.MaxValue = MaxValue;
            this.tbShipmentWidth.AllowNegatives = false;
            this.tbShipmentWidth.DecimalValue = (decimal)0.0;
            tbShipmentWidth.DecimalPlaces = 2;


            this.tbShipmentHeight.MinValue = MinValue;
            this.tbShipmentHeight.MaxValue = MaxValue;
            this.tbShipmentHeight.AllowNegatives = false;
            this.tbShipmentHeight.DecimalValue = (decimal)0.0;
            tbShipmentHeight.DecimalPlaces = 2;



            this.tbLPLength.MinValue = MinValue;
            this.tbLPLength.MaxValue = MaxValue;
            this.tbLPLength.AllowNegatives = false;
            this.tbLPLength.DecimalValue = (decimal)0.0;
            tbLPLength.DecimalPlaces = 2;


            this.tbLPWidth.MinValue = MinValue;
            this.tbLPWidth.MaxValue = MaxValue;
            this.tbLPWidth.AllowNegatives = false;
            this.tbLPWidth.DecimalValue = (decimal)0.0;
            tbLPWidth.DecimalPlaces = 2;


            this.tbLPHeight.MinValue = MinValue;
            this.tbLPHeight.MaxValue = MaxValue;
            this.tbLPHeight.AllowNegatives = false;
            this.tbLPHeight.DecimalValue = (decimal)0.0;
            tbLPHeight.DecimalPlaces = 2;


            this.tbShipmentGrossWeight.MinValue = MinValue;
            this.tbShipmentGrossWeight.MaxValue = MaxValue;
            this.tbShipmentGrossWeight.AllowNegatives = false;
            this.tbShipmentGrossWeight.DecimalValue = (decimal)0.0;
            tbShipmentGrossWeight.DecimalPlaces = 2;


            this.tbShipmentNetWeight.MinValue = MinValue;
            this.tbShipmentNetWeight.MaxValue = MaxValue;
            this.tbShipmentNetWeight.AllowNegatives = false;
            this.tbShipmentNetWeight.DecimalValue = (decimal)0.0;
            tbShipmentNetWeight.DecimalPlaces = 2;


            this.tbShipmentCubage.MinValue = MinValue;
            this.tbShipmentCubage.MaxValue = MaxValue;
            this.tbShipmentCubage.AllowNegatives = false;
            this.tbShipmentCubage.DecimalValue = (decimal)0.0;
            tbShipmentCubage.DecimalPlaces = 2;


            this.tbMaxWeight.MinValue = MinValue;
            this.tbMaxWeight.MaxValue = MaxValue;
            this.tbMaxWeight.AllowNegatives = false;
            this.tbMaxWeight.DecimalValue = (decimal)0.0;
            tbMaxWeight.DecimalPlaces = 2;


            this.tbMinWeight.MinValue = MinValue;
            this.tbMinWeight.MaxValue = MaxValue;
            this.tbMinWeight.AllowNegatives = false;
            this.tbMinWeight.DecimalValue = (decimal)0.0;
            tbMinWeight.DecimalPlaces = 2;


            this.tbMaxCubage.MinValue = MinValue;
            this.tbMaxCubage.MaxValue = MaxValue;
            this.tbMaxCubage.AllowNegatives = false;
            this.tbMaxCubage.DecimalValue = (decimal)0.0;
            tbMaxCubage.DecimalPlaces = 2;


            this.tbMinCubage.MinValue = MinValue;
            this.tbMinCubage.MaxValue = MaxValue;
            this.tbMinCubage.AllowNegatives = false;
            this.tbMinCubage.DecimalValue = (decimal)0.0;
            tbMinCubage.DecimalPlaces = 2;
        }

        /// <summary>
        /// Fetched in OnFirstLoad. It stays null when the plate number is empty or the fetch
        /// returns nothing, and then DoOk saves nothing.
        /// </summary>
        private NavDataSet licensePlateProperties = null;
        /// <summary>
        /// First row of the LPProperties table. OnFirstLoad fills the controls from it, and DoOk
        /// writes edits into the same row before handing it to UpdateLPProperties.
        /// </summary>
        private DataRow propertiesRow = null;
        string licensePlateNo = string.Empty;
        string licensePlateDescription = string.Empty;
        /// <summary>
        /// Stored shipment date text, kept so dpShipmentDate_ValueChanged can put the picker back
        /// to it; an empty string keeps the picker blank.
        /// </summary>
        string originalShipmentDate = string.Empty;
        /// <summary>
        /// Stored EDI sent date and status as loaded. cbEDIStatus_SelectedIndexChanged compares the
        /// current choice against them to decide whether to stamp the current time, restore the
        /// stored date or blank the picker.
        /// </summary>
        string oringinalEDISentDate = string.Empty;
        EDISentStatus oringinalEDIStatus = EDISentStatus.None;
        /// <summary>
        /// Raw split of the EdiStatus column's option string, empty entries included, so each
        /// entry's position equals the integer stored in the row.
        /// </summary>
        string[] ediChoiceList = new string[0];
        /// <summary>
        /// Maps each UOM code to its QtyPerUOM rate for every row of the UOM table, whatever its
        /// category. A repeated code keeps the last row's rate; updateShipmentCubage reads this
        /// map.
        /// </summary>
        Dictionary<string, decimal> dimensionsUOM = new Dictionary<string, decimal>();
        /// <summary>
        /// Empty until getDateTimeFormat runs at the end of loading; while it is empty, the picker
        /// handlers fall back to the short date format.
        /// </summary>
        string dateTimeFormat = string.Empty;

        private void miCancel_Click(object sender, EventArgs e)
        {
            DoCancel();

        }

        /// <summary>
        /// The menu item and the Enter key both go through DoOk.
        /// </summary>
        private void miOK_Click(object sender, EventArgs e)
        {
            DoOk();
        }

        /// <summary>
        /// Writes the edited values into propertiesRow, saves it and closes with OK. Each guarded
        /// copy runs only when its control is editable, so fields made read-only by the designer or
        /// by the SHIPPED lock keep their stored values. The EDI status and the four unit texts are
        /// always written. If propertiesRow is null, nothing is saved but the dialog still closes
        /// with OK. Any exception, including one from the save, goes to the exception handler and
        /// the dialog stays open, because DialogResult and Close are skipped.
        /// </summary>
        public void DoOk()
        {
           
            try
            {
                if (null != propertiesRow)
                {
                    // The three current-value boxes are read-only from the designer, so in this
                    // form they are normally not written back.
                    if (false == this.tbCurrentItemCount.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.CurrentItemCount, this.tbCurrentItemCount.DecimalValue);
                    }

                    if (false == this.tbCurrentNetWeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.CurrentNetWeight, this.tbCurrentNetWeight.DecimalValue);
                    }

                    if (false == this.tbCurrentGrossWeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.CurrentGrossWeight, this.tbCurrentGrossWeight.DecimalValue);
                    }

                    // tbShipmentNo and tbShipmentTrackingNo are also read-only from the designer,
                    // so these copies normally do not run.
                    if (false == this.tbShipmentNo.ReadOnly)
                    {
                        NavTable.SetStringValue(propertiesRow, NavTable.ShipmentNo, this.tbShipmentNo.Text);
                    }

                    if (false == this.tbShipmentNetWeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ShipmentNetWeight, this.tbShipmentNetWeight.DecimalValue);
                    }

                    if (false == this.tbShipmentGrossWeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ShipmentGrossWeight, this.tbShipmentGrossWeight.DecimalValue);
                    }

                    if (false == this.tbShipmentCubage.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ShipmentCubage, this.tbShipmentCubage.DecimalValue);
                    }

                    if (false == this.tbShipmentTrackingNo.ReadOnly)
                    {
                        NavTable.SetStringValue(propertiesRow, NavTable.ShipmentTrackingNo, this.tbShipmentTrackingNo.Text);
                    }

                    if (false == this.tbPackageTrackingNo.ReadOnly)
                    {
                        NavTable.SetStringValue(propertiesRow, NavTable.PackageTrackingNo, this.tbPackageTrackingNo.Text);
                    }

                    // The EDI sent date is written only while the chosen status is Sent (position 9
                    // of the full option list). With any other status, the row keeps its stored sent date.
                    if ((int)EDISentStatus.Sent == Array.IndexOf(ediChoiceList, this.cbEDIStatus.SelectedItem))
                    {
                        // ToShortDateString uses the current thread culture's short pattern, so
                        // the stored text follows that culture rather than dateTimeFormat.
                        NavTable.SetStringValue(propertiesRow, NavTable.EdiSentDate, this.dpEDISentDate.Value.ToShortDateString());
                    }
              
                    if (false == this.tbShipmentLength.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ShipmentLength, this.tbShipmentLength.DecimalValue);
                    }

                    if (false == this.tbShipmentWidth.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ShipmentWidth, this.tbShipmentWidth.DecimalValue);
                    }

                    if (false == this.tbShipmentHeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ShipmentHeight, this.tbShipmentHeight.DecimalValue);
                    }

                    if (false == this.tbLPLength.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ColLength, this.tbLPLength.DecimalValue);
                    }

                    if (false == this.tbLPWidth.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ColWidth, this.tbLPWidth.DecimalValue);
                    }

                    if (false == this.tbLPHeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.ColHeight, this.tbLPHeight.DecimalValue);
                    }

                    if (false == this.tbMaxWeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.MaxWeight, this.tbMaxWeight.DecimalValue);
                    }

                    if (false == this.tbMinWeight.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.MinWeight, this.tbMinWeight.DecimalValue);
                    }

                    if (false == this.tbMaxCubage.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.MaxCubage, this.tbMaxCubage.DecimalValue);
                    }

                    if (false == this.tbMinCubage.ReadOnly)
                    {
                        NavTable.SetDecimalValue(propertiesRow, NavTable.MinCubage, this.tbMinCubage.DecimalValue);
                    }

                    // These assignments run even for a SHIPPED plate whose unit combos are
                    // disabled, and an empty combo passes an empty string. The status is stored as
                    // the displayed choice text. No shipment date is written anywhere in this
                    // method.
                    NavTable.SetStringValue(propertiesRow, NavTable.EdiStatus, this.cbEDIStatus.Text);

                    NavTable.SetStringValue(propertiesRow, NavTable.WeightUOM, this.cbLPWeightUOM.Text);

                    NavTable.SetStringValue(propertiesRow, NavTable.SPDimensionUOM, this.cbShipmentDimensionsUOM.Text);

                    NavTable.SetStringValue(propertiesRow, NavTable.CubageUOM, this.cbShipmentCubageUOM.Text);

                    NavTable.SetStringValue(propertiesRow, NavTable.LPDimensionUOM, this.cbLPDimensionUOM.Text);

                    // Saves the whole row under the plate number given to the constructor.
                    LPDataManager.getInstance().UpdateLPProperties(licensePlateNo, propertiesRow);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
            
        }

        /// <summary>
        /// Closes with Cancel without touching propertiesRow. Edits live only in the controls until
        /// DoOk copies them, so nothing needs undoing.
        /// </summary>
        private void DoCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Upper bound the constructor applies to each numeric box; the setter only stores the
        /// field.
        /// </summary>
        private decimal maxValue;

        public decimal MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }
        /// <summary>
        /// Lower bound the constructor applies to each numeric box; like MaxValue, changing it
        /// later affects no control.
        /// </summary>
        private decimal minValue;

        public decimal MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }
        private SOLRIFEN.WMDM.LicensePlating.LPDocument.LicensePLateStatus plateStatus;

        /// <summary>
        /// Plate status from the caller; OnFirstLoad compares it with SHIPPED.
        /// </summary>
        public SOLRIFEN.WMDM.LicensePlating.LPDocument.LicensePLateStatus LicensePLateStatus
        {
            get
            {
                return this.plateStatus;
            }
            set
            {
                this.plateStatus = value;
            }
        }


        /// <summary>
        /// Fills the form in a fixed order: unit lists and rates first, then the row's values, then
        /// the EDI choices and unit texts, then the SHIPPED lock, and last the date format. With an
        /// empty plate number or no dataset, only the focus step runs. Any exception is logged and
        /// loading stops where it failed, leaving later controls at their constructor defaults.
        /// </summary>
        public override void OnFirstLoad()
        {
            try
            {
                if (false == string.IsNullOrEmpty(this.licensePlateNo))
                {
                    this.licensePlateProperties = LPDataManager.getInstance().getLPProperties(licensePlateNo);
                }

                if (null != licensePlateProperties)
                {
                    // Reads the unit-of-measure list with an empty parameter table. A missing
                    // dataset or UOM table only leaves the unit combos and the rate map empty, and
                    // loading goes on.
                    NavDataSet uomList = MiscDataManager.getInstance().getDataSet(NavLocation.ViewUnitOfMeasurementList, new Hashtable(), false);

                    if (null != uomList)
                    {
                        NavTable uomTable = uomList.getTableByName("UOM");

                        if (null != uomTable)
                        {
                            foreach (DataRow uomRow in uomTable.Rows)
                            {
                                string uomCode = NavTable.GetStringValue(uomRow, NavTable.UomCode);
                                decimal qtyPerUOM = NavTable.GetDecimalValue(uomRow, NavTable.QtyPerUOM);
                                WMDMUnifOfMeasureCategory uomCategory = NavTable.GetUOMCategory(uomRow);

                                // Length units feed both dimension combos, weight units the weight
                                // combo and capacity units the cubage combo. Other categories only
                                // enter the rate map below.
                                if (WMDMUnifOfMeasureCategory.Length == uomCategory)
                                {
                                    cbLPDimensionUOM.Items.Add(uomCode);
                                    cbShipmentDimensionsUOM.Items.Add(uomCode);
                                }
                                else if (WMDMUnifOfMeasureCategory.Weight == uomCategory)
                                {
                                    cbLPWeightUOM.Items.Add(uomCode);
                                }
                                else if (WMDMUnifOfMeasureCategory.Capacity == uomCategory)
                                {
                                    cbShipmentCubageUOM.Items.Add(uomCode);
                                }

                                dimensionsUOM[uomCode] = qtyPerUOM;
                            }
                        }
                    }

                    NavTable table = licensePlateProperties.getTableByName("LPProperties");

                    if (null != table)
                    {
                        // Rows[0] throws when the table has no rows; the catch at the end logs it
                        // and the controls stay unfilled.
                        propertiesRow = table.Rows[0];

                        if (null != propertiesRow)
                        {
                            this.tbCurrentItemCount.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.CurrentItemCount);
                            this.tbCurrentNetWeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.CurrentNetWeight);
                            this.tbCurrentGrossWeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.CurrentGrossWeight);

                            originalShipmentDate = NavTable.GetStringValue(propertiesRow, NavTable.ShipmentDate);
                            if (false == string.IsNullOrEmpty(originalShipmentDate))
                            {
                                // On the first load dateTimeFormat is still empty, because
                                // getDateTimeFormat runs at the end of this method, so the short
                                // format is set here.
                                if (!string.IsNullOrEmpty(dateTimeFormat))
                                    this.dpShipmentDate.CustomFormat = dateTimeFormat;
                                else
                                    this.dpShipmentDate.Format = DateTimePickerFormat.Short;
                  
                                this.dpShipmentDate.Value = CommonFunctions.GetMultiLanguageDateTime(originalShipmentDate);
                            }
                            else
                            {
                                // The designer gives the picker a Custom format, so a single-space
                                // custom format shows it blank while no date is stored.
                                this.dpShipmentDate.CustomFormat = " ";                              
                            }
                            this.tbShipmentNo.Text = NavTable.GetStringValue(propertiesRow, NavTable.ShipmentNo);
                            this.tbShipmentNetWeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ShipmentNetWeight);
                            this.tbShipmentGrossWeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ShipmentGrossWeight);
                            this.tbShipmentCubage.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ShipmentCubage);
                            this.tbShipmentTrackingNo.Text = NavTable.GetStringValue(propertiesRow, NavTable.ShipmentTrackingNo);
                            this.tbPackageTrackingNo.Text = NavTable.GetStringValue(propertiesRow, NavTable.PackageTrackingNo);
                            oringinalEDISentDate = NavTable.GetStringValue(propertiesRow, NavTable.EdiSentDate);
                            if (false == string.IsNullOrEmpty(oringinalEDISentDate))
                            {
                                this.dpEDISentDate.Value = CommonFunctions.GetMultiLanguageDateTime(oringinalEDISentDate);
                            }
                            else
                            {
                                this.dpEDISentDate.CustomFormat = " ";
                            }
                            this.tbShipmentLength.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ShipmentLength);
                            this.tbShipmentWidth.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ShipmentWidth);
                            this.tbShipmentHeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ShipmentHeight);
                            this.tbMaxWeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.MaxWeight);
                            this.tbMinWeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.MinWeight);
                            this.tbMaxCubage.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.MaxCubage);
                            this.tbMinCubage.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.MinCubage);
                            this.tbLPLength.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ColLength);
                            this.tbLPWidth.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ColWidth);
                            this.tbLPHeight.DecimalValue = NavTable.GetDecimalValue(propertiesRow, NavTable.ColHeight); ;

                            // The status choices come from the option string of the EdiStatus
                            // column itself. If the column is missing, the status combo stays
                            // empty and the four unit combos get no text either, since those
                            // assignments sit inside this block.
                            int optionColIndex = table.getColumnIndexByName(NavTable.EdiStatus);

                            if (optionColIndex >= 0)
                            {
                                DataColumn valueOptions = table.Columns[optionColIndex];

                                string optionString = NavTable.GetOptionString(valueOptions);
                                // Split keeps empty entries; they are skipped for the combo but
                                // kept in ediChoiceList, so combo positions can differ from stored
                                // values. The option string A,,B gives ediChoiceList {A, empty, B}
                                // but combo items A and B, so B has combo index 1 and list index
                                // 2. That is why choices are located with Array.IndexOf over
                                // ediChoiceList rather than with SelectedIndex.
                                string[] choiceList = ediChoiceList = optionString.Split(',');

                                foreach(string choice in choiceList)
                                {
                                    if(false == string.IsNullOrEmpty(choice))
                                    {
                                        this.cbEDIStatus.Items.Add(choice);
                                    }
                                }

                                // The stored integer indexes the split list, and a value outside
                                // it throws, which the catch logs. The same integer, cast to
                                // EDISentStatus, is kept as the original status.
                                this.cbEDIStatus.Text = choiceList[Convert.ToInt32(propertiesRow[valueOptions])];
                                oringinalEDIStatus = (EDISentStatus)Convert.ToInt32(propertiesRow[valueOptions]);

                                this.cbLPWeightUOM.Text = NavTable.GetStringValue(propertiesRow, NavTable.WeightUOM);

                                this.cbShipmentDimensionsUOM.Text = NavTable.GetStringValue(propertiesRow, NavTable.SPDimensionUOM);

                                this.cbShipmentCubageUOM.Text = NavTable.GetStringValue(propertiesRow, NavTable.CubageUOM);

                                this.cbLPDimensionUOM.Text = NavTable.GetStringValue(propertiesRow, NavTable.LPDimensionUOM);
                                
                            }

                            // Locks the shipment measurements, weights, cubage, tracking numbers
                            // and shipment units, so DoOk skips those fields. The license plate
                            // and EDI pages stay editable.
                            if (LPDocument.LicensePLateStatus.SHIPPED == this.LicensePLateStatus)
                            {
                                this.tbShipmentNetWeight.ReadOnly = true;
                                this.tbShipmentGrossWeight.ReadOnly = true;
                                this.tbShipmentCubage.ReadOnly = true;
                                this.tbShipmentTrackingNo.ReadOnly = true;
                                this.tbPackageTrackingNo.ReadOnly = true;
                                this.tbShipmentLength.ReadOnly = true;
                                this.tbShipmentWidth.ReadOnly = true;
                                this.tbShipmentHeight.ReadOnly = true;
                                this.cbShipmentCubageUOM.Enabled = false;
                                this.cbShipmentDimensionsUOM.Enabled = false;
                            }
                        }
                    }
                    // Runs last, so the format only affects later picker updates made by the
                    // ValueChanged and status handlers.
                    getDateTimeFormat();
                }

                // Puts the cursor in the item count box and selects its text; this runs even when
                // nothing was loaded.
                this.tbCurrentItemCount.Focus();
                this.tbCurrentItemCount.SelectAll();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }

        /// <summary>
        /// Takes the culture from ConfigManager, falling back to the thread's current culture, and
        /// uses its sortable pattern. In .NET that pattern is the same ISO 8601 style for every
        /// culture: year, month and day, a T, then hours, minutes and seconds. The pickers show
        /// that form once this has run.
        /// </summary>
        private void getDateTimeFormat()
        {
            CultureInfo specificCulture = ConfigManager.Instance.GetSpecificDateTimeCulture();

            if (null == specificCulture)
            {
                specificCulture = Thread.CurrentThread.CurrentCulture;
            }
            dateTimeFormat = specificCulture.DateTimeFormat.SortableDateTimePattern;
        }

        /// <summary>
        /// Any change of value replaces the blank single-space format with the real one, so a blank
        /// picker becomes readable as soon as a date is put in it.
        /// </summary>
        private void dpEDISentDate_ValueChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(dateTimeFormat))
                this.dpEDISentDate.CustomFormat = dateTimeFormat;
            else
                this.dpEDISentDate.Format = DateTimePickerFormat.Short;
        }

        /// <summary>
        /// Applies the format and then puts the value back to the stored shipment date, so a user's
        /// pick is undone at once. The reset raises ValueChanged once more, but assigning the same
        /// value again raises nothing, so the nested call ends there. With no stored date, the
        /// picker is blanked again.
        /// </summary>
        private void dpShipmentDate_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(dateTimeFormat))
                    this.dpShipmentDate.CustomFormat = dateTimeFormat;
                else
                    this.dpShipmentDate.Format = DateTimePickerFormat.Short;

                if (false == string.IsNullOrEmpty(originalShipmentDate))
                {    
                    this.dpShipmentDate.Value = CommonFunctions.GetMultiLanguageDateTime(originalShipmentDate);
                }
                else
                {
                    this.dpShipmentDate.CustomFormat = " ";
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }

        /// <summary>
        /// Keeps the sent-date picker in line with the chosen status by comparing the choice with
        /// the status and date loaded from the row. Only the display changes here; DoOk decides
        /// what is written.
        /// </summary>
        private void cbEDIStatus_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                if (!string.IsNullOrEmpty(dateTimeFormat))
                    this.dpEDISentDate.CustomFormat = dateTimeFormat;
                else
                    this.dpEDISentDate.Format = DateTimePickerFormat.Short;

                //If the EDI Sent status was changed from anything else to Sent, then set todays date (and time) as the Sent Date.
                if ((int)EDISentStatus.Sent == Array.IndexOf(ediChoiceList, this.cbEDIStatus.SelectedItem) && EDISentStatus.Sent != oringinalEDIStatus)
                {
                    //If there was no date provided.
                    if (string.IsNullOrEmpty(oringinalEDISentDate))
                    {
                        // Reached only when the choice is Sent, the row was not Sent and it held
                        // no sent date. The current time is turned into text with ToString and
                        // parsed back through GetMultiLanguageDateTime. If the row was not Sent
                        // but had a date, the picker keeps its value and only becomes visible.
                        this.dpEDISentDate.Value = CommonFunctions.GetMultiLanguageDateTime(DateTime.Now.ToString());
                    }
                }
           
                if ((int)EDISentStatus.Sent == Array.IndexOf(ediChoiceList, this.cbEDIStatus.SelectedItem) && EDISentStatus.Sent == oringinalEDIStatus)
                {
                    if (false == string.IsNullOrEmpty(oringinalEDISentDate))
                    {                  
                            // Choosing Sent on a plate loaded as Sent restores the stored date in
                            // place of any value picked meanwhile.
                            this.dpEDISentDate.Value = CommonFunctions.GetMultiLanguageDateTime(oringinalEDISentDate);
                    }
                }

                if ((int)EDISentStatus.Sent != Array.IndexOf(ediChoiceList, this.cbEDIStatus.SelectedItem))
                {
                    // Any other status blanks the picker but leaves its Value as it was; DoOk then
                    // writes no sent date.
                    this.dpEDISentDate.CustomFormat = " ";
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }

         }

        /// <summary>
        /// Recomputes the shipment cubage from the three shipment dimensions. Both unit texts must
        /// be non-empty and present in dimensionsUOM, otherwise nothing changes. Each dimension is
        /// scaled by the dimension unit's rate, the product is divided by the cubage unit's rate,
        /// and the result is rounded to the cubage box's two decimals. For 2, 3 and 4 with rates
        /// 0.5 and 0.125: 1 × 1.5 × 2 = 3, and 3 / 0.125 = 24.
        /// </summary>
        private void updateShipmentCubage()
        {
            try
            {
                if (false == string.IsNullOrEmpty(this.cbShipmentDimensionsUOM.Text) && false == string.IsNullOrEmpty(this.cbShipmentCubageUOM.Text))
                {
                    if (true == dimensionsUOM.ContainsKey(this.cbShipmentDimensionsUOM.Text) && true == dimensionsUOM.ContainsKey(this.cbShipmentCubageUOM.Text))
                    {
                        decimal dimUOMRate = dimensionsUOM[this.cbShipmentDimensionsUOM.Text];
                        decimal cubageUOMRate = dimensionsUOM[this.cbShipmentCubageUOM.Text];

                        decimal result = (this.tbShipmentLength.DecimalValue * dimUOMRate) * (this.tbShipmentWidth.DecimalValue * dimUOMRate) * (this.tbShipmentHeight.DecimalValue * dimUOMRate) / cubageUOMRate;

                        this.tbShipmentCubage.DecimalValue = Math.Round(result, this.tbShipmentCubage.DecimalPlaces);
                    }
                }
            }
            catch (Exception ex)
            {
                // A cubage rate of zero throws DivideByZeroException and a very large product
                // overflows decimal. Either one lands here and the cubage box keeps its old value.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Page order comes from InitializeComponent: 0 is the shipping page and 1 the license
        /// plate page; the EDI page gets no focus change.
        /// </summary>
        private void tbProperties_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (0 == this.tbProperties.SelectedIndex)
                {
                    this.tbShipmentGrossWeight.Focus();
                    this.tbShipmentGrossWeight.SelectAll();
                }
                else if (1 == this.tbProperties.SelectedIndex)
                {
                    this.tbLPLength.Focus();
                    this.tbLPLength.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Fires on every text change, so the cubage follows each keystroke in the three dimension
        /// boxes.
        /// </summary>
        private void tbShipmentLength_TextChanged(object sender, EventArgs e)
        {
            updateShipmentCubage();
        }

        private void tbShipmentWidth_TextChanged(object sender, EventArgs e)
        {
            updateShipmentCubage();
        }

        private void tbShipmentHeight_TextChanged(object sender, EventArgs e)
        {
            updateShipmentCubage();
        }

        /// <summary>
        /// Changing either unit recomputes the cubage with the new rates.
        /// </summary>
        private void cbShipmentDimensionsUOM_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateShipmentCubage();
        }

        private void cbShipmentCubageUOM_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateShipmentCubage();
        }

        /// <summary>
        /// Enter saves through DoOk and Escape cancels; other keys are ignored.
        /// </summary>
        private void LicensePlatePropertiesForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (Keys.Enter == e.KeyCode)
                {
                    DoOk();
                }
                else if (Keys.Escape == e.KeyCode)
                {
                    DoCancel();
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, applies localized text and layout from the resources, and wires the
        /// event handlers. The designer makes the current values, shipment number and shipment
        /// tracking number read-only, and gives both date pickers the Custom format that the
        /// single-space blank display relies on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicensePlatePropertiesForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.tpEDI = new System.Windows.Forms.TabPage();
            this.dpEDISentDate = new System.Windows.Forms.DateTimePicker();
            this.cbEDIStatus = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lbEDIStatus = new System.Windows.Forms.Label();
            this.tpLicensePlate = new System.Windows.Forms.TabPage();
            this.cbLPDimensionUOM = new System.Windows.Forms.ComboBox();
            this.tbLPHeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.tbLPWidth = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.tbLPLength = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbMinCubage = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.tbMaxCubage = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.tbMinWeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbMaxWeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbLPWeightUOM = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.tbCurrentItemCount = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.tbCurrentGrossWeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.tbCurrentNetWeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tpShipping = new System.Windows.Forms.TabPage();
            this.cbShipmentCubageUOM = new System.Windows.Forms.ComboBox();
            this.cbShipmentDimensionsUOM = new System.Windows.Forms.ComboBox();
            this.tbPackageTrackingNo = new System.Windows.Forms.TextBox();
            this.tbShipmentTrackingNo = new System.Windows.Forms.TextBox();
            this.dpShipmentDate = new System.Windows.Forms.DateTimePicker();
            this.tbShipmentNo = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.tbShipmentHeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.tbShipmentWidth = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.tbShipmentLength = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.tbShipmentCubage = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.tbShipmentGrossWeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.tbShipmentNetWeight = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.tbProperties = new System.Windows.Forms.TabControl();
            this.tpEDI.SuspendLayout();
            this.tpLicensePlate.SuspendLayout();
            this.tpShipping.SuspendLayout();
            this.tbProperties.SuspendLayout();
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
            // tpEDI
            // 
            resources.ApplyResources(this.tpEDI, "tpEDI");
            this.tpEDI.Controls.Add(this.dpEDISentDate);
            this.tpEDI.Controls.Add(this.cbEDIStatus);
            this.tpEDI.Controls.Add(this.label5);
            this.tpEDI.Controls.Add(this.lbEDIStatus);
            this.tpEDI.Name = "tpEDI";
            // 
            // dpEDISentDate
            // 
            resources.ApplyResources(this.dpEDISentDate, "dpEDISentDate");
            this.dpEDISentDate.CustomFormat = null;
            this.dpEDISentDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dpEDISentDate.Name = "dpEDISentDate";
            this.dpEDISentDate.Value = new System.DateTime(2014, 5, 28, 11, 12, 3, 0);
            this.dpEDISentDate.ValueChanged += new System.EventHandler(this.dpEDISentDate_ValueChanged);
            // 
            // cbEDIStatus
            // 
            resources.ApplyResources(this.cbEDIStatus, "cbEDIStatus");
            this.cbEDIStatus.Name = "cbEDIStatus";
            this.cbEDIStatus.SelectedIndexChanged += new System.EventHandler(this.cbEDIStatus_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // lbEDIStatus
            // 
            resources.ApplyResources(this.lbEDIStatus, "lbEDIStatus");
            this.lbEDIStatus.Name = "lbEDIStatus";
            // 
            // tpLicensePlate
            // 
            resources.ApplyResources(this.tpLicensePlate, "tpLicensePlate");
            this.tpLicensePlate.Controls.Add(this.cbLPDimensionUOM);
            this.tpLicensePlate.Controls.Add(this.tbLPHeight);
            this.tpLicensePlate.Controls.Add(this.tbLPWidth);
            this.tpLicensePlate.Controls.Add(this.tbLPLength);
            this.tpLicensePlate.Controls.Add(this.label1);
            this.tpLicensePlate.Controls.Add(this.label2);
            this.tpLicensePlate.Controls.Add(this.tbMinCubage);
            this.tpLicensePlate.Controls.Add(this.label11);
            this.tpLicensePlate.Controls.Add(this.tbMaxCubage);
            this.tpLicensePlate.Controls.Add(this.label10);
            this.tpLicensePlate.Controls.Add(this.tbMinWeight);
            this.tpLicensePlate.Controls.Add(this.label9);
            this.tpLicensePlate.Controls.Add(this.tbMaxWeight);
            this.tpLicensePlate.Controls.Add(this.label7);
            this.tpLicensePlate.Controls.Add(this.cbLPWeightUOM);
            this.tpLicensePlate.Controls.Add(this.label23);
            this.tpLicensePlate.Controls.Add(this.tbCurrentItemCount);
            this.tpLicensePlate.Controls.Add(this.label22);
            this.tpLicensePlate.Controls.Add(this.tbCurrentGrossWeight);
            this.tpLicensePlate.Controls.Add(this.label21);
            this.tpLicensePlate.Controls.Add(this.tbCurrentNetWeight);
            this.tpLicensePlate.Controls.Add(this.label4);
            this.tpLicensePlate.Name = "tpLicensePlate";
            // 
            // cbLPDimensionUOM
            // 
            resources.ApplyResources(this.cbLPDimensionUOM, "cbLPDimensionUOM");
            this.cbLPDimensionUOM.Name = "cbLPDimensionUOM";
            // 
            // tbLPHeight
            // 
            this.tbLPHeight.AcceptsReturn = true;
            this.tbLPHeight.AllowNegatives = true;
            resources.ApplyResources(this.tbLPHeight, "tbLPHeight");
            this.tbLPHeight.Name = "tbLPHeight";
            // 
            // tbLPWidth
            // 
            resources.ApplyResources(this.tbLPWidth, "tbLPWidth");
            this.tbLPWidth.Name = "tbLPWidth";
            // 
            // tbLPLength
            // 
            resources.ApplyResources(this.tbLPLength, "tbLPLength");
            this.tbLPLength.Name = "tbLPLength";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbMinCubage
            // 
            this.tbMinCubage.AcceptsTab = true;
            resources.ApplyResources(this.tbMinCubage, "tbMinCubage");
            this.tbMinCubage.Name = "tbMinCubage";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // tbMaxCubage
            // 
            resources.ApplyResources(this.tbMaxCubage, "tbMaxCubage");
            this.tbMaxCubage.Name = "tbMaxCubage";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // tbMinWeight
            // 
            resources.ApplyResources(this.tbMinWeight, "tbMinWeight");
            this.tbMinWeight.Name = "tbMinWeight";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // tbMaxWeight
            // 
            resources.ApplyResources(this.tbMaxWeight, "tbMaxWeight");
            this.tbMaxWeight.Name = "tbMaxWeight";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // cbLPWeightUOM
            // 
            resources.ApplyResources(this.cbLPWeightUOM, "cbLPWeightUOM");
            this.cbLPWeightUOM.Name = "cbLPWeightUOM";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // tbCurrentItemCount
            // 
            resources.ApplyResources(this.tbCurrentItemCount, "tbCurrentItemCount");
            this.tbCurrentItemCount.Name = "tbCurrentItemCount";
            this.tbCurrentItemCount.ReadOnly = true;
            this.tbCurrentItemCount.TabStop = false;
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // tbCurrentGrossWeight
            // 
            resources.ApplyResources(this.tbCurrentGrossWeight, "tbCurrentGrossWeight");
            this.tbCurrentGrossWeight.Name = "tbCurrentGrossWeight";
            this.tbCurrentGrossWeight.ReadOnly = true;
            this.tbCurrentGrossWeight.TabStop = false;
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // tbCurrentNetWeight
            // 
            resources.ApplyResources(this.tbCurrentNetWeight, "tbCurrentNetWeight");
            this.tbCurrentNetWeight.Name = "tbCurrentNetWeight";
            this.tbCurrentNetWeight.ReadOnly = true;
            this.tbCurrentNetWeight.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tpShipping
            // 
            resources.ApplyResources(this.tpShipping, "tpShipping");
            this.tpShipping.Controls.Add(this.cbShipmentCubageUOM);
            this.tpShipping.Controls.Add(this.cbShipmentDimensionsUOM);
            this.tpShipping.Controls.Add(this.tbPackageTrackingNo);
            this.tpShipping.Controls.Add(this.tbShipmentTrackingNo);
            this.tpShipping.Controls.Add(this.dpShipmentDate);
            this.tpShipping.Controls.Add(this.tbShipmentNo);
            this.tpShipping.Controls.Add(this.label25);
            this.tpShipping.Controls.Add(this.tbShipmentHeight);
            this.tpShipping.Controls.Add(this.tbShipmentWidth);
            this.tpShipping.Controls.Add(this.tbShipmentLength);
            this.tpShipping.Controls.Add(this.label6);
            this.tpShipping.Controls.Add(this.label24);
            this.tpShipping.Controls.Add(this.tbShipmentCubage);
            this.tpShipping.Controls.Add(this.tbShipmentGrossWeight);
            this.tpShipping.Controls.Add(this.tbShipmentNetWeight);
            this.tpShipping.Controls.Add(this.label19);
            this.tpShipping.Controls.Add(this.label18);
            this.tpShipping.Controls.Add(this.label17);
            this.tpShipping.Controls.Add(this.label16);
            this.tpShipping.Controls.Add(this.label15);
            this.tpShipping.Controls.Add(this.label13);
            this.tpShipping.Controls.Add(this.label12);
            this.tpShipping.Name = "tpShipping";
            // 
            // cbShipmentCubageUOM
            // 
            resources.ApplyResources(this.cbShipmentCubageUOM, "cbShipmentCubageUOM");
            this.cbShipmentCubageUOM.Name = "cbShipmentCubageUOM";
            this.cbShipmentCubageUOM.SelectedIndexChanged += new System.EventHandler(this.cbShipmentCubageUOM_SelectedIndexChanged);
            // 
            // cbShipmentDimensionsUOM
            // 
            resources.ApplyResources(this.cbShipmentDimensionsUOM, "cbShipmentDimensionsUOM");
            this.cbShipmentDimensionsUOM.Name = "cbShipmentDimensionsUOM";
            this.cbShipmentDimensionsUOM.SelectedIndexChanged += new System.EventHandler(this.cbShipmentDimensionsUOM_SelectedIndexChanged);
            // 
            // tbPackageTrackingNo
            // 
            resources.ApplyResources(this.tbPackageTrackingNo, "tbPackageTrackingNo");
            this.tbPackageTrackingNo.Name = "tbPackageTrackingNo";
            // 
            // tbShipmentTrackingNo
            // 
            resources.ApplyResources(this.tbShipmentTrackingNo, "tbShipmentTrackingNo");
            this.tbShipmentTrackingNo.Name = "tbShipmentTrackingNo";
            this.tbShipmentTrackingNo.ReadOnly = true;
            this.tbShipmentTrackingNo.TabStop = false;
            // 
            // dpShipmentDate
            // 
            resources.ApplyResources(this.dpShipmentDate, "dpShipmentDate");
            this.dpShipmentDate.CustomFormat = null;
            this.dpShipmentDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dpShipmentDate.Name = "dpShipmentDate";
            this.dpShipmentDate.TabStop = false;
            this.dpShipmentDate.ValueChanged += new System.EventHandler(this.dpShipmentDate_ValueChanged);
            // 
            // tbShipmentNo
            // 
            resources.ApplyResources(this.tbShipmentNo, "tbShipmentNo");
            this.tbShipmentNo.Name = "tbShipmentNo";
            this.tbShipmentNo.ReadOnly = true;
            this.tbShipmentNo.TabStop = false;
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // tbShipmentHeight
            // 
            resources.ApplyResources(this.tbShipmentHeight, "tbShipmentHeight");
            this.tbShipmentHeight.Name = "tbShipmentHeight";
            this.tbShipmentHeight.TextChanged += new System.EventHandler(this.tbShipmentHeight_TextChanged);
            // 
            // tbShipmentWidth
            // 
            resources.ApplyResources(this.tbShipmentWidth, "tbShipmentWidth");
            this.tbShipmentWidth.Name = "tbShipmentWidth";
            this.tbShipmentWidth.TextChanged += new System.EventHandler(this.tbShipmentWidth_TextChanged);
            // 
            // tbShipmentLength
            // 
            resources.ApplyResources(this.tbShipmentLength, "tbShipmentLength");
            this.tbShipmentLength.Name = "tbShipmentLength";
            this.tbShipmentLength.TextChanged += new System.EventHandler(this.tbShipmentLength_TextChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // tbShipmentCubage
            // 
            resources.ApplyResources(this.tbShipmentCubage, "tbShipmentCubage");
            this.tbShipmentCubage.Name = "tbShipmentCubage";
            this.tbShipmentCubage.TabStop = false;
            // 
            // tbShipmentGrossWeight
            // 
            resources.ApplyResources(this.tbShipmentGrossWeight, "tbShipmentGrossWeight");
            this.tbShipmentGrossWeight.Name = "tbShipmentGrossWeight";
            this.tbShipmentGrossWeight.TabStop = false;
            // 
            // tbShipmentNetWeight
            // 
            resources.ApplyResources(this.tbShipmentNetWeight, "tbShipmentNetWeight");
            this.tbShipmentNetWeight.Name = "tbShipmentNetWeight";
            this.tbShipmentNetWeight.TabStop = false;
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // tbProperties
            // 
            resources.ApplyResources(this.tbProperties, "tbProperties");
            this.tbProperties.Controls.Add(this.tpShipping);
            this.tbProperties.Controls.Add(this.tpLicensePlate);
            this.tbProperties.Controls.Add(this.tpEDI);
            this.tbProperties.Name = "tbProperties";
            this.tbProperties.SelectedIndex = 0;
            this.tbProperties.SelectedIndexChanged += new System.EventHandler(this.tbProperties_SelectedIndexChanged);
            // 
            // LicensePlatePropertiesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tbProperties);
            this.Menu = this.mainMenu1;
            this.Name = "LicensePlatePropertiesForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LicensePlatePropertiesForm_KeyDown);
            this.tpEDI.ResumeLayout(false);
            this.tpLicensePlate.ResumeLayout(false);
            this.tpShipping.ResumeLayout(false);
            this.tbProperties.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miCancel;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.TabPage tpEDI;
        private System.Windows.Forms.DateTimePicker dpEDISentDate;
        private System.Windows.Forms.ComboBox cbEDIStatus;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lbEDIStatus;
        private System.Windows.Forms.TabPage tpLicensePlate;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbMinCubage;
        private System.Windows.Forms.Label label11;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbMaxCubage;
        private System.Windows.Forms.Label label10;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbMinWeight;
        private System.Windows.Forms.Label label9;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbMaxWeight;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbLPWeightUOM;
        private System.Windows.Forms.Label label23;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbCurrentItemCount;
        private System.Windows.Forms.Label label22;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbCurrentGrossWeight;
        private System.Windows.Forms.Label label21;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbCurrentNetWeight;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabPage tpShipping;
        private System.Windows.Forms.ComboBox cbShipmentCubageUOM;
        private System.Windows.Forms.ComboBox cbShipmentDimensionsUOM;
        private System.Windows.Forms.TextBox tbPackageTrackingNo;
        private System.Windows.Forms.TextBox tbShipmentTrackingNo;
        private System.Windows.Forms.DateTimePicker dpShipmentDate;
        private System.Windows.Forms.TextBox tbShipmentNo;
        private System.Windows.Forms.Label label25;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbShipmentHeight;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbShipmentWidth;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbShipmentLength;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label24;
        /// <summary>
        /// Filled by updateShipmentCubage but still editable unless the plate is SHIPPED, so a
        /// typed cubage stands until a dimension or unit changes.
        /// </summary>
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbShipmentCubage;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbShipmentGrossWeight;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbShipmentNetWeight;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TabControl tbProperties;
        private System.Windows.Forms.ComboBox cbLPDimensionUOM;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbLPHeight;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbLPWidth;
        private Welmefen.Mobile.UI.WelmefenNumericTextBox tbLPLength;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
