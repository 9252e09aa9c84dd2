using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Controls
{
	/// <summary>
	/// Scales sizes laid out for a 240 x 268 design screen to the current screen.
	/// </summary>
	public static class ScreenScalingHelpers
	{
		private const int maxColumnWidth = 240;
		private const int minColumnWidth = 30;
		private const int maxColumnHeight = 268;
		private const int minColumnHeight = 8;
		private const int DesignedScreenWidth = 240;
		private const int minColumnWidthForTablet = 80;
		private const int DesignedScreenHeight = 268;
		/// <summary>
		/// -1 means not yet measured; the first measurement is kept for the life of the process.
		/// </summary>
		private static int cachedScreenWidth = -1;
		private static int cachedScreenHeight = -1;

		public static int GetScreenAdjustedColumnWidth(int width)
		{
			int newWidth = width;
			try
			{
				// Fills the cache before the comparisons below.
				GetCachedScreenWidth();

				if (width <= 0)
				{
					//'various controls are set to 0 so that the width will be auto lengthened to meet the screen width
					return width;
				}

				if (cachedScreenWidth == DesignedScreenWidth)
				{
					//'if we got the same screensize as the designed screen, return immediately
					return width;
				}

				// Example: a 480-wide screen gives 2.0, so width 100 becomes 200, and 150 becomes
				// 300, clamped to 240. Results stay within 30 to 240.
				double multiplier = GetMultiplier();
				if (multiplier > 0)
				{
					newWidth = Convert.ToInt32(multiplier * width);
				}

				if (newWidth < minColumnWidth)
				{
					newWidth = minColumnWidth;
				}
				if (newWidth > maxColumnWidth)
				{
					newWidth = maxColumnWidth;
				}
			}
			catch (Exception ex)
			{
				// A failure is logged and the width is returned as computed so far.
				Loggy.Log.Error(ex);
			}
			return newWidth;
		}

		public static double GetMultiplier()
		{
			double screenWidth = GetCachedScreenWidth();
			return Convert.ToDouble(screenWidth) / Convert.ToDouble(DesignedScreenWidth);
		}

		public static double GetCachedScreenWidth()
		{
			if (cachedScreenWidth <= 0)
			{
				// Off the device the active form stands in for the screen; on Windows CE the
				// working area is used.
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					if (null != EnvironmentAwareForm.LastKnownActiveForm)
					{
						cachedScreenWidth = EnvironmentAwareForm.LastKnownActiveForm.Width;
					}
					else
					{
						//'Null indicates this was the first page of the program loaded. We should set the ScreenWidth to 240 so 
						//'that anything built with the designer will fit.
						cachedScreenWidth = DesignedScreenWidth;
					}
				}
				else
				{
					cachedScreenWidth = Screen.PrimaryScreen.WorkingArea.Width;
				}
			}

			// Never below 240, so the multiplier is at least 1 and sizes only grow.
			if (cachedScreenWidth < DesignedScreenWidth)
			{
				//'if after all of this processing, the screen 
				//'width is less than 240 this would blow up the designer and be odd so we won't allow it to
				cachedScreenWidth = DesignedScreenWidth;
			}
			return cachedScreenWidth;
		}

		public static int GetScreenAdjustedHeight(int height)
		{
			int newHeight = height;

			try
			{
				GetCachedScreenHeight();

				if (height <= 0)
				{
					//'controls are set to 0 so that the width will be auto lengthened to meet the screen width
					return height;
				}

				if (cachedScreenHeight == DesignedScreenHeight)
				{
					//'if we got the same screensize as the designed screen, return immediately
					return height;
				}

				// Example: a 536-high screen gives 2.0, so height 50 becomes 100. Results stay
				// within 8 to 268.
				double multiplier = Convert.ToDouble(cachedScreenHeight) / Convert.ToDouble(DesignedScreenHeight);


				if (multiplier > 0)
				{
					newHeight = Convert.ToInt32(multiplier * height);
				}

				if (newHeight < minColumnHeight)
				{
					newHeight = minColumnHeight;
				}
				if (newHeight > maxColumnHeight)
				{
					newHeight = maxColumnHeight;
				}
			}
			catch (Exception ex)
			{
				Loggy.Log.Error(ex);
			}
			return newHeight;
		}

		public static double GetCachedScreenHeight()
		{
			if (cachedScreenHeight <= 0)
			{
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					if (null != EnvironmentAwareForm.LastKnownActiveForm)
					{
						cachedScreenHeight = EnvironmentAwareForm.LastKnownActiveForm.Height;
					}
					else
					{
						//'Null indicates this was the first page of the program loaded. We should set the ScreenHeight to 268 so 
						//'that anything built with the designer will fit.
						cachedScreenHeight = DesignedScreenHeight;
					}
				}
				else
				{
					cachedScreenHeight = Screen.PrimaryScreen.WorkingArea.Height;
				}
			}

			if (cachedScreenHeight < DesignedScreenHeight)
			{
				//'if after all of this processing, the screen 
				//'height is less than 268 this would blow up the designer and be odd so we won't allow it to
				cachedScreenHeight = DesignedScreenHeight;
			}
			return cachedScreenHeight;
		}

		public static int GetAdjustedColumnWidth(int width, int totalColumnsWidth)
		{
			int newWidth = width;

			bool isAlwaysMaximized = ConfigManager.Instance.GetIsAlwaysMaximized();
			// Falls back to the cached width, which is -1 until a screen width has been measured.
			int barcodesFormWidth = cachedScreenWidth;

			if(null != EnvironmentAwareForm.LastKnownActiveForm)
			{
				barcodesFormWidth = EnvironmentAwareForm.LastKnownActiveForm.Width;
			}

			if (isAlwaysMaximized)
			{
				// Maximized mode overrides the active form width.
				barcodesFormWidth = Screen.PrimaryScreen.WorkingArea.Width - 60;
			}

			// Widths of 2 or less mean auto-size: 0 off the device, -1 on Windows CE.
			if(width <= 2)
			{
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					newWidth = 0;
				}
				else
				{
					newWidth = -1;
				}
			}
			else
			{
				// Off the device and not maximized, the designed width is returned unchanged.
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					//*** If ResolutionAlwaysMaximized is true, and user has a tablet, then use a forumla to scale everything to normal.
					//***When not maximized, there is always Width - 60 used by the scroll bar and border, but this isnt the case when
					//***maximized.

					if (isAlwaysMaximized)
					{
						// Integer share of the form width. Example: form 900, width 100, total 600
						// gives 150. A total of 0 throws.
						newWidth = barcodesFormWidth * width / totalColumnsWidth;

						//'***trying to avoid making them too skewed from the designed width
						if (newWidth < minColumnWidthForTablet && width >= minColumnWidthForTablet)
						{
							newWidth = minColumnWidthForTablet;
						}
					}
				}
				else
				{
					newWidth = GetScreenAdjustedColumnWidth(width);
				}
			}
			return newWidth;
		}

		/// <summary>
		/// Measures text to allow usage in controls like scrolling labels to measure text efficiently once
		/// </summary>
		public static SizeF MeasureText(Control parentControl, Control controlToMeasure)
		{
			return MeasureText(parentControl, controlToMeasure.Text, controlToMeasure.Font);
		}

		/// <summary>
		/// Measures text to allow usage in controls like scrolling labels to measure text efficiently once
		/// </summary>
		public static SizeF MeasureText(Control parentControl, string textToMeasure, Font font)
		{
			SizeF retVal;
			// Each call creates its own Graphics and disposes it afterwards.
			using (Graphics g = parentControl.CreateGraphics())
			{
				retVal = g.MeasureString(textToMeasure, font);
			}
			return retVal;
		}

		/// <summary>
		/// Calculates what the width should be based on the screen width, max width obtained from text width, and current width.
		/// </summary>
		public static int GetControlProperWidth(Control parentControl, Control control)
		{
			SizeF sz = MeasureText(parentControl, control);
			// Adds 4 pixels of padding over the measured text. The result is at least the current
			// width and at most half the working-area width.
			int retVal = (int)sz.Width + 4;
			if (retVal < control.Width)
			{
				retVal = control.Width;
			}
			if (retVal > (Screen.PrimaryScreen.WorkingArea.Width / 2))
			{
				retVal = Screen.PrimaryScreen.WorkingArea.Width / 2;
			}

			return retVal;
		}
	}
}
