/*
 * Lists the machine's network adapters and turns the hardware address of each adapter that is kept
 * into a NicIdentifier. GetIdentifiers walks the adapters in the order the system returns them and
 * asks ShouldBeIgnored which to skip. That check drops PPP, loopback and tunnel types, empty
 * addresses, a VMware address prefix, and adapters whose names or descriptions look virtual or
 * VPN-related. On Unix it also keeps only common Ethernet and wireless name prefixes.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Defines a NicIdentifierAlgorithm instance.
    /// </summary>
    public class NicIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        public NicIdentifierAlgorithm() : base("NicMac")
        {
        }

        public override List<SystemIdentifier> GetIdentifiers()
        {
            // Counts only the adapters that are kept, so names run NicIdentifier1, NicIdentifier2
            // and so on with no gaps. The name-taking constructor used here leaves NicIdentifier's
            // static counter untouched.
            int nicId = 1;

            List<SystemIdentifier> list = new List<SystemIdentifier>();

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if(ShouldBeIgnored(nic))
                    continue;

                var address = nic.GetPhysicalAddress();
                list.Add(new NicIdentifier("NicIdentifier" + nicId, address.ToString()));
                nicId++;
            }

            return list;
        }

        protected static Boolean ShouldBeIgnored(NetworkInterface iface)
        {
            switch (iface.NetworkInterfaceType)
            {
                case NetworkInterfaceType.Ppp:
                case NetworkInterfaceType.Loopback:
                case NetworkInterfaceType.Tunnel:
                    return true;
            }

            var address = iface.GetPhysicalAddress();
            // An adapter with no hardware address gives an empty string here and is skipped.
            if (String.IsNullOrEmpty(address.ToString()))
                return true;

            // On Unix the name must start with one of these prefixes, in any case, so "eth0" and
            // "wlan0" are kept and "docker0" is dropped.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                string[] pattern1 = new[] { "EM", "EN", "ETH", "WLAN", "WM" };
                var ok1 = false;

                foreach (var str in pattern1)
                {
                    if (!iface.Name.StartsWith(str, StringComparison.OrdinalIgnoreCase)) continue;
                    ok1 = true;
                    break;
                }
                if (!ok1)
                    return true;
            }

            string[] pattern2 = new[]
            {
                "005056C0", // VMWare
            };

            foreach (var str in pattern2)
            {
                // The length check keeps Substring from throwing on a short address. For example,
                // "005056C00008" matches the prefix and is dropped.
                if (address.ToString().Length >= str.Length
                 && address.ToString().Substring(0, str.Length).Equals(str, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            string[] pattern3 = new[]
            {
                "VMWARE",
                "VPN ADAPTER",
                "SonicWall",
                "VirtualBox Host-Only",
                "TAP-Win32 Adapter"
            };
            foreach (var str in pattern3)
            {
                // Each word is matched anywhere in the name or the description, ignoring case.
                if (iface.Name.IndexOf(str, StringComparison.OrdinalIgnoreCase) >= 0
                 || iface.Description.IndexOf(str, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }

            // Reaching here means every filter passed, so the adapter is kept.
            return false;
        }
    }
}
