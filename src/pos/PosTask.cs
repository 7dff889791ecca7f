/*
 * Queues settled orders as form-encoded strings and uploads them one at a time on a background
 * task. Orders the server does not answer with state "success", and orders still queued at
 * cancellation, are appended to orders.txt; the next Start loads that file into the queue and
 * deletes it before uploading. The queue is static, so Add may run before Start and orders outlive
 * one run.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using InventoryLib;
using InventoryLib.web;

namespace InventoryPos.pos
{
    /// <summary>
    /// 订单上传：在后台依次把结算的订单传给数据服务器；
    /// 传不出去的订单存入本地文件，下一次启动时再传
    /// </summary>
    public static class PosTask
    {
        /// <summary>
        /// Shared by Add and every Start; Take and TryTake remove each order once, so two running
        /// uploaders would split the queue rather than both send an order.
        /// </summary>
        private static BlockingCollection<string> _orders = new BlockingCollection<string>();

        public static void Add(string order)
        {
            // The phone is read when the order is added, not when it is sent; both values are
            // escaped so an order containing & or = stays one field.
            _orders.Add("phone=" + Uri.EscapeDataString(GlobalVar._current_phone) + "&order=" + Uri.EscapeDataString(order));
        }

        public static Task Start(CancellationToken token)
        {
            return Task.Run(() =>
            {
                string keptfile = GlobalFunc.localFile("orders.txt");
                if (File.Exists(keptfile))
                {
                    foreach (string order in File.ReadAllLines(keptfile))
                    {
                        _orders.Add(order);
                    }
                    // The file is deleted once loaded, so it ends up holding only orders that fail
                    // after this point.
                    File.Delete(keptfile);
                }
                try
                {
                    while (true)
                    {
                        // Take blocks until an order arrives, and throws
                        // OperationCanceledException once the token is cancelled.
                        upload(_orders.Take(token), keptfile);
                    }
                }
                catch (OperationCanceledException)
                {
                    string order;
                    // Whatever is still queued at cancellation is kept for the next run.
                    while (_orders.TryTake(out order))
                    {
                        File.AppendAllLines(keptfile, new string[] { order });
                    }
                }
            });
        }

        private static void upload(string order, string keptfile)
        {
            string result = WebRequestHelper.PostData("code=uploadorder&" + order, GlobalVar._weburl_address);
            try
            {
                // A reply that is not JSON, has no state, or has another state falls through to
                // the catch or past the if, and the order is kept.
                if (JObject.Parse(result)["state"].ToString() == "success")
                {
                    return;
                }
            }
            catch
            {
            }
            File.AppendAllLines(keptfile, new string[] { order });
        }
    }
}
