/*
 * Moves binary data between the device and server services. It splits a large "blob" request
 * parameter into 250-character chunks, turns images, files and streams into Base64 text, and
 * uploads a file as a hand-built multipart/form-data POST carrying a generated guid field. It also
 * downloads an event's output to a local file or fetches image data as text. Every HTTP call takes
 * its service URL from ConfigManager and picks credentials the same way from UserManager's login
 * mode. Uploads and file downloads drive the static ProgressDialog and hide it in finally blocks,
 * so a failure does not leave it on screen.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace SOLRIFEN.WMDM.Common
{
    public static class BlobTools
    {
        /// <summary>
        /// Works on the table in place, so the caller sees the added chunk keys in the Hashtable it
        /// passed. A table without a "blob" key is not touched.
        /// </summary>
        public static void SplitBlobIfNeeded(Hashtable parameters)
        {
            if (parameters.ContainsKey("blob"))
            {
                string bsData = Convert.ToString(parameters["blob"]);
                // A value wrapped in braces stays in "blob" as it is, and no chunk keys are added.
                if (bsData.StartsWith("{")
                    && bsData.EndsWith("}")
                    )
                {
                    //data doesn't need to be split				
                }
                else
                {
                    //we need to split this up
                    //NAV Do Not Change the Chunk Size. 
                    int iSplitCount = 0;
                    // Each pass moves up to 250 characters into blob_0, blob_1 and so on. The
                    // 100000-pass cap bounds the loop, so text past 25,000,000 characters is not
                    // stored. Example: 600 characters give blob_0 and blob_1 of 250 each and
                    // blob_2 of 100, then blob_count = 3.
                    while (bsData.Length > 0 && iSplitCount < 100000)
                    {
                        int desiredLen = bsData.Length >= 250 ? 250 : bsData.Length;
                        parameters[string.Format("{0}_{1}", "blob", iSplitCount.ToString())] = bsData.Substring(0, desiredLen);
                        if (bsData.Length > 250)
                        {
                            bsData = bsData.Substring(250);
                        }
                        else
                        {
                            bsData = string.Empty;
                        }
                        iSplitCount++;
                    }
                    // blob_count tells the receiver how many chunk keys to read, and "blob" itself
                    // is replaced by "1". An empty value that is not brace-wrapped runs no passes
                    // and ends with blob_count = 0.
                    parameters[string.Format("{0}_count", "blob")] = iSplitCount;
                    parameters["blob"] = "1";
                }
            }
        }

        /// <summary>
        /// Encodes the image as JPEG whatever its source format, then Base64-encodes those bytes.
        /// </summary>
        public static string PictureToBase64String(Image image)
        {
            string picBase64 = string.Empty;           
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Jpeg);
                // Save leaves the stream at its end. StreamToBase64String reads from the current
                // position, so without this rewind it would get no image bytes.
                ms.Position = 0;
                picBase64 = StreamToBase64String(ms);
            }
            return picBase64;
        }

        public static string FileToBase64String(string filePath)
        {
            string picBase64 = string.Empty;
            // The file is opened for reading only.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                picBase64 = StreamToBase64String(fs);
            }
            return picBase64;
        }

        /// <summary>
        /// Reads stream.Length bytes from the current position in a single Read call, so the stream
        /// must support Length. A stream of 0 or 1 bytes gives an empty string rather than Base64
        /// text.
        /// </summary>
        public static string StreamToBase64String(Stream stream)
        {
            string picBase64 = string.Empty;
            var picturememBytes = new byte[stream.Length];

            stream.Read(picturememBytes, 0, Convert.ToInt32(stream.Length));

            if (null != picturememBytes && picturememBytes.Length > 1) // at least should be 2 bytes
            {
                picBase64 = System.Convert.ToBase64String(picturememBytes);
            }
            return picBase64;
        }

        /// <summary>
        /// Picks the MIME type from the file extension with GuessMimeType.
        /// </summary>
        public static string UploadFile(string localFilePath)
        {
            return UploadFile(localFilePath, GuessMimeType(localFilePath));
        }

        public static string UploadFile(string localFilePath, string mimeType)
        {
            // The braced guid ("B" format) is sent in the form's guid field and returned, so the
            // caller can refer to the upload by the same value.
            string uniqueGuid = Guid.NewGuid().ToString("B");
            string uploadHandler = ConfigManager.Instance.GetUploadService();          
            Loggy.LogDebugFormat("uploading [{0}] to [{1}]", localFilePath, uploadHandler);
            Dictionary<string, string> nvc = new Dictionary<string, string>();
            nvc["guid"] = uniqueGuid;
            UploadFile(localFilePath, uploadHandler, mimeType, nvc);
            return uniqueGuid;
        }
        
        /// <summary>
        /// Writes the body in this order: one part per nvc entry, then the file part headed by its
        /// file name and MIME type, then the file bytes, then the closing boundary. The request
        /// stream is closed before GetResponse is called.
        /// </summary>
        public static void UploadFile(string localFilePath, string uploadHandler, string mimeType, Dictionary<string,string> nvc)
        {
            // Each part starts with boundarybytes: a CRLF, two dashes, this tick-based hex
            // boundary and another CRLF.
            string boundary = "---------------------------" + System.DateTime.Now.Ticks.ToString("x");
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(uploadHandler);
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";            
            request.KeepAlive = true;
            request.AllowWriteStreamBuffering = true;
            // Windows login mode sends the user's ID, password and domain with pre-authentication.
            // Any other mode uses the default credentials.
            if (UserManager.GetLoginMode() == UserManager.LoginMode.Windows)
            {
                //only apply to HTTP if a user is specified (else we will end up with unnecessary HTTP 401s)
                //user for user and password

                request.Credentials = new NetworkCredential(UserManager.UserID, UserManager.UserPassword, UserManager.UserDomain);
                //ensure preauthentication
                request.PreAuthenticate = true;
            }
            else
            {
                // ensure we're using default credentials 
                // (may not be strictly neccesary here as credentials should be set in web service proxy)
                request.Credentials = CredentialCache.DefaultCredentials;
            }            
            using (Stream rs = request.GetRequestStream())
            {
                //before the file bytes... strings.
                AddPostParameters(nvc, boundarybytes, rs);
                rs.Write(boundarybytes, 0, boundarybytes.Length);
                string formitem = string.Format("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"\r\nContent-Type: {1}\r\n\r\n", Path.GetFileName(localFilePath), mimeType);
                byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                rs.Write(formitembytes, 0, formitembytes.Length);

                //now the data
                try
                {
                    // Reset clears values left from an earlier use of the dialog. The finally
                    // block hides the dialog even if opening or reading the file throws.
                    ProgressDialog.Reset();
                    ProgressDialog.SetLevelOneDetails("Uploading...");
                    ProgressDialog.ShowProgress();
                    using (FileStream fileStream = new FileStream(localFilePath, FileMode.Open, FileAccess.Read))
                    {
                        long length = fileStream.Length;
                        // Copies in 256-byte chunks (32 * 8).
                        byte[] buffer = new byte[32 * 8];
                        int bytesRead = 0;

                        string filename = Path.GetFileName(localFilePath);
                        // allow download of file immediately.
                        DateTime dtLastUpdated = DateTime.Now.AddSeconds(-10);
                        // At least 1, so files under 1024 bytes show "of 1 KB" instead of 0.
                        // Example: a 3000-byte file gives 3000 / 1024 = 2.
                        long totalKBLength = Math.Max(1L, length / 1024L);
                        long totalKB = 0;
                        
                        while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            rs.Write(buffer, 0, bytesRead);
                            // Despite its name, totalKB holds bytes sent so far. It is divided by
                            // 1024 only for the displayed text.
                            totalKB += bytesRead;
                            // Updates at most about once a second, and the first chunk always
                            // updates because dtLastUpdated starts ten seconds back. Example:
                            // 1,536,000 of 3,072,000 bytes gives 1536000 / 3072001, just under
                            // 0.5, and the text "Uploading 1500 of 3000 KB".
                            if ((DateTime.Now - dtLastUpdated).TotalSeconds > 1)
                            {
                                //every 1 second
                                dtLastUpdated = DateTime.Now;

                                double percentComplete = Convert.ToDouble(totalKB) / Convert.ToDouble(1 + length);
                                ProgressDialog.SetPercentComplete(percentComplete, string.Format("Uploading {0} of {1} KB", Math.Floor((double)(totalKB / 1024L)), totalKBLength), filename);
                                // Processes pending window messages so the dialog can repaint
                                // during the copy.
                                Application.DoEvents();
                            }
                        }
                        fileStream.Close();
                    }                
                }
                finally
                {
                    ProgressDialog.HideProgress();
                }

                // The closing boundary ends with two extra dashes, which marks the end of the
                // multipart body.
                byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
                rs.Write(trailer, 0, trailer.Length);
                rs.Close();
            }
            using (WebResponse wresp = request.GetResponse())
            {
                using (Stream stream2 = wresp.GetResponseStream())
                {
                    using (StreamReader reader2 = new StreamReader(stream2))
                    {
                        string response = reader2.ReadToEnd();
                        // The whole response is read as text and passed to
                        // HelperFunctions.CheckForXmlErrorAndMessages with true. Nothing else is
                        // done with it here.
                        HelperFunctions.CheckForXmlErrorAndMessages(ref response, true);                        
                    }
                }
            }
        }

        /// <summary>
        /// Writes each entry as its own form-data part. The value has no trailing CRLF because the
        /// next boundarybytes, including the one written before the file part, starts with one.
        /// </summary>
        private static void AddPostParameters(Dictionary<string, string> nvc, byte[] boundarybytes, Stream requestStream)
        {            
            foreach (string key in nvc.Keys)
            {
                requestStream.Write(boundarybytes, 0, boundarybytes.Length);                
                string formitem = string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}", key, nvc[key]);
                byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                requestStream.Write(formitembytes, 0, formitembytes.Length);

            }
        }

        /// <summary>
        /// The extension is compared after ToLower, so ".JPG" maps to image/jpeg. Any extension not
        /// listed, or none at all, gives application/octet-stream.
        /// </summary>
        public static string GuessMimeType(string localFilePath)
        {            
            string mimeType = "application/octet-stream";
            string fileExtension = Path.GetExtension(localFilePath);
            switch (fileExtension.ToLower()) 
            {
                case ".jpg":
                case ".jpeg":
                    mimeType = "image/jpeg";
                    break;
                case ".png":
                    mimeType = "image/png";
                    break;
                case ".bmp":
                    mimeType = "image/bmp";
                    break;
                case ".xml":
                    mimeType = "text/xml";
                    break;
                case ".txt":
                    mimeType = "text/plain";
                    break;
                case ".zip":
                    mimeType = "application/x-zip-compressed";
                    break;
            }
            return mimeType;           
        }

        /// <summary>
        /// Sends no extra parameters and shows download progress.
        /// </summary>
        public static void DownloadToFile(int eventID, string localFileName)
        {
            DownloadToFile(eventID, localFileName, new Hashtable(), true);
        }

        /// <summary>
        /// Does nothing when ConfigManager reports a direct cloud connection. Otherwise it POSTs a
        /// form-encoded request to the download service and streams the response into
        /// localFileName. Any exception is logged and rethrown, and the request is aborted in
        /// finally in every case.
        /// </summary>
        public static void DownloadToFile(int eventID, string localFileName, Hashtable htParams, bool showDownloadProcess)
        {
            if (!ConfigManager.Instance.IsconnectCloudDirectly())
            {
                string downloadUrl = ConfigManager.Instance.GetDownloadService();

                System.Net.HttpWebRequest client = HttpWebRequest.Create(downloadUrl) as HttpWebRequest;
                try
                {
                    client.KeepAlive = false;
                    client.AllowWriteStreamBuffering = true;
                    if (UserManager.GetLoginMode() == UserManager.LoginMode.Windows)
                    {
                        //only apply to HTTP if a user is specified (else we will end up with unnecessary HTTP 401s)
                        //user for user and password                
                        client.Credentials = new NetworkCredential(UserManager.UserID, UserManager.UserPassword, UserManager.UserDomain);
                        client.PreAuthenticate = true;
                    }
                    else
                    {
                        // ensure we're using default credentials 
                        // (may not be strictly neccesary here as credentials should be set in web service proxy)
                        client.Credentials = CredentialCache.DefaultCredentials;
                    }

                    //company is passed as a separate parameter so the web service can access the right company
                    string companyText = ConfigManager.Instance.GetValue("company", string.Empty);

                    Dictionary<string, string> nvc = new Dictionary<string, string>();
                    nvc["event"] = Convert.ToString(eventID);
                    nvc["company"] = companyText;
                    // htParams goes through DataServer.ConfigureRequestParametersCommonConfig
                    // before its entries are copied, so whatever that call adds is sent too. A
                    // copied entry replaces event or company if it uses the same key.
                    if (null != htParams)
                    {
                        DataServer.ConfigureRequestParametersCommonConfig(htParams);
                    }
                    if (null != htParams && htParams.Count > 0)
                    {
                        foreach (string htParamKey in htParams.Keys)
                        {
                            nvc[htParamKey] = Convert.ToString(htParams[htParamKey]);
                        }
                    }

                    // The body is scanner=<configuration> followed by &key=value for each nvc
                    // entry, encoded as ASCII with values written as they stand. For event 42 the
                    // body contains "&event=42".
                    StringBuilder dataBuilder = new StringBuilder();
                    dataBuilder.AppendFormat("scanner={0}", ConfigManager.Instance.GetConfiguration());//scanner added 2/25/2009
                    foreach (string key in nvc.Keys)
                    {
                        dataBuilder.AppendFormat("&{0}={1}", key, nvc[key]);
                    }
                    byte[] dataArray = System.Text.Encoding.ASCII.GetBytes(dataBuilder.ToString());
                    client.Method = "POST";
                    client.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength must be set before GetRequestStream is called, and it matches
                    // the ASCII byte count of the body.
                    client.ContentLength = dataArray.Length;

                    using (System.IO.Stream postStream = client.GetRequestStream())
                    {
                        postStream.Write(dataArray, 0, dataArray.Length);
                        postStream.Close();
                    }
                    using (WebResponse response = client.GetResponse())
                    {
                        using (Stream httpstream = response.GetResponseStream())
                        {
                            saveToLocalFile(httpstream, localFileName, showDownloadProcess);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Loggy.LogError(ex);
                    throw;
                }
                finally
                {
                    client.Abort();
                }
            }
        }

        /// <summary>
        /// Replaces any existing file at localFilePath and copies the response in 81920-byte reads.
        /// No file is left behind if nothing was written or an error occurred.
        /// </summary>
        private static void saveToLocalFile(Stream inputStream, string localFilePath, bool showDownloadProcess)
        {
            bool firstRead = true;
            bool performCRCCheck = false;
            bool completed = false;
            if (System.IO.File.Exists(localFilePath))
            {
                System.IO.File.Delete(localFilePath);
            }
            byte[] lastTime = new byte[81920];
            int count;
            int bytesread = 0;
            if (showDownloadProcess)
            {
                ProgressDialog.ShowProgress();
                ProgressDialog.SetLevelOneDetails("Downloading ");
                ProgressDialog.SetLevelTwoDetails(Path.GetFileName(localFilePath));
            }
            try
            {
                double dPer = 0.1;
                using (FileStream destStream = new FileStream(localFilePath, FileMode.Create))
                {
                    while ((count = inputStream.Read(lastTime, 0, lastTime.Length)) > 0)
                    {
                        // Only the first chunk is inspected. If it carries an <ERROR> or <MESSAGE>
                        // marker, the loop stops before writing anything, and the finally block
                        // deletes the empty file.
                        if (firstRead)
                        {
                            performCRCCheck = checkFirstRead(lastTime);
                            firstRead = false;
                            if (!performCRCCheck)
                            {
                                bytesread = 0;
                                break;
                            }
                        }
                        bytesread += count;
                        // The response length is never used, so this is not real progress: dPer
                        // climbs by 0.1 per chunk and drops back to 0.1 once it reaches 1, cycling
                        // the bar.
                        dPer += 0.1;
                        if (dPer >= 1)
                        {
                            dPer = 0.1;
                        }
                        destStream.Write(lastTime, 0, count);
                        if (showDownloadProcess)
                        {
                            ProgressDialog.SetLevelThreeDetails(string.Format("{0} KB", bytesread / 1024));
                            ProgressDialog.SetPercentComplete(dPer);
                        }
                    }
                }
                completed = true;
            }
            finally
            {
                if (showDownloadProcess)
                {
                    ProgressDialog.HideProgress();
                }
                // This also runs when an exception occurs, so a partly written file is removed too.
                if ((bytesread == 0 || !completed) && System.IO.File.Exists(localFilePath))//an empty stream means nothing was available, so no file is left behind
                {
                    try
                    {
                        File.Delete(localFilePath);
                    }
                    catch (Exception ex)
                    {
                        Loggy.LogError(ex);
                    }
                }
            }
        }
        /// <summary>
        /// Decodes the whole buffer as UTF-8, including bytes past the part filled by the read.
        /// Returns false when the text contains "&lt;ERROR&gt;" or "&lt;MESSAGE&gt;".
        /// </summary>
        private static bool checkFirstRead(byte[] buffer)
        {
            bool peformCRCCheck = true;
            string str = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            if (str.Contains("<ERROR>") ||
               str.Contains("<MESSAGE>"))
            {
                peformCRCCheck = false;
            }            
            return peformCRCCheck;
        }

        /// <summary>
        /// GETs the configured image download service and returns the whole response body as text.
        /// Unlike DownloadToFile, failures are logged and not rethrown, so an empty string means
        /// either an empty reply or an error.
        /// </summary>
        public static string DownloadImages()
        {
            string jsonData = string.Empty;

            string imageRequestUrl = ConfigManager.Instance.GetImageDownloadService();
            HttpWebRequest client = HttpWebRequest.Create(imageRequestUrl) as HttpWebRequest;
            try
            {
                client.KeepAlive = false;
                client.AllowWriteStreamBuffering = true;
                if (UserManager.GetLoginMode() == UserManager.LoginMode.Windows)
                {
                    //only apply to HTTP if a user is specified (else we will end up with unnecessary HTTP 401s)
                    //user for user and password                
                    client.Credentials = new NetworkCredential(UserManager.UserID, UserManager.UserPassword, UserManager.UserDomain);
                    //ensure preauthentication
                    client.PreAuthenticate = true;
                }
                else
                {
                    // ensure we're using default credentials 
                    // (may not be strictly neccesary here as credentials should be set in web service proxy)
                    client.Credentials = CredentialCache.DefaultCredentials;
                }

                client.Method = "GET";
                
                using (WebResponse wrk_Response = client.GetResponse())
                {
                    using (Stream responseStream = wrk_Response.GetResponseStream())
                    {
                        using (StreamReader streamReader = new System.IO.StreamReader(responseStream))
                        {
                            jsonData = streamReader.ReadToEnd();                            
                        }                        
                    }                    
                }                  
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);                
            }
            finally
            {
                client.Abort();
            }
            return jsonData;
        }
    }
}
