using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Controls
{
	/// <summary>
	/// Lookup button whose image is picked from the parent's width. It needs a Parent before
	/// scaling, or the width read below throws.
	/// </summary>
	public class WMDMDocSearchPictureBox : PictureBox, ISupportInitialize
	{
		#region Functions of ISupportInitialize etc.
		public ScreenScalingType ImageScaling {get; set;}

		public void BeginInit() {}
		public void EndInit() {}
		#endregion
		
/// <summary>
		/// Pick the right image for the screen size
		/// </summary>
		/// <param name="factor">SizeF for the scaling factor</param>
		/// <param name="specified"><see cref="Bounds"/> to scale</param>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		#region ScaleControl
		{
			ScreenScalingType desiredScaling = ScreenScalingType.Unknown;
			
			// 30-JUN-07 Let's determine the scaling based ont he actual width
			// not what the constructor sets as the width.
			// Problem is the container my have scaled already and we need real width

			int actualFormWidth = this.Parent.Width;
			// Widths up to 320 use the low-res image, 321 to 480 the high-res image, and wider
			// parents the tablet image. For example, 480 gives docsearch.
			if( actualFormWidth <= 320) 
			{
				desiredScaling = ScreenScalingType.LowResScanner;
			}
			else if ( actualFormWidth <= 480)
			{
				desiredScaling = ScreenScalingType.HighResScanner;
			}
			else
			{
				desiredScaling = ScreenScalingType.TabletHighResScreen;
			}
			
			
			// The image and size mode change only when the width category changes.
			if (desiredScaling != ImageScaling)
			{
				// set the new level of scaling
				ImageScaling = desiredScaling;
				
				// load the image
				switch(ImageScaling)
				{
					case ScreenScalingType.LowResScanner:
							this.Image = Properties.Resources.docsearchtiny;
						break;
						
					case ScreenScalingType.HighResScanner:
							this.Image = Properties.Resources.docsearch;
						break;
					
					case ScreenScalingType.TabletHighResScreen:
							this.Image = Properties.Resources.docsearchhigh;
						break;
				}
				


				// For a 100-wide control, images up to 93 wide stretch, 94 to 100 are centered,
				// and 101 or more stretch.
				if (Image.Width < (this.Width - 6))
				{
					SizeMode = PictureBoxSizeMode.StretchImage;  
				}
				else if (Image.Width <= this.Width)
				{
					// our image is the exactly the same size as the control, so center
					SizeMode = PictureBoxSizeMode.CenterImage; 
				}
				else
				{
					SizeMode = PictureBoxSizeMode.StretchImage; 
				}
				
			}
			
			// first things first, call base method
			base.ScaleControl(factor, specified);
			
		}
		#endregion



		/// <summary>
		/// For touch screen, we need the button but scanning precludes this
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClick(EventArgs e)
		#region OnClick
		{
			// is the form supporting lookup, then do the lookup
			EnvironmentAwareForm lookup = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(this);
			// When the hosting form supports lookup, the lookup runs instead of the click, so
			// Click handlers do not fire.
			if(lookup != null && lookup is ISupportsLookup)
			{
				(lookup as ISupportsLookup).DoLookup();
			}
			else
			{
				// otherwise carry on our merry way
				base.OnClick(e);
			}
		}
		#endregion

	}
}
