/*
 * Returns the first non-loopback interface with a six-byte hardware address as colon-separated
 * uppercase hex pairs, in the order the OS lists interfaces, or an empty string if none qualifies
 * or the enumeration throws.
 */
using System.Net.NetworkInformation;

namespace InventoryLib.utils
{
    public static class IpManager
    {
        /// <summary>
        /// 本机网卡的 MAC 地址，如 AA:BB:CC:DD:EE:FF；没有网卡时为空
        /// </summary>
        public static string GetMacAddressByNetBios()
        {
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    byte[] mac = ni.GetPhysicalAddress().GetAddressBytes();
                    if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac.Length == 6)
                    {
                        return string.Join(":", System.Array.ConvertAll(mac, b => b.ToString("X2")));
                    }
                }
            }
            catch
            {
            }
            return "";
        }
    }
}
