// Stand-in for the trading platform's license information (not the platform itself): a stable id of this machine.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace NinjaTrader.Cbi
{
    /// <summary>License information of this machine.</summary>
    public static class License
    {
        private static readonly Lazy<string> CachedMachineId = new Lazy<string>(ComputeMachineId);

        /// <summary>An id of this machine, stable across runs: hex SHA-256 of the machine name and the first non-loopback MAC address.</summary>
        public static string MachineId
        {
            get { return CachedMachineId.Value; }
        }

        private static string ComputeMachineId()
        {
            string source = Environment.MachineName + "|" + FirstMacAddress();
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                StringBuilder text = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    text.Append(b.ToString("X2"));
                }
                return text.ToString();
            }
        }

        // Interfaces are taken in name order so the choice does not depend on enumeration order.
        private static string FirstMacAddress()
        {
            NetworkInterface[] interfaces;
            try
            {
                interfaces = NetworkInterface.GetAllNetworkInterfaces();
            }
            catch (NetworkInformationException)
            {
                return string.Empty;
            }

            List<NetworkInterface> candidates = new List<NetworkInterface>();
            foreach (NetworkInterface nic in interfaces)
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                PhysicalAddress address = nic.GetPhysicalAddress();
                if (address == null || IsZero(address.GetAddressBytes()))
                {
                    continue;
                }
                candidates.Add(nic);
            }
            candidates.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            return candidates.Count == 0 ? string.Empty : candidates[0].GetPhysicalAddress().ToString();
        }

        private static bool IsZero(byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                if (b != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
