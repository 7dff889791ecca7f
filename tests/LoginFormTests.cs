/*
 * Exercises the login window against a reachable server (Ui.Up) or a port where nothing answers
 * (Ui.Down): startup, online and offline logins, the demo button, registration and password reset,
 * help, the update panel and shop sync. Each test opens a form with Open, sets private controls by
 * field name, and reads the outcome from the prompt label, from Ui.Messages (the text of each
 * message box closed so far) or from a dialog handed to Ui.OnDialog.
 */
using System.Linq;
using System.Windows.Forms;
using InventoryLib;
using InventoryLib.pay;
using InventoryLib.utils;
using InventoryLib.web;
using InventoryPos.pos;
using Xunit;

namespace InventoryPos.Tests
{
    public class LoginFormTests
    {
        private PosLoginForm Open(string web)
        {
            // Server clears Messages and resets OnDialog, so each Open starts with no messages and
            // with dialogs closed unhandled.
            Ui.Server(web);
            PosLoginForm form = new PosLoginForm();
            form.Show();
            // Waits for either connection prompt; the result is ignored and the tests assert which
            // prompt appeared.
            Ui.Until(() => Prompt(form) == "服务器连接正常" || Prompt(form) == "以本地登录");
            return form;
        }

        private static string Prompt(PosLoginForm form)
        {
            return Ui.Get<Label>(form, "label_promit").Text;
        }

        private static void Login(PosLoginForm form, string user, string password)
        {
            Ui.Get<TextBox>(form, "tb_user").Text = user;
            Ui.Get<TextBox>(form, "tb_password").Text = password;
            Ui.Get<Button>(form, "bt_enter").PerformClick();
        }

        /// <summary>The text of the renewal window after its renew button, or null where none opened.</summary>
        private static string Renewal(PosLoginForm form)
        {
            // answer stays null until the handler runs, so Until keeps pumping messages until the
            // timer in Ui has handed the renewal dialog over, or 10 seconds pass and null is
            // returned.
            string answer = null;
            Ui.OnDialog = dialog =>
            {
                Ui.Get<Button>(dialog, "bt_renew").PerformClick();
                answer = Ui.Get<Label>(dialog, "label_info").Text;
                dialog.Close();
            };
            Ui.Until(() => answer != null);
            return answer;
        }

        [Fact]
        public void OpensWithLogoIconAndLastUser()
        {
            // Stored before the form opens, so the user box can be pre-filled from it.
            RegistryWork.putdata("pos_last_login_user", "1001");
            PosLoginForm form = Open(Ui.Up);
            Assert.NotNull(Ui.Get<PictureBox>(form, "pictureBox1").Image);
            Assert.NotNull(form.Icon);
            Assert.Equal("1001", Ui.Get<TextBox>(form, "tb_user").Text);
            form.Close();
        }

        [Fact]
        public void ConnectsToTheServerOrFallsBackToLocal()
        {
            PosLoginForm form = Open(Ui.Up);
            Assert.Equal("服务器连接正常", Prompt(form));
            // Empty because Server cleared Messages and a reachable server shows no message box.
            Assert.Empty(Ui.Messages);
            form.Close();

            form = Open(Ui.Down);
            Assert.Equal("以本地登录", Prompt(form));
            // Single also proves that exactly one message box appeared.
            Assert.StartsWith("服务器连接失败", Ui.Messages.Single());
            form.Close();
        }

        [Theory]
        [InlineData("13800000001", "123456")]
        [InlineData("1001", "1111")]
        public void OnlineLoginStopsAtTheLicenceCheck(string user, string password)
        {
            PosLoginForm form = Open(Ui.Up);
            Login(form, user, password);
            Assert.Equal("尚未支付，续费没有完成。", Renewal(form));
            // The licence check stops the login, so the login form stays open.
            Assert.False(form.IsDisposed);
            form.Close();
        }

        [Theory]
        [InlineData("13900000000", "1", "此帐号不存在")]
        [InlineData("13800000001", "1", "登录密码不正确")]
        [InlineData("1003", "3333", "此员工没有登录权限")]
        [InlineData("1002", "2222", "此员工没有启用")]
        public void OnlineLoginShowsTheServersError(string user, string password, string error)
        {
            PosLoginForm form = Open(Ui.Up);
            Login(form, user, password);
            // The second argument is the failure text, here the prompt as it stood when the wait
            // gave up.
            Assert.True(Ui.Until(() => Prompt(form) == error), Prompt(form));
            form.Close();
        }

        [Fact]
        public void EmptyAccountIsRefused()
        {
            PosLoginForm form = Open(Ui.Up);
            Login(form, "", "");
            // Only one message box appears for an empty account.
            Assert.Equal(new[] { "帐号不能为空?" }, Ui.Messages);
            form.Close();
        }

        /// <summary>What an online session leaves behind it: the shop's workers, subjects and goods.</summary>
        private static void SyncShop()
        {
            Ui.Server(Ui.Up);
            // The phone is set before the sync calls, which run for the current shop.
            GlobalVar._current_phone = "13800000001";
            PublicRequest.syncWorkerToLocal();
            PublicRequest.syncSubjectToLocal();
            // Leaves the shop's workers, subjects and goods locally, so the offline tests can log
            // in without a server.
            Assert.True(GlobalFunc.syncSqliteDbFile("13800000001"));
        }

