/*
 * Sends numbered events, each with a Hashtable of parameters, to a back-end service and returns
 * the reply as a string. GenerateEvent first stamps shared values into the table: company,
 * location, credentials, device identity, version and screen size. It then sends the event by one
 * of three routes that the constructor fixes: a NavEventGen proxy, an EventManager proxy, or a
 * hand-built SOAP envelope. That envelope comes from buildRequestXML, is posted by getNAVResponse
 * through Rebex HTTP types reached by reflection, and is unpacked by decodeNAVResponse. Device
 * MAC, GUID, ID and OS are cached in static fields shared by every instance, while host name and
 * IP are cached per instance.
 */
using System;
using System.Data;
using System.Net;
using System.Collections;
using SOLRIFEN.WMDM.Common.WMDMWebService;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;
using System.Globalization;
using SOLRIFEN.WMDM.Common.Exceptions;
using System.Web.Services.Protocols;
using UserManager = SOLRIFEN.WMDM.Common.UserManager;
using System.IO;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// One instance holds one back-end connection and its user identity. The static members
    /// (parameter stamping, DNS, connectivity and device lookups) are also called without an
    /// instance.
    /// </summary>
    public class DataServer
    {
        /// <summary>
        /// Static caches shared across all instances and filled lazily by the matching Get methods.
        /// An empty string means not yet found, so a lookup that yields empty is repeated on the
        /// next call.
        /// </summary>
        public static string DeviceMACAddress = string.Empty;
        public static string DeviceUniqueGUID = string.Empty;
        public static string DeviceID = string.Empty;
        public static string DeviceOperatingSystem = string.Empty;

        /// <summary>
        /// The constructor creates at most one of these two proxies. On the direct route both stay
        /// null, so every member that reaches a proxy must allow for that.
        /// </summary>
        private NavEventGenWebService.NavEventGen _eventGenService = null;
        private EventManager _warehouseMobileWebService = null;
        private string _webServiceUrl = string.Empty;
        private string _companyName = string.Empty;
        private string _location = string.Empty;
        private string _userName = string.Empty;
        private string _configurationId = string.Empty;
        /// <summary>
        /// Set once in the constructor from configuration. When true, GenerateEvent builds and
        /// posts raw SOAP itself, and SetTimeout does nothing.
        /// </summary>
        private bool connectCloudDirectly = false;

        /// <summary>
        /// Chooses the NavEventGen proxy in the constructor and in GenerateEvent. As a bool
        /// auto-property it starts out false.
        /// </summary>
        private bool UseNAS
        {
            get;
            set;
        }

        /// <summary>
        /// Set only after all three LoadFrom calls succeed. If one throws, the flag stays false and
        /// the next direct request tries the load again.
        /// </summary>
        private bool loadedRebexLibraries = false;
        private Assembly rebexCommonAssembly = null;
        private Assembly rebexHttpAssembly = null;
        private Assembly rebexNetworkingAssembly = null;

        private NavEventGenWebService.NavEventGen NavWebService
        {
            get
            {
                return this._eventGenService;
            }
        }

        /// <summary>
        /// Null on the NavEventGen and direct routes; EchoOnWebService(string, int) checks for that
        /// before use.
        /// </summary>
        private EventManager WMDMService
        {
            get
            {
                return this._warehouseMobileWebService;
            }
        }

        private string WebServiceURL
        {
            get
            {
                return this._webServiceUrl;
            }
        }

        

        public string LocationCode
        {
            get
            {
                return this._location;
            }
            set
            {
                this._location = value;
            }
        }

        public string UserName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }

        /// <summary>
        /// Kept from the constructor. It feeds the direct route's NetworkCredential and Basic
        /// header, and the default_password request parameter.
        /// </summary>
        public string CachedPassword
        {
            get;
            set;
        }

        public string CachedDomain
        {
            get;
            set;
        }

        /// <summary>
        /// Read from the "navsoap" setting in the constructor. When non-empty it is copied into
        /// each request's "navsoap" entry.
        /// </summary>
        public string OverrideNavSOAP
        {
            get;
            set;
        }

        /// <summary>
        /// The identity fields are stored before the URL is checked. A null or empty URL throws
        /// WMDMNotConfiguredException, so no instance ever exists without a URL. The route flags
        /// then decide which proxy, if any, is created and pointed at that URL.
        /// </summary>
        public DataServer(string webServiceUrl, string companyName, string location, string userName, string userPassword, string userDomain,
            string configId, bool windowsAuthentication)
        {
            CachedPassword = userPassword;
            CachedDomain = userDomain;

            this._companyName = companyName;
            this._location = location;
            this._userName = userName;
            this._configurationId = configId;

            if (string.IsNullOrEmpty(webServiceUrl))
            {
                throw new WMDMNotConfiguredException();
            }

            this._webServiceUrl = webServiceUrl;

            // Both values are read here once per instance. Later configuration changes do not
            // affect an existing DataServer.
            OverrideNavSOAP = ConfigManager.Instance.GetValue("navsoap");
            connectCloudDirectly = ConfigManager.Instance.IsconnectCloudDirectly();

            if (UseNAS)
            {
                this._eventGenService = new NavEventGenWebService.NavEventGen();
                this._eventGenService.Url = WebServiceURL;
            }
            else
            {
                if (connectCloudDirectly)
                {
                }
                else
                {
                    // The proxy route is used only when neither NAS nor the direct route is
                    // selected. It talks to the same URL that the direct route would post to.
                    this._warehouseMobileWebService = new EventManager();
                    // Allows the proxy to accept compressed responses from the server.
                    this._warehouseMobileWebService.EnableDecompression = true;
                    this._warehouseMobileWebService.Url = WebServiceURL;
                }
            }

            // Windows credentials, including the domain, go only to whichever proxy exists. The
            // direct route builds its own NetworkCredential in getNAVResponse from user name and
            // password alone, whatever this flag says.
            if (windowsAuthentication)
            {
                if (UseNAS && null != this._eventGenService)
                {
                    this._eventGenService.Credentials = new NetworkCredential(userName, userPassword, userDomain);
                    this._eventGenService.PreAuthenticate = true;
                }
                else if (null != this._warehouseMobileWebService && !connectCloudDirectly)
                {
                    this._warehouseMobileWebService.Credentials = new NetworkCredential(userName, userPassword, userDomain);
                    this._warehouseMobileWebService.PreAuthenticate = true;
                }
            }
        }

        /// <summary>
        /// Call the web service to generate the Navision event
        /// </summary>
        /// <param name="eventId">identifies the desired Navision event</param>
        /// <param name="parameters">the parameters of this event</param>
        /// <returns></returns>
        public string GenerateEvent(int eventId, Hashtable parameters)
        {
            // A null table is replaced so the stamping below has somewhere to write. Otherwise the
            // caller's own table is changed in place and still holds the added keys after the
            // call.
            if (null == parameters)
                parameters = new Hashtable();

            // Shared keys are written before the blob split and before sending, so they travel on
            // every route.
            ConfigureCommonRequestParameters(parameters);

            try
            {
                // Any failure here is logged and the request goes ahead with the table as it
                // stands.
                BlobTools.SplitBlobIfNeeded(parameters);
            }
            catch (Exception ex2)
            {
                Loggy.LogError(ex2);
            }

            // A positive configured timeout is applied to the proxy before each call. The direct
            // route reads the same setting itself when it builds its request.
            if (ConfigManager.Instance.GetNetworkTimeout() > 0)
            {
                SetTimeout(ConfigManager.Instance.GetNetworkTimeout());
            }

            string strRetVal = string.Empty;

            // The NAS call sits outside the try below, so its exceptions reach the caller
            // unchanged.
            if (UseNAS)
            {
                strRetVal = this.NavWebService.generateEvent(eventId, CollectionHelpers.ToJaggedArray(parameters));
            }
            else
            {


                // On the direct and EventManager routes every exception is caught here, including
                // those thrown by getNAVResponse. Only the two credential messages are rethrown;
                // any other failure is logged and yields an empty string.
                try
                {
                    if (connectCloudDirectly)
                    {
                        //direct calls to NAV
                        String requestXML = buildRequestXML(eventId, parameters);

                        strRetVal = getNAVResponse(requestXML);
                    }
                    else
                    {
                        strRetVal = this.WMDMService.ExecuteEvent(eventId, CollectionHelpers.ToJaggedArray(parameters), this._companyName);
                    }
                }
                catch(Exception ex)
                {
                    Loggy.LogError(ex);
                    // The proxy is aborted so the failed call does not leave it tied up. On the
                    // direct route it is null and this step is skipped.
                    if (null != this.WMDMService)
                    {
                        this.WMDMService.Abort();
                    }
                    
                    // Credential failures are reported as WMDMEmptyException with the
                    // InvalidUserPassword resource text. All other errors fall through to the
                    // empty-result return.
                    if(ex.Message.Contains("Unauthorized") || ex.Message.Contains("Invalid username or password") )
                    {
                        throw new WMDMEmptyException(SOLRIFEN.WMDM.Resources.resn.InvalidUserPassword);
                    }
                }

                
            }

            // A null reply becomes empty, so callers always receive a non-null string.
            if (string.IsNullOrEmpty(strRetVal))
            {
                strRetVal = string.Empty;
            }

            return strRetVal;
        }

        /// <summary>
        /// Posts requestXML to _webServiceUrl using Rebex objects found entirely by reflection,
        /// then returns the decoded body. The steps are: register the curve factory, build the
        /// creator and its settings, create the request, add credentials and headers, set the
        /// length and write the body, read the response (or the error response), decode it, and
        /// abort the request.
        /// </summary>
        private string getNAVResponse(String requestXML)
        {
            String combinedCloudResponse = string.Empty;
            bool succeedRequest = true;

            // Loads the assemblies only on the first call; later calls reuse the loaded Assembly
            // objects.
            loadRebexLibraries();

            if (rebexCommonAssembly == null || rebexHttpAssembly == null || rebexNetworkingAssembly == null)
            {
                throw new Exception("Failed loading Rebex libraries");
            }

            // The service name goes into the SOAPAction header. buildRequestXML uses the same name
            // in the envelope, so both come from this one setting.
            string bcName = ConfigManager.Instance.GetBCWebServiceName();

            // register the elliptic curve algorithm provider with Rebex
            Type protocolClass = rebexCommonAssembly.GetType("Rebex.Security.Cryptography.AsymmetricKeyAlgorithm");
            // The factory is registered on every call, but only when a static Register method is
            // found. Rebex then calls CreateEllipticCurveAlgorithm with an algorithm name.
            MethodInfo protocolRegister = protocolClass.GetMethod("Register");
            if (protocolRegister != null && protocolRegister.IsStatic)
            {
                protocolRegister.Invoke(null, new object[]{
                    new Func<string, object>(CreateEllipticCurveAlgorithm)
                });
            }

            Type httpRequestCreatorClass = rebexHttpAssembly.GetType("Rebex.Net.HttpRequestCreator");
            // Created through its parameterless constructor. Its Settings object is adjusted
            // before Create is called, and the request is made from this creator.
            object creator = Activator.CreateInstance(httpRequestCreatorClass);

            PropertyInfo creatorSettingsProp = creator.GetType().GetProperty("Settings");
            object settings = creatorSettingsProp.GetValue(creator, null);

            // this is SslSettings type defined in Rebex.Networking.dll
            Type settingsClass = settings.GetType().BaseType;

            // set preferred communication parameters
            PropertyInfo tlsVersionProp = settingsClass.GetProperty("SslAllowedVersions");
            // Both SSL properties are looked up on the settings' base type and given fixed literal
            // values. Both are set before Create below.
            tlsVersionProp.SetValue(settings, 14, null);

            PropertyInfo cipherSuitProp = settingsClass.GetProperty("SslAllowedSuites");
            cipherSuitProp.SetValue(settings, 4503599627370495L, null);

            MethodInfo httpCreatorCreateMethod = httpRequestCreatorClass.GetMethod("Create", new Type[] { typeof(string) });
            // Create is found by its exact (string) signature and invoked with the configured
            // service URL.
            var request = httpCreatorCreateMethod.Invoke(creator, new object[] { this._webServiceUrl });

            // Credentials setup with extra authentication set to PreAuthenticate so that the username/password are sent instantly
            PropertyInfo requestCredentialsProp = request.GetType().GetProperty("Credentials");
            // Only the user name and cached password are used; the domain from the constructor is
            // not part of this credential.
            requestCredentialsProp.SetValue(request, new NetworkCredential(_userName, CachedPassword), null);

            PropertyInfo requestPreAuthenticateProp = request.GetType().GetProperty("PreAuthenticate");
            requestPreAuthenticateProp.SetValue(request, true, null);

            // Add the Basic authentication header
            string authParams = String.Format("{0}:{1}", _userName, CachedPassword);
            // Builds the Basic header from "user:password" in UTF-8 and then Base64. For example,
            // user "a" and password "b" give "a:b", bytes 61 3A 62, Base64 "YTpi", so the header
            // is "Basic YTpi".
            byte[] bAuthParams = Encoding.UTF8.GetBytes(authParams.ToCharArray());
            String basicHeader = "Basic " + Convert.ToBase64String(bAuthParams);
            // With a service name X, the SOAPAction becomes
            // "urn:microsoft-dynamics-schemas/codeunit/X:ExecuteEvent". This is the same text
            // buildRequestXML writes into the envelope's Action element.
            String method = bcName + ":ExecuteEvent";
            String methodHeader = "urn:microsoft-dynamics-schemas/codeunit/" + method;

            PropertyInfo requestHeadersProp = request.GetType().GetProperty("Headers");
            var headers = requestHeadersProp.GetValue(request, null);
            // The two-string Add overload is found by its signature and then used for both
            // headers.
            MethodInfo headersAddMethod = headers.GetType().GetMethod("Add", new Type[] { typeof(string), typeof(string) });
            headersAddMethod.Invoke(headers, new object[] { "Authorization", basicHeader });
            headersAddMethod.Invoke(headers, new object[] { "SOAPAction", methodHeader });

            // set method to POST
            PropertyInfo requestMethodProperty = request.GetType().GetProperty("Method");
            requestMethodProperty.SetValue(request, "POST", null);

            PropertyInfo requestContentTypeProp = request.GetType().GetProperty("ContentType");
            requestContentTypeProp.SetValue(request, "application/xml; charset=utf-8", null);

            // Without a positive setting, the request keeps Rebex's own timeout.
            int timeout = ConfigManager.Instance.GetNetworkTimeout();
            if (timeout > 0)
            {
                PropertyInfo requestSetTimeoutProp = request.GetType().GetProperty("Timeout");
                requestSetTimeoutProp.SetValue(request, timeout, null);
            }

            PropertyInfo requestSetLengthProp = request.GetType().GetProperty("ContentLength");
            // ContentLength is the UTF-8 byte count, matching the writer below, which uses UTF-8
            // without a preamble; changing that encoding would make the declared length disagree
            // with the body.
            requestSetLengthProp.SetValue(request, Encoding.UTF8.GetByteCount(requestXML), null);

            // POST
            var reqStream = request.GetType().GetMethod("GetRequestStream").Invoke(request, null);
            
            // The request stream is fetched only after every header and ContentLength are set. The
            // writer's UTF-8 without preamble matches the declared byte count, and disposing the
            // writer finishes the upload before GetResponse.
            using (StreamWriter requestWriter = new StreamWriter((System.IO.Stream)reqStream, new UTF8Encoding(false)))
            {
                requestWriter.Write(requestXML);
                requestWriter.Close();
            }


            WebResponse response = null;
            Stream responseStream = null;
            string combinedResponse = string.Empty;

            try
            {
                // A call made through MethodInfo.Invoke surfaces a failure as a
                // TargetInvocationException that wraps the real one. That is why the catch below
                // checks both the exception and its InnerException for a WebException.
                MethodInfo getResponseMethod = request.GetType().GetMethod("GetResponse");
                response = (WebResponse)getResponseMethod.Invoke(request, null);

                responseStream = response.GetResponseStream();
            }
            catch (Exception ex)
            {
                if (ex is WebException || (ex.InnerException != null && ex.InnerException is WebException))
                {
                    WebException wex = null;
                    if (ex is WebException)
                    {
                        wex = ex as WebException;
                    }
                    else
                    {
                        wex = ex.InnerException as WebException;
                    }

                    // A credential failure is logged and turned into the same InvalidUserPassword
                    // exception that GenerateEvent throws.
                    if (wex.Message.Contains("Unauthorized")||wex.Message.Contains("Invalid username or password"))
                    {
                        Loggy.LogError(wex);
                        throw new WMDMEmptyException(SOLRIFEN.WMDM.Resources.resn.InvalidUserPassword);
                    }
                    else
                    {
                        // Any other HTTP error with a body has that body read as a fault.
                        // succeedRequest=false sends decodeNAVResponse to its error branch; with
                        // no response object, the WebException is rethrown.
                        response = wex.Response;
                        if (response == null)
                        {
                            throw wex;
                        }
                        responseStream = response.GetResponseStream();
                        succeedRequest = false;
                    }
                }
                else
                {
                    // For a failure that is not a WebException, the exception message becomes the
                    // response text and the request is marked failed. The message then goes
                    // through the same decoding step below.
                    combinedResponse = ex.Message;
                    responseStream = null;
                    succeedRequest = false;
                }
            }

            // Reads the whole body into one string before decoding.
            if (responseStream != null)
            {
                StreamReader reader = new StreamReader(responseStream);
                combinedResponse = reader.ReadToEnd();
            }

            // deserialize the payload
            if (!string.IsNullOrEmpty(combinedResponse))
            {
                // An empty body skips decoding, and the method returns an empty string.
                combinedCloudResponse = decodeNAVResponse(combinedResponse, succeedRequest);
            }


            

            // The request is aborted through reflection once its response has been read, on both
            // the success and the error paths.
            MethodInfo requestAbortMethod = request.GetType().GetMethod("Abort");
            requestAbortMethod.Invoke(request, null);
            request = null;

            return combinedCloudResponse;
        }

        /// <summary>
        /// Picks the Rebex folder by platform: ".\\RebexCF" on Windows CE, ".\\RebexWindows"
        /// otherwise. Assembly.LoadFrom resolves these relative paths against the current
        /// directory.
        /// </summary>
        private void loadRebexLibraries()
        {
            if (!loadedRebexLibraries)
            {
                // Windows/Desktop Environment
                if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    rebexCommonAssembly = Assembly.LoadFrom(".\\RebexWindows\\Rebex.Common.dll");
                    rebexHttpAssembly = Assembly.LoadFrom(".\\RebexWindows\\Rebex.Http.dll");
                    rebexNetworkingAssembly = Assembly.LoadFrom(".\\RebexWindows\\Rebex.Networking.dll");
                    
                }
                else // Windows Mobile Smart Phone Environment
                {
                    rebexCommonAssembly = Assembly.LoadFrom(".\\RebexCF\\Rebex.Common.dll");
                    rebexHttpAssembly = Assembly.LoadFrom(".\\RebexCF\\Rebex.Http.dll");
                    rebexNetworkingAssembly = Assembly.LoadFrom(".\\RebexCF\\Rebex.Networking.dll");
                }

                loadedRebexLibraries = true;
            }
        }

        /// <summary>
        /// Turns a SOAP response body into the XML payload. On success it returns the inner XML of
        /// the output element, or the whole text if there is no output element. On failure it
        /// returns the serialized fault string wrapped as
        /// &lt;error&gt;&lt;MSG&gt;…&lt;/MSG&gt;&lt;/error&gt;. The codeunit default namespace
        /// declaration is then stripped.
        /// </summary>
        private string decodeNAVResponse(string responseFromServer, bool succeedRequest)
        {
            var combinedResponse = string.Empty;
            XmlNode xn = null;
            string filterout = string.Empty;
            string bcname = ConfigManager.Instance.GetBCWebServiceName();

            // The payload arrives escaped inside the SOAP output, so these replacements turn it
            // back into markup. For example, "&lt;xml&gt;" becomes "<xml>", and "&amp;apos;"
            // becomes an apostrophe.
            combinedResponse = responseFromServer.Replace("&lt;", "<");
            combinedResponse = combinedResponse.Replace("&gt;", ">");
            combinedResponse = combinedResponse.Replace("&amp;apos;","'");
            combinedResponse = combinedResponse.Replace("&amp;quot;", "\"");

            
            // extract the root non-soap tag from the soap output tag (xml)
            if (combinedResponse.Contains("<xml") && !combinedResponse.StartsWith("<xml"))
            {
                // Cuts from the first "<xml" through the first "/xml>"; the +5 keeps the five
                // characters of "/xml>". For example, with "<xml" at index 40 and "/xml>" at index
                // 90, Substring(40, 55) ends just after the closing tag.
                int start = combinedResponse.IndexOf("<xml");
                int end = combinedResponse.IndexOf("/xml>");
                combinedResponse = combinedResponse.Substring(start, end - start + 5);
            }

            // Collapses one level of doubled escaping so that "&amp;amp;" becomes "&amp;", which
            // LoadXml then reads as a single "&".
            if (combinedResponse.Contains("&amp;amp;"))
            {
                combinedResponse = combinedResponse.Replace("&amp;amp;", "&amp;");
            }

            // extract xml output from soap
            var responseDoc = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities.
            responseDoc.XmlResolver = null;
            // Malformed text throws XmlException here. It is not caught in this method, so it
            // reaches GenerateEvent's catch.
            responseDoc.LoadXml(combinedResponse);
            XmlNamespaceManager ns = new XmlNamespaceManager(responseDoc.NameTable);

            if (succeedRequest)
            {
                // The output element is looked up in the codeunit namespace built from the
                // configured service name. That name must match the one used to build the request.
                if (combinedResponse.Contains("<output"))
                {
                    ns.AddNamespace("Soap", "urn:microsoft-dynamics-schemas/codeunit/" + bcname);
                    xn = responseDoc.SelectSingleNode("//Soap:output", ns);
                    filterout = xn.InnerXml;
                }
                else
                {
                    filterout = combinedResponse;
                }

            }
            else
            {
                // A failed call's message is read from the first string element in the
                // serialization namespace. For example, a fault text "Denied" is returned as
                // "<error><MSG>Denied</MSG></error>".
                ns.AddNamespace("s", "http://schemas.microsoft.com/2003/10/Serialization/");
                xn = responseDoc.SelectSingleNode("//s:string", ns);
                filterout = "<error><MSG>" + xn.InnerXml + "</MSG></error>";
            }

            // strip out all namespace references. These default namespace references were causing errors
            // the DataSets <error> reference is located the same as the soap <body> reference.
            string nameSpaceReference = string.Format(" xmlns=\"urn:microsoft-dynamics-schemas/codeunit/{0}\"", bcname);
            // The match includes the leading space and exact quoting. With service name X, only
            // the text ' xmlns="urn:microsoft-dynamics-schemas/codeunit/X"' is removed; other
            // namespace declarations stay.
            if (filterout.Contains(nameSpaceReference))
            {
                filterout = filterout.Replace(nameSpaceReference, "");
            }

            return filterout;
        }

        /// <summary>
        /// Builds the SOAP envelope for the direct route. It holds a Header with an Action element
        /// (mustUnderstand="1") and a Body holding ExecuteEvent in the codeunit namespace. Inside
        /// ExecuteEvent go eventID, one Entity per table entry under eventParams, and an empty
        /// output element.
        /// </summary>
        private string buildRequestXML(Int32 eventId, Hashtable parameters)
        {
            String xmlOut;

            XmlDocument xmlDoc = new XmlDocument();

            // add root soap <envelope>
            string _prefix = "s";
            string _namespaceurl = "http://schemas.xmlsoap.org/soap/envelope/";

            // All envelope parts share the "s" prefix and the SOAP 1.1 envelope namespace.
            XmlElement _root = xmlDoc.CreateElement(_prefix, "Envelope", _namespaceurl);
            xmlDoc.AppendChild(_root);

            // add <Header>
            XmlElement _header = xmlDoc.CreateElement(_prefix, "Header", _namespaceurl);
            _root.AppendChild(_header);

            // soap action header tag
            string actionTag = "Action";
            string actionURL = "http://schemas.microsoft.com/ws/2005/05/addressing/none";
            // Created in the addressing namespace with no prefix, so it carries its own default
            // namespace declaration.
            XmlElement _actionXML = xmlDoc.CreateElement(actionTag, actionURL);
            XmlAttribute _actionXMLAttr = xmlDoc.CreateAttribute(_prefix, "mustUnderstand", _namespaceurl);
            _actionXMLAttr.Value = "1";
            _actionXML.Attributes.Append(_actionXMLAttr);
            
            string bcname = ConfigManager.Instance.GetBCWebServiceName();
            
            // Must agree with the SOAPAction header that getNAVResponse builds from the same
            // service name.
            _actionXML.InnerText = "urn:microsoft-dynamics-schemas/codeunit/" + bcname + ":ExecuteEvent";
            _header.AppendChild(_actionXML);

            // soap body attributes
            XmlAttribute _bodyNs1 = xmlDoc.CreateAttribute("xmlns:xsi");
            _bodyNs1.Value = "http://www.w3.org/2001/XMLSchema-instance";
            XmlAttribute _bodyNs2 = xmlDoc.CreateAttribute("xmlns:xsd");
            _bodyNs2.Value = "http://www.w3.org/2001/XMLSchema";

            // add <Body> tag
            XmlElement _body = xmlDoc.CreateElement(_prefix, "Body", _namespaceurl);
            _body.Attributes.Append(_bodyNs1);
            _body.Attributes.Append(_bodyNs2);
            _root.AppendChild(_body);

            // add <ExecuteEvent> method
            XmlElement _exec = xmlDoc.CreateElement("ExecuteEvent");
            _exec.Attributes.Append(_bodyNs1);
            _exec.Attributes.Append(_bodyNs2);

            // change this string to match your specified codeunit w/ ExecuteEvents Method
            _exec.SetAttribute("xmlns", "urn:microsoft-dynamics-schemas/codeunit/" + bcname);
            _body.AppendChild(_exec);

            // add <eventID>
            XmlElement _eventId = xmlDoc.CreateElement("eventID");
            // The event number is written in decimal; for example, 12 becomes the text "12".
            _eventId.InnerText = Convert.ToString(eventId);
            _exec.AppendChild(_eventId);

            // add <eventParams>
            XmlElement _eventParams = xmlDoc.CreateElement("eventParams");

            // add <Entity>, <Key> and <Value> tags for each parameter
            foreach (DictionaryEntry param in parameters)
            {
                // Each entry becomes an Entity holding Key and Value elements. Entities follow the
                // Hashtable's enumeration order, which is not the insertion order.
                XmlElement _entity = xmlDoc.CreateElement("Entity");
                _entity.SetAttribute("xmlns", "WMDM"); // change this string to match your Entity definition
                XmlElement _key = xmlDoc.CreateElement("Key");
                _key.InnerText = Convert.ToString(param.Key);
                _entity.AppendChild(_key);
                XmlElement _value = xmlDoc.CreateElement("Value");
                // Convert.ToString turns a null value into an empty string, so such an entry is
                // sent with an empty Value.
                _value.InnerText = Convert.ToString(param.Value);
                _entity.AppendChild(_value);

                _eventParams.AppendChild(_entity);
            }

            _exec.AppendChild(_eventParams);

            // add <output>
            XmlElement _output = xmlDoc.CreateElement("output");
            // An empty output element is included in the request; decodeNAVResponse looks for
            // output in the reply.
            _exec.AppendChild(_output);


            // InnerXml serializes the document without an XML declaration, since none was added.
            xmlOut = xmlDoc.InnerXml;

            return xmlOut;
        }

        /// <summary>
        /// User id, location, pda config, etc. // In fact, almost everything.
        /// </summary>
        /// <param name="parameters"></param>
        public void ConfigureCommonRequestParameters(Hashtable parameters)
        {
            // The instance form uses the constructor's identity and this instance's cached host
            // name and IP. The static form below reads configuration and user settings on every
            // call.
            ConfigureRequestParameters(parameters, _companyName, _location, _userName, OverrideNavSOAP, CachedPassword,
                                        CachedDomain, _configurationId, CachedDeterminePdaHostName(), CachedDetermineIPAddress());

        }

        /// <summary>
        /// this method acts as a surrogate for the WMDM configuration
        /// 
        /// This is used currently by the NPricing web service, it might be used by the
        /// other free-standing apps in the future too.
        /// </summary>
        /// <param name="parameters"></param>
        public static void ConfigureRequestParametersCommonConfig(Hashtable parameters)
        {
            // Company, location, user, configuration and navsoap come from ConfigManager and
            // UserManager. Host name and IP are looked up fresh on each call rather than taken
            // from a cache.
            ConfigureRequestParameters(parameters, ConfigManager.Instance.GetValue("company", string.Empty),
                            ConfigManager.Instance.GetLocation(), UserManager.UserID,
                            ConfigManager.Instance.GetValue("navsoap"),
                            UserManager.UserPassword,
                            UserManager.UserDomain,
                            ConfigManager.Instance.GetConfiguration(),
                             DeterminePdaHostName(),
                             DetermineIPAddress()
                            );
        }

        /// <summary>
        /// 
        /// NOTE: the NPricing Web Service will not have a config file, so do not
        /// call any config unless necessary
        /// 
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="company"></param>
        /// <param name="location"></param>
        /// <param name="username"></param>
        /// <param name="overrideSOAP"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        /// <param name="pdaConfig"></param>
        /// <param name="pdaHost"></param>
        /// <param name="pdaIP"></param>
        public static void ConfigureRequestParameters(Hashtable parameters, string company,
                                                       string location, string username, string overrideSOAP,
                                                       string password, string domain, string pdaConfig,
                                                       string pdaHost, string pdaIP)
        {
            // company_name is always overwritten with the given company.
            parameters["company_name"] = company;
            // A location the caller already supplied is kept unless it is empty or null. For
            // example, {"location":"B"} stays "B", while {"location":""} becomes the default
            // location.
            if (!parameters.ContainsKey("location") || (parameters.ContainsKey("location") && string.IsNullOrEmpty(Convert.ToString(parameters["location"]))))
            {
                // this will override it even in the case in which
                //      parameters already has location and it equals empty string.
                //
                // The above exception exists because I do not know what calls use blank string in parameters to
                // default down on this level.
                parameters["location"] = location;
            }
            addScannerIdentification(parameters, username, password, domain, pdaConfig, pdaHost, pdaIP);


            try
            {
                // navsoap is only written when non-empty; otherwise any caller-supplied value
                // stays.
                if (!string.IsNullOrEmpty(overrideSOAP))
                {
                    parameters["navsoap"] = overrideSOAP;
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }

            try
            {
                // Version and screen-size lookup failures are ignored, so these keys can be absent
                // from a request.
                parameters["pda_version"] = Troubleshoot.SupportHelper.GetCachedVersionString();
            }
            catch
            {

            }

            try
            {
                parameters["screen_width"] = SOLRIFEN.WMDM.Common.Controls.ScreenScalingHelpers.GetCachedScreenWidth();
                parameters["screen_height"] = SOLRIFEN.WMDM.Common.Controls.ScreenScalingHelpers.GetCachedScreenHeight();
            }
            catch
            {

            }

            // Falls back to 0 when the login_mode setting is missing.
            parameters["LoginMode"] = ConfigManager.Instance.GetValueAsInt("login_mode", 0);
        }

        private static void addScannerIdentification(Hashtable parameters, string userName, string password, string domain, string pdaConfig, string pdaHost, string pdaIP)
        {
            // User name, password and domain are sent only when the login mode is not None.
            if (!UserManager.GetLoginMode().Equals(UserManager.LoginMode.None))
            {
                parameters["user_name"] = userName;
                parameters["default_password"] = password;
                parameters["default_domain"] = domain;
            }

            // pda_config and pda_id carry the same configuration value.
            parameters["pda_config"] = pdaConfig;
            parameters["pda_id"] = pdaConfig;

            parameters["pda_culture"] = System.Globalization.CultureInfo.CurrentCulture.Name;
            // The "unknown" defaults are replaced in the try below by pdaHost and pdaIP, even when
            // those are empty. If a device lookup throws, it is logged and the keys after it are
            // not written.
            parameters["pda_hostname"] = "unknown";
            parameters["ip_address"] = "unknown";
            try
            {
                parameters["pda_hostname"] = pdaHost;
                parameters["ip_address"] = pdaIP;
                parameters["mac_address"] = GetDeviceMACAddress();
                parameters["device_id"] = GetDeviceID();
                parameters["unique_guid"] = GetDeviceUniqueGUID();
                parameters["operation_system"] = GetDeviceOperationSystem();
            }
            catch (Exception e)
            {
                Loggy.LogError(e);
            }
        }

        /// <summary>
        /// Caches the host name per instance. DeterminePdaHostName returns empty on failure, so a
        /// failed lookup is retried on the next call.
        /// </summary>
        public string CachedDeterminePdaHostName()
        {
            if (string.IsNullOrEmpty(_lastPDAHostName))
            {
                _lastPDAHostName = DeterminePdaHostName();
            }

            return _lastPDAHostName;
        }

        /// <summary>
        /// Recomputes only while the cached value is empty. On an empty value, IsLoopback("") is
        /// false and the second branch runs the lookup; once non-empty, the value is returned as is
        /// on later calls.
        /// </summary>
        public string CachedDetermineIPAddress()
        {
            if (string.IsNullOrEmpty(_ipAddress))
            {
                if (IsLoopback(_ipAddress)) // if loopback then recalculate, else keep previous value
                {
                    _ipAddress = DetermineIPAddress();
                }
                else if (string.IsNullOrEmpty(_ipAddress))
                {
                    _ipAddress = DetermineIPAddress();
                }
            }

            return _ipAddress;
        }

        private string _lastPDAHostName = string.Empty;
        public static string DeterminePdaHostName()
        {
            string host = "";

            try
            {
                host = System.Net.Dns.GetHostName();
            }
            catch
            {
                // host is already default to empty string above, no need to handle this problem
            }

            return host;
        }


        private string _ipAddress = string.Empty;
        /// <summary>
        /// Joins every address DNS returns for the local host name, separated by commas in DNS
        /// order. For example, two addresses A and B give "A,B". Any failure yields an empty
        /// string.
        /// </summary>
        public static string DetermineIPAddress()
        {
            string ip = "";

            try
            {
                System.Net.IPHostEntry hostEntry;
                hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());

                if (null != hostEntry)
                {
                    if (null != hostEntry.AddressList)
                    {
                        if (hostEntry.AddressList.Length > 0)
                        {
                            ip = "";
                            // The comma is added before every address except the first, so the
                            // result has no leading or trailing comma.
                            foreach (System.Net.IPAddress ipAddress in hostEntry.AddressList)
                            {
                                if (ip.Length > 0)
                                {
                                    ip += ",";
                                }
                                ip += Convert.ToString(ipAddress);
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignore any exception for now
            }

            return ip;
        }

        public static bool GetIsConnected()
        {
            bool returnValue = false;

            try
            {
                String host = System.Net.Dns.GetHostName();
                System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(host);

                if (hostEntry != null && hostEntry.AddressList.Length > 0)
                {
                    // Only AddressList[0] is inspected; any later addresses are ignored.
                    string ip = Convert.ToString(hostEntry.AddressList[0]);

                    if (!string.IsNullOrEmpty(ip) && !ip.Equals("0.0.0.0", StringComparison.InvariantCultureIgnoreCase))
                    {   
                        returnValue = !(IsLoopback(ip));
                    }
                }
            }
            catch 
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true only if the host has a connection and the shared DataServer's Echo returns
        /// the host name, compared case-insensitively. WebException gives false, but other
        /// exceptions reach the caller.
        /// </summary>
        public static bool GetCanSeeWMDMWebService()
        {
            bool returnValue = false;

            try
            {
                if (GetIsConnected())
                {
                    // Uses the DataServer held by MiscDataManager, not a new one, with the
                    // configured short connection time.
                    DataServer ds = MiscDataManager.getInstance().getDataServer();
                    String host = ds.CachedDeterminePdaHostName();
                    String reply = ds.EchoOnWebService(host, ConfigManager.Instance.GetReasonableWebServiceConnectionTime());

                    if (0 == String.Compare(host, reply, true))
                    {
                        returnValue = true;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(reply ?? "");
                        returnValue = false;
                    }
                }
            }
            catch (WebException)
            {
                returnValue = false;
            }

            return returnValue;
        }

        public static bool IsLoopback(string ipAddress) // manual code to support .NET CF
        {
            return ipAddress.Contains(System.Net.IPAddress.Loopback.ToString());
        }

        /// <summary>
        /// No null check: this overload requires an EventManager proxy to exist.
        /// </summary>
        public string EchoOnWebService(string messageToEcho)
        {
            return WMDMService.Echo(messageToEcho);
        }

        /// <summary>
        /// Returns empty when no proxy exists. The caller's timeout applies only to this Echo, and
        /// finally restores the previous value even if Echo throws.
        /// </summary>
        public string EchoOnWebService(string messageToEcho, int msTimeout)
        {
            if (null == WMDMService)
            {
                return string.Empty;
            }
            // The previous timeout is saved before the override, so later GenerateEvent calls keep
            // their own setting.
            int save = WMDMService.Timeout;
            string reply = string.Empty;

            try
            {
                WMDMService.Timeout = msTimeout;
                reply = WMDMService.Echo(messageToEcho);
            }
            finally
            {
                WMDMService.Timeout = save;
            }

            return reply;
        }

        /// <summary>
        /// On the direct route this does nothing, and getNAVResponse sets its own request timeout
        /// instead. On other routes it requires WMDMService to be non-null.
        /// </summary>
        public void SetTimeout(int ms)
        {
            if (!connectCloudDirectly)
            {
                this.WMDMService.Timeout = ms;
            }
        }

        /// <summary>
        /// Cached in DeviceMACAddress after the first non-empty result. An empty result is stored
        /// too but fails the check above, so the lookup repeats.
        /// </summary>
        public static String GetDeviceMACAddress()
        {
            string strMacAddress = string.Empty;

            if (!string.IsNullOrEmpty(DeviceMACAddress))
            {
                strMacAddress = DeviceMACAddress;
                return strMacAddress;
            }

            // Windows CE uses GetWindowsCEMACAddress, which returns an empty string.
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                strMacAddress = GetWindowsCEMACAddress();
            }
            else
            {
                strMacAddress = GetDesktopMACAddress();
            }

            DeviceMACAddress = strMacAddress;

            return strMacAddress;
        }

        /// <summary>
        /// Finds System.dll among the loaded assemblies by reflection and reaches
        /// NetworkInterface.GetAllNetworkInterfaces through it. It returns the physical address of
        /// the first interface that is Up and has a non-empty address, formatted by
        /// convertMACAddress. Errors are logged and give an empty string.
        /// </summary>
        public static string GetDesktopMACAddress()
        {
            string strMacAddress = string.Empty;
            try
            {
                // AppDomain.GetAssemblies is located by name among the public methods and invoked
                // with no arguments.
                Type applicationType = AppDomain.CurrentDomain.GetType();
                System.Reflection.MethodInfo[] applicationMethods = applicationType.GetMethods();
                Assembly[] appAssemblies = null;
                foreach (System.Reflection.MethodInfo m in applicationMethods)
                {
                    if (m.Name.Equals("GetAssemblies", StringComparison.InvariantCulture))
                    {
                        appAssemblies = (Assembly[])m.Invoke(AppDomain.CurrentDomain, null);
                    }
                }

                Assembly sysAssembly = null;
                if (null != appAssemblies && appAssemblies.Length > 0)
                {
                    foreach (Assembly a in appAssemblies)
                    {
                        // The first assembly whose full name contains "System," and whose manifest
                        // module is System.dll is used.
                        if (a.FullName.Contains("System,") && a.ManifestModule.Name.Equals("System.dll", StringComparison.InvariantCultureIgnoreCase))
                        {
                            sysAssembly = a;
                            break;
                        }
                    }
                }

                if (null != sysAssembly)
                {
                    Type networkInterfaceClass = sysAssembly.GetType("System.Net.NetworkInformation.NetworkInterface");
                    if (null != networkInterfaceClass)
                    {
                        MethodInfo getAllNetworkInterfaces = networkInterfaceClass.GetMethod("GetAllNetworkInterfaces");
                        if (null != getAllNetworkInterfaces && getAllNetworkInterfaces.IsStatic)
                        {
                            var networkInterfaces = getAllNetworkInterfaces.Invoke(null, null);
                            if (networkInterfaces.GetType().IsArray)
                            {
                                Array networkInterfacesArray = networkInterfaces as Array;

                                foreach (var netIface in networkInterfacesArray)
                                {
                                    Type netIfaceClass = netIface.GetType();
                                    PropertyInfo opStatusProp = netIfaceClass.GetProperty("OperationalStatus");
                                    if (opStatusProp.CanRead)
                                    {
                                        System.Net.NetworkInformation.OperationalStatus opStatusVal = (System.Net.NetworkInformation.OperationalStatus)opStatusProp.GetValue(netIface, null);

                                        // Interfaces that are not Up, or whose physical address
                                        // prints as empty, are skipped and the loop continues.
                                        if (opStatusVal == System.Net.NetworkInformation.OperationalStatus.Up)
                                        {
                                            MethodInfo getNetIfacePhysicalAddress = netIfaceClass.GetMethod("GetPhysicalAddress");
                                            if (null != getNetIfacePhysicalAddress)
                                            {
                                                strMacAddress = getNetIfacePhysicalAddress.Invoke(netIface, null).ToString();
                                            }

                                            if (!string.IsNullOrEmpty(strMacAddress))
                                            {
                                                strMacAddress = convertMACAddress(strMacAddress);
                                                break; // found something
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Loggy.LogError(e);
            }

            return strMacAddress;
        }

        /// <summary>
        /// Addresses already containing ':' are returned unchanged. Otherwise a colon goes after
        /// every second character except at the end. For example, "001122AABBCC" becomes
        /// "00:11:22:AA:BB:CC", and an odd length such as "ABC" becomes "AB:C".
        /// </summary>
        private static string convertMACAddress(string macAddress)
        {
            string fixedAddress = string.Empty;

            if (macAddress.Contains(":"))
            {
                fixedAddress = macAddress;
            }
            else
            {
                StringBuilder mac = new StringBuilder();
                int count = 0;
                // count resets after each pair. The i != Length - 1 check stops a trailing colon
                // when the last pair ends the string.
                for (int i = 0; i < macAddress.Length; i++)
                {
                    mac.Append(macAddress[i]);
                    count++;
                    if (2 == count)
                    {
                        if (i != macAddress.Length - 1)
                        {
                            count = 0;
                            mac.Append(':');
                        }
                    }
                }

                fixedAddress = mac.ToString();
            }

            return fixedAddress;
        }

        public static string GetWindowsCEMACAddress()
        {
            string strMacAddress = string.Empty;

            try
            {
                //  .NET CF doesn't support this info.
            }
            catch (Exception e)
            {
                Loggy.LogError(e);
            }

            return strMacAddress;
        }

        /// <summary>
        /// Computed once and cached in the static field. Windows CE maps to "Windows Mobile", the
        /// three Win32 platform IDs to "Windows", and anything else to "Unknown".
        /// </summary>
        private static string GetDeviceOperationSystem()
        {
            if (String.IsNullOrEmpty(DeviceOperatingSystem))
            {
                if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    DeviceOperatingSystem = "Windows Mobile";
                }
                else if (System.Environment.OSVersion.Platform == PlatformID.Win32NT ||
                    System.Environment.OSVersion.Platform == PlatformID.Win32S ||
                    System.Environment.OSVersion.Platform == PlatformID.Win32Windows)
                {
                    DeviceOperatingSystem = "Windows";
                }
                else
                {
                    DeviceOperatingSystem = "Unknown";
                }
            }
            return DeviceOperatingSystem;
        }

        /// <summary>
        /// A new GUID is generated when the static field is empty and reused for every later
        /// request.
        /// </summary>
        private static string GetDeviceUniqueGUID()
        {
            if (String.IsNullOrEmpty(DeviceUniqueGUID))
            {
                DeviceUniqueGUID = System.Guid.NewGuid().ToString();
            }
            return DeviceUniqueGUID;
        }

        /// <summary>
        /// Unlike the other device lookups, this is recomputed on every call and overwrites
        /// DeviceID each time.
        /// </summary>
        private static System.Object GetDeviceID()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                DeviceID = GetDesktopMACAddress();
            }
            else
            {
                String subkey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Cryptography";
                // Registry.GetValue returns "default" when MachineGuid is missing, and null when
                // the key itself does not exist.
                DeviceID = (string)Microsoft.Win32.Registry.GetValue(subkey, "MachineGuid", "default");
            }
            return DeviceID;
        }

        private static object CreateEllipticCurveAlgorithm(string name)
        {
            // Factory handed to Rebex's Register; Rebex supplies the algorithm name.
            // Rebex is loaded by reflection, so its type is found among the loaded assemblies.
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type algorithmClass = loaded.GetType("Rebex.Security.Cryptography.EllipticCurveAlgorithm");
                if (algorithmClass != null)
                {
                    return algorithmClass.GetMethod("Create", new Type[] { typeof(string) }).Invoke(null, new object[] { name });
                }
            }
            // Returns null when no loaded assembly defines the type; otherwise it uses the first
            // assembly that does.
            return null;
        }
    }
}
