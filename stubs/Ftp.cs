// Stands in for the Limilabs.FTP.Client library, which no registry here serves: only the members
// that FTPS calls, each handing the real work on to FluentFTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using FluentFTP;
using FluentFTP.Exceptions;

namespace Limilabs.FTP.Client
{
    /// <summary>
    /// Maps the Ftp calls that FTPS makes onto one FluentFTP FtpClient: ConnectSSL only records
    /// host, port 990 and implicit TLS, and Login connects. ServerCertificateValidate handlers
    /// decide whether a certificate is accepted, and with none attached every certificate is
    /// refused. Failed transfers throw FtpException.
    /// </summary>
    public delegate void ServerCertificateValidateEventHandler(object sender, ServerCertificateValidateEventArgs e);

    public class ServerCertificateValidateEventArgs : EventArgs
    {
        public SslPolicyErrors SslPolicyErrors { get; set; }
        public bool IsValid { get; set; }
    }

    public class FtpItem
    {
        public string Name { get; set; }
        public bool IsFolder { get; set; }
    }

    public class Ftp
    {
        readonly FtpClient client = new FtpClient();

        public event ServerCertificateValidateEventHandler ServerCertificateValidate;

        public Ftp()
        {
            client.ValidateCertificate += (sender, e) =>
            {
                var args = new ServerCertificateValidateEventArgs { SslPolicyErrors = e.PolicyErrors };
                ServerCertificateValidate?.Invoke(this, args);
                e.Accept = args.IsValid;
            };
        }

        /// <summary>FluentFTP logs in during its TLS connect, so the connection is opened in Login.</summary>
        public void ConnectSSL(string host)
        {
            client.Host = host;
            client.Port = 990;
            client.Config.EncryptionMode = FtpEncryptionMode.Implicit;
        }

        public void Login(string user, string password)
        {
            client.Credentials = new NetworkCredential(user, password);
            client.Connect();
        }

        public void Close() => client.Disconnect();

        public void Upload(string remotePath, string localPath) =>
            Check(client.UploadFile(localPath, remotePath, FtpRemoteExists.Overwrite, true), localPath);

        public void Download(string remotePath, string localPath) =>
            Check(client.DownloadFile(localPath, remotePath), remotePath);

        public void DeleteFile(string remotePath) => client.DeleteFile(remotePath);

        public List<FtpItem> GetList(string path) =>
            client.GetListing(path).Select(i => new FtpItem { Name = i.Name, IsFolder = i.Type == FtpObjectType.Directory }).ToList();

        static void Check(FtpStatus status, string path)
        {
            if (status == FtpStatus.Failed) throw new FtpException("Transfer failed: " + path);
        }
    }
}
