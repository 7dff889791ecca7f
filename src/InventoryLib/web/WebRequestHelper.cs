/*
 * Sends a UTF-8 form POST and returns the raw reply bytes, or those bytes decoded as UTF-8 text.
 * Any exception, including the 15-second timeout or an HTTP error status, yields empty output, so
 * callers can't tell a failure from an empty reply.
 */
using System.IO;
using System.Net;
using System.Text;

namespace InventoryLib.web
{
    public static class WebRequestHelper
    {
        /// <summary>
        /// 以表单方式 POST，返回服务器的回答；失败时为空
        /// </summary>
        public static string PostData(string data, string url)
        {
            return Encoding.UTF8.GetString(PostBytes(data, url));
        }

        /// <summary>
        /// 同 PostData，回答按原样返回（如数据库文件）；失败时为空数组
        /// </summary>
        public static byte[] PostBytes(string data, string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                request.Timeout = 15000;
                byte[] body = Encoding.UTF8.GetBytes(data);
                // ContentLength counts encoded bytes, not characters, so non-ASCII data such as
                // Chinese text is measured after encoding.
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (MemoryStream result = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(result);
                    return result.ToArray();
                }
            }
            catch
            {
                return new byte[0];
            }
        }
    }
}
