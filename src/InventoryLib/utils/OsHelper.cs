/*
 * Names the platform only for Win32NT, Unix and MacOSX; any other PlatformID gives an empty
 * string.
 */
using System;

namespace InventoryLib.utils
{
    public static class OsHelper
    {
        /// <summary>
        /// 操作系统名称，如 Win32NT、Unix；不明时为空
        /// </summary>
        public static string getOSystem()
        {
            PlatformID platform = Environment.OSVersion.Platform;
            if (platform == PlatformID.Win32NT || platform == PlatformID.Unix || platform == PlatformID.MacOSX)
            {
                return platform.ToString();
            }
            return "";
        }
    }
}
