/*
 * Runs a form POST on a thread-pool thread and passes the reply, which is empty on failure, to the
 * callback on the control's UI thread.
 */
using System.Threading;
using System.Windows.Forms;

namespace InventoryLib.web
{
    /// <summary>
    /// 在后台线程请求，回答交给控件的界面线程
    /// </summary>
    public class WebAsyncTask
    {
        public delegate void webQuestDelegate(string result);

        public void Do(string url, string data, Control control, webQuestDelegate callback)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                string result = WebRequestHelper.PostData(data, url);
                try
                {
                    // BeginInvoke throws once the control's handle is gone, and the reply is then
                    // dropped.
                    control.BeginInvoke(callback, result);
                }
                catch
                {
                    // 窗口已关闭
                }
            });
        }
    }
}
