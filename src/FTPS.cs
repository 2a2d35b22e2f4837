using System;
using System.Collections.Generic;
using System.Linq;

using System.Net.Security;
using Limilabs.FTP.Client;

namespace FTPS_For_Nav_DLL
{
    public class FTPS
    {
        Ftp client;
        bool IsConnected;
        /// <summary>
        /// 1024 is only the starting capacity; the lists grow past it as needed.
        /// </summary>
        List<string> filelist = new List<string>(1024);
        List<string> folderlist = new List<string>(1024);
        int listpos = 0;
        int folderpos = 0;

        public FTPS()
        {
            client = new Ftp();
            IsConnected = false;
        }

        ///<Summary>
        ///This function connects to the provided ftps url using an SSL aware client
        ///</Summary>
        ///<Param nam="url">The url of the ftps server</Param>
        ///<Param nam="user">The username used to authenticate with the ftps server</Param>
        ///<Param nam="password">The password used to authenticate with the ftps server</Param>
        public bool Connect(string url, string user, string password)
        {
            try
            {
                // Must be attached before ConnectSSL, because the certificate is checked during
                // the TLS handshake inside that call.
                client.ServerCertificateValidate += new ServerCertificateValidateEventHandler(ValidateCertificate);
                client.ConnectSSL(url);
                client.Login(user, password);
                // Set only after both the TLS connect and the login succeed; the upload, download,
                // delete and list methods refuse to work while this is false.
                IsConnected = true;
                return true;
            }
            catch
            {
                // Any failure, whether in connecting or logging in, is reported only as false; the
                // exception detail is dropped, and a connection the failed login left open is closed.
                try { client.Close(); } catch { }
                IsConnected = false;
                return false;
            }
        }

        ///<Summary>
        ///This function cleanly disconnects the client from the ftps server.
        ///</Summary>
        public bool Disconnect()
        {
            if (IsConnected)
            {
                client.Close();
                IsConnected = false;
                return true;
            }
            else
            {
                return false;
            }
            
        }

        ///<Summary>
        ///This function will attempt to upload the file from the SourceFilePath to the RemoteTargetPath
        ///</Summary>
        ///<Param nam="sourcefilepath">The file path for the file on the local device to be uploaded</Param>
        ///<Param nam="remotetargetpath">The file path for the location of the file to be uploaded to on the ftps server</Param>
        public string UploadFile(string SourceFilePath, string RemoteTargetPath)
        {
            if (!IsConnected) return "Your are not currently connected to the server";
            // Empty string means success; otherwise the exception message is returned to the
            // caller.
            string retmsg = "";
            try
            {
                client.Upload(RemoteTargetPath, SourceFilePath);
            }
            catch (Exception e)
            {
                retmsg = e.Message;
            }
                       
            return retmsg;
        }

        ///<Summary>
        ///This function will attempt to download the file from the SourceFilePath to the LocalFilePath
        ///</Summary>
        ///<Param nam="sourcefilepath">The file path for the file on the ftps server to be downloaded</Param>
        ///<Param nam="localfilepath">The file path for the location of the file to be stored on the local server</Param>
        public string DownloadFile(string SourceFilePath, string LocalFilePath)
        {
            if (!IsConnected) return "Your are not currently connected to the server";
            // Download.
            string retmsg = "";
            try
            {
                client.Download(SourceFilePath, LocalFilePath);
            }
            catch (Exception e)
            {
                retmsg = e.Message;
            }

            return retmsg;

        }

        public string Deletefile(string RemoteFilePath)
        {
            if (!IsConnected) return "Your are not currently connected to the server";
            string retmsg = "";
            try
            {
                client.DeleteFile(RemoteFilePath);
            }
            catch (Exception e)
            {
                retmsg = e.Message;
            }
            
            return retmsg;
        }

        public bool ListFiles(string path)
        {
            if (!IsConnected) return false;
            // Cleared before GetList so that a failed listing leaves both lists empty and the
            // GetNext methods return "" at once.
            filelist.Clear();
            folderlist.Clear();
            // Reset the cursors so each new listing is read from its first entry.
            listpos = 0;
            folderpos = 0;
            try
            {
                List<FtpItem> items = client.GetList(path);
                foreach (FtpItem item in items)
                {
                    // Every item not marked as a folder is treated as a file.
                    if (!item.IsFolder)
                    {
                        filelist.Add(item.Name);
                    }
                    else
                    {
                        folderlist.Add(item.Name);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }

        }

        public string GetNextFile()
        {
            // Returns "" once every name has been read, or when no listing has been taken; the
            // caller stops on the empty string.
            if (listpos >= filelist.Count) return "";
            // Advance first, then read the previous slot: with 3 files, calls return index 0, 1,
            // 2, and the fourth returns "".
            listpos++;
            return filelist[listpos - 1];
        }

        public string GetNextFolder()
        {
            if (folderpos >= folderlist.Count) return "";
            folderpos++;
            return folderlist[folderpos - 1];
        }

        /// <summary>
        /// Accepts the server certificate only when SslPolicyErrors is None; any chain, name or
        /// missing-certificate error rejects it, so the TLS connection is refused and Connect
        /// returns false.
        /// </summary>
        static void ValidateCertificate(object sender, ServerCertificateValidateEventArgs e)
        {
            if (e.SslPolicyErrors == SslPolicyErrors.None)
            {
                e.IsValid = true;
            }
            else
                e.IsValid = false;
        }
    }
}
