/*
 * Finds, downloads and loads item pictures for display. CheckImageDownloadIfNeeded first reuses a
 * picture already on disk. Otherwise it tries a blob download and then a base64 picture embedded
 * in an XML event reply, writing the result to the expected path and recording it in the two Last
 * properties. The "picture_on_device" setting decides the file layout: one file per item when
 * caching, or a single shared file that is deleted and refetched on each check when not. Loading
 * scales the file to a requested size, using GDI+ on desktop platforms or the OpenNETCF imaging
 * factory on Windows CE.
 */
using System;
using SOLRIFEN.WMDM.Resources;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Drawing;

namespace SOLRIFEN.WMDM.Common
{
    public class ItemPictureManager
    {
        private string lastItemPictureFilePath;
        public string LastItemPictureFilePath
        {
            get { return lastItemPictureFilePath; }
            set { lastItemPictureFilePath = value; }
        }
        private string lastLoadedItemNumber;
        public string LastLoadedItemNumber
        {
            get { return lastLoadedItemNumber; }
            set { lastLoadedItemNumber = value; }
        }

        public bool CheckImageDownloadIfNeeded(string itemNumber)
        {
            bool bWorked = false;
            string filePath = getExpectedFilePathLocalImage(itemNumber);
            // A non-empty path means caching is on and the item's file already exists, so no
            // network call is made.
            if (!string.IsNullOrEmpty(filePath))
            {
                LastItemPictureFilePath = filePath;
                LastLoadedItemNumber = itemNumber;
                bWorked = true;
            }
            else
            {
                try
                {
                    Hashtable parameters = new Hashtable();
                    parameters["item_number"] = itemNumber;
                    filePath = getExpectedFileName(itemNumber);
                    // The blob download is tried first; the embedded XML picture is fetched only
                    // when that download produced no file.
                    bWorked = attemptDownloadWithHandler(parameters, itemNumber, filePath);
                    if (!bWorked)
                    {
                        bWorked = AttemptEmbeddedPictureXML(filePath, parameters, bWorked);
                    }
                    if (bWorked)
                    {
                        LastItemPictureFilePath = filePath;
                        LastLoadedItemNumber = itemNumber;
                    }
                    else
                    {
                        // On failure the item number is still recorded, paired with an empty path.
                        LastItemPictureFilePath = string.Empty;
                        LastLoadedItemNumber = itemNumber;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the fallback or the path lookup lands here, and the Last
                    // properties keep their previous values.
                    HelperFunctions.ShowError("Invalid picture configured on ITEM Configuration." + ex.Message);
                }
            }
            return bWorked;
        }

        /// <summary>
        /// Returns the incoming worked value unchanged when the reply has no picture or it decodes
        /// to one byte or less. Otherwise the bytes replace any file at filePath and true is
        /// returned. Malformed XML or base64 throws to the caller.
        /// </summary>
        public static bool AttemptEmbeddedPictureXML(string filePath, Hashtable htParams, bool worked)
        {
            string picXml = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMInvInquiryMgmt_getItemPicture, htParams, true);
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(picXml);
            string encodedImage = XmlTools.GetText(xmlDoc, "//PICTURE/@value");
            if (!string.IsNullOrEmpty(encodedImage))
            {
                byte[] pic = Convert.FromBase64String(encodedImage);
                if (null != pic && pic.Length > 1)
                {
                    using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        fileStream.Write(pic, 0, pic.Length);
                    }
                    worked = true;
                }
            }
            return worked;
        }

