/*
 * Chooses a menu icon for a WMDMMenuItem in three steps: first a base64 image cached in
 * ConfigManager under the item's ImageFileName, then keyword checks on the item's normalized text,
 * then a fallback that depends on whether the item has children. For most images, a scale above
 * 1.0 selects the high-resolution resource and a scale of 1.0 or less selects the normal one.
 */
using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Resources;
using System.Drawing;
using System.IO;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
    /// <summary>
    /// This class acts as the middle tier between our middleware framework
    /// and the NET menu.  
    /// </summary>
    public static class MenuItemHelper
    {
        /// <summary>
        /// Get the image we should use for this item, based on item properties
        /// </summary>
        /// <param name="item"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static System.Drawing.Image GetImageForMenu(WMDMMenuItem item, double scale)
        {
            Image image = null;
            bool useCachedImage = false;

            // Defaults used for a null item; the text "missing" can then reach the problem icon
            // through the last keyword check unless an earlier check matches first.
            string textOfItem = "missing";
            int children = 0;

            if (null != item)
            {
                // Lower-cases, drops the & mnemonic markers and trims, so "&Receive " becomes
                // "receive".
                textOfItem = item.Text.ToLower().Replace("&", "").Trim();
                children = item.MenuItems.Count;
            }

            ConfigManager cm = ConfigManager.Instance;
            // The cache is used only when it exists and the item names an image file; otherwise
            // the item falls through to the keyword checks.
            if (null != cm.CachedMenuImages && null != item && !string.IsNullOrEmpty(item.ImageFileName))
            {
                if (cm.CachedMenuImages.Contains(item.ImageFileName))
                {
                    string imageEncoded = Convert.ToString(cm.CachedMenuImages[item.ImageFileName]);

                    // A cached string that is not valid base64 throws FormatException, which this
                    // method does not catch.
                    byte[] imgByteData = Convert.FromBase64String(imageEncoded);
                    using (MemoryStream cachedImage = new MemoryStream(imgByteData))
                    using (Bitmap cachedImageBitmap = new Bitmap(cachedImage))
                    {
                        // A bitmap made from a stream needs that stream kept open, so the image is
                        // copied into a new Bitmap that stays valid after both are disposed.
                        image = new Bitmap(cachedImageBitmap);
                        useCachedImage = true;
                    }
                }
            }

            if (!useCachedImage)
            {
                // A disabled or force-disabled item gets the disabled image ahead of any keyword
                // match.
                if (null != item && (!item.Enabled || item.ForcedDisable))
                {
                    image = (scale <= 1.0) ? Properties.Resources.disabled : Properties.Resources.disabledHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_invmgmt, "inquiry", "item", "bin", "inv. m"))
                {
                    // The checks run in order and the first match decides, so text matching
                    // several keyword groups gets the earlier group's image; each group also
                    // checks a resource string from resn.
                    image = (scale <= 1.0) ? Properties.Resources.inquiry : Properties.Resources.inquiryHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_count, "count", "physical", "cycle", "phys. inv"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.count : Properties.Resources.countHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_scratchpad, "scratch", "offline"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.scratch : Properties.Resources.scratchHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_licenseplate, "plate", "pallet", "skid", "bundle") || textOfItem == "lp")
                {
                    // Besides the keyword checks, text exactly equal to "lp" also selects the
                    // pallet image.
                    image = (scale <= 1.0) ? Properties.Resources.pallet : Properties.Resources.palletHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_production, "production", "output", "consump"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.production : Properties.Resources.productionHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_receive, "receive", "purchase", "return", "receipt", "inbound"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.receive : Properties.Resources.receiveHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_ship, "ship", "sales", "outbound"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.ship : Properties.Resources.shipHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_pick, "pick"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.pick : Properties.Resources.pickHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_putaway, "putaway"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.putaway : Properties.Resources.putAwayHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, resn.menu_move, "move", "reclass"))
                {
                    image = (scale <= 1.0) ? Properties.Resources.move : Properties.Resources.moveHigh;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, "back", "left"))
                {
                    // The backwards, stop and problem images have no high-resolution variant and
                    // are used at any scale.
                    image = Properties.Resources.backwards;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, "close", "ferme", "exit"))
                {
                    image = Properties.Resources.stop;
                }
                else if (CommonFunctions.ContainsAnyStringCaseIC(textOfItem, "missing", "error", "fail"))
                {
                    image = Properties.Resources.problem;
                }
            }

            // Nothing matched: an item with children gets the forward image, and any other item
            // gets the generic one.
            if (null == image)
            {
                if (children > 0)
                {
                    image = Properties.Resources.forward;
                }
                else
                {
                    image = (scale <= 1.0) ? Properties.Resources.generic : Properties.Resources.genericHigh;
                }
            }
            return image;
        }


    }
}
