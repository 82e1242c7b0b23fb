/*
 * Client proxy for a SOAP live-tracking web service, built on the framework's
 * SoapHttpClientProtocol. Each remote operation has a blocking method that packs its arguments
 * into an object array and calls Invoke. Each also has a Begin/End pair that runs the same
 * operation asynchronously through BeginInvoke and EndInvoke. The only state is the inherited Url
 * set in the constructor, and every call posts to it. Every reply comes back as an object array
 * whose first element is cast to the operation's return type.
 */
namespace GpsCycleComputer.CW {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.Web.Services.WebServiceBindingAttribute(Name="LiveTrackingSoap", Namespace="http://www.crossingways.com/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LiveTracking : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public LiveTracking() {
            // The endpoint is fixed here, but Url is a settable inherited property, so a caller
            // can point an instance elsewhere after construction and before the first call.
            this.Url = "http://www.crossingways.com/services/livetracking.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.crossingways.com/VerifyCredentials", RequestNamespace="http://www.crossingways.com/", ResponseNamespace="http://www.crossingways.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool VerifyCredentials(string username, string passwordhash, string control) {
            // Invoke matches array entries to this method's parameters by position, using the SOAP
            // attribute above, so the array order must follow the signature. A SOAP fault surfaces
            // as a SoapException and a transport failure as a WebException, and nothing is caught
            // here.
            object[] results = this.Invoke("VerifyCredentials", new object[] {
                        username,
                        passwordhash,
                        control});
            // The wrapped response carries a single value, read from index zero, and the cast
            // expects it to have been deserialized as a bool.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginVerifyCredentials(string username, string passwordhash, string control, System.AsyncCallback callback, object asyncState) {
            // BeginInvoke finds the operation by the name given, so this call reuses the SOAP
            // settings declared on the synchronous VerifyCredentials. It returns at once, and
            // callback runs when the reply or an error arrives, with asyncState handed back
            // unchanged.
            return this.BeginInvoke("VerifyCredentials", new object[] {
                        username,
                        passwordhash,
                        control}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndVerifyCredentials(System.IAsyncResult asyncResult) {
            // Takes only the IAsyncResult returned by BeginVerifyCredentials. EndInvoke blocks
            // until that call completes and rethrows any failure it met, so errors from the
            // asynchronous path appear here rather than in Begin.
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.crossingways.com/CurrentPosition", RequestNamespace="http://www.crossingways.com/", ResponseNamespace="http://www.crossingways.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CurrentPosition(string username, string password, double lat, double lon, double alt, double heading, System.DateTime timestamp, int trackid, int tracktypeid, string message) {
            // Sends one fix: coordinates, altitude, heading and timestamp as separate values, then
            // the track and track-type ids and a message. The ten entries keep parameter order so
            // each lands on the matching SOAP element, and credentials go with every call.
            object[] results = this.Invoke("CurrentPosition", new object[] {
                        username,
                        password,
                        lat,
                        lon,
                        alt,
                        heading,
                        timestamp,
                        trackid,
                        tracktypeid,
                        message});
            // The reply text is returned unparsed; interpreting it is up to the caller.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCurrentPosition(string username, string password, double lat, double lon, double alt, double heading, System.DateTime timestamp, int trackid, int tracktypeid, string message, System.AsyncCallback callback, object asyncState) {
            // Same ten arguments in the same order as CurrentPosition, followed by the callback
            // and state kept for completion.
            return this.BeginInvoke("CurrentPosition", new object[] {
                        username,
                        password,
                        lat,
                        lon,
                        alt,
                        heading,
                        timestamp,
                        trackid,
                        tracktypeid,
                        message}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndCurrentPosition(System.IAsyncResult asyncResult) {
            // Pairs only with BeginCurrentPosition; it blocks until done and rethrows any failure
            // from the request.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.crossingways.com/LogPositions", RequestNamespace="http://www.crossingways.com/", ResponseNamespace="http://www.crossingways.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string LogPositions(string username, string password, double[] lat, double[] lon, double[] alt, double[] heading, System.DateTime[] timestamp, int trackid, string message) {
            // Batch form of CurrentPosition. Each field is its own array, so one point is read
            // from the same index of lat, lon, alt, heading and timestamp. Unlike CurrentPosition,
            // there is no track-type argument.
            object[] results = this.Invoke("LogPositions", new object[] {
                        username,
                        password,
                        lat,
                        lon,
                        alt,
                        heading,
                        timestamp,
                        trackid,
                        message});
            // As with the other string operations, index zero holds the whole reply text.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLogPositions(string username, string password, double[] lat, double[] lon, double[] alt, double[] heading, System.DateTime[] timestamp, int trackid, string message, System.AsyncCallback callback, object asyncState) {
            // Packs arguments exactly as LogPositions does. The callback may run on a different
            // thread from the caller.
            return this.BeginInvoke("LogPositions", new object[] {
                        username,
                        password,
                        lat,
                        lon,
                        alt,
                        heading,
                        timestamp,
                        trackid,
                        message}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndLogPositions(System.IAsyncResult asyncResult) {
            // Pairs only with BeginLogPositions and rethrows any error from that request.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.crossingways.com/UploadTrack", RequestNamespace="http://www.crossingways.com/", ResponseNamespace="http://www.crossingways.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UploadTrack(string username, string password, string xmldoc) {
            // The whole track goes as one string in xmldoc. It is serialized as a single SOAP
            // string element, so its markup is escaped text rather than embedded XML.
            object[] results = this.Invoke("UploadTrack", new object[] {
                        username,
                        password,
                        xmldoc});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadTrack(string username, string password, string xmldoc, System.AsyncCallback callback, object asyncState) {
            // Asynchronous UploadTrack; the reply text is read later through EndUploadTrack.
            return this.BeginInvoke("UploadTrack", new object[] {
                        username,
                        password,
                        xmldoc}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndUploadTrack(System.IAsyncResult asyncResult) {
            // Blocks until the upload's reply arrives, then returns its text.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.crossingways.com/UploadGPX", RequestNamespace="http://www.crossingways.com/", ResponseNamespace="http://www.crossingways.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UploadGPX(string username, string password, string trackname, string gpx) {
            // Like UploadTrack, but with a separate track name and the track as GPX text; all four
            // arguments are strings sent in this order.
            object[] results = this.Invoke("UploadGPX", new object[] {
                        username,
                        password,
                        trackname,
                        gpx});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadGPX(string username, string password, string trackname, string gpx, System.AsyncCallback callback, object asyncState) {
            // Asynchronous UploadGPX, with the same four strings in the same order.
            return this.BeginInvoke("UploadGPX", new object[] {
                        username,
                        password,
                        trackname,
                        gpx}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndUploadGPX(System.IAsyncResult asyncResult) {
            // Pairs only with BeginUploadGPX; it returns the reply text or rethrows the failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