        private static bool attemptDownloadWithHandler(Hashtable parameters, string itemNumber, string filePath)
        {
            bool worked = false;
            try
            {
                 BlobTools.DownloadToFile(NavGenEventID.WMDMInvInquiryMgmt_getItemPicture,
                    filePath, parameters, false);
                 // Success is judged only by the file existing afterwards; the checks before this
                 // call have already removed or ruled out any earlier file.
                 worked = System.IO.File.Exists(filePath);
            }
            catch (Exception ex)
            {
                // A not-found reply, recognised by "404" or "Not Found" in the message, is only
                // logged. Any other error goes to the global exception handler, and both cases
                // return false.
                if ((ex.Message.Contains("404") || ex.Message.Contains("Not Found")))
                {
                    Loggy.LogError(ex);
                    worked = false;
                }
                else
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
                }
            }
            return worked;
        }

        private static bool getShouldCachePicture()
        {
            return ConfigManager.Instance.GetValueAsBool("picture_on_device");
        }

        public Bitmap GetLocalItemPicture(string itemNumber, uint imageWidth, uint imageHeight)
        {
            Bitmap result = null;
            try
            {
                // With caching off, this resolves to the shared file, so it shows whichever item
                // was fetched last, not necessarily itemNumber.
                string localPath = getExpectedFileName(itemNumber);                
                if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
                {
                    result = LoadBitmapLocalPath(localPath, imageWidth, imageHeight);
                }
            }
            catch (Exception ex)
            {
                HelperFunctions.ShowError("Load device item picture fail. " + ex.Message);
            }
            return result;
        }

        public static Bitmap LoadBitmapLocalPath(string picPath, uint imageWidth, uint imageHeight)
        {
            Bitmap pic_Bitmap = null;
            // A missing file returns null rather than throwing.
            if (File.Exists(picPath))
            {
                // for the desktop testing env.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    pic_Bitmap = getBitmapForDesktopMode(picPath, imageWidth, imageHeight);
                }
                else // for Windows Mobile
                {
                    pic_Bitmap = getBitmapWindowsMobile(picPath, imageWidth, imageHeight);
                }
            }
            return pic_Bitmap;
        }

        private static Bitmap getBitmapForDesktopMode(string picPath, uint imageWidth, uint imageHeight)
        {
            // The whole source image is stretched into the target size, so the aspect ratio
            // follows the requested width and height rather than the original's.
            Bitmap new_pic = new Bitmap((int)imageWidth, (int)imageHeight);
            using (System.Drawing.Image origin_pic = new Bitmap(picPath))
            {

            System.Drawing.Rectangle resizeRect = new System.Drawing.Rectangle(
              0, 0, (int)imageWidth, (int)imageHeight);
            System.Drawing.Rectangle fromRect = new System.Drawing.Rectangle(
              0, 0, origin_pic.Width, origin_pic.Height);
            using (Graphics g = Graphics.FromImage(new_pic))
            {
                g.DrawImage(origin_pic, resizeRect, fromRect, GraphicsUnit.Pixel);
            }
            }
            return new_pic;
        }

        private static Bitmap getBitmapWindowsMobile(string picPath, uint imageWidth, uint imageHeight)
        {
            OpenNETCF.Drawing.Imaging.ImagingFactory facObj = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();
            OpenNETCF.Drawing.Imaging.IImage myImage;
            OpenNETCF.Drawing.Imaging.IBitmapImage biObj;

            // The factory decodes and scales in one step to 24-bit RGB at the requested size; the
            // factory and decoded image COM objects are released once the bitmap exists.
            facObj.CreateImageFromFile(picPath, out myImage);
            facObj.CreateBitmapFromImage(myImage, imageWidth, imageHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb,
              OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault, out biObj);

            System.Runtime.InteropServices.Marshal.ReleaseComObject(facObj);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(myImage);

            return OpenNETCF.Drawing.Imaging.ImageUtils.IBitmapImageToBitmap(biObj);
        }

        /// <summary>
        /// Returns a path only when caching is on and the item's file exists. Otherwise it returns
        /// empty, first deleting an existing file when caching is off, so in that mode the caller
        /// always refetches.
        /// </summary>
        private static string getExpectedFilePathLocalImage(string itemNumber)
        {
            string filePath = getExpectedFileName(itemNumber);
            bool cachePicture = getShouldCachePicture();
            //if we are to cache, we don't download unless the file is missing
            if (!System.IO.File.Exists(filePath))
            {
                filePath = string.Empty;
            }

            //if we are not to cache, we always download, so we essentially return a null 
            if (!cachePicture && !string.IsNullOrEmpty(filePath))
            {
                File.Delete(filePath);
                filePath = string.Empty;
            }
            return filePath;
        }

        private static string getExpectedFileName(string itemNumber)
        {
            // The sub-folder is created only when the permission check on the picture folder
            // passes; otherwise the path is returned without the folder being created.
            string filePath = Path.Combine(ConfigManager.Instance.GetItemPictureFolder(), resn.item_picture_sub_folder);
            if (!Directory.Exists(filePath))
            {
                if (CommonFunctions.CheckCreateFolderPermission(ConfigManager.Instance.GetItemPictureFolder()))
                {
                    Directory.CreateDirectory(filePath);
                }
            }

            bool cachePicture = getShouldCachePicture();
            // Caching keeps one file per item, e.g. item 1000 maps to "1000" plus the configured
            // extension; without caching, every item shares "ItemPicture" plus that extension.
            if (cachePicture)
            {
                filePath = Path.Combine(filePath, itemNumber + resn.item_picture_format);
            }
            else
            {
                filePath = Path.Combine(filePath, "ItemPicture" +resn.item_picture_format);
            }
            return filePath;
        }
    }
}
