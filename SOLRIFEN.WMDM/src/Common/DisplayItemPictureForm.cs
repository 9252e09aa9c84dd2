/*
 * Form that shows an item picture and closes itself after a given number of seconds. A 500 ms
 * timer updates the title with the seconds left until time runs out. The user can close at once
 * with the menu, Enter or Escape, or stop the countdown with the stay menu item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace SOLRIFEN.WMDM.Common
{
  /// <summary>
  /// Summary description for DisplayItemPicture.
  /// </summary>
  public class DisplayItemPictureForm : EnvironmentAwareForm
  {
    private MainMenu mainMenu1;
    private PictureBox pbItemPicture;
    private System.ComponentModel.IContainer components = null;
    private Timer closeTimer;
    private MenuItem miClose;
    private MenuItem miStay;
    private int fDisplayTimeSeconds;
    private Bitmap fPictureToShow;
    private DateTime fStarted;
    protected int DisplayTimeSeconds { get { return fDisplayTimeSeconds; } set { fDisplayTimeSeconds = value; } }
    
    public Bitmap PictureToShow { get { return fPictureToShow; } set { fPictureToShow = value; } }

    protected DateTime StartedDateTime { get { return fStarted; } set { fStarted = value; } }
    
    public DisplayItemPictureForm(String localImagePath, int displayTimeSeconds)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      this.DisplayTimeSeconds = displayTimeSeconds;
      // The bitmap is loaded sized to the picture box, so InitializeComponent must run first.
      pbItemPicture.Image = ItemPictureManager.LoadBitmapLocalPath(localImagePath, (uint)pbItemPicture.Width, (uint)pbItemPicture.Height);
      // The countdown is measured from this moment, not from when the form is shown.
      StartedDateTime = DateTime.Now;
      closeTimer.Enabled = true;
    }

    private void closeTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        // The timer is stopped during each tick and restarted only while time remains, so ticks
        // cannot pile up.
        closeTimer.Enabled = false;
        DateTime now = DateTime.Now;
        // Rounded to whole seconds. For example, 10 seconds with 3.6 elapsed rounds to 4, giving
        // "6 to close...".
        int remaining = this.DisplayTimeSeconds - Convert.ToInt32((now - this.StartedDateTime).TotalSeconds);
        this.Text = String.Format("{0} to close...",remaining);
        if(remaining <= 0)
        {
          // Closes through the thread-safe helper instead of calling Close directly.
          SetControlMethodThreadSafe(this, "Close");
        }
        else
        {
          closeTimer.Enabled = true;
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
      }
    }

    private void miClose_Click(object sender, EventArgs e)
    {
      doClose();
    }
    private void doClose()
    {
      try
      {
        // The timer is disposed first so that no further tick fires while the form closes. Any
        // exception during closing is ignored.
        closeTimer.Dispose();
        this.DialogResult = DialogResult.OK;
        this.Close();
      }
      catch { }
    }
    private void miStay_Click(object sender, EventArgs e)
    {
      // Stops the countdown for good. After this, only the menu or a key closes the form.
      closeTimer.Enabled = false;
      this.Text = "Item Picture";
    }


    private void DisplayItemPictureForm_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Escape || e.KeyCode == Keys.Enter)
      {
        doClose();
      }
    }
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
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

		#region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayItemPictureForm));
			this.mainMenu1 = new MainMenu();
			this.miClose = new System.Windows.Forms.MenuItem();
			this.miStay = new System.Windows.Forms.MenuItem();
			this.pbItemPicture = new System.Windows.Forms.PictureBox();
			this.closeTimer = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miClose);
			this.mainMenu1.MenuItems.Add(this.miStay);
			// 
			// miClose
			// 
			resources.ApplyResources(this.miClose, "miClose");
			this.miClose.Click += new System.EventHandler(this.miClose_Click);
			// 
			// miStay
			// 
			resources.ApplyResources(this.miStay, "miStay");
			this.miStay.Click += new System.EventHandler(this.miStay_Click);
			// 
			// pbItemPicture
			// 
			resources.ApplyResources(this.pbItemPicture, "pbItemPicture");
			this.pbItemPicture.Name = "pbItemPicture";
			// 
			// closeTimer
			// 
			this.closeTimer.Interval = 500;
			this.closeTimer.Tick += new System.EventHandler(this.closeTimer_Tick);
			// 
			// DisplayItemPictureForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.pbItemPicture);
			this.Menu = this.mainMenu1;
			this.Name = "DisplayItemPictureForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DisplayItemPictureForm_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

  }
}
