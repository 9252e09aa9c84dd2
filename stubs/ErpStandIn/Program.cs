// ERP stand-in for tests and trial runs: answers the WMDM EventManager SOAP service and its HTTP handlers from a data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace ErpStandIn
{
    /// <summary>
    /// Usage: ErpStandIn.exe PORT DATAFILE [LOGFILE]. Listens on http://127.0.0.1:PORT/ and answers, under any
    /// path: .../EventManager.asmx (SOAP 1.1 ExecuteEvent and Echo), .../DownloadHandler.ashx,
    /// .../ImageDownloadHandler.ashx and .../UploadHandler.ashx. Every request is appended to the log file
    /// (default erp-standin.log in the current folder); uploads go to the folder uploads beside it.
    /// </summary>
    public static class Program
    {
        const string Namespace = "http://www.mobile-events.example/";
        const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        static string logFile;
        static string uploadFolder;

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ErpStandIn.exe PORT DATAFILE [LOGFILE]");
                return 2;
            }
            Data.Load(args[1]);
            logFile = Path.GetFullPath(args.Length > 2 ? args[2] : "erp-standin.log");
            uploadFolder = Path.Combine(Path.GetDirectoryName(logFile), "uploads");

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("ERP stand-in listening on http://127.0.0.1:{0}/ with data {1}, log {2}", args[0], args[1], logFile);
            // One request at a time, so handlers need no locks on the data.
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        static void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.ToLowerInvariant();
            if (path.EndsWith("eventmanager.asmx") && context.Request.HttpMethod == "POST") Soap(context);
            else if (path.EndsWith("imagedownloadhandler.ashx")) Images(context);
            else if (path.EndsWith("downloadhandler.ashx")) Download(context);
            else if (path.EndsWith("uploadhandler.ashx")) Upload(context);
            else
            {
                Log(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery, new List<KeyValuePair<string, string>>());
                context.Response.StatusCode = 404;
            }
        }

        /// <summary>
        /// SOAP 1.1, document/literal wrapped, as the program's EventManager proxy sends it.
        /// </summary>
        static void Soap(HttpListenerContext context)
        {
            XmlDocument envelope = new XmlDocument();
            envelope.Load(context.Request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(envelope.NameTable);
            ns.AddNamespace("s", SoapNamespace);
            ns.AddNamespace("m", Namespace);
            XmlElement operation = (XmlElement)envelope.SelectSingleNode("/s:Envelope/s:Body/m:*", ns);
            string name = null == operation ? "" : operation.LocalName;
            Request request = new Request();
            string result;
            if (name == "ExecuteEvent")
            {
                request.EventId = int.Parse(operation.SelectSingleNode("m:eventId", ns).InnerText);
                request.Keys.Add(new KeyValuePair<string, string>("event", request.EventId.ToString()));
                foreach (XmlElement pair in operation.SelectNodes("m:parameters/m:ArrayOfAnyType", ns))
                {
                    XmlNodeList values = pair.SelectNodes("m:anyType", ns);
                    request.Keys.Add(new KeyValuePair<string, string>(values[0].InnerText, values.Count > 1 ? values[1].InnerText : ""));
                }
                XmlNode company = operation.SelectSingleNode("m:companyName", ns);
                request.Keys.Add(new KeyValuePair<string, string>("companyName", null == company ? "" : company.InnerText));
                Log(name, request.Keys);
                try
                {
                    result = Events.Execute(request);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    result = Reply.Error(ex.Message);
                }
            }
            else if (name == "Echo")
            {
                XmlNode message = operation.SelectSingleNode("m:message", ns);
                result = null == message ? "" : message.InnerText;
                request.Keys.Add(new KeyValuePair<string, string>("message", result));
                Log(name, request.Keys);
            }
            else
            {
                Log("SOAP " + name, request.Keys);
                context.Response.StatusCode = 500;
                Send(context, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace + "\"><soap:Body><soap:Fault><faultcode>soap:Client</faultcode><faultstring>"
                    + Reply.X("The ERP stand-in does not offer the operation " + name + ".") + "</faultstring></soap:Fault></soap:Body></soap:Envelope>");
                return;
            }
            Send(context, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace
                + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><"
                + name + "Response xmlns=\"" + Namespace + "\"><" + name + "Result>" + Reply.X(result) + "</" + name + "Result></" + name + "Response></soap:Body></soap:Envelope>");
        }

        /// <summary>
        /// DownloadHandler.ashx: a form POST (scanner=..&amp;event=..&amp;company=..&amp;.., not URL-encoded) answered with
        /// the bytes of the matching download row: its file (relative to the data file) or its base64 data.
        /// </summary>
        static void Download(HttpListenerContext context)
        {
            Request request = new Request();
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string pair in body.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0) request.Keys.Add(new KeyValuePair<string, string>(pair.Substring(0, equals), pair.Substring(equals + 1)));
            }
            Log("DownloadHandler", request.Keys);
            int.TryParse(request.Key("event"), out request.EventId);
            XmlElement download = Events.Download(request);
            if (null == download) Send(context, "text/xml; charset=utf-8", Reply.Error("There is nothing to download for event " + request.Key("event") + "."));
            else if (download.HasAttribute("file")) Send(context, "application/octet-stream", File.ReadAllBytes(Path.Combine(Data.Folder, download.GetAttribute("file"))));
            else Send(context, "application/octet-stream", Convert.FromBase64String(download.GetAttribute("data")));
        }

        /// <summary>
        /// ImageDownloadHandler.ashx: the menuimage rows as &lt;Images&gt;&lt;any&gt;&lt;key/&gt;&lt;data/&gt;&lt;/any&gt;..&lt;/Images&gt;.
        /// </summary>
        static void Images(HttpListenerContext context)
        {
            Log("ImageDownloadHandler", new List<KeyValuePair<string, string>>());
            StringBuilder xml = new StringBuilder("<Images>");
            foreach (XmlElement row in Data.Rows("menuimage"))
            {
                xml.Append("<any><key>" + Reply.X(row.GetAttribute("key")) + "</key><data>" + Reply.X(row.GetAttribute("data")) + "</data></any>");
            }
            Send(context, "text/xml; charset=utf-8", xml.Append("</Images>").ToString());
        }

        /// <summary>
        /// UploadHandler.ashx: multipart form fields (guid) and a file part, saved as uploads/GUID-NAME.
        /// </summary>
        static void Upload(HttpListenerContext context)
        {
            Request request = new Request();
            string contentType = context.Request.ContentType ?? "";
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            // Latin-1 maps each byte to one char, so the file bytes survive the split.
            Encoding bytes = Encoding.GetEncoding(28591);
            string fileName = null;
            string fileContent = null;
            foreach (string part in bytes.GetString(body.ToArray()).Split(new string[] { boundary }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                if (headerEnd < 0) continue;
                string header = part.Substring(0, headerEnd);
                string content = part.Substring(headerEnd + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                Match file = Regex.Match(header, "filename=\"([^\"]*)\"");
                if (file.Success)
                {
                    fileName = Path.GetFileName(file.Groups[1].Value);
                    fileContent = content;
                }
                else
                {
                    request.Keys.Add(new KeyValuePair<string, string>(Regex.Match(header, "[; ]name=\"([^\"]*)\"").Groups[1].Value, Encoding.UTF8.GetString(bytes.GetBytes(content))));
                }
            }
            request.Keys.Add(new KeyValuePair<string, string>("file", fileName ?? ""));
            request.Keys.Add(new KeyValuePair<string, string>("size", (fileContent ?? "").Length.ToString()));
            Log("UploadHandler", request.Keys);
            if (null == fileName)
            {
                Send(context, "text/xml; charset=utf-8", Reply.Error("The upload holds no file."));
                return;
            }
            Directory.CreateDirectory(uploadFolder);
            string guid = request.Key("guid").Trim('{', '}');
            File.WriteAllBytes(Path.Combine(uploadFolder, (guid == "" ? "" : guid + "-") + fileName), bytes.GetBytes(fileContent));
            Send(context, "text/xml; charset=utf-8", "<RESULT><SUCCESS>1</SUCCESS></RESULT>");
        }

        static void Send(HttpListenerContext context, string contentType, string text)
        {
            Send(context, contentType, Encoding.UTF8.GetBytes(text));
        }

        static void Send(HttpListenerContext context, string contentType, byte[] content)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
        }

        /// <summary>
        /// One line per request: time, handler, then key=value for each key, tab-separated.
        /// </summary>
        static void Log(string handler, List<KeyValuePair<string, string>> keys)
        {
            StringBuilder line = new StringBuilder(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + handler);
            foreach (KeyValuePair<string, string> key in keys)
            {
                line.Append("\t" + key.Key + "=" + Regex.Replace(key.Value ?? "", "[\t\r\n]", " "));
            }
            File.AppendAllText(logFile, line.Append(Environment.NewLine).ToString());
        }
    }
}
