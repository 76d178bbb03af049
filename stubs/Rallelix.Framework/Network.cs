using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

// Stand-in for the maker's Rallelix.Framework.Device.Network, which can't be had: this machine's
// network cards, read through System.Net.
namespace Rallelix.Framework.Device
{
    public static class Network
    {
        /// <summary>
        /// The MAC addresses of the network cards that are up, loopback left out.
        /// </summary>
        public static string[] GetMacAddress()
        {
            List<string> list = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                PhysicalAddress mac = nic.GetPhysicalAddress();
                if (nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && mac.GetAddressBytes().Length > 0)
                    list.Add(mac.ToString());
            }
            return list.ToArray();
        }

        /// <summary>
        /// The IPv4 addresses of the network cards, loopback left out.
        /// </summary>
        public static string[] GetIPAddress()
        {
            List<string> list = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation ip in nic.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip.Address))
                        list.Add(ip.Address.ToString());
                }
            }
            return list.ToArray();
        }

        public static string GetHostName()
        {
            return Dns.GetHostName();
        }
    }
}
