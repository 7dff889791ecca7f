/*
 * Downloads the current shop's workers and subjects from the data server as JSON arrays into
 * per-user files, and loads those files into GlobalVar. A sync needs _current_phone and
 * _weburl_address set first. A load reads only the file and gives an empty list when there is
 * none, so loading works without a network.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InventoryLib.utils.Structs;

namespace InventoryLib.web
{
    /// <summary>
    /// 店铺的员工和科目：从数据服务器同步到本地文件，离线登录时从本地文件读入
    /// </summary>
    public static class PublicRequest
    {
        public static void syncWorkerToLocal()
        {
            syncToLocal("getworkers", "workers.json");
        }

        public static void syncSubjectToLocal()
        {
            syncToLocal("getsubjects", "subjects.json");
        }

        public static void loadWorkerFromLocal()
        {
            // Assigning replaces the list object, so any reference to the old list taken elsewhere
            // no longer sees updates.
            GlobalVar._workers = loadFromLocal<WorkerItem>("workers.json");
        }

        public static void loadSubjectFromLocal()
        {
            GlobalVar._subjects = loadFromLocal<SubjectItem>("subjects.json");
        }

        private static void syncToLocal(string code, string filename)
        {
            string result = WebRequestHelper.PostData("code=" + code + "&phone=" + Uri.EscapeDataString(GlobalVar._current_phone), GlobalVar._weburl_address);
            // 只保存服务器给出的列表，失败时抛出异常并保留上次的文件
            JArray.Parse(result);
            File.WriteAllText(GlobalFunc.localFile(filename), result);
        }

        private static List<T> loadFromLocal<T>(string filename)
        {
            string path = GlobalFunc.localFile(filename);
            if (!File.Exists(path))
            {
                return new List<T>();
            }
            return JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path));
        }
    }
}
