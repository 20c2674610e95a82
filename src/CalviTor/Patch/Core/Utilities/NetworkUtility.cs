using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CalviTor.Patch.Core.Utilities
{
    /// <summary>
    /// HTTP requests for launcher files, and the check of downloaded files against their hashes.
    /// </summary>
    public static class NetworkUtility
    {
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return CertificateValidator.ValidateServerCertificate(sender, certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// A GET of relativePath under remoteUrl, or under fallbackUrl when there is no remote URL.
        /// </summary>
        public static HttpWebRequest CreateRequest(string relativePath, string remoteUrl, string fallbackUrl, int timeout, IWebProxy proxy)
        {
            string baseUrl = string.IsNullOrEmpty(remoteUrl) ? fallbackUrl : remoteUrl;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(baseUrl.TrimEnd('/') + "/" + relativePath.Replace('\\', '/'));
            request.Timeout = timeout;
            request.Proxy = proxy;
            return request;
        }

        public static HttpWebResponse GetResponse(HttpWebRequest request)
        {
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// True when every entry's file lies in its destination folder with the expected hash;
        /// otherwise the others are handed back as failed.
        /// </summary>
        public static bool TryGetFailedEntries(List<UpdatingEntry> entries, LauncherSettings settings, Logger logger, out List<UpdatingEntry> failedEntries)
        {
            LocalFileSystem fileSystem = new LocalFileSystem();
            failedEntries = new List<UpdatingEntry>();
            foreach (UpdatingEntry entry in entries)
            {
                string path = Path.Combine(entry.DestinationFolder, entry.File.RelativePath);
                if (!File.Exists(path) || Hashing.GetFileHash(path, fileSystem) != entry.File.Hash)
                {
                    logger.Warning("Downloaded file " + entry.File.RelativePath + " does not match its definition.");
                    failedEntries.Add(entry);
                }
            }

            return failedEntries.Count == 0;
        }

        public static HttpWebRequest CreateRequest(string url, NetworkCredential credentials, IWebProxy proxy)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Credentials = credentials;
            request.Proxy = proxy;
            return request;
        }

        /// <summary>
        /// A GET of the bytes from start to end, both included.
        /// </summary>
        public static HttpWebRequest CreateRequest(string url, long start, long end, NetworkCredential credentials, IWebProxy proxy)
        {
            HttpWebRequest request = CreateRequest(url, credentials, proxy);
            request.AddRange(start, end);
            return request;
        }

        public static HttpWebRequest CreateRequest(string url, IWebProxy proxy, DownloadSettings settings)
        {
            return CreateRequest(url, null, proxy);
        }

        public static HttpWebRequest CreateRequest(string url, long start, long end, IWebProxy proxy, DownloadSettings settings)
        {
            return CreateRequest(url, start, end, null, proxy);
        }

        /// <summary>
        /// True when every file is on disk with its entry's size, and its hash when the entry has
        /// one; otherwise the others are handed back as failed.
        /// </summary>
        public static bool ValidateDownloads(List<DownloadJob> files, FileSystem fileSystem, Logger logger, out List<DownloadJob> failedFiles)
        {
            failedFiles = new List<DownloadJob>();
            foreach (DownloadJob file in files)
            {
                if (!File.Exists(file.Path) || new FileInfo(file.Path).Length != file.Entry.Size || (file.Entry.Hash != null && Hashing.GetFileHash(file.Path, fileSystem) != file.Entry.Hash))
                {
                    logger.Warning("Downloaded file " + file.Path + " does not match its entry.");
                    failedFiles.Add(file);
                }
            }

            return failedFiles.Count == 0;
        }
    
        public static bool WWWVVVWWVWVWVVVVWVVVWWWVWVWWWWWVWWWVVWVVWVVWVVW(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return ValidateServerCertificate(sender, certificate, chain, sslPolicyErrors);
        }

        public static HttpWebRequest WVWWWWWWVWWWWVVVVVWWWVWWWVWVVWVWWWVVVVVWVVWVVWW(string url, IWebProxy proxy, NetworkCredential credentials)
        {
            return CreateRequest(url, credentials, proxy);
        }

        public static HttpWebResponse WWWWWVVWVVWVWVVVVVWVWVWVWWVVVVVVWVWVVVVWWVVWWWV(HttpWebRequest request)
        {
            return GetResponse(request);
        }

        public static bool VWVVVVVVWVVWVVVWVWWWVVVVWWWVVVVVVVWVVWVVVWVWWVW(List<DownloadJob> files, FileSystem fileSystem, Logger logger, out List<DownloadJob> failedFiles)
        {
            return ValidateDownloads(files, fileSystem, logger, out failedFiles);
        }

        /// <summary>
        /// A GET of relativePath under baseUrl, or of baseUrl itself when there is no relative path.
        /// </summary>
        public static HttpWebRequest CreateRequest(string relativePath, string baseUrl, int timeout, IWebProxy proxy, NetworkCredential credentials)
        {
            HttpWebRequest request = CreateRequest(string.IsNullOrEmpty(relativePath) ? baseUrl : baseUrl.TrimEnd('/') + "/" + relativePath.Replace('\\', '/'), credentials, proxy);
            request.Timeout = timeout;
            return request;
        }
}
}
