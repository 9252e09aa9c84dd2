namespace SOLRIFEN.WMDM.Common.NavEventGenWebService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[][]))]
    [System.Web.Services.WebServiceBindingAttribute(Name="NavEventGenSoap", Namespace="http://www.manufacturer.example/")]
    public partial class NavEventGen : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public NavEventGen() {
            this.Url = "http://localhost/NavEventGen/NavEventGen.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.manufacturer.example/generateEvent", RequestNamespace="http://www.manufacturer.example/", ResponseNamespace="http://www.manufacturer.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string generateEvent(int EventID, [System.Xml.Serialization.XmlArrayItemAttribute(NestingLevel=1)] [System.Xml.Serialization.XmlArrayItemAttribute("ArrayOfAnyType")] object[][] Params) {
            object[] results = this.Invoke("generateEvent", new object[] {
                        EventID,
                        Params});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingenerateEvent(int EventID, object[][] Params, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("generateEvent", new object[] {
                        EventID,
                        Params}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndgenerateEvent(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