        [Theory]
        [InlineData("13800000001", "123456")]
        [InlineData("1001", "1111")]
        public void OfflineLoginReachesTheCashierScreen(string user, string password)
        {
            SyncShop();
            // Cleared so the tile count cannot rest on goods left by an earlier test.
            GlobalVar._goodsItems.Clear();
            PosLoginForm form = Open(Ui.Down);
            // Stays -1 when the cashier screen never opens as a dialog, which fails the count
            // check.
            int tiles = -1;
            Ui.OnDialog = dialog =>
            {
                tiles = Ui.Get<InventoryPos.controls.PageGoodPanel>(dialog, "pageGoodPanel").getControlCount();
                dialog.Close();
            };
            Login(form, user, password);
            // A successful offline login disposes the login form.
            Assert.True(Ui.Until(() => form.IsDisposed));
            Assert.Equal(22, tiles);
            Assert.Equal(2, GlobalVar._subjects.Count);
            // An employee number login also sets the shop phone to the shop's own number.
            Assert.Equal("13800000001", GlobalVar._current_phone);
        }

        [Theory]
        [InlineData("13800000001", "1111", "密码错误")]
        [InlineData("1001", "123456", "密码错误")]
        [InlineData("1002", "2222", "此员工未启用")]
        [InlineData("1003", "3333", "此员工不是操作员")]
        [InlineData("13900000000", "1", "本地没有此帐号，请连网重试")]
        public void OfflineLoginRefuses(string user, string password, string error)
        {
            SyncShop();
            PosLoginForm form = Open(Ui.Down);
            Login(form, user, password);
            Assert.Equal(error, Prompt(form));
            form.Close();
        }

        [Fact]
        public void DemoNeedsTheConnectionAndStopsAtTheLicenceCheck()
        {
            PosLoginForm form = Open(Ui.Down);
            // Open(Ui.Down) has already recorded the connection failure box; clearing it leaves
            // only the demo's message to check.
            Ui.Messages.Clear();
            Ui.Get<Button>(form, "button_test").PerformClick();
            Assert.Equal(new[] { "体验需要连网" }, Ui.Messages);
            form.Close();

            form = Open(Ui.Up);
            Ui.Get<Button>(form, "button_test").PerformClick();
            Assert.Equal("尚未支付，续费没有完成。", Renewal(form));
            form.Close();
        }

        private static void Fill(Form dialog, string phone, string password, string password2)
        {
            Ui.Get<TextBox>(dialog, "tb_phone").Text = phone;
            Ui.Get<TextBox>(dialog, "tb_password").Text = password;
            Ui.Get<TextBox>(dialog, "tb_password2").Text = password2;
            Ui.Get<Button>(dialog, "bt_ok").PerformClick();
        }

        [Fact]
        public void RegisterThenResetPasswordThenLogin()
        {
            PosLoginForm form = Open(Ui.Up);
            bool closed = false;
            // The same dialog gets three tries: the empty one and the mismatched one keep it open,
            // and only the third registers and closes it.
            Ui.OnDialog = dialog =>
            {
                dialog.FormClosed += (s, e) => closed = true;
                Fill(dialog, "", "", "");
                Fill(dialog, "13700000007", "a1", "a2");
                Fill(dialog, "13700000007", "a1", "a1");
            };
            // The handler is invoked by reflection with null sender and event arguments.
            Ui.Call(form, "linkLabel_register_LinkClicked", null, null);
            Assert.True(Ui.Until(() => closed));
            Assert.Equal(new[] { "帐号和密码不能为空", "两次输入的密码不一样", "注册成功" }, Ui.Messages);

            Ui.Messages.Clear();
            // Reset so the wait below watches the reset dialog, not the one already closed.
            closed = false;
            Ui.OnDialog = dialog =>
            {
                dialog.FormClosed += (s, e) => closed = true;
                // An unknown number is refused first, then the registered number gets its password
                // reset to b2.
                Fill(dialog, "13700000008", "b2", "b2");
                Fill(dialog, "13700000007", "b2", "b2");
            };
            Ui.Call(form, "linkLabel_foundpass_LinkClicked", null, null);
            Assert.True(Ui.Until(() => closed));
            Assert.Equal(new[] { "此帐号不存在", "密码已重设" }, Ui.Messages);

            // Logs in with the password set by the reset, not the one registered.
            Login(form, "13700000007", "b2");
            Assert.Equal("尚未支付，续费没有完成。", Renewal(form));
            form.Close();
        }

        [Fact]
        public void LoginHelpShowsItsText()
        {
            PosLoginForm form = Open(Ui.Up);
            Ui.Call(form, "linkLabel_loginhelp_LinkClicked", null, null);
            Assert.Contains("员工登录输入员工号及员工密码", Ui.Messages.Single());
            form.Close();
        }

        [Fact]
        public void HiddenPanelAsksTheServerForAnUpdate()
        {
            PosLoginForm form = Open(Ui.Down);
            // With no server, double-clicking the panel leaves the form open.
            Ui.Call(form, "panel1_DoubleClick", null, null);
            Assert.False(form.IsDisposed);
            form.Close();

            // The server's answer goes to gotoUpdater, which starts the download: Mono here has no
            // program to open a web address with, and says so.
            form = Open(Ui.Up);
            System.Exception error = Record.Exception(() => Ui.Call(form, "panel1_DoubleClick", null, null));
            // Call invokes by reflection, which wraps a thrown error, so the inner exception's
            // stack trace shows where it came from.
            Assert.True(error == null ? form.IsDisposed : error.InnerException.StackTrace.Contains("gotoUpdater"));
            form.Close();
        }

        [Fact]
        public void SyncOfAnUnknownShopFails()
        {
            Ui.Server(Ui.Up);
            // The sync reports failure for a shop the server does not know.
            Assert.False(GlobalFunc.syncSqliteDbFile("13900000000"));
            GlobalVar._current_phone = "13900000000";
            Assert.ThrowsAny<System.Exception>(() => PublicRequest.syncWorkerToLocal());
        }
    }
}
