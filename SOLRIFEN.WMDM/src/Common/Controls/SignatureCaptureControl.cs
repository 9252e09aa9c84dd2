/*
 * Captures a freehand signature by drawing pointer strokes onto an off-screen white bitmap and
 * copying that bitmap to the screen whenever the control paints. Mouse down starts a stroke at the
 * pressed point. Each move while the button is held draws a 2-pixel black line from the previous
 * point and repaints only that segment's area. Mouse up ends the stroke. Resizing recreates the
 * bitmap blank, so anything drawn before a resize is discarded. The drawing can be cleared,
 * written to a file as GIF, or returned as BMP-encoded bytes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace SOLRIFEN.WMDM.Common.Controls
{
	public class SignatureCaptureControl : UserControl
	{
		/// <summary>
		/// Graphics bound to _bitmap; strokes and clears draw through it rather than onto the
		/// screen, so the drawing survives repaints.
		/// </summary>
		private Graphics _signatureSurface;
		private Bitmap	_bitmap;
		
		/// <summary>
		/// True only between mouse down and mouse up; moves outside that window draw nothing.
		/// </summary>
		private bool _stylusCaptured;
		/// <summary>
		/// Previous stroke point in control coordinates, where the next segment begins.
		/// </summary>
		private int _oldX;
		private int _oldY;
		private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.SuspendLayout();
			// 
			// SignatureCaptureCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.Name = "SignatureCaptureCtrl";
			this.Size = new System.Drawing.Size(146, 146);
			this.ResumeLayout(false);
		}
		#endregion

		public SignatureCaptureControl()
		{
			InitializeComponent();

			InitializeGraphics();
		}

		~SignatureCaptureControl()
		{
			try
			{
				if (null != _signatureSurface)
					_signatureSurface.Dispose();
				
				if (_bitmap != null)
					_bitmap.Dispose();
			}
			catch(ObjectDisposedException)
			{
				// Fixes errors when form is somehow closed
			}
		}

		protected override void OnResize(EventArgs e)
		{
			InitializeGraphics();
			base.OnResize (e);
		}


		/// <summary>
		/// Called from the constructor and on every resize: makes a fresh bitmap the size of the
		/// control and fills it white. It also ends any stroke in progress so that a line is not
		/// drawn across the old and new surfaces.
		/// </summary>
		private void InitializeGraphics()
		{
			_stylusCaptured = false;
			
			_bitmap = new Bitmap(this.Size.Width, this.Size.Height);
			if (null != _bitmap)
			{
				_signatureSurface = Graphics.FromImage(_bitmap);
				if (null != _signatureSurface)
				{
					_signatureSurface.FillRectangle( new SolidBrush(Color.White), 0, 0, this.Size.Width, this.Size.Height);
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				// copy clean bit map back on to form
				if ( _bitmap != null )
				e.Graphics.DrawImage(_bitmap, 0, 0);

				base.OnPaint (e);
			}
			catch(ObjectDisposedException)
			{
				// Fixes errors when form is somehow closed
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// capture form
			_stylusCaptured = true;

			// throw away old point
			_oldX = e.X;
			_oldY = e.Y;

			base.OnMouseDown (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// release form
			_stylusCaptured = false;
			
			base.OnMouseUp (e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_stylusCaptured)
			{
				int iNewX = e.X;
				int iNewY = e.Y;

				if (null != _signatureSurface)
				{
					Pen blackPen = new Pen(Color.Black, 2.0f);
					_signatureSurface.DrawLine(blackPen, _oldX, _oldY, iNewX, iNewY);
				}

				// Repaints just the segment's bounding box; the +1 keeps a one-point move from
				// giving a zero-size area, e.g. (10,20) to (14,18) gives a box at (10,18) of size
				// 5x3.
				Invalidate(new Rectangle(Math.Min(iNewX, _oldX), Math.Min(iNewY, _oldY), Math.Abs(_oldX - iNewX) + 1, Math.Abs(_oldY - iNewY) + 1));

				// The endpoint becomes the start of the next segment, so consecutive moves join
				// into one stroke.
				_oldX = iNewX;
				_oldY = iNewY;
			}

			base.OnMouseMove (e);
		}

		#region Functions
		/// <summary>
		/// Paints the whole bitmap white and repaints; does nothing if no drawing surface exists.
		/// </summary>
		public void Clear()
		{
			if ( null != _signatureSurface )
			{
				_signatureSurface.FillRectangle( new SolidBrush(Color.White), 0, 0, this.Size.Width, this.Size.Height);
				Invalidate();
			}
		}

		/// <summary>
		/// A null or empty path is ignored silently rather than raising an error.
		/// </summary>
		public void Save(string path)
		{
			if ( (_bitmap != null) && (path != null) && (path != "") )
			{
                _bitmap.Save(path, ImageFormat.Gif);
			}
		}

		/// <summary>
		/// Returns null when there is no bitmap; otherwise the whole bitmap encoded as BMP.
		/// </summary>
		public byte[] GetImageInBytes()
		{
			byte[] byteArray = null;
			if ( _bitmap != null )
			{
				using(System.IO.MemoryStream memStream = new System.IO.MemoryStream() )
				{
					_bitmap.Save(memStream, ImageFormat.Bmp);
					byteArray = memStream.ToArray();
				}
			}
			return byteArray;
		}
		#endregion
	}
}
