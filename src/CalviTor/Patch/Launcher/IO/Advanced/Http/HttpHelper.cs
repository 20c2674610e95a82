/*
 * Checks network reachability in two ways. The URL probe sends an HTTP GET using whatever
 * credentials and proxy are set on the instance, and reports errors through an out parameter
 * instead of throwing. The connection check scans the local adapters for one that is up, not a
 * tunnel or loopback, and at least as fast as a threshold. The parameterless overload supplies a
 * default threshold.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;

namespace CalviTor.Patch.Launcher.IO.Advanced.Http
{
    public class HttpHelper : IHttpHelper
    {
        #region Fields
        private NetworkCredential _credentials;
        private IWebProxy _proxy;
        #endregion

        #region Properties
        public NetworkCredential Credentials
        {
            get
            {
                return this._credentials;
            }
            set
            {
                this._credentials = value;
            }
        }

        public IWebProxy Proxy
        {
            get
            {
                return this._proxy;
            }
            set
            {
                this._proxy = value;
            }
        }
        #endregion

        public bool CheckIfRemoteFileExists(string url, out Exception error)
        {
            try
             {
                // The handler takes the current property values, so setting Credentials or Proxy
                // affects only calls made afterwards.
                var handler = new HttpClientHandler
                {
                    Credentials = this.Credentials,
                    Proxy = this.Proxy
                };

                using (handler)
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        // Blocks on the async request. Only an exact 200 counts as existing; other
                        // statuses such as 404 or 500 return false with no error.
                        var result = httpClient.GetAsync(url).Result;
                        error = null;
                        return result.StatusCode == HttpStatusCode.OK;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from the blocking wait usually arrive wrapped in an AggregateException,
                // so callers may need InnerException.
                error = ex;
                return false;
            }
        }

        public bool CheckInternetConnection()
        {
            // NetworkInterface.Speed is in bits per second, so 1,000,000 means 1 Mbps; a 100 Mbps
            // adapter reports 100,000,000 and passes.
            return this.CheckInternetConnection(1000000L);
        }

        public bool CheckInternetConnection(long minSpeedInBps)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }

            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < interfaces.Length; i++)
            {
                var ni = interfaces[i];
                // The first adapter meeting every condition ends the scan with true.
                if (ni.OperationalStatus == OperationalStatus.Up
                    && ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                    && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && ni.Speed >= minSpeedInBps
                    && !ni.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsVirtualAdapter(NetworkInterface ni)
        {
            var description = ni.Description.ToLower();
            var name = ni.Name.ToLower();
            bool isVirtual = false;

            if (description.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0
                || name.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                isVirtual = true;
            }

            // A Hyper-V description together with a name containing "mainswitch" overrides the
            // earlier "virtual" match back to false.
            if (description.IndexOf("hyper-v", StringComparison.OrdinalIgnoreCase) >= 0
                && name.IndexOf("mainswitch", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                isVirtual = false;
            }

            return isVirtual;
        }
    }
}
