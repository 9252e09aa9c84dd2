// Stand-in for the BoresSoft.Ftp client: the members the log upload calls, doing the upload through the
// framework's FtpWebRequest.
using System;
using System.IO;
using System.Net;

namespace BoresSoft.Ftp
{
    public class CredentialRequiredEventArgs : EventArgs
    {
        /// <summary>True when the password is wanted, false for the user name.</summary>
        public bool Password { get; set; }
        public string Credential { get; set; }
    }

    public class FtpClient : IDisposable
    {
        string host;
        NetworkCredential credential;

        public event EventHandler<CredentialRequiredEventArgs> CredentialRequired;

        public void Connect(string host)
        {
            this.host = host.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase) ? host.Substring(6) : host;
            this.host = this.host.TrimEnd('/');
        }

        public void LogOn(bool anonymous)
        {
            if (anonymous)
            {
                credential = new NetworkCredential("anonymous", "wmdm@");
                return;
            }
            credential = new NetworkCredential(askFor(false), askFor(true));
        }

        string askFor(bool password)
        {
            CredentialRequiredEventArgs e = new CredentialRequiredEventArgs { Password = password };
            if (CredentialRequired != null) CredentialRequired(this, e);
            return e.Credential ?? string.Empty;
        }

        public void Upload(string remoteName, Stream source)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + host + "/" + remoteName);
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = credential;
            request.UseBinary = true;
            using (Stream target = request.GetRequestStream())
            {
                source.CopyTo(target);
            }
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                if ((int)response.StatusCode >= 400)
                    throw new WebException(response.StatusDescription);
            }
        }

        public void LogOff()
        {
            credential = null;
        }

        public void Dispose()
        {
            LogOff();
        }
    }
}
