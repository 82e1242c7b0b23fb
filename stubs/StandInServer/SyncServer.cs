// Stand-in for the upload service (LanratraSync): answers ValidatePassword and UploadUsingPassword
// as SOAP 1.1, checking the UploadTrackCredentials header against an accounts file (lines of
// user:secret) and storing each upload's decoded file in a folder as ID.lanratra.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace StandInServer
{
    public class SyncServer : HttpStandIn
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly string accountsFile;
        private readonly string uploadFolder;
        private readonly object idLock = new object();

        public SyncServer(int port, string accountsFile, string uploadFolder) : base(port)
        {
            this.accountsFile = accountsFile;
            this.uploadFolder = uploadFolder;
            Directory.CreateDirectory(uploadFolder);
        }

        protected override void Handle(HttpListenerContext context)
        {
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", SoapNamespace);
            XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
            ns.AddNamespace("s", call == null ? string.Empty : call.NamespaceURI);
            bool knownAccount = IsKnownAccount(
                Text(request, "/soap:Envelope/soap:Header/s:UploadTrackCredentials/s:UserName", ns),
                Text(request, "/soap:Envelope/soap:Header/s:UploadTrackCredentials/s:SecretKey", ns));

            string result;
            if (call != null && call.LocalName == "ValidatePassword")
            {
                result = "<ValidatePasswordResult>" + (knownAccount ? "true" : "false") + "</ValidatePasswordResult>";
            }
            else if (call != null && call.LocalName == "UploadUsingPassword")
            {
                result = "<UploadUsingPasswordResult>" + Upload(knownAccount, Text(request, "/soap:Envelope/soap:Body/s:UploadUsingPassword/s:compressedData", ns))
                    + "</UploadUsingPasswordResult>";
            }
            else
            {
                context.Response.StatusCode = 400;
                return;
            }
            string name = call.LocalName;
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace
                + "\"><soap:Body><" + name + "Response xmlns=\"" + call.NamespaceURI + "\">" + result + "</" + name
                + "Response></soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private string Upload(bool knownAccount, string base64)
        {
            if (!knownAccount)
                return Refusal("Unknown user name or wrong password");
            byte[] data;
            try
            {
                data = Convert.FromBase64String(base64 ?? string.Empty);
            }
            catch (FormatException)
            {
                return Refusal("The data is not base64");
            }
            if (data.Length == 0)
                return Refusal("No data");
            int id;
            lock (idLock)
            {
                id = Directory.GetFiles(uploadFolder, "*.lanratra").Length + 1;
                File.WriteAllBytes(Path.Combine(uploadFolder, id + ".lanratra"), data);
            }
            return "<Success>true</Success><NumUploaded>1</NumUploaded><NumSkipped>0</NumSkipped><UploadedIds><int>" + id + "</int></UploadedIds>";
        }

        private static string Refusal(string message)
        {
            return "<Success>false</Success><ErrorMessage>" + System.Security.SecurityElement.Escape(message)
                + "</ErrorMessage><NumUploaded>0</NumUploaded><NumSkipped>0</NumSkipped>";
        }

        private bool IsKnownAccount(string user, string secret)
        {
            if (string.IsNullOrEmpty(user) || !File.Exists(accountsFile))
                return false;
            foreach (string line in File.ReadAllLines(accountsFile))
            {
                if (line.Trim() == user + ":" + secret)
                    return true;
            }
            return false;
        }

        private static string Text(XmlDocument doc, string xpath, XmlNamespaceManager ns)
        {
            XmlNode node = doc.SelectSingleNode(xpath, ns);
            return node == null ? null : node.InnerText;
        }
    }
}
