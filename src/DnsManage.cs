/*
 * Finds the network adapter that currently carries IPv4 traffic, then reads or rewrites its DNS
 * server list. GetActiveDetails pairs the .NET NetworkInterface with the WMI
 * Win32_NetworkAdapterConfiguration instance that has the same Description. The interface feeds
 * GetDns and the WMI object feeds SetDns, so callers obtain both first. When no adapter matches,
 * null is returned and nothing can be read or set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;

namespace ObroVia
{
    class DnsManage
    {
        public (NetworkInterface, ManagementObject)? GetActiveDetails()
        {
            # region get ActiveManagementObject

            // Takes the first interface that is up, is Wi-Fi or Ethernet, and has at least one
            // IPv4 (InterNetwork) gateway address; interfaces with no such gateway are never
            // chosen.
            NetworkInterface ActiveNetworkInterface = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(a => {
                    if (a.OperationalStatus == OperationalStatus.Up) 
                    {
                        if (a.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || a.NetworkInterfaceType == NetworkInterfaceType.Ethernet) 
                        { 
                            return a.GetIPProperties().GatewayAddresses.Any(g =>
                            {
                                return g.Address.AddressFamily.ToString() == "InterNetwork";
                            });
                        }
                    }
                    return false;
                });

            if (ActiveNetworkInterface != null) 
            {
                // WMI entries are tied to the chosen interface only by exact Description text;
                // entries that are not IP-enabled are skipped, and the first match is returned.
                foreach (
                    ManagementObject objMO in
                    new ManagementClass("Win32_NetworkAdapterConfiguration").GetInstances()
                )
                {
                    if (
                        (bool)objMO["IPEnabled"] &&
                        objMO["Description"] != null &&
                        objMO["Description"].ToString().Equals(ActiveNetworkInterface.Description)
                    )
                    {
                        return (ActiveNetworkInterface, objMO);
                    }
                }
            }
            
            return null;

            #endregion
        }

        public bool SetDns(List<string> dnsServers, ManagementObject ActiveManagementObject)
        {
            ManagementBaseObject newDNS =
                ActiveManagementObject.GetMethodParameters("SetDNSServerSearchOrder");

            if (newDNS != null)
            {

                // A null list is written as null, while an empty list becomes an empty array, so
                // the two reach WMI differently.
                if (dnsServers != null)
                {
                    string[] dns = dnsServers.ToArray();
                    newDNS["DNSServerSearchOrder"] = dns;
                }
                else
                {
                    newDNS["DNSServerSearchOrder"] = null;
                }

                ActiveManagementObject.InvokeMethod("SetDNSServerSearchOrder", newDNS, null);

                // True only means the parameters were obtained and the method was invoked; the
                // value returned by InvokeMethod is not inspected.
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns the interface's current DNS addresses as strings, in the order the system
        /// reports them; the list is empty if none are configured.
        /// </summary>
        public List<string> GetDns(NetworkInterface ActiveNetworkInterface)
        {
            List<string> dnsServers = new List<string>();

            foreach (IPAddress i in ActiveNetworkInterface.GetIPProperties().DnsAddresses)
            {
                dnsServers.Add(i.ToString());
            }

            return dnsServers;
        }
    }
}
