/*
 * Shows a dialog where a user enters a quantity for one item, optionally in a chosen unit of
 * measure, and returns the result through properties. The caller runs Initialize, either directly
 * or through the three-argument constructor, then may set limits, units and behaviours before
 * showing the form. OnFirstLoad picks the unit to display, applies the limits to the numeric box
 * and seeds it with Quantity. While the user types, scans a number, uses the calculator or
 * switches unit, the quantity field follows the box and the conversion label is refreshed. Enter
 * or OK runs ValidateInput, which checks the limits and rewrites Quantity into the row, base or
 * entered unit before the form closes with OK; Escape or Cancel closes it with Cancel.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Resources;
using Welmefen.Mobile.UI;
using System.Data;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Modal quantity dialog. Initialize must run before the form is shown, because it creates the
    /// unit-of-measure helper that unit selection and conversion use.
    /// </summary>
    public class InputQuantityForm : WMDMStandardFormBase, IWMDMEnterQuantityForm, IWMDMContextForm, IWMDMItemInformation, IWMDMUnitOfMeasureSupport, IWMDMQuantityValidation
    {
        #region YMODIFIED -Fields
        /// <summary>
        /// Allow the input quantity to accept decimal values.
        /// </summary>
        private bool allowDecimals = false;
        /// <summary>
        /// this is an optional variable that can be set by the calling methods to send some additional
        /// data to the form.
        /// </summary>
        private Hashtable additionalParameters;
        /// <summary>
        /// Created per item in Initialize. The parameterless constructor leaves it null, so unit
        /// selection and conversion fail until Initialize has run.
        /// </summary>
        private ItemUnitOfMeasureManagement itemUomManagement;
        /// <summary>
        /// Its UnitOfMeasure is consumed when the display unit is chosen, then overwritten on OK
        /// with the unit that was finally shown.
        /// </summary>
        private ItemBarcode sourceItemBarcode;
        /// <summary>
        /// Optional line the quantity belongs to. Its unit (uomOnTheRow) is the target for
        /// conversions in Automatic and AlwaysOnConvertToLine modes.
        /// </summary>
        private DataRow sourceDataRow = null;
        private string itemNumber;
        private string variantCode;
        /// <summary>
        /// While editing, this holds the box value in the displayed unit, kept in step by
        /// numericTextBox_TextChanged. After a successful ValidateInput it may hold the converted
        /// value instead.
        /// </summary>
        private decimal quantity;
        /// <summary>
        /// Initialize sets this to 10,000,000. doUOMSelection rescales it into each newly chosen
        /// unit, so the limit check in ValidateInput compares like with like.
        /// </summary>
        private decimal maxValue;
        private decimal minValue;
        /// <summary>
        /// Decides what ValidateInput does when Quantity is above MaxValue: block it, let it
        /// through, or ask the user. Falling below MinValue is blocked in every mode.
        /// </summary>
        private QuantityValidationBehavior quantityValidationBehavior;
        private QuantityFormDefaultValues quantityFormDefaultValues;
        /// <summary>
        /// When a limit check fails, true makes the box snap back to the violated limit.
        /// </summary>
        private bool _resetOnError = true;
        private UnitOfMeasureBehavior unitOfMeasureBehavior;
        /// <summary>
        /// In: a fallback unit used for display and as a conversion base when the row has no unit.
        /// Out: after OK, the unit that was on screen.
        /// </summary>
        private string userSelectedUnitOfMeasure;
        /// <summary>
        /// The value exactly as typed, in UserUnitOfMeasure, set on successful validation before
        /// any conversion.
        /// </summary>
        private decimal userSelectedQuantity = 0;
        #endregion YMODIFIED



        #region YMODIFIED -Properites

        // ################################################
        #region YMODIFIED - Allow Decimals (bool property)
        // ################################################
        
        public bool AllowDecimals
        {
            set { allowDecimals = value; }
            get { return allowDecimals; }
        }
        #endregion YMODIFIED - Allow Decimals (bool property)


        // ################################################
        #region YMODIFIED - Additional Parameters (hashtable)
        // ################################################
        /// <summary>
        /// The is some secondary data that is passed to the input quantity form.  Since
        /// this form is additionally used by other modules, this can contain additional
        /// criteria or arguments that are specific to that module.
        /// </summary>
        public Hashtable AdditionalParameters
        {
            set { additionalParameters = value; }
            get { return additionalParameters; }
        }
        #endregion Additional Parameters


        // ################################################
        #region YMODIFIED - ItemNumber (string property)
        // ################################################
        public ItemBarcode SourceItemBarcode
        {
            set { sourceItemBarcode = value; }
            get { return sourceItemBarcode; }
        }
        public DataRow SourceDataRow
        {
            get { return sourceDataRow; }
            set { sourceDataRow = value; }
        }
        public string ItemNumber
        {
            set { itemNumber = value; }
            get { return itemNumber; }
        }
        #endregion YMODIFIED - ItemNumber (string property)

        #region YMODIFIED - VariantCode (string property)
        public string VariantCode
        {
            set { variantCode = value; }
            get { return variantCode; }
        }
        #endregion YMODIFIED - VariantCode (string property)


        #region YMODIFIED - Quantity (decimal property)
        public decimal Quantity
        {
            set { quantity = value; }
            get { return quantity; }
        }
        #endregion



        #region YMODIFIED - Title (string property)
        public string Title
        {
            // The title is the form caption itself, so nothing is stored separately.
            set { Text = value; }
            get { return Text; }
        }
        #endregion

        #region MaxValue (decimal property)
        public decimal MaxValue
        {
            set { maxValue = value; }
            get { return maxValue; }
        }

        #endregion MaxValue (decimal property)

        #region MinValue (decimal property)
        public decimal MinValue
        {
            set { minValue = value; }
            get { return minValue; }
        }
        #endregion MinValue (decimal property)


        #region YMODIFIED - QuantityValidationEnum (QuantityValidationEnum property)
        public QuantityValidationBehavior QuantityValidationBehavior
        {
            get { return quantityValidationBehavior; }
            set { quantityValidationBehavior = value; }
        }
        #endregion YMODIFIED - QuantityValidationEnum


        #region YMODIFIED - QuantityFormDefaultValue (QuantityFormDefaultValue property)
        public QuantityFormDefaultValues QuantityFormDefaultValue
        {
            set { quantityFormDefaultValues = value; }
            get { return quantityFormDefaultValues; }
        }
        #endregion YMODIFIED - QuantityFormDefaultValue


        #region YMODIFIED - Prompt (string property)
        public string Prompt
        {
            // The prompt text lives in label1, so it can be changed at any time before or after
            // loading.
            set { label1.Text = value; }
            get { return label1.Text; }
        }
        #endregion YMODIFIED - Prompt

        #region ResetOnError (bool property)
        public bool ResetOnError
        {
            set { _resetOnError = value; }
            get { return _resetOnError; }
        }
        #endregion ResetOnError

        public UnitOfMeasureBehavior UnitOfMeasureBehavior
        {
            get { return unitOfMeasureBehavior; }
            set { unitOfMeasureBehavior = value; }
        }

        public string UserUnitOfMeasure
        {
            get { return userSelectedUnitOfMeasure; }
            set { userSelectedUnitOfMeasure = value; }
        }


        public decimal UserInputQuantity
        {
            get { return userSelectedQuantity; }
            set { userSelectedQuantity = value; }
        }


        #endregion YMODIFIED - Properties


        // ################################################
        #region YMODIFIED - InputQuantityForm Constructor
        // ################################################
        public InputQuantityForm()
        {
            // Leaves every field at its default and does not call Initialize, so the caller must
            // call it before showing the form.
            InitializeComponent();
            // initialize all the default values.
            UnitOfMeasureBehavior = UnitOfMeasureBehavior.Automatic;
            QuantityValidationBehavior = QuantityValidationBehavior.PreventExcess;
        }
        /// <summary>
        /// Runs the full setup with no row, an empty parameter table and no barcode, so the unit
        /// can only come from UserUnitOfMeasure or the item's base unit.
        /// </summary>
        public InputQuantityForm(string itemNumber, string description, bool allowDecimals)
        {
            // initialize all the default values.
            UnitOfMeasureBehavior = UnitOfMeasureBehavior.Automatic;
            QuantityValidationBehavior = QuantityValidationBehavior.PreventExcess;

            // The controls must exist before Initialize, which writes into labels and the numeric
            // box.
            InitializeComponent();
            Initialize(itemNumber, description, allowDecimals, null, new Hashtable(), null);
        }
        #endregion YMODIFIED - InputQuantityForm Constructor



        #region YMODIFIED - UnitOfMeasureOptions

        #region YMODIFIED - InitializeComponent
        // ================================
        // # YMODIFIED - InitializeComponents
        public void Initialize(string itemNumber, string description, bool allowDecimals, DataRow row, Hashtable additionalParameters, ItemBarcode optionalItemBarcode)
        {
            // Unit handling is bound to this item number. Calling Initialize again for another
            // item replaces it.
            itemUomManagement = new ItemUnitOfMeasureManagement(itemNumber);

            // Default limits of plus or minus 10,000,000. They overwrite any earlier values, so
            // custom limits must be set after Initialize.
            MinValue = -10000000;
            MaxValue = 10000000;
            this.ItemNumber = itemNumber;
            this.SourceDataRow = row;
            SourceItemBarcode = optionalItemBarcode;
            this.AdditionalParameters = additionalParameters;
            
            CommonFunctions.ShowWaitCursor();
            lblItemNumber.Text = itemNumber;
            lblDescription.Text = description;
            AllowDecimals = allowDecimals;
            // A first pass with the default limits. OnFirstLoad repeats it, so limits changed
            // after Initialize still reach the box.
            setupNumericTextBox();


            // This only takes effect if UserUnitOfMeasure was set before Initialize. OnFirstLoad
            // checks again for the later case.
            if (!string.IsNullOrEmpty(UserUnitOfMeasure))
            {
                tbUOM.Text = UserUnitOfMeasure;
            }

            // All unit controls start hidden. setupUnitOfMeasureDisplay later reveals the label,
            // text box and button, and the conversion label appears only through typing or unit
            // changes.
            tbUOM.Visible = false;
            btnChangeUOM.Visible = false;
            lblUOM.Visible = false;
            lblConversion.Visible = false;

            CommonFunctions.ShowDefaultCursor();
        }
        #endregion InitializeComponent


        #region YMODIFIED - setupNumericTextBox()
        // # Sets up the numeric text box so characters like $ & ()
        // # from currency fields are ignored
        private void setupNumericTextBox()
        {
            // Copies the form limits into the box. The box does not follow later limit changes
            // unless this runs again.
            numericTextBox.MinValue = MinValue;
            numericTextBox.MaxValue = MaxValue;
            // With the default minimum of -10,000,000, negative entries are allowed. The caller
            // must set MinValue to 0 or more to forbid them.
            numericTextBox.AllowNegatives = MinValue < 0;
            // The configured precision is used only when decimals are allowed; otherwise the box
            // accepts whole numbers only.
            int decimalPlaces = ConfigManager.Instance.GetDecimalPlaces();

            if (AllowDecimals)
            {
                numericTextBox.DecimalPlaces = decimalPlaces;
            }
            else
            {
                numericTextBox.DecimalPlaces = 0;
            }
        }
        #endregion YMODIFIED - setupNumericTextBox()


        #region YMODIFIED - OnFirstLoad()
        // # YMODIFIED - OnFirstLoad
        // # Here we need to setup the Unit Of Measure stuff.
        public override void OnFirstLoad()
        {
            // Every step is inside one try. If any step throws, the rest of the setup is skipped
            // and the error is only logged.
            try
            {
                Config.ScreenType screenType = ConfigManager.Instance.GetDeviceScreenType(false);
                // Portrait rectangular screens get a taller header (90) than other screen types
                // (65).
                if (screenType == Config.ScreenType.RectanglePortrait)
                {
                    pnlTop.Height = 90;
                }
                else
                {
                    pnlTop.Height = 65;
                }

                // Covers callers that set UserUnitOfMeasure after Initialize but before the form
                // loads.
                if ((string.IsNullOrEmpty(tbUOM.Text)) && (!string.IsNullOrEmpty(UserUnitOfMeasure)))
                {
                    tbUOM.Text = UserUnitOfMeasure;
                }


                // The display unit must be settled before the numeric box is filled, because
                // filling it fires TextChanged, which compares against tbUOM and uomOnTheRow.
                setupUnitOfMeasureDisplay();

                // Re-applied here so that MinValue, MaxValue and AllowDecimals set after
                // Initialize reach the box.
                setupNumericTextBox();
                // Seeds the box with the caller's Quantity. Through TextChanged, this also writes
                // the same value back into Quantity and refreshes the conversion label.
                numericTextBox.DecimalValue = Quantity;

                // Extra row columns are docked at the bottom. DoOk and DoCancel remove them again.
                ShowExtraColumnsManagement.SetExtraColumnsToShow(this, this.SourceDataRow, DockStyle.Bottom);

                foucusOnTheQuantity();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }
        #endregion YMODIFIED - OnFirstLoad()

        /// <summary>
        /// The unit shown before the most recent selection. doUOMSelection converts from this unit
        /// first when the user picks a new one.
        /// </summary>
        private string lastSelectedUOM = string.Empty;
        /// <summary>
        /// The row's unit, or empty when there is no row. It is the first choice as the conversion
        /// base in ValidateInput and in the conversion label.
        /// </summary>
        private string uomOnTheRow = string.Empty;
       
        #region YMODIFIED - setUpUnitOfMeasureDisplay()

        /// <summary>
        /// Chooses the display unit in priority order: a unit already in tbUOM, then the row's unit
        /// (depending on mode), then the item's base unit (AlwaysOn modes only), then the barcode's
        /// unit, then the barcode's base unit. Example: in Automatic mode, a row for item "a100"
        /// with unit BOX and ItemNumber "A100" gives BOX, because the item match ignores case.
        /// </summary>
        private void setupUnitOfMeasureDisplay()
        {
            bool uomEnabled = false;

            // Recorded in every mode, since validation and the conversion label rely on it even
            // when the unit controls stay hidden.
            if (SourceDataRow != null)
            {
                uomOnTheRow = NavTable.GetUOM(SourceDataRow);
            }

            // In Automatic mode, the row's unit is used only when the row is for this same item,
            // so a row for another item cannot supply a wrong unit.
            if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.Automatic)
            {
                if ((SourceDataRow != null) && (string.IsNullOrEmpty(tbUOM.Text)))
                {
                    string sourceRowItemNumber = NavTable.GetItem(SourceDataRow);
                    if (sourceRowItemNumber.Equals(ItemNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        tbUOM.Text = uomOnTheRow;
                        if (!String.IsNullOrEmpty(tbUOM.Text))
                        {
                            uomEnabled = true;
                        }
                    }
                }
            }
            else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOff)
            {
                uomEnabled = false;
            }
            else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToBase ||
                UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToLine ||
                UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnUserValue)
            {
                uomEnabled = true;
                // The AlwaysOn modes take the row's unit without checking that the row's item
                // matches.
                if ((SourceDataRow != null) && (string.IsNullOrEmpty(tbUOM.Text)))
                {
                    tbUOM.Text = uomOnTheRow;
                }


                if (string.IsNullOrEmpty(tbUOM.Text))
                {
                    // As a last resort in AlwaysOn modes, the item's base unit is fetched, so
                    // these modes show a unit even without a row or barcode.
                    ItemUnitOfMeasure uom = ItemUnitOfMeasureManagement.GetBaseUnitOfMeasure(ItemNumber);
                    tbUOM.Text = uom.UnitOfMeasure;
                }
            }

            // check if the UOM needs to come from the item barcode
            if ((string.IsNullOrEmpty(tbUOM.Text)) && (SourceItemBarcode != null) && (!string.IsNullOrEmpty(SourceItemBarcode.UnitOfMeasure)))
            {
                tbUOM.Text = SourceItemBarcode.UnitOfMeasure;

                // Clear the barcode so the UOM is not reused in the next iteration.
                // If we need to reuse it, we'll handle it later.
                SourceItemBarcode.UnitOfMeasure = string.Empty;
            }
            // check if the base UOM for the item should be used
            if ((string.IsNullOrEmpty(tbUOM.Text)) && (SourceItemBarcode != null))
            {
                tbUOM.Text = SourceItemBarcode.BaseUnitOfMeasure;
            }


            // Records the starting unit, so the first change through doUOMSelection converts the
            // limits from it.
            lastSelectedUOM = tbUOM.Text;

            // This replaces every earlier value of uomEnabled. The unit controls show when some
            // unit text was found, except in AlwaysOff mode, which keeps them hidden.
            uomEnabled = (UnitOfMeasureBehavior != UnitOfMeasureBehavior.AlwaysOff) && !string.IsNullOrEmpty(tbUOM.Text);
            setUOMStatus(uomEnabled, uomEnabled, uomEnabled);
        }

        /// <summary>
        /// The three flags set the label, text box and change button independently; the conversion
        /// label is not touched here.
        /// </summary>
        private void setUOMStatus(bool enableLabelUOM, bool enableTBUOM, bool enableChangeUOMButton)
        {
            lblUOM.Visible = enableLabelUOM;
            tbUOM.Visible = enableTBUOM;
            btnChangeUOM.Visible = enableChangeUOMButton;
        }
        #endregion YMODIFIED - setUpUnitOfMeasureDisplay()


        #region YMODIFIED - DoOK()
        // # YMODIFIED - DoOK
        // # Need to validate the input.  For example, if the qty or max quantity is exceeded,
        // # do not allow the form to close.
        public void DoOk()
        {
            // If validation fails, the form stays open so the user can correct the value, which
            // the limit checks may already have reset.
            if (ValidateInput())
            {
                // The extra columns are removed only once the form is actually closing.
                ShowExtraColumnsManagement.RemoveShowedExtraColumns();

                // assign the UOM back to the SourceItemBarcode if it exists.
                if (SourceItemBarcode != null)
                {
                    // Hands the final unit back through the barcode, replacing the value cleared
                    // when the display unit was chosen.
                    SourceItemBarcode.UnitOfMeasure = tbUOM.Text;
                }

                // Set the result value to Ok and close the form.
                DialogResult = DialogResult.OK;
                // For a modal dialog, the caller reads DialogResult, Quantity, UserInputQuantity
                // and UserUnitOfMeasure after this returns.
                Close();
            }
        }
        #endregion YMODIFIED - DoOK()

        #region YMODIFIED - DoCancel()
        /// <summary>
        /// Cancel out of this form and set the result code to cancel.
        /// </summary>
        private void DoCancel()
        {
            ShowExtraColumnsManagement.RemoveShowedExtraColumns();
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion YMODIFIED - DoCancel()


        #region YMODIFIED - ValidateInput()

        /// <summary>
        /// Runs two phases: limit checks on Quantity, which is in the displayed unit, then
        /// conversion of Quantity into the target unit. Example: MaxValue 10, typed 12,
        /// PreventExcess gives a message, the box is reset to 10, and the result is false. The user
        /// must confirm again, and 10 then passes.
        /// </summary>
        public bool ValidateInput()
        {
            bool validatedInput = true;
            try
            {
                // first check the maximum allowed.
                if (Quantity > MaxValue)
                {
                    // PreventExcess blocks the excess outright; Validate lets it through for the
                    // caller to check; PromptandValidate asks the user.
                    if (QuantityValidationBehavior == QuantityValidationBehavior.PreventExcess)
                    {
                        validatedInput = false;
                        // The message shows MaxValue in the displayed unit, because unit changes
                        // rescale the limit.
                        HelperFunctions.ShowInfo(string.Format(resn.common_input_dlg_max, MaxValue));
                        if (ResetOnError)
                        {
                            // Writing to the box fires TextChanged, so Quantity also becomes
                            // MaxValue.
                            numericTextBox.DecimalValue = MaxValue;
                        }
                    }
                    else if (QuantityValidationBehavior == QuantityValidationBehavior.Validate)
                    {
                        // do nothing...we will handle the validation elsewhere
                    }
                    else if (QuantityValidationBehavior == QuantityValidationBehavior.PromptandValidate)
                    {
                        // The message reports the box value and the limit.
                        string message = string.Format(resn.confirm_exceed_quantity, numericTextBox.DecimalValue, MaxValue);
                        DialogResult confirmResult = HelperFunctions.ShowConfirm(message);
                        // Either Yes or OK counts as consent; any other answer rejects the
                        // quantity.
                        if ((confirmResult != DialogResult.Yes) && (confirmResult != DialogResult.OK))
                        {
                            validatedInput = false;
                            if (ResetOnError)
                            {
                                numericTextBox.DecimalValue = MaxValue;
                            }
                        }
                    }
                }
                else if (Quantity < MinValue)
                {
                    // Values below the minimum are rejected whatever QuantityValidationBehavior
                    // is.
                    validatedInput = false;
                    HelperFunctions.ShowInfo(string.Format(resn.common_input_dlg_min, MinValue));
                    if (ResetOnError)
                    {
                        numericTextBox.DecimalValue = MinValue;
                    }
                }

                if (validatedInput)
                {
                    // The target unit is taken from the row first, then from UserUnitOfMeasure. It
                    // must be read here, before the next line overwrites UserUnitOfMeasure with
                    // the displayed unit.
                    string baseUOM = uomOnTheRow;
                    if (string.IsNullOrEmpty(baseUOM))
                    {
                        baseUOM = UserUnitOfMeasure;
                    }

                    // From here on, the outputs describe what was on screen: the unit shown and
                    // the number typed.
                    UserUnitOfMeasure = tbUOM.Text;
                    // The value as typed, kept even when Quantity is converted below.
                    UserInputQuantity = numericTextBox.DecimalValue;
                    // Automatic and ConvertToLine give Quantity in the line's unit. If the
                    // displayed unit already matches the base, Quantity stays as the box value set
                    // by TextChanged. AlwaysOff matches no branch, so Quantity stays the typed
                    // value.
                    if ((UnitOfMeasureBehavior == UnitOfMeasureBehavior.Automatic) ||
                        (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToLine))
                    {
                        if (!string.IsNullOrEmpty(baseUOM))
                        {
                            if (!baseUOM.Equals(tbUOM.Text, StringComparison.OrdinalIgnoreCase))
                            {
                                // Example: the row unit is EA, BOX is shown and 2 is typed.
                                // Quantity becomes what ConvertValue returns for 2 BOX in EA.
                                Quantity = itemUomManagement.ConvertValue(tbUOM.Text, baseUOM, numericTextBox.DecimalValue);
                            }
                        }
                        else
                        {
                            // With no row unit and no UserUnitOfMeasure, there is nothing to
                            // convert to, so the typed value is kept.
                            Quantity = numericTextBox.DecimalValue;
                        }
                    }
                    else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnUserValue)
                    {
                        // The user's own unit is kept; no conversion happens.
                        Quantity = numericTextBox.DecimalValue;
                    }
                    else if (UnitOfMeasureBehavior == UnitOfMeasureBehavior.AlwaysOnConvertToBase)
                    {
                        // Converts into the item's base unit, whatever the row's unit is.
                        Quantity = itemUomManagement.ConvertValue(tbUOM.Text, itemUomManagement.GetBaseUnitOfMeasure().UnitOfMeasure, numericTextBox.DecimalValue);
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Any failure, including a conversion error, blocks closing; the error is passed
                // to the shared handler.
                validatedInput = false;
                ExceptionHandler.GetExceptionHandler().HandleException(exception, Loggy.Log);
            }
            return validatedInput;
        }
        #endregion YMODIFIED - ValidateInput()


        #region YMODIFIED - frmInputQty_KeyDown Handler
        /// <summary>
        /// Handle the return key pressed here.  All textboxes and comboboxes must have their own
        /// handlers.
        /// </summary>
        private void frmInputQty_KeyDown(object sender, KeyEventArgs e)
        {
            // Shared by the form, the numeric box, the unit text box and the change button, so
            // these keys work whichever control has focus.
            if (e.KeyCode == Keys.Enter)
            {
                DoOk();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DoCancel();
            }
            else if (e.KeyCode == Keys.F3)
            {
                // F3 opens the unit picker directly, with no exception handling around it.
                doUOMSelection();
            }
        }
        #endregion YMODIFIED - frmInputQty_KeyDown Handler

        #region YMODIFIED - miOK_Click Handler
        private void miOK_Click(object sender, EventArgs e)
        {
            DoOk();
        }
        #endregion YMODIFIED - miOK_Click Handler

        #region YMODIFIED - OnBarcodeEntered(string barcodeData)
        /// <summary>
        /// Only a plain-number scan is taken as a quantity; any barcode type the factory recognises
        /// as something else is ignored. Example: scanning "12" fills the box with 12, while a scan
        /// the factory rejects is tried as a number anyway.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            Barcode.Barcode barcodeType = null;
            try
            {
                // The second argument is passed as false to the factory.
                barcodeType = BarcodeFactory.getBarcode(barcode, false);

                // we only will permit scanning of a numeric here as this could be a quantity scan
                if (barcodeType != null && barcodeType is TextOnlyBarcode)
                {
                    try
                    {
                        // A text barcode that is not a number is silently ignored, and the box
                        // keeps its value.
                        numericTextBox.DecimalValue = CommonFunctions.GetMultiLanguageDecimal(barcodeType.OriginalBarcode);
                    }
                    catch
                    {
                    }
                }
                // Refocusing selects the whole value, so the next scan or keystroke replaces it.
                foucusOnTheQuantity();

            }
            catch
            {
                // check if this is a text-only barcode which is allowable here,
                // we want the user to be able to scan a quantity in some cases
                if (null == barcodeType)
                {
                    // set the input box to the barcode if we CAN'T interpret the scan, so just leave it as text
                    // we don't want to block scanning here
                    if (!string.IsNullOrEmpty(barcode))
                   {
                        try
                        {
                            // The factory threw before a type was known, so the raw scan is tried
                            // as a number; failures are swallowed so scanning never blocks. An
                            // exception after a type was recognised is rethrown below.
                            numericTextBox.DecimalValue = CommonFunctions.GetMultiLanguageDecimal(barcode);
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // else if we can interpret the barcode, treat it as an error, the user shouldn't
                    // be scanning in this mode other than the text as input quantity
                    throw;
                }
            }
        }
        #endregion YMODIFIED - OnBarcodeEntered(string barcodeData)


        #region YMODIFIED - frmInputQty_KeyPress handler
        private void frmInputQty_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        #endregion YMODIFIED - frmInputQty_KeyPress handler


        #region YMODIFIED - miCancel_Click handler
        private void miCancel_Click(object sender, EventArgs e)
        {
            DoCancel();
        }
        #endregion YMODIFIED - miCancel_Click handler


        #region YMODIFIED - btnChangeUOM_Click
        private void btnChangeUOM_Click(object sender, EventArgs e)
        {
            try
            {
                doUOMSelection();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// The typed number is not converted; it is kept and now read in the new unit. Only the
        /// limits, the conversion label and the remembered unit change.
        /// </summary>
        private void doUOMSelection()
        {
            // An empty result means nothing was chosen, and then nothing changes.
            string newUOM = itemUomManagement.DoUnitOfMeasureSelection(tbUOM.Text);
            if (!string.IsNullOrEmpty(newUOM))
            {
                // Conversion is skipped only when the new unit equals both the row's unit and the
                // unit already shown.
                if (!newUOM.Equals(uomOnTheRow, StringComparison.OrdinalIgnoreCase) || !newUOM.Equals(tbUOM.Text, StringComparison.OrdinalIgnoreCase))
                {
                    // Converts from the unit shown just before this choice, falling back to the
                    // row's unit and then to UserUnitOfMeasure.
                    string baseUOM = lastSelectedUOM;
                    if (string.IsNullOrEmpty(baseUOM))
                    {
                        baseUOM = uomOnTheRow;
                    }

                    if (string.IsNullOrEmpty(baseUOM))
                    {
                        baseUOM = UserUnitOfMeasure;
                    }

                    // The conversion label is refreshed only when there is a base unit to convert
                    // to.
                    if (!string.IsNullOrEmpty(baseUOM))
                    {
                        // calc the new converted value here based on what was entered and the item's UOM
                        lblConversion.Text = itemUomManagement.GetConversionHelperText(newUOM, baseUOM, numericTextBox.DecimalValue);
                    }

                    // Rescales the limits into the new unit so ValidateInput compares the typed
                    // number against limits in the same unit. Example: a MaxValue of 24 in EA
                    // becomes ConvertValue("EA", "BOX", 24) when BOX is chosen.
                    MaxValue = itemUomManagement.ConvertValue(baseUOM, newUOM, MaxValue);
                    MinValue = itemUomManagement.ConvertValue(baseUOM, newUOM, MinValue);

                    // The conversion label shows only when it has text and a base unit exists.
                    lblConversion.Visible = (!string.IsNullOrEmpty(lblConversion.Text)) && (!string.IsNullOrEmpty(baseUOM));
                }
                // Both are updated last, because the conversions above need the previous unit.
                tbUOM.Text = newUOM;
                lastSelectedUOM = tbUOM.Text;
            }
        }
        #endregion YMODIFIED - btnChangeUOM_Click


        /// <summary>
        /// Focuses the quantity on load, so the user can type or scan at once.
        /// </summary>
        private void InputQuantityForm_Load(object sender, EventArgs e)
        {
            try
            {
                foucusOnTheQuantity();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        #region YMODIFIED - foucusOnTheQuantity
        /// <summary>
        /// Selecting all lets the next input replace the current value rather than append to it.
        /// </summary>
        private void foucusOnTheQuantity()
        {
            numericTextBox.Focus();
            numericTextBox.SelectAll();
        }
        #endregion YMODIFIED - foucusOnTheQuantity


        #region YMODIFIED - numericTextBox_TextChanged
        /// <summary>
        /// Keeps Quantity equal to the box value in the displayed unit, and keeps the label that
        /// shows the value in the base unit up to date. Example: with row unit EA and BOX shown,
        /// typing 3 sets the label to the helper text for 3 BOX in EA; typing 0 clears and hides
        /// it.
        /// </summary>
        private void numericTextBox_TextChanged(object sender, EventArgs e)
        {
            // Update the label which shows the UOM conversion to the base unit of measure.
            try
            {
                Quantity = numericTextBox.DecimalValue;
                // Zero or negative values get no conversion label.
                if (Quantity <= 0)
                {
                    lblConversion.Visible = false;
                    lblConversion.Text = string.Empty;
                }
                else
                {
                    // The label is made visible only when the shown unit differs from the row's
                    // unit; the checks below may hide it again.
                    if (!uomOnTheRow.Equals(tbUOM.Text, StringComparison.OrdinalIgnoreCase))
                    {
                        lblConversion.Visible = true;
                    }
                }

                // The same base-unit choice as in ValidateInput: the row's unit, then
                // UserUnitOfMeasure.
                string baseUOM = uomOnTheRow;
                if (string.IsNullOrEmpty(baseUOM))
                {
                    baseUOM = UserUnitOfMeasure;
                }

                if (!string.IsNullOrEmpty(baseUOM))
                {
                    // When the shown unit equals the base, or no unit is shown, there is nothing
                    // to convert, so the label is hidden.
                    if ((!string.IsNullOrEmpty(tbUOM.Text)) && (!baseUOM.Equals(tbUOM.Text, StringComparison.OrdinalIgnoreCase)))
                    {
                        lblConversion.Text = itemUomManagement.GetConversionHelperText(tbUOM.Text, baseUOM, numericTextBox.DecimalValue);
                    }
                    else
                    {
                        lblConversion.Visible = false;
                    }
                }
                else
                {
                    lblConversion.Visible = false;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception, Loggy.Log);
            }
        }
        #endregion YMODIFIED - numericTextBox_TextChanged


        #region YMODIFIED - btnCalculator_Click
        /// <summary>
        /// Opens the calculator seeded with the current value. The result is copied back only on
        /// OK, which fires TextChanged and updates Quantity.
        /// </summary>
        private void btnCalculator_Click(object sender, EventArgs e)
        {
            try
            {
                Calculator calcForm = new Calculator(this, numericTextBox.DecimalValue);
                DialogResult result = calcForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    numericTextBox.DecimalValue = calcForm.CalculatedQuantity;
                }
                // Disposed right after use, whether or not OK was chosen.
                calcForm.Dispose();
                calcForm = null;
            }
            catch (Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception, Loggy.Log);
            }
        }
        #endregion YMODIFIED - btnCalculator_Click
        #endregion YMODIFIED - UnitOfMeasureOptions

        #region Designer Region
        // YMODIFIED - Here we need the add the Calculator button to the 
        // form in the Designer.

        #region Designer Generated Code

        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblItemNumber;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.MenuItem miCancel;
        /// <summary>
        /// The quantity entry box. Its limits and decimal places come from setupNumericTextBox, and
        /// its TextChanged drives Quantity.
        /// </summary>
        private Welmefen.Mobile.UI.WelmefenNumericTextBox numericTextBox;
        private System.Windows.Forms.Panel pnUOM;
        private System.Windows.Forms.Label lblUOM;
        private System.Windows.Forms.TextBox tbUOM;
        private System.Windows.Forms.Button btnChangeUOM;
        private System.Windows.Forms.Label lblConversion;
        private System.Windows.Forms.Panel pnlMainPanel;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label whiteSpaceLeft;
        private System.Windows.Forms.Label whiteSpaceRight;
        private System.Windows.Forms.Button btnCalculator;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // ##########################################
        // # YMODIFIED - Dispose Method
        // ##########################################
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputQuantityForm));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblItemNumber = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.numericTextBox = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnUOM = new System.Windows.Forms.Panel();
            this.btnCalculator = new System.Windows.Forms.Button();
            this.btnChangeUOM = new System.Windows.Forms.Button();
            this.tbUOM = new System.Windows.Forms.TextBox();
            this.lblUOM = new System.Windows.Forms.Label();
            this.lblConversion = new System.Windows.Forms.Label();
            this.pnlMainPanel = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.whiteSpaceLeft = new System.Windows.Forms.Label();
            this.whiteSpaceRight = new System.Windows.Forms.Label();
            this.pnlTop.SuspendLayout();
            this.pnUOM.SuspendLayout();
            this.pnlMainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Controls.Add(this.lblDescription);
            this.pnlTop.Controls.Add(this.lblItemNumber);
            this.pnlTop.Name = "pnlTop";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lblItemNumber
            // 
            resources.ApplyResources(this.lblItemNumber, "lblItemNumber");
            this.lblItemNumber.Name = "lblItemNumber";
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
            // numericTextBox
            // 
            resources.ApplyResources(this.numericTextBox, "numericTextBox");
            this.numericTextBox.Name = "numericTextBox";
            this.numericTextBox.TextChanged += new System.EventHandler(this.numericTextBox_TextChanged);
            this.numericTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputQty_KeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pnUOM
            // 
            resources.ApplyResources(this.pnUOM, "pnUOM");
            this.pnUOM.Controls.Add(this.btnCalculator);
            this.pnUOM.Controls.Add(this.btnChangeUOM);
            this.pnUOM.Controls.Add(this.tbUOM);
            this.pnUOM.Controls.Add(this.lblUOM);
            this.pnUOM.Controls.Add(this.numericTextBox);
            this.pnUOM.Controls.Add(this.label1);
            this.pnUOM.Name = "pnUOM";
            // 
            // btnCalculator
            // 
            resources.ApplyResources(this.btnCalculator, "btnCalculator");
            this.btnCalculator.Name = "btnCalculator";
            this.btnCalculator.Click += new System.EventHandler(this.btnCalculator_Click);
            // 
            // btnChangeUOM
            // 
            resources.ApplyResources(this.btnChangeUOM, "btnChangeUOM");
            this.btnChangeUOM.Name = "btnChangeUOM";
            this.btnChangeUOM.Click += new System.EventHandler(this.btnChangeUOM_Click);
            this.btnChangeUOM.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmInputQty_KeyPress);
            this.btnChangeUOM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputQty_KeyDown);
            // 
            // tbUOM
            // 
            resources.ApplyResources(this.tbUOM, "tbUOM");
            this.tbUOM.Name = "tbUOM";
            this.tbUOM.ReadOnly = true;
            this.tbUOM.TabStop = false;
            this.tbUOM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputQty_KeyDown);
            this.tbUOM.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmInputQty_KeyPress);
            // 
            // lblUOM
            // 
            resources.ApplyResources(this.lblUOM, "lblUOM");
            this.lblUOM.Name = "lblUOM";
            // 
            // lblConversion
            // 
            resources.ApplyResources(this.lblConversion, "lblConversion");
            this.lblConversion.Name = "lblConversion";
            // 
            // pnlMainPanel
            // 
            resources.ApplyResources(this.pnlMainPanel, "pnlMainPanel");
            this.pnlMainPanel.Controls.Add(this.pnUOM);
            this.pnlMainPanel.Controls.Add(this.lblConversion);
            this.pnlMainPanel.Controls.Add(this.splitter1);
            this.pnlMainPanel.Controls.Add(this.pnlTop);
            this.pnlMainPanel.Name = "pnlMainPanel";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // whiteSpaceLeft
            // 
            resources.ApplyResources(this.whiteSpaceLeft, "whiteSpaceLeft");
            this.whiteSpaceLeft.Name = "whiteSpaceLeft";
            // 
            // whiteSpaceRight
            // 
            resources.ApplyResources(this.whiteSpaceRight, "whiteSpaceRight");
            this.whiteSpaceRight.Name = "whiteSpaceRight";
            // 
            // InputQuantityForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlMainPanel);
            this.Controls.Add(this.whiteSpaceLeft);
            this.Controls.Add(this.whiteSpaceRight);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "InputQuantityForm";
            this.Load += new System.EventHandler(this.InputQuantityForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmInputQty_KeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInputQty_KeyDown);
            this.pnlTop.ResumeLayout(false);
            this.pnUOM.ResumeLayout(false);
            this.pnlMainPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion YMODIFIED - Designer Region

    }
}
