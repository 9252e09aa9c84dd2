using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    /// <summary>
    /// Public UserControl that shows details about the selected line on screen inside a common Dynamic Details Control
    /// </summary>
    public partial class DynamicLineDetailsControl : UserControl, ILineDetailsControl
    {
        /// <summary>
        /// If the control is resized, helps to recalculate sizing calculations
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // ResizeSafe is found by name with an EventArgs parameter list, so renaming it or
            // changing its parameters breaks resizing without a compile error. base.OnResize runs
            // only inside ResizeSafe.
            EnvironmentAwareForm.SetControlMethodThreadSafeWithParms(this, "ResizeSafe", new Type[] { typeof(EventArgs) }, new object[] { e });
        }

        /// <summary>
        /// If the control is resized, helps to recalculate sizing calculations (by method thread safe)
        /// </summary>
        /// <param name="e"></param>
        public void ResizeSafe(EventArgs e)
        {
            SuspendLayout();
            try
            {
                base.OnResize(e);

                // Heights are rebuilt from scratch on every resize. Each is the button row plus
                // the description height captured at construction, plus every SimpleHeaderLabel
                // added by UpdateWithRow. With the designer sizes that is 28 + 28 = 56 expanded
                // and 28 collapsed, before any extra rows.
                withDescriptionHeight = changeQuantityButton.Height + oringialDescriptionHeight;
                noDescriptionHeight = changeQuantityButton.Height;

                foreach (Control c in this.Controls)
                {
                    if (c is SimpleHeaderLabel)
                    {
                        withDescriptionHeight += c.Height;
                        noDescriptionHeight += c.Height;
                    }
                }

                // update the visibility of the
                // portions of the control based
                // on the currently selected visibility mode
                updateControlVisibility();

                // will react to a hide/collapse button click
                int height = showFullDescription ? withDescriptionHeight : noDescriptionHeight;
                // Setting Height raises another resize only if the value changes. That pass
                // computes the same height, so it settles.
                this.Height = height;
            }
            finally
            {
                ResumeLayout();
            }
        }
        #region Safe set functions
        /// <summary>
        /// Sets the state of the visibility of the chosen control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="state"></param>
        public static void SafeSetVisible(Control control, bool state)
        {
            if (null == control)
                return;

            if (control.IsDisposed)
                return;

            EnvironmentAwareForm.SetControlPropertyThreadSafe(control, "Visible", state);
        }
        
        /// <summary>
        /// Goes through the control to ensure it's visible properly
        /// </summary>
        private void updateControlVisibility()
        {
            // Only FullyVisible honours the collapse toggle. DescriptionOnly always shows the
            // description. CompletelyHidden hides the whole control but leaves the children's own
            // Visible flags as they were.
            switch (mode)
            {
                case LineDetailsMode.FullyVisible:
                    SafeSetVisible(this, true);
                    SafeSetVisible(this.QuantityCaptionLabel, true);
                    SafeSetVisible(this.QuantityValueLabel, true);
                    SafeSetVisible(this.ChangeQuantityButton, true);
                    SafeSetVisible(this.DescriptionLabel, showFullDescription);
                    break;

                case LineDetailsMode.CompletelyHidden:
                    SafeSetVisible(this, false);
                    break;

                case LineDetailsMode.DescriptionOnly:
                    SafeSetVisible(this, true);
                    SafeSetVisible(this.QuantityCaptionLabel, false);
                    SafeSetVisible(this.QuantityValueLabel, false);
                    SafeSetVisible(this.ChangeQuantityButton, false);
                    SafeSetVisible(this.DescriptionLabel, true);
                    break;
            }
        }

        #endregion

        public Label QuantityCaptionLabel { get { return this.quantityCaptionLabel; } }
        public Label QuantityValueLabel { get { return this.quantityDisplayLabel; } }
        public Button ChangeQuantityButton { get { return this.changeQuantityButton; } }
        public Label DescriptionLabel { get { return this.lineDescriptionDetails; } }

        private LineDetailsMode mode = LineDetailsMode.FullyVisible;

        /// <summary>
        /// Public constructor method
        /// </summary>
        public DynamicLineDetailsControl()
        {
            InitializeComponent();            
            // Must follow InitializeComponent because it reads the designer height of the
            // description label. ResizeSafe then reuses it as a fixed amount, since the filled
            // label's own height changes with the control.
            oringialDescriptionHeight = lineDescriptionDetails.Height;
            this.Height = withDescriptionHeight;
            showFullDescription = true;
            EnvironmentAwareForm.TouchAllControlsOnThisThread(this);
        }

        /// <summary>
        /// Mode defines the visibility of the details control
        /// </summary>
        public LineDetailsMode DetailsMode
        {
            // The setter only stores the mode. Visibility is applied on the next resize.
            get { return mode; }
            set { mode = value; }
        }

        private void handleKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void changeQuantityButton_Click(object sender, EventArgs e)
        {
            try
            {
                // A Space key-down sets bSpaceBarClicked, so the click it produces is swallowed
                // and the quantity is not changed. The finally block clears the flag after one
                // click, and LostFocus clears it if no click followed.
                if (!bSpaceBarClicked)
                {
                    try
                    {
                        // Nothing happens unless the hosting form is a WMDMStandardFormBase. Its
                        // Controller, when set, handles the request instead of the form.
                        if ((this.TopLevelControl) is WMDMStandardFormBase)
                        {
                            WMDMStandardFormBase baseForm = (this.TopLevelControl) as WMDMStandardFormBase;
                            if (null != baseForm.Controller)
                            {
                                baseForm.Controller.ChangeQuantityOnSelectedLine();
                            }
                            else
                            {
                                baseForm.ChangeQuantityOnSelectedLine();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
            finally
            {
                bSpaceBarClicked = false;
            }
        }
        private bool bSpaceBarClicked=false;

        private void changeQuantityButton_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Space)
                {
                    bSpaceBarClicked = true;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }

        }

        private void changeQuantityButton_LostFocus(object sender, EventArgs e)
        {
            try
            {
                bSpaceBarClicked = false;

            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private int withDescriptionHeight = 60;
        private int noDescriptionHeight = 30;
        private int oringialDescriptionHeight = 0;

        private bool showFullDescription;
        private void pbHideCollapse_Click(object sender, EventArgs e)
        {
            try
            {
                showFullDescription = !showFullDescription;
                // Zero is only a trigger. The resize it raises runs ResizeSafe, which replaces it
                // with the expanded or collapsed height for the new showFullDescription.
                this.Height = 0;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }

        }

        /// <summary>
        /// Clears the display, so no common line details or attributes are shown
        /// </summary>
        public void ClearDisplay()
        {
            // Designer labels are blanked but kept. Only the rows added by AddLabelRow are
            // removed.
            DynamicLineDetailsControl.ClearCommonLineDetails(this);
            // Counts down so that removing a control does not shift the ones still to be visited.
            for (int i = this.Controls.Count - 1; i >= 0; i--)
            {
                Control control = this.Controls[i];
                if (control is SimpleHeaderLabel)
                {
                    this.Controls.Remove(control);
                    control.Dispose();
                }
            }
            OnResize(EventArgs.Empty);
        }

        /// <summary>
        /// Clears the label areas of the line detail control
        /// </summary>
        /// <param name="control"></param>
        public static void ClearCommonLineDetails(ILineDetailsControl control)
        {
            // Implementations of ILineDetailsControl may return null for either label, so each is
            // checked.
            if (null != control.DescriptionLabel)
            {
                control.DescriptionLabel.Text = String.Empty;
            }
            if (null != control.QuantityValueLabel)
            {
                control.QuantityValueLabel.Text = String.Empty;
            }
        }

        /// <summary>
        /// Updates common line details to ensure updating of common quantity and description fields
        /// </summary>
        /// <param name="control"></param>
        /// <param name="row"></param>
        public static void UpdateCommonLineDetails(ILineDetailsControl control, DataRow row)
        {
            if (null != control.DescriptionLabel)
            {
                control.DescriptionLabel.Text = NavTable.GetDescription(row);
            }
            if (null != control.QuantityValueLabel)
            {
                decimal retailPrice;
                decimal cost;
                decimal quantityToHandle;
                EnvironmentAwareForm envAware = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(control.QuantityValueLabel);

                // The quantity is filled only when the label sits on a WMDMStandardFormBase;
                // elsewhere it stays empty. Price and cost are read but not shown.
                if ((null != envAware) && (envAware is WMDMStandardFormBase))
                {
                    (envAware as WMDMStandardFormBase).getQuantitiesFromRow(row, out retailPrice, out quantityToHandle, out cost);
                    control.QuantityValueLabel.Text = Convert.ToString(quantityToHandle);
                }
            }
        }

        /// <summary>
        /// Public method to update shown details control with chosen row of data
        /// </summary>
        /// <param name="row"></param>
        public void UpdateWithRow(DataRow row)
        {
            // Clearing first keeps repeated calls from stacking rows. A null row leaves the
            // control blank.
            ClearDisplay();
            if (null == row)
                return;

            UpdateCommonLineDetails(this, row);

            int addedControlHeight = 0;

            foreach (DataColumn t in row.Table.Columns)
            {
                addExtraFieldToShow(row, t, ref addedControlHeight);
            }
            // The increase raises a resize, and ResizeSafe then recomputes the final height from
            // the rows now present and the collapse state. With no rows added the height is
            // unchanged and no resize follows.
            this.Height += addedControlHeight;
        }

        private void addExtraFieldToShow(DataRow dataRow, DataColumn column, ref int addedControlHeight)
        {
            // The key width defaults to 40 before screen scaling. A "width" property must hold a
            // boxed int or the cast throws.
            int preferredWidth = 40;
            if (column.ExtendedProperties.ContainsKey("width"))
            {
                preferredWidth = (int)column.ExtendedProperties["width"];
            }
            // Check if we should rely upon a display only label here
            if (column.ExtendedProperties.ContainsKey("editor"))
            {
                // Columns without an "editor" property, or whose editor type is None, are never
                // shown.
                SOLRIFEN.WMDM.Common.Controls.EditorControlType editor = NavTable.GetControlType(column);

                // Check if we do not want to show the control as it has no editor
                if (editor == SOLRIFEN.WMDM.Common.Controls.EditorControlType.None)
                    return;

                preferredWidth = ScreenScalingHelpers.GetScreenAdjustedColumnWidth(preferredWidth);

                // Convert.ToString turns DBNull into an empty string, so null fields add no row.
                AddLabelRow(column.Caption, Convert.ToString(dataRow[column]), preferredWidth, ref addedControlHeight);

            }
        }

        /// <summary>
        /// Adds a label row to the bottom of the dynamic details control
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="width"></param>
        /// <param name="addedControlHeight"></param>
        public void AddLabelRow(string key, string value, int width, ref int addedControlHeight)
        {
            // Empty values add neither a label nor any height.
            if (!String.IsNullOrEmpty(value))
            {
                SimpleHeaderLabel label = new SimpleHeaderLabel();              
                // A width of zero or less keeps the label's own key width.
                if (width > 0)
                {
                    label.PreferKeyWidth = width;
                }
                label.SetKeyValue(key, value);

                label.Visible = true;
                label.Dock = DockStyle.Bottom;
                this.Controls.Add(label);
                addedControlHeight += label.Height;
            }
        }

    }
}
