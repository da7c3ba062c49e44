/*
 * Runs against this machine's real adapters, so an up Ethernet or Wi-Fi adapter with an IPv4
 * gateway must be present, or .Value throws. The tests cover which adapter is picked, that its
 * configuration is paired by Description, that SetDns round-trips and that GetDns agrees with
 * /etc/resolv.conf.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Xunit;

namespace ObroVia.Tests
{
    public class DnsManageTests
    {
        private DnsManage dnsManage = new DnsManage();

        [Fact]
        public void GetActiveDetailsFindsUpAdapterWithIPv4GatewayAndItsConfiguration()
        {
            var (adapter, configuration) = dnsManage.GetActiveDetails().Value;

            Assert.Equal(OperationalStatus.Up, adapter.OperationalStatus);
            Assert.Contains(adapter.NetworkInterfaceType, new[] { NetworkInterfaceType.Ethernet, NetworkInterfaceType.Wireless80211 });
            Assert.Contains(adapter.GetIPProperties().GatewayAddresses, g => g.Address.AddressFamily == AddressFamily.InterNetwork);
            // The configuration object must belong to the same adapter, which is checked by
            // matching Description.
            Assert.Equal(adapter.Description, configuration["Description"]);
        }

        [Fact]
        public void SetDnsKeepsOrderAndNullClears()
        {
            var (_, configuration) = dnsManage.GetActiveDetails().Value;

            // The order is the reverse of ServiceDnsServers, which checks that SetDns keeps the
            // given order and does not sort it.
            Assert.True(dnsManage.SetDns(new List<string> { "203.0.113.53", "198.51.100.53" }, configuration));
            Assert.Equal(new[] { "203.0.113.53", "198.51.100.53" }, configuration["DNSServerSearchOrder"]);

            Assert.True(dnsManage.SetDns(null, configuration));
            Assert.Null(configuration["DNSServerSearchOrder"]);
        }

        [Fact]
        public void GetDnsListsResolvConfNameserversInOrder()
        {
            var (adapter, _) = dnsManage.GetActiveDetails().Value;
            List<string> nameservers = File.ReadAllLines("/etc/resolv.conf")
                .Where(l => l.StartsWith("nameserver"))
                .Select(l => l.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)[1])
                .ToList();

            Assert.Equal(nameservers, dnsManage.GetDns(adapter));
        }
    }
}
