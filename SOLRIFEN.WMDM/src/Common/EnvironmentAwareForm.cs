using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Config;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Resources;
using System.Threading;
using System.Diagnostics;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Base form. On first activation it scales the form, runs OnFirstLoad, sets the standard icon
    /// and, on the desktop, restyles the form to look like CE. It also tracks the last active form,
    /// routes keys to KeyEventManager and opens item, bin, lot/serial and picture inquiries.
    /// </summary>
    [DesignTimeVisible(false)]
    public class EnvironmentAwareForm : System.Windows.Forms.Form
    {
        Hashtable formContext;
        protected object itemLoadingLockingObject = new object(); //lock object used in below function
        public bool hasBeenShown = false; //used to tell when form has been activated for the first time properly
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Hashtable FormContext
        {
            get { return formContext; }
            set { formContext = value; }
        } //FormContext

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsDesignTime
        {
            get
            {
                // Design time is when the application is not running according to ConfigManager,
                // or the site is in design mode.
                return !ConfigManager.IsApplicationRunning || (this.Site != null && this.Site.DesignMode);
            }
        }

        public EnvironmentAwareForm()
        {
            // At design time FormContext and KeyEventManager stay null, so members that use them
            // return early on IsDesignTime.
            if (IsDesignTime)
            {
                return; //we don't want weirdness messing up our Designer
            }
            FormContext = new Hashtable();
            this.KeyEventManager = new KeyEventManager(); //used to manage function keys(keyman) that will deal with aspects of the functionality of the screen

            this.Activated += new System.EventHandler(EnvironmentAwareForm_Activated);
        } //New

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Barcode.Barcode LastRememberedOriginalBarcode
        {
            get;
            set;
        } //LastRememberedOriginalBarcode

        /// <summary>
        /// Fallback for item, lot/serial and picture inquiries when no grid row is given.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ItemBarcode LastRememberedItemBarcode
        {
            get;
            set;
        } //LastRememberedItemBarcode

        /// <summary>
        /// Fallback for bin inquiry when no grid row is given or the row has no bin.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BinBarcode CurrentBinBarcode
        {
            get;
            set;
        } //CurrentBinBarcode

        [EditorBrowsable(EditorBrowsableState.Never)]
        public String CurrentShelfNumber
        {
            get;
            set;
        } //CurrentShelfNumber

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected LocationBarcode CurrentLocationBarcode
        {
            get;
            set;
        } //CurrentLocationBarcode

        [EditorBrowsable(EditorBrowsableState.Never)]
        public KeyEventManager KeyEventManager
        {
            get;
            set;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ItemPictureManager PictureManager
        {
            get;
            set;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Form StartedFromForm
        {
            get;
            set;
        }

        /**Get the last active form*/
        public static EnvironmentAwareForm LastKnownActiveForm { get; set; }

        /// <summary>
        /// Only writes go through this lock; the LastKnownActiveForm getter reads without it.
        /// </summary>
        static object setFormLock = new object();
        public static void SetLastKnownActiveForm(EnvironmentAwareForm form)
        {
            lock (setFormLock)
            {
                LastKnownActiveForm = form;
            } //lock
        } //SetLastKnownActiveForm

        /// <summary>
        /// Activated is detached so closing cannot record this form as active again. Key handlers
        /// come off the same tree AddKeyPressEventRecursive walked.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The Closing handlers run first, before Events is disposed below.
            base.OnClosing(e);
            this.Activated -= new System.EventHandler(EnvironmentAwareForm_Activated);
            if (null != this.ContextMenu)
            {
                this.ContextMenu.Dispose();
                this.ContextMenu = null;
            }

            this.RemoveKeyPressEventRecursive(this);

            this.Events.Dispose();
        } //OnClosing

        protected override void OnClosed(EventArgs e)
        {
            // Only ObjectDisposedException is swallowed; any other exception from closing
            // propagates.
            try
            {
                // The static is cleared only when it still points at this form, so a form
                // activated later stays recorded.
                if (this == LastKnownActiveForm)
                {
                    SetLastKnownActiveForm(null);
                }
                base.OnClosed(e);
            }
            catch (ObjectDisposedException)
            {
                //ignore the Object disposed exception
            }
        } //onClosed


        public void EnvironmentAwareForm_Activated(object sender, System.EventArgs e)
        {
            if (sender != null && sender is EnvironmentAwareForm)
            {
                SetLastKnownActiveForm(sender as EnvironmentAwareForm);
            }

            // Activated fires on every focus change. The last active form is updated each time,
            // but the setup below runs only once per form. Setting hasBeenShown from outside skips
            // it entirely.
            if (hasBeenShown)
                return; //only do the following stuff once
            hasBeenShown = true;

            // Scaling runs before OnFirstLoad so the subclass sees scaled sizes. The restyle runs
            // after it so controls created in OnFirstLoad are restyled too.
            try
            {
                ConfigureForAppropriateEnvironmentBeforeLoad(this);
                OnFirstLoad();          //call the virtual OnFirstLoad method
                TryAndStandardizeIcons();
                ConfigureForAppropriateEnvironmentAfterLoad(this);
            }
            catch (Exception ex)
            {
                // A failure stops the remaining steps; for example, an exception in OnFirstLoad
                // skips the icon and the restyle. hasBeenShown is already true, so the setup is
                // not retried on the next activation.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

        }

        /**some forms may be displaying useless icons, replace those useless icons with the standard WMDM icon*/
        private void TryAndStandardizeIcons()
        {
            try
            {
                this.Icon = SOLRIFEN.WMDM.Common.Properties.Resources.WMDM;
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }

        public static void ConfigureForAppropriateEnvironmentBeforeLoad(Form form)
        {
            try
            {
                autoScaleScreen(form);
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        } //ConfigureForAppropriateEnvironmentLoad


        public static void ConfigureForAppropriateEnvironmentAfterLoad(Form form)
        {
            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    //this is how we make regular forms look like CE forms
                    SetControlPropertyThreadSafe(form, "BackColor", Color.White);
                    // Mono draws no menu on a tool window, so there the soft-key menu needs a plain border.
                    SetControlPropertyThreadSafe(form, "FormBorderStyle", Environment.OSVersion.Platform == PlatformID.Unix ? FormBorderStyle.FixedSingle : FormBorderStyle.FixedToolWindow); //newness

                    // Without a caller form the window goes to the top-left of the desktop; with
                    // one it covers the caller, like a full-screen CE window.
                    Point CEDesktopLocation = new Point(0, 0);

                    Form callerForm;
                    // The form must be an EnvironmentAwareForm. Any other Form makes this cast
                    // throw, and the outer catch logs it and skips every remaining step, including
                    // the final autoscale.
                    if (null != ((EnvironmentAwareForm)form).StartedFromForm)
                    {
                        callerForm = ((EnvironmentAwareForm)form).StartedFromForm;
                        CEDesktopLocation = new Point(callerForm.Location.X, callerForm.Location.Y);
                    } //if

                    if (null != form.GetType().GetProperty("DesktopLocation"))
                    {
                        SetControlPropertyThreadSafe(form, "DesktopLocation", CEDesktopLocation); //newness
                        // DoEvents processes pending messages so the move is applied before the
                        // next property, but it also lets other queued events run here.
                        Application.DoEvents();
                    }
                    SetControlPropertyThreadSafe(form, "Location", CEDesktopLocation); //newness

                    if (null != form.GetType().GetProperty("StartPosition"))
                    {
                        SetControlPropertyThreadSafe(form, "StartPosition", FormStartPosition.Manual); //newness
                        Application.DoEvents();
                    } //if has StartPosition for CE

                    if (null != form.GetType().GetProperty("WindowState"))
                    {
                        // The configured maximized mode replaces the FixedToolWindow border set
                        // above with FixedSingle.
                        if (ConfigManager.Instance.GetIsAlwaysMaximized()) //this is a config setting that lets us run things maximized
                        {
                            FormBorderStyle newFormBorderStyle = FormBorderStyle.FixedSingle; //this one seems to be required by CF
                            FormWindowState newWindowState = FormWindowState.Maximized;

                            SetControlPropertyThreadSafe(form, "FormBorderStyle", newFormBorderStyle);
                            SetControlPropertyThreadSafe(form, "WindowState", newWindowState);
                        }
                        Application.DoEvents();
                    } //if has window state for CE

                    SetAllControlsToLookLikeCE(form);
                    // An empty type array selects the parameterless PerformLayout overload.
                    SetControlMethodThreadSafeWithParms(form, "PerformLayout", new Type[] { }, new object[] { });

                    form.Focus(); //newness
                    form.Invalidate(); //newness
                }
                else //if platform is CE
                {
                    form.MinimizeBox = false;
                    form.WindowState = FormWindowState.Maximized;
                }
                // Scaling runs again after the restyle and on both platforms, so new fonts and the
                // maximized size are scaled as well.
                autoScaleScreen(form);

            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        } //ConfigureForAppropriateEnvironmentAfterLoad

        /// <summary>
        /// AutoScaleDimensions is set to 96 times the configured factor, and PerformAutoScale then
        /// scales by current dimensions over these. For example, a factor of 1.5 gives 144 x 144,
        /// so on a 96 DPI screen in Dpi mode controls end up at 96/144, about two thirds of their
        /// designed size.
        /// </summary>
        private static void autoScaleScreen(Form form)
        {
            try
            {
                if (ConfigManager.Instance.GetPerformAutoScaling())
                {
                    SOLRIFEN.WMDM.Common.Config.ScalingMode scalingMode = ConfigManager.Instance.GetScreenScalingMode();
                    float screenScalingX = (float)ConfigManager.Instance.GetScreenScalingX();
                    float screenScalingY = (float)ConfigManager.Instance.GetScreenScalingY();
                    // Both factors must be positive; if either is zero or negative, the designer's
                    // AutoScaleDimensions are kept.
                    if (screenScalingX > 0 && screenScalingY > 0)
                        form.AutoScaleDimensions = new System.Drawing.SizeF(96f * screenScalingX, 96f * screenScalingY);
                    //this line makes the dimensions override the ones that were set in the designer to make the font look the same on regular forms as on CE forms
                    //this might not work, but I have noted that it does when the AutoScaleMode is set to DPI

                    //this is us going through the different scaling modes and the options that they imply, and it's very easy to change the option on the fly here when changing the config through 
                    //the ConfigLogin screen or any other time, you don't have to restart the app, just close and reopen the specific form (sometimes you need all forms open to be closed)
                    switch (scalingMode)
                    {
                        // Default leaves AutoScaleMode as the designer set it.
                        case SOLRIFEN.WMDM.Common.Config.ScalingMode.Default:
                            {
                                break;
                            } //Default
                        case SOLRIFEN.WMDM.Common.Config.ScalingMode.DPI:
                            {
                                form.AutoScaleMode = AutoScaleMode.Dpi;
                                break;
                            } //DPI
                        case SOLRIFEN.WMDM.Common.Config.ScalingMode.SizeToScreen:
                            {
                                form.AutoScaleMode = AutoScaleMode.None;
                                // Bounds is the full primary screen, including the taskbar area.
                                form.Width = Screen.PrimaryScreen.Bounds.Width;
                                form.Height = Screen.PrimaryScreen.Bounds.Height;
                                break;
                            } //SizeToScreen
                        case SOLRIFEN.WMDM.Common.Config.ScalingMode.DPIAndSizeToScreen:
                            {
                                form.AutoScaleMode = AutoScaleMode.Dpi;
                                form.Width = Screen.PrimaryScreen.Bounds.Width;
                                form.Height = Screen.PrimaryScreen.Bounds.Height;
                                break;
                            } //DPIAndSizeToScreen
                    } //switch

                    //this is the command that actually calls the scaling stuff
                    form.PerformAutoScale();
                } //if GetPerformAutoScaling
            }
            catch (Exception ex)
            {
                // On failure the form keeps whatever scaling had already been applied.
                Loggy.LogError("Could not autoscale");
                Loggy.LogError(ex);
            }
        }



        /// <summary>
        /// Children are restyled before their parent. Nothing is done on CE. A button keeps its
        /// colors when it, or its direct parent only, implements IPreventDeskopRecoloring.
        /// </summary>
        public static void SetAllControlsToLookLikeCE(Control control)
        {
            if (null == control)
                return;
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                return;

            bool preventDesktopRecoloring = control is IPreventDeskopRecoloring;

            if (null != control.Parent && control.Parent is IPreventDeskopRecoloring)
            {
                preventDesktopRecoloring = true;
            }

            foreach (Control childControl in control.Controls)
            {
                SetAllControlsToLookLikeCE(childControl);
            } 

            PropertyInfo flatStyleProperty = control.GetType().GetProperty("FlatStyle");
            if (null != flatStyleProperty)
            {
                SetControlPropertyThreadSafe(control, "FlatStyle", 0); //FlatStyle.Flat == 0.  but it must be cast from int to FlatStyle
            } //if control has FlatStyle.

            if (control is System.Windows.Forms.Button)
            {
                Button button = control as Button; //dang it there's already a class called Button!!!!
                // Bold button fonts are kept so emphasis survives; every other button gets Tahoma
                // 7 regular.
                if (null != button && null != button.Font && button.Font.Style != FontStyle.Bold)
                {
                    button.Font = new Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);//have to do this because CE forms offer too many font formats and I don't have time to play with it
                } //if button
                if (!preventDesktopRecoloring)
                {
                    SetControlPropertyThreadSafe(button, "BackColor", SystemColors.Control);
                    SetControlPropertyThreadSafe(button, "ForeColor", SystemColors.ControlText);
                }
            } //if		
        } //SetAllControlsToLookLikeCE

        /// <summary>
        /// This runs once, on first activation, after the first scaling and before the icon and
        /// restyle. Exceptions are handled by the caller.
        /// </summary>
        public virtual void OnFirstLoad()
        {
        } //OnFirstLoad

        /// <summary>
        /// The property is looked up by name on the runtime type, so an unknown name makes
        /// GetProperty return null and the SetValue call throw. Invoke is synchronous: the caller
        /// waits until the UI thread has set the value.
        /// </summary>
        public static void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            PropertyInfo propertyToSet;
            if (control.InvokeRequired)
            {
                control.Invoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
            }
            else
            {
                propertyToSet = control.GetType().GetProperty(propertyName);
                propertyToSet.SetValue(control, propertyValue, BindingFlags.SetProperty, null, null, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public delegate void SetControlPropertyThreadSafeDelegate(Control control, string propertyName, object propertyValue);


        /// <summary>
        /// This returns the value boxed. The same synchronous Invoke rule applies as for setting.
        /// </summary>
        public static object GetControlPropertyThreadSafe(Control control, string propertyName)
        {
            object result = null;
            if (control.InvokeRequired)
            {
                result = control.Invoke(new GetControlPropertyThreadSafeDelegate(GetControlPropertyThreadSafe), new object[] { control, propertyName });
            }
            else
            {
                result = control.GetType().GetProperty(propertyName).GetValue(control, null);
            } //if else
            return result;
        }

        public delegate object GetControlPropertyThreadSafeDelegate(Control control, string propertyName);

        /**this method calls a method on a control on the CONTROL'S OWN THREAD!!! its name implies that it makes this method thread safe, but that's not what it actually does,
         * so use it only when you're calling SYNCHRONOUSLY so that the control's thraed has a chance to finish the task before your code continues on and then it might
         * be more appropriate to call this than the no-thread-safety option (a direct call)
         * 
         * the non-thread safe direct call would be:
         * control.GetType().GetMethod(methodName).Invoke(control, null)
         * 
         * */
        public static void SetControlMethodThreadSafe(Control control, string methodName)
        {
            MethodInfo methodToCall;
            // A disposed control is skipped silently, so a pool thread finishing after the form
            // has closed does not throw here.
            if (control.IsDisposed)
            {
                return;
                //cannot invoke on disposed control
            } //if
            else if (control.InvokeRequired)
            {
                control.Invoke(new SetControlMethodThreadSafeDelegate(SetControlMethodThreadSafe), new object[] { control, methodName });
            }
            else
            {
                // GetMethod by name alone throws AmbiguousMatchException when the method is
                // overloaded; use SetControlMethodThreadSafeWithParms for those.
                methodToCall = control.GetType().GetMethod(methodName);
                methodToCall.Invoke(control, new object[] { });
            }
        }

        public delegate void SetControlMethodThreadSafeDelegate(Control control, string methodName);

        /**this method calls a method on a control on the CONTROL'S OWN THREAD!!! its name implies that it makes this method thread safe, but that's not what it actually does,
         * so use it only when you're calling SYNCHRONOUSLY so that the control's thraed has a chance to finish the task before your code continues on and then it might
         * be more appropriate to call this than the no-thread-safety option (a direct call)
         * 
         * the non-thread safe direct call would be:
         * control.GetType().GetMethod(methodName, parmTypes).Invoke(control, parameters)
         * 
         * */
        public static void SetControlMethodThreadSafeWithParms(Control control, string methodName, Type[] parmTypes, params object[] parameters)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new SetControlMethodThreadSafeDelegateWithParms(SetControlMethodThreadSafeWithParms), new object[] { control, methodName, parmTypes, parameters });
            }
            else
            {
                MethodInfo methodToCall = control.GetType().GetMethod(methodName, parmTypes);

                // GetMethod returns null when no public instance method matches these exact
                // parameter types.
                if (null == methodToCall)
                    throw new System.ArgumentNullException(String.Format("There is no PUBLIC method [{0}] with params [{1}]", methodName, parmTypes));

                methodToCall.Invoke(control, parameters); //newness
            }
        } // SetControlMethodThreadSafeWithParms
        public delegate void SetControlMethodThreadSafeDelegateWithParms(Control control, string methodName, Type[] parmTypes, params object[] parameters);

        /// <summary>
        /// Only direct children and top-level menu items are set. A failure on one control is
        /// ignored so the rest are still set.
        /// </summary>
        public void SetAllControlStates(bool state)
        {
            try
            {
                foreach (Control control in this.Controls)
                {
                    try
                    {
                        SetControlPropertyThreadSafe(control, "Enabled", state);
                    }
                    catch
                    {
                    }
                } //foreach

                if (null != this.Menu)
                {
                    foreach (MenuItem menuItem in this.Menu.MenuItems)
                    {
                        menuItem.Enabled = state;
                    }
                } // if null menu
            }
            catch
            {
            }
        } //SetAllControlStates

        /**calls ShowDialog on pocket pcs, and on pc's too unless running under the test host, where it just Shows.
         * if you want the DialogResult value that can be returned when it's a
         * dialog, then you need to use this, because it returns the value of ShowDialog,
         * and when it just Shows, None is returned
         */
        public DialogResult ShowEnvironmentAwareDialog(Form owner)
        {
            // On the desktop, ConfigureForAppropriateEnvironmentAfterLoad places the new window at
            // this owner's location. It is cleared here only on CE.
            StartedFromForm = owner;
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                DialogResult dResult = this.ShowDialog();
                StartedFromForm = null;
                return dResult;
            }

            DialogResult returnDialogResult = DialogResult.None; //default when no dialog is shown
            // Under the test host the form is shown modelessly, so this returns None at once and
            // does not block the test.
            bool forcedResult = GetCachedRunningTestMode();
            if (forcedResult)
            {
                this.Show();
            } //if
            else
            {
                returnDialogResult = this.ShowDialog();
            } //else
            return returnDialogResult;
        } //ShowEnvironmentAwareDialog

        public static string LastKnownRunningProcessHost { get; set; }

        /// <summary>
        /// Null means not checked yet. After the first successful check the answer is cached for
        /// the life of the process.
        /// </summary>
        static bool? _isRunningTestMode = null;
        public static bool GetCachedRunningTestMode()
        {
            string hostName = "";
            try
            {
                if (!_isRunningTestMode.HasValue)
                {
                    Process currentProcess = Process.GetCurrentProcess();
                    PropertyInfo processNameProperty = currentProcess.GetType().GetProperty("ProcessName");
                    if (null != processNameProperty)
                    {
                        hostName = Convert.ToString(processNameProperty.GetValue(currentProcess, null));
                    }
                    LastKnownRunningProcessHost = hostName;
                    // The match is case-insensitive because the name is lowered first.
                    if (!string.IsNullOrEmpty(hostName) && hostName.ToLower().Contains("mstest.exe"))
                    {
                        _isRunningTestMode = true;
                    }
                    else
                    {
                        _isRunningTestMode = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the host name is prefixed to the message and the cache stays unset,
                // so the next call tries again.
                throw new Exception(String.Format("[{0}] {1}", hostName, ex.Message), ex);
            }
            return _isRunningTestMode.GetValueOrDefault() && _isRunningTestMode.HasValue;
        } //GetCachedRunningTestMode

        private void EnvironmentAwareForm_Closed(object sender, EventArgs e)
        {
        } //EnvironmentAwareForm_Closed

        /// <summary>
        /// -= with a new delegate removes an earlier +=. Adding twice attaches twice, and each
        /// removal takes off one.
        /// </summary>
        public void AddKeyDownHandler(Control control)
        {
            if (IsDesignTime)
            {
                return;
            } //if
            control.KeyDown += new KeyEventHandler(this.StandardFormControl_KeyDown);
        } //AddKeyDownHandler

        public void RemoveKeyDownHandler(Control control)
        {
            if (IsDesignTime)
            {
                return;
            } //if
            control.KeyDown -= new KeyEventHandler(this.StandardFormControl_KeyDown);
        } //RemoveKeyDownHandler

        public void StandardFormControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsDesignTime)
            {
                return;
            } //if

            // Handled is set only when KeyEventManager reports the key handled, so other keys
            // still reach the control.
            if (this.KeyEventManager.KeyDownEvent(sender, e))
            {
                e.Handled = true;
            } //if
        } //StandardFormControl_KeyDown

        /// <summary>
        /// The bin is taken from the row's bin, then its transfer-from bin, then its transfer-to
        /// bin. With no row or no bin in it, CurrentBinBarcode is used.
        /// </summary>
        public virtual void HandleBinInquiry(DataRow row)
        {
            try
            {
                BinBarcode binBarcodeToInquireAbout = CurrentBinBarcode;
                if (null != row)
                {
                    string bin = NavTable.GetBin(row);
                    if (string.IsNullOrEmpty(bin))
                    {
                        bin = NavTable.GetTransferFromBin(row);
                    }
                    if (string.IsNullOrEmpty(bin))
                    {
                        bin = NavTable.GetTransferToBin(row);
                    }
                    if (!string.IsNullOrEmpty(bin))
                    {
                        binBarcodeToInquireAbout = new BinBarcode(bin);
                        binBarcodeToInquireAbout.BinNumber = bin;
                    }
                } //if
                // A bin barcode whose BinNumber is empty counts as no bin.
                if (binBarcodeToInquireAbout == null || (binBarcodeToInquireAbout != null && string.IsNullOrEmpty(binBarcodeToInquireAbout.BinNumber)))
                    throw new Exception(resn.common_chooselinefirst_orscanbin);
                ShowBinInquiry(binBarcodeToInquireAbout);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// A row item overrides the remembered barcode, and the variant is added only when
        /// non-empty. A row without an item keeps the remembered barcode.
        /// </summary>
        public virtual void HandleItemInquiry(DataRow lineRow)
        {
            try
            {
                ItemBarcode itemBarcodeToInquireAbout = LastRememberedItemBarcode;
                if (null != lineRow)
                {
                    string itemNumber = NavTable.GetItem(lineRow);
                    if (!string.IsNullOrEmpty(itemNumber))
                    {
                        itemBarcodeToInquireAbout = new ItemBarcode(itemNumber);
                        itemBarcodeToInquireAbout.ItemNumber = itemNumber;
                        string variantCode = NavTable.GetVariant(lineRow);
                        if (!string.IsNullOrEmpty(variantCode))
                        {
                            itemBarcodeToInquireAbout.VariantCode = variantCode;
                        }
                    }
                }
                if (null == itemBarcodeToInquireAbout)
                    throw new Exception(resn.common_chooselinefirst_orscanitem);
                ShowInventoryInquiry(itemBarcodeToInquireAbout);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Row values replace all four remembered values, even when empty. Unlike the other Handle
        /// methods this has no try/catch, so the exception for no row and no item reaches the
        /// caller. It passes true for enforceShowLotInIfExists.
        /// </summary>
        public virtual void HandleLotSerialInformation(DataRow lineRow)
        {
            String itemNo = string.Empty;
            String variantCode = string.Empty;
            String lotNo = string.Empty;
            String serialNo = string.Empty;
            ItemBarcode itemBarcodeToInquireAbout = LastRememberedItemBarcode;
            if (null != itemBarcodeToInquireAbout)
            {
                itemNo = itemBarcodeToInquireAbout.ItemNumber;
                variantCode = itemBarcodeToInquireAbout.VariantCode;
                lotNo = itemBarcodeToInquireAbout.LotNumber;
                serialNo = itemBarcodeToInquireAbout.SerialNumber;
            }

            if (null != lineRow)
            {
                itemNo = NavTable.GetItem(lineRow);
                variantCode = NavTable.GetVariant(lineRow);
                lotNo = NavTable.GetLot(lineRow);
                serialNo = NavTable.GetSerial(lineRow);
            }
            if (null == itemBarcodeToInquireAbout && null == lineRow)
                throw new Exception(resn.common_chooselinefirst_orscanitem);

            this.ShowLotSerialInformation(itemNo, variantCode, lotNo, serialNo, true);
        }


        public virtual void HandleItemPicture(DataRow lineRow)
        {
            try
            {
                ItemBarcode itemBarcodeToInquireAbout = LastRememberedItemBarcode;
                if (null != lineRow)
                {
                    string itemNumber = NavTable.GetItem(lineRow);
                    if (!string.IsNullOrEmpty(itemNumber))
                    {
                        itemBarcodeToInquireAbout = new ItemBarcode(itemNumber);
                        itemBarcodeToInquireAbout.ItemNumber = itemNumber;
                    }
                }
                if (null == itemBarcodeToInquireAbout)
                    throw new Exception(resn.common_chooselinefirst_orscanitem);
                ShowPictureIfAvailableAsync(itemBarcodeToInquireAbout);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        public virtual void ShowInventoryInquiry(ItemBarcode itemBarcodeToInquireAbout)
        {
            ModuleManagement.StartModuleFromBarcode(itemBarcodeToInquireAbout, this, new Hashtable());
        }

        public virtual void ShowBinInquiry(BinBarcode binBarcode)
        {
            ModuleManagement.StartModuleFromBarcode(binBarcode, this, new Hashtable());
        }

        public virtual DialogResult ShowLotInformation(String item, String variant, String lot)
        {
            return ShowLotSerialInformation(item, variant, lot, string.Empty, false);
        }


        public virtual DialogResult ShowLotSerialInformation(String item, String variant, String lot, String serial)
        {
            return ShowLotSerialInformation(item, variant, lot, serial, false);
        }

        /// <summary>
        /// The lot takes precedence: when both lot and serial are given, only LotInfo is shown.
        /// Missing input or no rows shows an error and returns OK. A null data set or a missing
        /// table returns OK with no message.
        /// </summary>
        public virtual DialogResult ShowLotSerialInformation(String item, String variant, String lot, String serial, bool enforceShowLotInIfExists)
        {
            DialogResult result = DialogResult.OK;
            if (string.IsNullOrEmpty(lot) && string.IsNullOrEmpty(serial))
            {
                HelperFunctions.ShowError(resn.sn_or_ln_required);
                return result;
            } //if
            if (string.IsNullOrEmpty(item))
            {
                HelperFunctions.ShowError(resn.common_chooselinefirst_orscanitem);
                return result;
            }


            NavDataSet navData = MiscDataManager.getInstance().getLotSerialInformation(item, variant, lot, serial, enforceShowLotInIfExists);
            if (null != navData)
            {
                DataTable table = null;
                if (!string.IsNullOrEmpty(lot))
                {
                    table = navData.Tables["LotInfo"];
                }
                else if (!string.IsNullOrEmpty(serial))
                {
                    table = navData.Tables["SerialInfo"];
                } //else

                if (null != table)
                {
                    LotInformationCardForm formToUse = new LotInformationCardForm();

                    if (table.Rows.Count <= 0)
                    {
                        HelperFunctions.ShowError(resn.common_no_lotinfo_available);
                        return result;
                    } //if

                    formToUse.SetDataTable(table);

                    result = formToUse.ShowEnvironmentAwareDialog(this);

                    formToUse.Dispose();
                    formToUse = null;
                } //if 
            } //if navData
            return result;
        } //ShowLotSerialInformation

        /// <summary>
        /// This returns at once; the picture loads on a thread pool thread. A null barcode, an
        /// empty item number or the display setting being off does nothing.
        /// </summary>
        public void ShowPictureIfAvailableAsync(ItemBarcode itemBarcode)
        {
            try
            {
                //don't show an item picture dialog if there is no item number to get the picture for. It is not our problem that someone (hopefully) called this method 
                //in error. there are cases where you want to change a bin barcode into an item barcode and display it without knowing if it is an item barcode at first
                if (!(null == itemBarcode || string.IsNullOrEmpty(itemBarcode.ItemNumber)))
                {
                    //this only happens when the retrieve setting is on
                    if (ConfigManager.Instance.GetDisplayItemPicture())
                    {
                        ThreadPool.QueueUserWorkItem(LoadItemImageAsync, itemBarcode.ItemNumber);
                    } //if
                } //if
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        } //ShowPictureIfAvailableAsync

        /// <summary>
        /// This runs on a thread pool thread. A non-string argument becomes an empty item number.
        /// An item equal to LastLoadedItemNumber skips the download check, and PictureManager must
        /// already be set.
        /// </summary>
        protected void LoadItemImageAsync(Object itemNoAsObj)
        {
            try
            {
                //need locking so the WebRequest doesn't try to write to the same file name as another WebRecieve
                lock (itemLoadingLockingObject)
                {
                    string itemNo = itemNoAsObj is string ? itemNoAsObj as string : string.Empty;
                    bool success = itemNo == PictureManager.LastLoadedItemNumber;
                    if (!success)
                    {
                        success = PictureManager.CheckImageDownloadIfNeeded(itemNo);
                    }

                    if (success)
                    {
                        // Invoke is synchronous and the picture dialog is modal, so this pool
                        // thread keeps holding itemLoadingLockingObject until the dialog closes.
                        // Further picture requests from this form wait here until then.
                        SetControlMethodThreadSafe(this, "ShowLastLoadedPicture");
                    }
        
                } //lock
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
            finally
            {
            }
        } //LoadItemImage

        /// <summary>
        /// This must stay public and parameterless, because LoadItemImageAsync finds it by name
        /// through GetMethod.
        /// </summary>
        public void ShowLastLoadedPicture()
        {
            try
            {
                if (!string.IsNullOrEmpty(PictureManager.LastItemPictureFilePath))
                {
                    using (DisplayItemPictureForm pictureForm = new DisplayItemPictureForm(PictureManager.LastItemPictureFilePath, ConfigManager.Instance.GetPictureDisplayTimeSeconds()))
                    {
                        //don't do anything with the DialogResult, this is just a message box
                        pictureForm.ShowEnvironmentAwareDialog(this);
                        pictureForm.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /**
         * 
         * Gets the selected row from the visible grid and gets its item and variant and then goes
         * to the InventoryInquiry screen
         * 
         * */
        public bool StartItemInquiry()
        {
            bool result = false;
            // With no visible grid nothing happens. A null selected row makes the inquiry fall
            // back to the remembered barcode.
            DataGrid visibleGrid = DataGridManager.FindVisibleGrid(this);
            if (null != visibleGrid)
            {
                DataRow row = DataGridManager.GetSelectedRow(visibleGrid);
                HandleItemInquiry(row);
            } //if

            return result;
        } //StartItemInquiry

        public bool StartBinInquiry()
        {
            bool result = false;
            DataGrid visibleGrid = DataGridManager.FindVisibleGrid(this);
            if (null != visibleGrid)
            {
                DataRow row = DataGridManager.GetSelectedRow(visibleGrid);
                HandleBinInquiry(row);
            } //if

            return result;
        } //StartBinInquiry

        /// <summary>
        /// The walk starts with the control itself and returns null if no EnvironmentAwareForm is
        /// found up the parent chain.
        /// </summary>
        public static EnvironmentAwareForm GetEnvironmentAwareFormFromControl(System.Windows.Forms.Control control)
        {
            EnvironmentAwareForm orderSelectionForm = null;
            while (null != control)
            {
                if (control is EnvironmentAwareForm)
                {
                    orderSelectionForm = control as EnvironmentAwareForm;
                    break;
                } //if
                control = control.Parent;
            } //while
            return orderSelectionForm;
        } //GetEnvironmentAwareFormFromControl

        /**This method makes the boolean parameters return a value based on an analysis of the form structure, designed to help us create the ItemInquiry usercontrol dynamically
         * efficiently and reliably.
         * 
         * The current iteration is kind of bad, I want some type of extensible object that doesn't require a virtual method like this, but hopefully this will work for now, or if 
         * it doesn't, we'll just default everything to true.
         * 
         * The other potential problem is that controls that don't have their own items or lots will just use the parent form's settings, so a certain form's lines(within a 
         * datagrid) may have different items, but the ROWS(outside of a datagrid) will all use the same item.
         * 
         * this also doesn't take into account the stuff that only one form uses, like the warehouse inquiry form, but that's a special case and probably doesn't need to be
         * incorporated into the inquiryByRow function 
         * **/
        public virtual void GetHasStandardDetails(out bool hasItemColumn, out bool hasBinColumn, out bool hasLotColumn)
        {
            // All details default to true; subclasses override this to report what their form
            // really has.
            hasItemColumn = true;
            hasBinColumn = true;
            hasLotColumn = true;
        } //GetHasStandardDetails

        /// <summary>
        /// The base case returns false and false |= false stays false, so the result is false at
        /// every level. Every control in the tree, the form included, therefore gets both handlers.
        /// Calling this twice attaches them twice.
        /// </summary>
        public bool AddKeyPressEventRecursive(Control parentControl)
        {
            if (IsDesignTime)
                return false;

            bool result = false;
            if (null != parentControl.Controls)
            {
                foreach (Control childControl in parentControl.Controls)
                {
                    result |= AddKeyPressEventRecursive(childControl);
                }

                if (!result || parentControl is Form)
                {
                    parentControl.KeyPress += new KeyPressEventHandler(AnyControlKeyPress);
                    AddKeyDownHandler(parentControl);
                } //if
            } //if children not null
            return result;
        } //AddKeyPressEventRecursive

        public void AnyControlKeyPress(object sender, KeyPressEventArgs e)
        {
            if (KeyEventManager.KeyPressEvent(sender, e))
            {
                e.Handled = true;
            } //if
        } //AnyControlKeyPress

        /// <summary>
        /// This must walk the tree with the same rule as AddKeyPressEventRecursive, or handlers
        /// added there stay attached. -= with a new delegate works because delegates compare equal
        /// by target and method.
        /// </summary>
        public bool RemoveKeyPressEventRecursive(Control parentControl)
        {
            if (IsDesignTime)
                return false;

            bool result = false;
            if (null != parentControl.Controls)
            {
                foreach (Control childControl in parentControl.Controls)
                {
                    result |= RemoveKeyPressEventRecursive(childControl);
                }

                if (!result || parentControl is Form)
                {
                    parentControl.KeyPress -= new KeyPressEventHandler(AnyControlKeyPress);
                    RemoveKeyDownHandler(parentControl);
                } //if
            } //if children not null
            return result;
        } //RemoveKeyPressEventRecursive

        /**
         * needed for fixing the cross thread handler bug in windows
         * all you do is call this on the thread that owns all of the controls and then show the form
         * for proper cross thread control marshalling to occur.
         * touching Control.Handle on the owning thread makes every control create its handle there
         * */
        public static void TouchAllControlsOnThisThread(Control control)
        {
            // Reading Handle creates it on the calling thread. A disposed control is skipped
            // together with its children.
            if (null != control)
            {
                if (!control.IsDisposed)
                {
                    IntPtr handle = control.Handle; //forces the handle to be created on this thread
                    if (handle == IntPtr.Zero)
                        throw new ArgumentException("handle shouldn't be zero");

                    foreach (Control childControl in control.Controls)
                    {
                        TouchAllControlsOnThisThread(childControl);
                    } //foreach child
                } //if not disposed
            } //if control isn't null
        } //TouchAllControlsOnThisThread
    }
}
