/*
 * Posts on the calling thread and returns the reply text, or an empty string on failure.
 */
namespace InventoryLib.web
{
    /// <summary>
    /// 阻塞式请求
    /// </summary>
    public class WebBlockTask
    {
        public string Do(string url, string data)
        {
            return WebRequestHelper.PostData(data, url);
        }
    }
}
