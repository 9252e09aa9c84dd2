/*
 * Shows a picture for a limited number of seconds and counts down in the caption. The constructor
 * takes the image from a URL, a local path or a base64 string, in that order of preference.
 * Downloaded and decoded bytes are first written to "blob.png" in the working directory and then
 * loaded from there, scaled to the picture box size. After that it parses the display time,
 * records the start time and starts a one-second timer. Each tick recomputes the remaining seconds
 * from the start time and closes the form when none are left. Stay stops the countdown, while
 * Close, Escape and Enter end it at once through doClose.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.IO;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class ShowPictureForm : Form
    {
        private MainMenu mainMenu1;
        private MenuItem miClose;
        private MenuItem miStay;
        private Timer closeTimer;
        private PictureBox pictureBox1;
        private Form m_sourceForm;
        private int displayTimeSeconds;
        private Bitmap m_picture;
        private DateTime m_dtStarted;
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
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miStay = new System.Windows.Forms.MenuItem();
            this.closeTimer = new System.Windows.Forms.Timer();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miClose);
            this.mainMenu1.MenuItems.Add(this.miStay);
            // 
            // miClose
            // 
            this.miClose.Text = "Close";
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // miStay
            // 
            this.miStay.Text = "Stay";
            this.miStay.Click += new System.EventHandler(this.miStay_Click);
            // 
            // closeTimer
            // 
            this.closeTimer.Interval = 1000;
            this.closeTimer.Tick += new System.EventHandler(this.closeTimer_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 268);
            // 
            // ShowPictureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Menu = this.mainMenu1;
            this.Name = "ShowPictureForm";
            this.Text = "ShowPictureForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShowPictureForm_KeyDown);
            this.ResumeLayout(false);

        }

        #region Properties
        private Form sourceForm
        {
            get
            {
                return m_sourceForm;
            }
            set
            {
                this.m_sourceForm = value;
            }
        }

        protected int DisplayTimeSeconds
        {
            get
            {
                return this.displayTimeSeconds;
            }
            set
            {
                this.displayTimeSeconds = value;
            }
        }

        public Bitmap PictureToShow
        {
            get
            {
                return this.m_picture;
            }
            set
            {
                if (m_picture != value)
                {
                    m_picture = value;
                }
            }
        }

        protected DateTime StartedDateTime
        {
            get
            {
                return this.m_dtStarted;
            }
            set
            {
                this.m_dtStarted = value;
            }
        }
        #endregion

        /// <summary>
        /// Image failures in the URL and path branches are caught and logged, leaving the picture
        /// box empty. A non-numeric displayTimeSeconds still throws from int.Parse at the end of
        /// the constructor.
        /// </summary>
        public ShowPictureForm(Form startedForm, string displayTimeSeconds, string localImagePath, string imageBlob)
        {
            InitializeComponent();

            this.sourceForm = startedForm;

            if (localImagePath != "")
            {
                // Only these three scheme prefixes take the download route. Any other non-empty
                // string is passed to the loader as a file path.
                if (localImagePath.StartsWith("http://") || localImagePath.StartsWith("https://") ||localImagePath.StartsWith("ftp://"))
                {
                    try
                    {
                        var theRequest = WebRequest.Create(localImagePath);
                        var theResponse = theRequest.GetResponse();
                        var stream = theResponse.GetResponseStream();
                        byte[] buffer;
                        using (var br = new BinaryReader(stream))
                        {
                            // ReadBytes(500000) returns at most 500,000 bytes, so a larger
                            // response keeps only its first 500,000 bytes.
                            buffer = br.ReadBytes(500000);
                            br.Close();
                        }
                        stream.Close();
                        theResponse.Close();

                        // output to file
                        FileStream f_stream = new FileStream("blob.png", FileMode.Create, FileAccess.Write, FileShare.None);
                        var writer = new BinaryWriter(f_stream);
                        try
                        {
                            writer.Write(buffer);
                        }
                        finally
                        {
                            f_stream.Close();
                            writer.Close();
                        }

                        // Both the download and base64 branches go through the same "blob.png",
                        // which FileMode.Create overwrites on every use.
                        pictureBox1.Image = ItemPictureManager.LoadBitmapLocalPath("blob.png", (uint)this.pictureBox1.Width, (uint)this.pictureBox1.Height);
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
                    }
                }
                else
                {
                    try
                    {
                        pictureBox1.Image = ItemPictureManager.LoadBitmapLocalPath(localImagePath, (uint)this.pictureBox1.Width, (uint)this.pictureBox1.Height);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(imageBlob))
                {
                    // Invalid base64 throws a FormatException here, and unlike the other branches
                    // this one has no catch.
                    byte[] buffer = System.Convert.FromBase64String(imageBlob);
                    // A decoded blob of zero or one byte is ignored, and no image is set.
                    if(buffer!=null && buffer.Length>1)
                    {
                        FileStream stream = new FileStream("blob.png", FileMode.Create, FileAccess.Write, FileShare.None);
                        try
                        {
                            stream.Write(buffer, 0, buffer.Length);
                        }
                        finally
                        {
                            stream?.Dispose();
                        }
                        
                        pictureBox1.Image = ItemPictureManager.LoadBitmapLocalPath("blob.png", (uint)this.pictureBox1.Width, (uint)this.pictureBox1.Height);
                    }
                }
            }

            this.DisplayTimeSeconds = int.Parse(displayTimeSeconds);
            // The start time is taken after the image has loaded, so download time does not count
            // against the display time.
            this.StartedDateTime = DateTime.Now;
            this.closeTimer.Enabled = true;
        }

        private void miClose_Click(object sender, EventArgs e)
        {
            doClose();
        }

        private void doClose()
        {
            try
            {
                // The timer is disposed before Close so no later tick can run. Any exception while
                // closing is swallowed.
                this.closeTimer.Dispose();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch
            {
            }
        }

        private void miStay_Click(object sender, EventArgs e)
        {
            // With the timer off, the form stays until Close, Escape or Enter. The fixed caption
            // replaces the countdown text.
            this.closeTimer.Enabled = false;
            this.Text = "Item Picture";
        }

        #region protected Event Handling Functions

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The source form's position is copied only off Windows CE. DesktopLocation is looked
            // up by reflection and set only when the running framework has that property. DoEvents
            // then processes the pending messages so the move takes effect.
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                if (this.sourceForm != null)
                {
                    Point p = new Point(this.sourceForm.Location.X, this.sourceForm.Location.Y);
                    if (this.GetType().GetProperty("DesktopLocation") != null)
                    {
                        EnvironmentAwareForm.SetControlPropertyThreadSafe(this, "DesktopLocation", p);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
            }
        }
        #endregion

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is paused during the tick and re-enabled only while time remains, so
                // ticks never overlap and stop once the form closes.
                this.closeTimer.Enabled = false;
                DateTime dt = DateTime.Now;

                // Convert.ToInt32 rounds the elapsed seconds. For example, with DisplayTimeSeconds
                // 5 and 2.6 seconds elapsed, this gives 5 - 3 = 2 and the caption "2 to close...".
                // A display time of zero or less closes the form on the first tick.
                int timeRemaining = this.DisplayTimeSeconds - System.Convert.ToInt32((dt - this.StartedDateTime).TotalSeconds);
                this.Text = string.Format("{0} to close...", timeRemaining);

                if (timeRemaining <= 0)
                {
                    EnvironmentAwareForm.SetControlMethodThreadSafe(this, "Close");
                }
                else
                {
                    this.closeTimer.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        private void ShowPictureForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Escape both close the form with DialogResult OK, the same as the Close
            // menu item.
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter)
            {
                doClose();
            }
        }
    }
}
