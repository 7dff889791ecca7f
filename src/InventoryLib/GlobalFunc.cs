/*
 * Loads the current shop's goods types and goods from a local SQLite file into the shared lists on
 * GlobalVar, optionally downloading that file from the data server first, and hashes text to
 * lowercase hex. All local files sit in one per-user folder that localFile creates on demand, and
 * the database is named by the shop's phone plus ".db". syncSqliteDbFile writes the download there
 * and then reads it through readDbFile, the same path decodeSqliteDbFile takes for _current_phone.
 * readDbFile leaves GlobalVar._goodsTypes and _goodsItems filled on success, and empty when the
 * file is missing or SQLite fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;
using InventoryLib.utils.Structs;
using InventoryLib.web;

namespace InventoryLib
{
    public static class GlobalFunc
    {
        public static string getMd5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                // Each of the 16 hash bytes becomes two hex digits joined by dashes, as in
                // "9F-0A-…"; dropping the dashes and lowering the case gives 32 lowercase
                // characters.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// 本地数据文件的路径
        /// </summary>
        internal static string localFile(string name)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InventoryPos");
            // CreateDirectory does nothing when the folder already exists, so every call can run
            // it before a file is read or written there.
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// 从数据服务器下载店铺的数据库文件，保存为本地副本并读入
        /// </summary>
        public static bool syncSqliteDbFile(string phone)
        {
            byte[] dbfile = WebRequestHelper.PostBytes("code=getdbfile&phone=" + Uri.EscapeDataString(phone), GlobalVar._weburl_address);
            // WebRequestHelper returns an empty array on any failure, so the old local file and
            // the loaded lists stay as they were.
            if (dbfile.Length == 0)
            {
                return false;
            }
            // The download replaces any earlier copy before it is read; if the bytes are not a
            // usable database, readDbFile returns false and the lists end up empty.
            File.WriteAllBytes(localFile(phone + ".db"), dbfile);
            return readDbFile(phone);
        }

        /// <summary>
        /// 读入当前店铺的本地数据库文件：商品分类和商品
        /// </summary>
        public static bool decodeSqliteDbFile()
        {
            return readDbFile(GlobalVar._current_phone);
        }

        private static bool readDbFile(string phone)
        {
            // Cleared first so that a missing file or a failed read never leaves an earlier shop's
            // goods in place.
            GlobalVar._goodsTypes.Clear();
            GlobalVar._goodsItems.Clear();
            string path = localFile(phone + ".db");
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                // Pooling=False makes disposal close the file, so a later download can overwrite
                // it.
                using (SqliteConnection connection = new SqliteConnection("Data Source=" + path + ";Mode=ReadOnly;Pooling=False"))
                {
                    connection.Open();
                    SqliteCommand command = connection.CreateCommand();
                    command.CommandText = "SELECT number, name FROM goodstype";
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            GlobalVar._goodsTypes.Add(new GTypeItem { number = reader.GetString(0), name = reader.GetString(1) });
                        }
                    }
                    // Columns are read by position, so this SELECT order must match the field
                    // mapping below.
                    command.CommandText = "SELECT number, name, gtnumber, unit, retailprice, stock, loweststock, state FROM goods";
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            GlobalVar._goodsItems.Add(new GoodsItem
                            {
                                number = reader.GetString(0),
                                name = reader.GetString(1),
                                gtnumber = reader.GetString(2),
                                unit = reader.GetString(3),
                                retailprice = reader.GetDouble(4),
                                stock = reader.GetDouble(5),
                                loweststock = reader.GetDouble(6),
                                state = reader.GetInt32(7)
                            });
                        }
                    }
                }
                return true;
            }
            catch (SqliteException)
            {
                // Cleared again so that a partial load from the second query is not kept.
                GlobalVar._goodsTypes.Clear();
                GlobalVar._goodsItems.Clear();
                return false;
            }
        }
    }
}
