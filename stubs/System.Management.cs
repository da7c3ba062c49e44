// Stand-in for WMI (System.Management), which runs only on Windows. It serves
// Win32_NetworkAdapterConfiguration from this machine's adapters, with only the members DnsManage calls.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string name]
        {
            get { return properties.TryGetValue(name, out object value) ? value : null; }
            set { properties[name] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject();
        }

        // Only SetDNSServerSearchOrder is served: it keeps the given servers (or null) on this adapter.
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (methodName == "SetDNSServerSearchOrder")
            {
                this["DNSServerSearchOrder"] = inParameters["DNSServerSearchOrder"];
            }
            return null;
        }
    }

    public class InvokeMethodOptions
    {
    }

    public class ManagementClass
    {
        public ManagementClass(string path)
        {
        }

        // One Win32_NetworkAdapterConfiguration per adapter of this machine.
        public IEnumerable<ManagementObject> GetInstances()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Select(a =>
            {
                ManagementObject o = new ManagementObject();
                o["Description"] = a.Description;
                o["IPEnabled"] = a.GetIPProperties().UnicastAddresses.Count > 0;
                return o;
            }).ToList();
        }
    }
}
