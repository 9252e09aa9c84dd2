/*
 * Shows an optional read-only message above one big button per string in Choices, and reports
 * which button was pressed. The caller sets Message, Title, Choices and optionally SelectedChoice
 * before OnFirstLoad runs, because that override reads them to fill the text box and caption and
 * to build the buttons. Each generated button copies the dock, font and size of the designer's
 * buttonTemplate, which is then hidden. A button click stores the button's text in SelectedChoice
 * and its position in OptionIndex, then sets DialogResult to OK. The Close menu item and the
 * Escape key close the form without touching either value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace SOLRIFEN.WMDM.Common.Controls
{
    public class BigButtonChoiceForm : EnvironmentAwareForm
    {
        private MainMenu mainMenu1;
        private MenuItem menuItemIgnore;
        private TextBox textBoxMessage;
        private Button buttonTemplate;
        private List<string> m_choices;
        private string m_message;
        private string m_title;
        private string m_selectedChoice;
        private int m_optionIndex;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemIgnore = new System.Windows.Forms.MenuItem();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.buttonTemplate = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemIgnore);
            // 
            // menuItemIgnore
            // 
            this.menuItemIgnore.Text = "Close";
            this.menuItemIgnore.Click += new System.EventHandler(this.menuItemIgnore_Click);
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxMessage.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.textBoxMessage.Location = new System.Drawing.Point(0, 0);
            this.textBoxMessage.Multiline = true;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxMessage.Size = new System.Drawing.Size(240, 222);
            this.textBoxMessage.TabIndex = 0;
            // 
            // buttonTemplate
            // 
            this.buttonTemplate.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonTemplate.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.buttonTemplate.Location = new System.Drawing.Point(0, 222);
            this.buttonTemplate.Name = "buttonTemplate";
            this.buttonTemplate.Size = new System.Drawing.Size(240, 46);
            this.buttonTemplate.TabIndex = 1;
            this.buttonTemplate.Text = "Template Button with a lot of text that can wrap";
            // 
            // BigButtonChoiceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.buttonTemplate);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "BigButtonChoiceForm";
            this.Text = "Please Choose";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BigButtonChoiceForm_KeyDown);
            this.ResumeLayout(false);

        }

        #region Properties
        public List<string> Choices
        {
            get
            {
                return this.m_choices;
            }
            set
            {
                this.m_choices = value;
            }
        }

        public string Message
        {
            get
            {
                return this.m_message;
            }
            set
            {
                this.m_message = value;
            }
        }

        public string Title
        {
            get
            {
                return this.m_title;
            }
            set
            {
                this.m_title = value;
            }
        }

        public string SelectedChoice
        {
            get
            {
                return this.m_selectedChoice;
            }
            set
            {
                this.m_selectedChoice = value;
            }
        }

        public int OptionIndex
        {
            get
            {
                return this.m_optionIndex;
            }
            set
            {
                m_optionIndex = value;
            }
        }
        #endregion

        public BigButtonChoiceForm()
        {
            // Choices starts as an empty list, so a caller that never assigns one gets a form with
            // no choice buttons instead of a failing loop.
            this.Choices = new List<string>();
            InitializeComponent();
        }

        private void menuItemIgnore_Click(object sender, EventArgs e)
        {
            // Closing here never sets DialogResult to OK, so callers can tell a dismissal from a
            // choice.
            this.Close();
        }

        #region Overrides
        public override void OnFirstLoad()
        {
            base.OnFirstLoad();
            this.textBoxMessage.Text = this.Message;
            // A null or empty Message hides the text box, so the buttons get the whole client
            // area.
            if (string.IsNullOrEmpty(this.textBoxMessage.Text))
            {
                this.textBoxMessage.Visible = false;
            }

            // The designer caption "Please Choose" is replaced only when Title is non-empty.
            if (!string.IsNullOrEmpty(this.Title))
            {
                this.Text = this.Title;
            }

            //now that everything is sized appropriately, add the controls
            System.Windows.Forms.Button btn;
            foreach (string choice in this.Choices)
            {
                btn = new Button();
                btn.Text = choice;
                btn.Dock = this.buttonTemplate.Dock;
                btn.Font = this.buttonTemplate.Font;
                btn.Size = this.buttonTemplate.Size;
                btn.Click += new EventHandler(button_Click);
                this.Controls.Add(btn);
                ControlHelper.MakeControlMultiLine(btn);
                // A preset SelectedChoice gives focus to the button with the same text. If several
                // choices share that text, each one gets Focus in turn and the last one keeps it.
                if (choice == this.SelectedChoice)
                {
                    btn.Focus();
                }
            }
            // The template exists only as a layout model and must not be offered as a choice.
            this.buttonTemplate.Visible = false;
        }
        #endregion

        private void button_Click(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.Button)
            {
                this.SelectedChoice = (sender as System.Windows.Forms.Button).Text;
                // IndexOf returns the first match, so duplicate strings in Choices all report the
                // index of the first one.
                this.OptionIndex = this.Choices.IndexOf(this.SelectedChoice);
                this.DialogResult = DialogResult.OK;
            }
        }

        private void BigButtonChoiceForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches this handler even while
            // a choice button has focus.
            if(e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }
    }
}
