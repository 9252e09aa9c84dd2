// Stand-in for the Windows Mobile device SDK's Microsoft.WindowsCE.Forms and Microsoft.WindowsMobile.Forms
// (soft input panel, camera and picture chooser). The program calls them only on a device; here they hold
// the members it uses, and the dialogs let the user pick a picture file.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    /// <summary>The soft keyboard. A desktop has none, so it is never enabled.</summary>
    public class InputPanel : Component
    {
        public InputPanel() { }
        public InputPanel(IContainer container) { if (container != null) container.Add(this); }
        public bool Enabled { get { return false; } set { } }
        public Rectangle Bounds { get { return Rectangle.Empty; } }
        public event EventHandler EnabledChanged { add { } remove { } }
    }
}

namespace Microsoft.WindowsMobile.Forms
{
    public enum CameraCaptureMode { Still = 0, VideoOnly = 1, VideoWithAudio = 2 }

    /// <summary>Picture chooser: an open-file dialog for image files.</summary>
    public class SelectPictureDialog : IDisposable
    {
        public bool CameraAccess { get; set; }
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        public string FileName { get; set; }

        public DialogResult ShowDialog()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = Title;
                dlg.InitialDirectory = InitialDirectory;
                dlg.Filter = "Pictures|*.jpg;*.jpeg;*.png;*.bmp;*.gif|All files|*.*";
                DialogResult result = dlg.ShowDialog();
                FileName = dlg.FileName;
                return result;
            }
        }

        public void Dispose() { }
    }

    /// <summary>Camera: with no camera, the user picks the picture file that stands for the shot.</summary>
    public class CameraCaptureDialog : SelectPictureDialog
    {
        public CameraCaptureMode Mode { get; set; }
        public Size Resolution { get; set; }
        public string DefaultFileName { get; set; }
    }
}
