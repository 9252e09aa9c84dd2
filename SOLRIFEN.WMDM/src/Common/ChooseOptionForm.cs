using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Simple form to prompt for a selection of options from a combo box (returns the index of the selection on OptionIndex)
    /// </summary>
    public partial class ChooseOptionForm : EnvironmentAwareForm
    {
        /// <summary>
        /// Public constructor with passed in options
        /// </summary>
        /// <param name="title">title to apply to the form</param>
        /// <param name="prompt">prompt to show</param>
        /// <param name="optionList">the list of options to show</param>
        public ChooseOptionForm(string title, string prompt, IEnumerable<string> optionList)
        {
            // When optionList is empty, OK is disabled. Enter still closes with DialogResult.OK,
            // and OptionIndex is then -1.
            InitializeComponent();

            // Fill in the prompt
            lblPrompt.Text = prompt;
            // A null or empty title keeps the title from the form resources.
            if (!String.IsNullOrEmpty(title))
                this.Text = title;

            // Add all the options
            foreach (string s in optionList)
                cmbOptions.Items.Add(s);

            // Select the first option
            if (cmbOptions.Items.Count > 0)
                cmbOptions.SelectedIndex = 0;
            else
                miOK.Enabled = false;
        }

        /// <summary>
        /// User clicked the cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// User clicked the OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Returns the text of the chosen option
        /// </summary>
        public string OptionText
        {
            get
            {
                // Reads the combo box text rather than looking up the item at OptionIndex.
                return cmbOptions.Text;
            }
        }

        /// <summary>
        /// Returns the zero-based index of the chosen option
        /// </summary>
        public int OptionIndex
        {
            get
            {
                // Returns -1 when nothing is selected, as with an empty list.
                return cmbOptions.SelectedIndex;
            }
        }

        /// <summary>
        /// Respond to keypresses, specifically cancel and enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmComboSelect_KeyDown(object sender, KeyEventArgs e)
        {
            // When the user hits cancel, close the dialog
            if (e.KeyCode == (Keys.Escape))
            {
                // This handler is attached to both the form and the combo box, so Escape and Enter
                // work whichever has focus.
                DialogResult = DialogResult.Cancel;
                Close();
            }

            // When the user hits enter, it's considered 'OK'
            if (e.KeyCode == (Keys.Enter))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

    }
}
