/*
 * Holds process-wide state shared by the library and the UI: server addresses, the logged-in staff
 * member and shop, contact links, theme colours, and the loaded goods, workers and subjects. Power
 * records either full rights or a stored permission string. The URL fields are built from
 * App.config when the class is first used, while _weburl_address stays empty until a server
 * connection sets it.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using InventoryLib.utils.Structs;

namespace InventoryLib
{
    public static class GlobalVar
    {
        public static string altaria_version = "1.0.0";

        // 云服务器地址，见 App.config 的 weburl
        public static string weburl_welcomepage = ConfigurationManager.AppSettings["weburl"] + "welcome";
        /// <summary>
        /// If the weburl setting is missing, the lookup yields null and these URLs become just
        /// "welcome" and "permission".
        /// </summary>
        public static string weburl_connectpermission = ConfigurationManager.AppSettings["weburl"] + "permission";
        // 数据服务器地址，由服务器连接时返回（serverip）
        public static string _weburl_address = "";

        public static bool _login_administrator = false;
        public static string _staff_phone = "";
        public static string _staff_name = "";
        public static string _staff_power = "";
        public static string _current_phone = "";
        public static string oemhao = "";
        public static int framework = 0;
        public static int isonemachine = 0;
        public static Power _power = new Power();

        public static string tel = "";
        public static string mainpage_url = "";
        public static string taobao_url = "";
        public static string bluetooth_print_url = "";
        public static string qqhao = "";
        public static string weixinhao = "";
        public static string see_video_url = "";
        public static string download_url = "";

        public static Color lightmojicolor = Color.FromArgb(45, 52, 64);
        public static Color mainbgcolor = Color.FromArgb(32, 36, 44);

        /// <summary>
        /// readDbFile clears and refills these two lists in place, but PublicRequest replaces
        /// _workers and _subjects with new lists, so keep no long-lived reference to those two.
        /// </summary>
        public static List<GTypeItem> _goodsTypes = new List<GTypeItem>();
        public static List<GoodsItem> _goodsItems = new List<GoodsItem>();
        public static List<WorkerItem> _workers = new List<WorkerItem>();
        public static List<SubjectItem> _subjects = new List<SubjectItem>();
    }

    /// <summary>
    /// 员工权限：管理员全部允许，员工保存其权限串
    /// </summary>
    public class Power
    {
        private bool _all = false;
        private string _power = "";

        /// <summary>
        /// enableAll and putPower each reset the other's state, so only the most recent call
        /// counts.
        /// </summary>
        public void enableAll(bool all)
        {
            _all = all;
            _power = "";
        }

        public void putPower(string power)
        {
            _all = false;
            _power = power;
        }
    }
}
