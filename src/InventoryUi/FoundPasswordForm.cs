/*
 * Reuses the registration form unchanged; it only sends the code foundpassword and shows its own
 * title.
 */
namespace InventoryUi
{
    /// <summary>
    /// 找回密码：手机号、两次新密码，提交给服务器并显示服务器的回答
    /// </summary>
    public class FoundPasswordForm : RegisterFormP
    {
        public FoundPasswordForm() : base("foundpassword", "找回密码")
        {
        }
    }
}
