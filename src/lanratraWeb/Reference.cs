/*
 * SOAP client proxy for two web methods, ValidatePassword and UploadUsingPassword, each offered as
 * a blocking call and as a Begin/End asynchronous pair. Every call sends
 * UploadTrackCredentialsValue as a SOAP header. The answer is read from the first element of the
 * result array and cast to the expected type.
 */
namespace GpsCycleComputer.lanratraWeb {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LanratraSyncSoap", Namespace="http://www.runsaturday.example")]
    public class LanratraSync : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Both web methods name this field in SoapHeaderAttribute, so it must be set before a call
        /// for credentials to be sent.
        /// </summary>
        public UploadTrackCredentials UploadTrackCredentialsValue;
        
        /// <remarks/>
        public LanratraSync() {
            // Sets the default endpoint; assigning Url later sends calls elsewhere.
            this.Url = "http://www.runsaturday.example/runsaturday/navmisync.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UploadTrackCredentialsValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.runsaturday.example/ValidatePassword", RequestNamespace="http://www.runsaturday.example", ResponseNamespace="http://www.runsaturday.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ValidatePassword() {
            // Takes no arguments, hence the empty array; the cast throws if the reply's first
            // element is not a bool.
            object[] results = this.Invoke("ValidatePassword", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginValidatePassword(System.AsyncCallback callback, object asyncState) {
            // Starts the call without blocking; the returned IAsyncResult must be passed to
            // EndValidatePassword.
            return this.BeginInvoke("ValidatePassword", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndValidatePassword(System.IAsyncResult asyncResult) {
            // Completes the call started by BeginValidatePassword and unpacks the result the same
            // way as the blocking form.
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.runsaturday.example/UploadUsingPassword", RequestNamespace="http://www.runsaturday.example", ResponseNamespace="http://www.runsaturday.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UploadTrackCredentialsValue")]
        public LanratraUploadDataResult UploadUsingPassword(string sportType, string sportSubType, string compressedData) {
            // The argument order must match the web method's parameters: sport type, sub-type,
            // then the compressed data as a string.
            object[] results = this.Invoke("UploadUsingPassword", new object[] {
                        sportType,
                        sportSubType,
                        compressedData});
            return ((LanratraUploadDataResult)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadUsingPassword(string sportType, string sportSubType, string compressedData, System.AsyncCallback callback, object asyncState) {
            // Non-blocking form of the upload; pair it with EndUploadUsingPassword to get the
            // result.
            return this.BeginInvoke("UploadUsingPassword", new object[] {
                        sportType,
                        sportSubType,
                        compressedData}, callback, asyncState);
        }
        
        /// <remarks/>
        public LanratraUploadDataResult EndUploadUsingPassword(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LanratraUploadDataResult)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.runsaturday.example")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.runsaturday.example", IsNullable=false)]
    public class UploadTrackCredentials : System.Web.Services.Protocols.SoapHeader {
        
        /// <summary>
        /// Serialized as an element of the SOAP header.
        /// </summary>
        public string UserName;
        
        public string SecretKey;
        
        /// <summary>
        /// Collects attributes on the header element that no field maps to.
        /// </summary>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.runsaturday.example")]
    public class LanratraUploadDataResult {
        
        /// <remarks/>
        public bool Success;
        
        /// <remarks/>
        public string ErrorMessage;
        
        /// <remarks/>
        public int NumUploaded;
        
        /// <remarks/>
        public int NumSkipped;
        
        /// <remarks/>
        public int[] UploadedIds;
    }
}
