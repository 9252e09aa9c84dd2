using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Answers the modal dialogs that a user action opens, in the order they open, from a timer of the test's thread
    /// (which the dialogs' own message loops run); a dialog beyond the answers given is cancelled and fails the test.
    /// The action runs as in the program, which sets IsApplicationRunning at start (forms otherwise keep to design mode),
    /// and each dialog is activated as the window manager activates it (its first activation loads it).
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>
        /// Runs the action and returns each dialog's type and texts.
        /// </summary>
        public static List<string> Answer(Action action, params Action<Form>[] answers)
        {
            List<string> texts = new List<string>();
            List<Form> answered = new List<Form>();
            Form waiting = null;
            Timer timer = new Timer { Interval = 150 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible && !answered.Contains(form));
                if (dialog != waiting)
                {
                    waiting = dialog;
                    if (null != dialog) Activate(dialog);
                    return;
                }
                if (null == dialog) return;
                answered.Add(dialog);
                texts.Add(dialog.GetType().Name + ": " + Text(dialog).Trim());
                try
                {
                    if (answered.Count <= answers.Length) answers[answered.Count - 1](dialog);
                    else dialog.DialogResult = DialogResult.Cancel;
                }
                catch (Exception ex)
                {
                    // An answer that doesn't fit the dialog fails the test rather than leaving the dialog open.
                    texts.Add("answer failed: " + ex.Message);
                    dialog.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            bool running = ConfigManager.IsApplicationRunning;
            ConfigManager.IsApplicationRunning = true;
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
                ConfigManager.IsApplicationRunning = running;
            }
            Assert.True(answered.Count == answers.Length && !texts.Any(text => text.StartsWith("answer failed")), "dialogs: " + string.Join(" | ", texts));
            return texts;
        }

        /// <summary>
        /// Activates the form as the window manager does.
        /// </summary>
        public static void Activate(Form form)
        {
            typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// The texts of the dialog's controls, and the message a message box draws itself.
        /// </summary>
        static string Text(Control control)
        {
            string text = control is Form || control is Label || control is TextBoxBase ? control.Text + " " : "";
            if (control.GetType().Name == "MessageBoxForm")
            {
                foreach (FieldInfo field in control.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(field => field.FieldType == typeof(string))) text += field.GetValue(control) + " ";
            }
            foreach (Control child in control.Controls) text += Text(child);
            return text;
        }

        /// <summary>
        /// Types a quantity into the quantity dialog and confirms it.
        /// </summary>
        public static Action<Form> Quantity(decimal quantity)
        {
            return dialog =>
            {
                dialog.Controls.Find("numericTextBox", true)[0].Text = quantity.ToString();
                ((InputQuantityForm)dialog).DoOk();
            };
        }

        /// <summary>
        /// Types a text into the text dialog and confirms it.
        /// </summary>
        public static Action<Form> Text(string text)
        {
            return dialog =>
            {
                ((InputTextForm)dialog).Value = text;
                dialog.DialogResult = DialogResult.OK;
            };
        }

        /// <summary>
        /// Fills the lot/serial dialog as a user types into it, and confirms it.
        /// </summary>
        public static Action<Form> LotSerial(string lot, string serial, decimal quantity)
        {
            return dialog =>
            {
                EnterLotSerialForm form = (EnterLotSerialForm)dialog;
                form.LotNumber = lot;
                form.SerialNumber = serial;
                Control edit = form.Controls.Find("edtQuantity", true)[0];
                edit.GetType().GetProperty("DecimalValue").SetValue(edit, quantity);
                typeof(EnterLotSerialForm).GetMethod("doOK", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
            };
        }

        public static Action<Form> Result(DialogResult result)
        {
            return dialog => dialog.DialogResult = result;
        }
    }
}
