/*
 * Shows one shared, topmost progress form that callers drive through static methods. Each method
 * fetches the form through getInstance, which builds a new one when none exists or the last was
 * disposed. ShowProgress displays it and resets labels and bar, callers then set a percentage and
 * up to three lines of text, and HideProgress closes it and drops the reference. Staged progress
 * maps a sub-task's 0–1 fraction into a slice of the bar. A 500 ms timer cycles a thin secondary
 * bar and nudges the main bar upward between updates.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using SOLRIFEN.WMDM.Common;
using System.Threading;
using System.ComponentModel;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// This provides a consistent display for monitoring the progress of potentially lengthy or transaction-critical
    /// tasks in your application. The progress form may be either optionally dismissed or completed successfully/failure and 
    /// optionally be dismissed for those outcomes.
    /// </summary>
    public class ProgressDialog : WMDMStandardFormBase
    {
        /// <summary>
        /// Read through getInstance, and cleared by HideProgress so the next call builds a fresh
        /// form.
        /// </summary>
        private static ProgressDialog _dialog;
        private ProgressBar progressBar;
        private Label levelTwoDetailsLabel;
        private Label levelThreeDetailsLabel;
        private Label levelOneDetailsLabel;
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Thin bar under the main one that the timer cycles on its own, regardless of real
        /// progress.
        /// </summary>
        private ProgressBar fakeProgressBar;
                
        #region Constructor and Dispose
        /// <summary>
        /// Private, so forms are created only by getInstance.
        /// </summary>
        private ProgressDialog()
        {
            InitializeComponent();
        }
        #endregion


        public static bool IsHiding { get { return _isHiding; } }
        public static bool IsCancelling { get { return _cancelling; } }
        #region Functional Methods
        /// <summary>
        /// Returns an existing instance if it exists, or creates a new one if needed
        /// </summary>
        /// <returns></returns>
        private static ProgressDialog getInstance()
        {
            // A disposed form cannot be shown again, so a closed dialog is replaced as well as a
            // missing one.
            if (null == _dialog)
            {
                _dialog = new ProgressDialog();
            }
            else if (_dialog.IsDisposed)
            {
                _dialog = new ProgressDialog();
            }
            return _dialog;
        }

        /// <summary>
        /// Resets the dialog and displays only the specified message.
        /// </summary>
        /// <param name="message">Message to set on first level label</param>
        public static void ResetWithMessage(string message)
        {
            // Reset runs first because it restores the default text and shows the bar. The message
            // and the hidden bar are applied after it.
            Reset();

            ProgressDialog dialog = getInstance();
            dialog.setProgressVisible(false);

            dialog.setLevelOneDetails(message);
        }

        /// <summary>
        /// Sets this dialog back to default settings. Adjusts forms to Display mode, forces visiblity to true (in case it 
        /// was previously in cancelling mode). Sets all details to blank strings.
        /// </summary>
        public static void Reset()            
        {   
            // _cancelling must be cleared before setLevelOneDetails below, or the default text
            // would be replaced with "Cancelling...".
            _cancelling = false;
            _isHiding = false;
           
            ProgressDialog dialog = getInstance();

            dialog.stopPretending();

            dialog.setProgressVisible(true);
            dialog.setLevelOneDetails(SOLRIFEN.WMDM.Resources.resn.load_please_wait);
                                    
            dialog.setLevelTwoDetails("");
            dialog.setLevelThreeDetails("");

            // Percent 0 and a stage of 0..1 make staged calls map straight through, so
            // SetStagedCompletionProgress(0.4) then shows 40.
            dialog.setPercentComplete(0);
            dialog.adjustStagedFactors(0, 1);

            try
            {
            }
            catch { }
            
        }

        private void stopPretending()
        {
            try
            {              
            }
            catch { }
        }

        public static bool GetIsHiding()
        {
            return _isHiding;
        }

        /// <summary>
        /// Allows synchronous code to terminate threaded monitoring and handling supporting the progress dialog 
        /// functionality.
        /// </summary>
        public static void HideProgress()
        {
            // If no form exists, getInstance builds one here only for it to be closed.
            _isHiding = true;
            ProgressDialog dialog = getInstance();
            EnvironmentAwareForm.SetControlMethodThreadSafe(dialog, "Close");           
            _dialog = null;
        }

       public static void ShowProgress()
        {
            ProgressDialog dialog = getInstance();
            // Show comes before Reset, so the defaults are written to a form that is already
            // visible.
            dialog.Show();
            ProgressDialog.Reset();                       
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            ensureTimer();
        }

        private void ensureTimer()
        {
            // Call this functionality during events with resetting the timer, because device may have been in stand-by and
            // we don't want the timer to have ticked away an infinite number of cycles.
            try
            {
                timer.Enabled = true;
                timer.Interval = 500;               
            }
            catch { }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ensureTimer();
        }

        public void StartPretendAnimationTimer()
        {
            StartPretendAnimationTimer(100, 11);   
        }
        public void StartPretendAnimationTimer(int updateEveryXMs, double portion)
        {
            _incrementBy = portion;
        }

        private double _minRange = 0;
        private double _maxRange = 1;

        private double _incrementBy = 0.1;

        private double _lastPercentComplete = 0;
        public static void SetPercentComplete(double percent, string levelOneDetails)
        {
            SetPercentComplete(percent, levelOneDetails, "");
        }

        public static void SetPercentComplete(double percent, string levelOneDetails, string levelTwoDetails)
        {
            SetPercentComplete(percent);
            SetLevelOneDetails(levelOneDetails);
            SetLevelTwoDetails(levelTwoDetails);
        }

        public static void SetPercentComplete(double percent)
        {
            getInstance().setPercentComplete(percent);
        }

        public static void SetStagedCompletionProgress(double percent)
        {
            getInstance().setStagedCompletionProgress(percent);
        }

        public static void AdjustCompletionStage(double minRange, double maxRange)
        {
            getInstance().adjustStagedFactors(minRange, maxRange);
        }

        /// <summary>
        /// The range holds until the next call here or Reset. Clearing levels two and three makes
        /// each stage start with only its level-one text.
        /// </summary>
        private void adjustStagedFactors(double minRange, double maxRange)
        {
            _minRange = minRange;
            _maxRange = maxRange; 

            // Each individual function needs to set these values on a level by level basis.
            setLevelTwoDetails(string.Empty);
            setLevelThreeDetails(string.Empty);
        }
        
        private void setStagedCompletionProgress(double d)
        {
            // Example: with a stage of 0.2 to 0.6, d = 0.5 gives 0.2 + 0.4 × 0.5 = 0.4, which
            // setPercentComplete shows as 40. d itself is not clamped, but the result is clamped
            // to the bar's range.
            setPercentComplete(_minRange + (_maxRange - _minRange) * d);
        }

        private void setPercentComplete(double d)
        {
            // Values above 0 up to 1 are fractions scaled to percent, so 0.4 and 40 both mean 40.
            // Zero and values above 1 pass unchanged, so 1 means 100 but 1.5 rounds to 2.
            if (d > 0 && d <= 1)
            {
                d = 100 * d;
            }

            if (null != progressBar && !IsDisposed && !progressBar.IsDisposed)
            {
                // The designer sets neither Minimum nor Maximum, so the range is the default 0 to
                // 100. The clamped value is kept for the timer.
                if (d > progressBar.Maximum) d = progressBar.Maximum;
                if (d < progressBar.Minimum) d = progressBar.Minimum;
                _lastPercentComplete = d;
                EnvironmentAwareForm.SetControlPropertyThreadSafe(progressBar, "Value", Convert.ToInt32(d));
            }
            // DoEvents lets the form repaint while the caller keeps the UI thread busy.
            Application.DoEvents();
        }
        
        public int ForwardOnlyProgress
        {
            set
            {
                // Ignore if value is just lower then previous
                if (value == 0 || value > _lastProgressAnimation)
                {
                    EnvironmentAwareForm.SetControlPropertyThreadSafe(progressBar, "Value", value);
                    _lastProgressAnimation = value;
                }
            }
            get { return _lastProgressAnimation; }
        }

        public static void SetLevelOneDetails(string newDetails)
        {
            getInstance().setLevelOneDetails(newDetails);
            Application.DoEvents();
        }
        
        private int _lastProgressAnimation = 0;
        private void setLevelOneDetails(string newDetails)
        {
            // While cancelling, any new level-one text is replaced by a fixed message.
            if (_cancelling)
            {
                newDetails = "Cancelling...";
            }
            EnvironmentAwareForm.SetControlPropertyThreadSafe(levelOneDetailsLabel, "Text", newDetails);
            EnvironmentAwareForm.SetControlPropertyThreadSafe(fakeProgressBar, "Enabled", true);
        }

        public static void SetLevelTwoDetails(string newDetails)
        {
            getInstance().setLevelTwoDetails(newDetails);
            Application.DoEvents();
        }

        private void setLevelTwoDetails(string newDetails)
        {
            EnvironmentAwareForm.SetControlPropertyThreadSafe(levelTwoDetailsLabel, "Text", newDetails);
        }

        public static void SetLevelThreeDetails(string newDetails)
        {
            getInstance().setLevelThreeDetails(newDetails);
            Application.DoEvents();
        }

        private void setLevelThreeDetails(string newDetails)
        {
            EnvironmentAwareForm.SetControlPropertyThreadSafe(levelThreeDetailsLabel, "Text", newDetails);
        }

        private void setProgressVisible(bool progressVisible)
        {
            EnvironmentAwareForm.SetControlPropertyThreadSafe(progressBar, "Visible", progressVisible);
        }
        #endregion

        #region Event Handlers
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Allow the percentage complete to grow at its same pace so the user knows the device is processing non stop
                if (null != fakeProgressBar)
                {
                    if (fakeProgressBar.IsDisposed)
                    {
                        timer.Enabled = false;
                    }
                    else
                    {
                        // Steps by 5 and wraps to Minimum once the next value would reach Maximum.
                        // With 0–100 a cycle is 20 ticks, which is 10 seconds at 500 ms.
                        int val = 5 + fakeProgressBar.Value;
                        if (!(val < fakeProgressBar.Maximum)) val = fakeProgressBar.Minimum;
                        EnvironmentAwareForm.SetControlPropertyThreadSafe(fakeProgressBar, "Value", val);
                        this.Invalidate();
                        Application.DoEvents();
                    }
                }
                this.Invalidate();
                // Grows the main bar by 5% of its last value each tick: 40 becomes 42, then 44.1,
                // reaching the clamp at 100 after about 19 ticks. A last value of 0 stays 0. Any
                // exception in the tick is swallowed.
                setPercentComplete(1.05 * _lastPercentComplete);
            }
            catch
            { }
        }
        #endregion

		#region Windows Form Designer generated code
        private Panel panel1;
        private Panel panel2;
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// The timer is enabled at construction, so it ticks as soon as the form exists. The form
		/// is borderless, topmost and has no control box.
		/// </summary>
		private void InitializeComponent()
		{
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.levelTwoDetailsLabel = new System.Windows.Forms.Label();
            this.levelThreeDetailsLabel = new System.Windows.Forms.Label();
            this.levelOneDetailsLabel = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer();
            this.fakeProgressBar = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(14, 39);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(210, 20);
            // 
            // levelTwoDetailsLabel
            // 
            this.levelTwoDetailsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.levelTwoDetailsLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.levelTwoDetailsLabel.Location = new System.Drawing.Point(-3, 74);
            this.levelTwoDetailsLabel.Name = "levelTwoDetailsLabel";
            this.levelTwoDetailsLabel.Size = new System.Drawing.Size(237, 20);
            this.levelTwoDetailsLabel.Text = "Level two details...";
            this.levelTwoDetailsLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // levelThreeDetailsLabel
            // 
            this.levelThreeDetailsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.levelThreeDetailsLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.levelThreeDetailsLabel.Location = new System.Drawing.Point(-3, 94);
            this.levelThreeDetailsLabel.Name = "levelThreeDetailsLabel";
            this.levelThreeDetailsLabel.Size = new System.Drawing.Size(240, 20);
            this.levelThreeDetailsLabel.Text = "Level three details...";
            this.levelThreeDetailsLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // levelOneDetailsLabel
            // 
            this.levelOneDetailsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.levelOneDetailsLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.levelOneDetailsLabel.Location = new System.Drawing.Point(0, 16);
            this.levelOneDetailsLabel.Name = "levelOneDetailsLabel";
            this.levelOneDetailsLabel.Size = new System.Drawing.Size(237, 20);
            this.levelOneDetailsLabel.Text = "Please wait...";
            this.levelOneDetailsLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // fakeProgressBar
            // 
            this.fakeProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fakeProgressBar.Location = new System.Drawing.Point(14, 61);
            this.fakeProgressBar.Name = "fakeProgressBar";
            this.fakeProgressBar.Size = new System.Drawing.Size(210, 7);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 4);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.panel2.Location = new System.Drawing.Point(0, 126);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(240, 4);
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Honeydew;
            this.ClientSize = new System.Drawing.Size(240, 130);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.fakeProgressBar);
            this.Controls.Add(this.levelOneDetailsLabel);
            this.Controls.Add(this.levelThreeDetailsLabel);
            this.Controls.Add(this.levelTwoDetailsLabel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 100);
            this.Name = "ProgressDialog";
            this.Text = "Please wait...";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
		#endregion
		#endregion

        /// <summary>
        /// Static, so they outlive each form. Reset clears both, and HideProgress sets _isHiding.
        /// </summary>
        private static bool _cancelling = false;
        private static bool _isHiding = false;
    }
}
