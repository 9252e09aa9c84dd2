/*
 * Calls a remote SOAP web service over HTTP through SoapHttpClientProtocol. Each of the four
 * operations has a blocking method plus a Begin/End pair for asynchronous use. Every method packs
 * its arguments into an object array and hands it to Invoke or BeginInvoke under the operation
 * name. The End and blocking methods cast the first element of the returned array to the declared
 * result type. The endpoint comes from Url, which the constructor sets.
 */
namespace SOLRIFEN.WMDM.Common.WMDMWebService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// The XmlInclude entry lets the serializer handle the jagged object array passed to
    /// ExecuteEvent.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EventManagerSoap", Namespace="http://www.mobile-events.example/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[][]))]
    public class EventManager : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public EventManager() {
            // This is a fixed default endpoint; callers can assign Url before a call to target
            // another server.
            this.Url = "http://10.50.0.64:8080/wmdm/eventmanager.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.mobile-events.example/ExecuteEvent", RequestNamespace="http://www.mobile-events.example/", ResponseNamespace="http://www.mobile-events.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ExecuteEvent(int eventId, [System.Xml.Serialization.XmlArrayItemAttribute("ArrayOfAnyType")] [System.Xml.Serialization.XmlArrayItemAttribute(NestingLevel=1)] object[][] parameters, string companyName) {
            // The array order must match the method's parameter order, since Invoke maps values to
            // parameters by position.
            object[] results = this.Invoke("ExecuteEvent", new object[] {
                        eventId,
                        parameters,
                        companyName});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Returns at once; the reply is collected by passing the returned IAsyncResult to
        /// EndExecuteEvent.
        /// </summary>
        public System.IAsyncResult BeginExecuteEvent(int eventId, object[][] parameters, string companyName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ExecuteEvent", new object[] {
                        eventId,
                        parameters,
                        companyName}, callback, asyncState);
        }
        
        public string EndExecuteEvent(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the call if it has not finished and rethrows any error from it.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.mobile-events.example/Echo", RequestNamespace="http://www.mobile-events.example/", ResponseNamespace="http://www.mobile-events.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Echo(string message) {
            // Sends the message and returns whatever string the server answers with.
            object[] results = this.Invoke("Echo", new object[] {
                        message});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginEcho(string message, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Echo", new object[] {
                        message}, callback, asyncState);
        }
        
        public string EndEcho(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.mobile-events.example/GetLicensedDeviceIdentifier", RequestNamespace="http://www.mobile-events.example/", ResponseNamespace="http://www.mobile-events.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetLicensedDeviceIdentifier() {
            // The operation takes no arguments, so an empty array is sent.
            object[] results = this.Invoke("GetLicensedDeviceIdentifier", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetLicensedDeviceIdentifier(System.AsyncCallback callback, object asyncState) {
            // Pair this with EndGetLicensedDeviceIdentifier, passing the returned IAsyncResult.
            return this.BeginInvoke("GetLicensedDeviceIdentifier", new object[0], callback, asyncState);
        }
        
        public string EndGetLicensedDeviceIdentifier(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.mobile-events.example/IsWithinValidLicense", RequestNamespace="http://www.mobile-events.example/", ResponseNamespace="http://www.mobile-events.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsWithinValidLicense() {
            object[] results = this.Invoke("IsWithinValidLicense", new object[0]);
            // The first result is unboxed to bool.
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginIsWithinValidLicense(System.AsyncCallback callback, object asyncState) {
            // Pair this with EndIsWithinValidLicense; the async form returns the same flag as the
            // blocking call.
            return this.BeginInvoke("IsWithinValidLicense", new object[0], callback, asyncState);
        }
        
        public bool EndIsWithinValidLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
    }
}
