using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
	/// <summary>
	/// There is a single instance of ImageListManager for this device.  Define
	/// all of the images we'll use in our menu system here.
	/// </summary>
	public class ImageListManager
	{
		/// <summary>
		/// Starts at 0 so that the first non-zero multiplier differs from it and triggers a resize.
		/// </summary>
		private double lastMultiplier = 0;

		private static ImageListManager _instance;
		private ImageListManager()
		{
			CommonBigImageList = new ImageList();
		}

		public static ImageListManager Instance
		{
			get 
			{
				if (null == _instance)
				{
					_instance = new ImageListManager();

					// go get the initial multiplier, it's quite possible this devices changed form factor already even though
					//   this instance isn't created until it's needed (after a size request).
					//
					double dMultiplier = ScreenScalingHelpers.GetMultiplier();
					// The list is sized before the instance is first returned.
					if (dMultiplier != _instance.lastMultiplier)
					{
						resizeImageList(dMultiplier);
					}
				}
				return _instance;
			}
		}

		private static void resizeImageList(double multiplier)
		{
			// For example, 1.0 gives 24x24, both 1.5 and 2.5 give 48x48, and 3.0 gives 72x72.
			if (multiplier <= 1.0)
			{
				_instance.CommonBigImageList.ImageSize = new System.Drawing.Size(24, 24);
			}
			// There are no native images for the in-between resolution, it would make sense to scale x2 for them
			else if (multiplier <= 2.5)
			{
				_instance.CommonBigImageList.ImageSize = new System.Drawing.Size(48, 48);
			}
			// It is possible to make a device that exceeds even the reasonable ranges, which would also require
			// us to increase the native size of the images (and a lot of other stuff probably)
			else
			{
				_instance.CommonBigImageList.ImageSize = new System.Drawing.Size(
					Convert.ToInt32(24 * multiplier), 
					Convert.ToInt32(24 * multiplier));
			}

			_instance.lastMultiplier = multiplier;
		}

		private ImageList el; public ImageList CommonBigImageList { get { return el; } set { el = value; } }

		private Dictionary<string, int> stringToIndexMap = new Dictionary<string, int>();

		/// <summary>
		/// Given a menu item, we'll find it in the image list.  This is a dictionary
		/// instead of a big old series of "if" statements.
		/// </summary>
		/// <param name="menuItem"></param>
		/// <returns>the index in the image list</returns>
		public int GetImageIndex(WMDMMenuItem menuItem)
		{
			double dMultiplier = ScreenScalingHelpers.GetMultiplier();

			if (dMultiplier != lastMultiplier)
			{
				resizeImageList(dMultiplier);
			}

			// The multiplier is part of the key, so the same item at two scales gets two separate
			// entries.
			string key = GetImageKey(menuItem, dMultiplier);

			if (!stringToIndexMap.ContainsKey(key))
			{
				// The image list keeps the image itself until its handle is made, so it is not disposed here.
				CommonBigImageList.Images.Add(MenuItemHelper.GetImageForMenu(menuItem, dMultiplier));
				// Add appends to the list, so the new image's index is Count - 1.
				stringToIndexMap[key] = CommonBigImageList.Images.Count - 1;
			}

			return stringToIndexMap[key];
		}

		/// <summary>
		/// The hashtable key is "[WMDMMenuItem.Text][ScreenScalingHelpers Multiplier At Time Of Call]"
		/// 
		/// This calculation is part of a larger effort to simplify the rendering logic for menu images
		/// that are not necesssarily defined in the ImageList but instead slapped into a bitmap via
		/// MenuItemHelper.GetImageForMenu.
		/// </summary>
		/// <param name="menuItem">We are putting this menu item's image into the list</param>
		/// <param name="scale">Multiplier associated with the device that we are adding for this menu item</param>
		/// <returns>Key to use inside or outside the context of the stringToIndexMap</returns>
		public static string GetImageKey(WMDMMenuItem menuItem, double scale)
		{
			// For example, "Pick" at 1.5 gives "pick1.5". Case is dropped, so texts that differ
			// only in case share one image. scale.ToString follows the current culture's decimal
			// separator.
			return Convert.ToString(menuItem.Text).ToLower() + scale.ToString();
		}
	}
}
