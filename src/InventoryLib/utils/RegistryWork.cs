/*
 * Reads and writes per-user values under one registry key; both paths open it with CreateSubKey,
 * so even a read creates the key if it is missing.
 */
using System;
using Microsoft.Win32;

namespace InventoryLib.utils
{
    /// <summary>
    /// 本机设置，保存在 HKEY_CURRENT_USER\Software\InventoryPos
    /// </summary>
    public static class RegistryWork
    {
        private const string keyname = "Software\\InventoryPos";

        public static object getdata(string key, object defaultvalue)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(keyname))
            {
                return rk.GetValue(key, defaultvalue);
            }
        }

        public static int getint(string key, int defaultvalue)
        {
            try
            {
                // A stored string such as "12" converts; anything that won't convert or doesn't
                // fit in an int falls back to the default.
                return Convert.ToInt32(getdata(key, defaultvalue));
            }
            catch
            {
                return defaultvalue;
            }
        }

        public static void putdata(string key, object value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(keyname))
            {
                rk.SetValue(key, value);
            }
        }
    }
}
