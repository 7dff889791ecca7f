/*
 * Runs the login screen of the shop point-of-sale program and hands over to the main POS window on
 * success. Once the form is shown it sends a "tryconnection" probe whose asynchronous reply may
 * force an update, close the program, or set _connected and the server address. The login button
 * then either posts a "checkpermission" request and handles the JSON reply, or checks the locally
 * stored worker data when offline. A successful login fills GlobalVar, remembers the account in
 * the registry, prepares the local database and opens PosForm modally; the login form closes when
 * that window returns. While a request is pending, a timer animates dots in the status label and
 * the login controls are disabled, so startTimer and stopTimer must always come in pairs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InventoryLib;
using InventoryLib.utils;
using InventoryLib.web;
using InventoryLib.print;
using InventoryLib.dialog;
using InventoryLib.pay;
using InventoryPos.pos;
using InventoryUi;

namespace InventoryPos
{
    /// <summary>
    /// Works as a dialog whose life ends either in PosForm or in Close; most failure paths leave it
    /// open for another attempt.
    /// </summary>
    public class PosLoginForm : Form
    {
        /// <summary>
        /// Matches flowText so that waiter can marshal it onto the UI thread through Invoke.
        /// </summary>
        public delegate void stuWaiterDelegate();
        /// <summary>
        /// Becomes true only when the probe reply has state "connected" and type 0. It picks online
        /// or local login and gates the register, found-password and trial actions.
        /// </summary>
        private bool _connected = false;
        /// <summary>
        /// The trimmed account and password are captured on click, because the asynchronous reply
        /// handler and loginByLocal read them later rather than the text boxes.
        /// </summary>
        private string _loginphone = "";
        private string _loginpassword = "";

        /// <summary>
        /// This is non-null exactly between startTimer and stopTimer. flowText and the closing
        /// handler test it to tell whether a request is still pending.
        /// </summary>
        private System.Timers.Timer timer = null;
        /// <summary>
        /// Counts timer ticks since startTimer; flowText uses it modulo 4 to pick how many dots to
        /// append.
        /// </summary>
        private int flowcount = 0;
        private string flowtext = "";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_promit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel linkLabel_loginhelp;
        private System.Windows.Forms.Button bt_enter;
        private System.Windows.Forms.TextBox tb_password;
        private System.Windows.Forms.TextBox tb_user;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkLabel_register;
        private System.Windows.Forms.LinkLabel linkLabel_foundpass;
        private System.Windows.Forms.Button button_test;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Restores the last remembered account from the registry. If there is one, focus goes to
        /// the password box; otherwise it goes to the login button.
        /// </summary>
        public PosLoginForm()
        {
            InitializeComponent();
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            Win32Utility.SetCueText(this.tb_user, "输入帐号或员工号");
            Win32Utility.SetCueText(this.tb_password, "输入密码");

            string lastue = RegistryWork.getdata("pos_last_login_user", "").ToString();
            tb_user.Text = lastue;
            if (lastue != "")
            {
                this.ActiveControl = this.tb_password;
            }
            else
            {
                this.ActiveControl = this.bt_enter;
            }
        }

        /// <summary>
        /// The probe starts only after the form is on screen, so the "connecting" animation is
        /// visible; its reply arrives in slottryrequestcompleted.
        /// </summary>
        private void PosLoginForm_Shown(object sender, EventArgs e)
        {
            tryConnectToServer();

        }

        /// <summary>
        /// Offline login: it reloads workers and subjects from local storage and looks up the
        /// entered account. Type 1 is the owner, whose stored password is compared with the MD5 of
        /// the entered one. Any other type must have isoperator 1 and state 1, and its password is
        /// compared as typed. In both cases framework is read back from the registry, and only 0
        /// proceeds to gotoMainUi(false).
        /// </summary>
        private void loginByLocal()
        {
            PublicRequest.loadWorkerFromLocal();
            PublicRequest.loadSubjectFromLocal();
            InventoryLib.utils.Structs.WorkerItem worker = PlatformFunc.getWorkerItem(_loginphone);
            if (worker != null)
            {
                // The owner path grants every permission and uses the owner's own account as
                // _current_phone.
                if (1 == worker.type)
                {
                    string encodePass = GlobalFunc.getMd5(_loginpassword);
                    if (worker.password.CompareTo(encodePass) == 0)
                    {
                        GlobalVar._power.enableAll(true);
                        GlobalVar._login_administrator = true;
                        GlobalVar._staff_phone = _loginphone;
                        GlobalVar._staff_name = "管理员";
                        GlobalVar.oemhao = RegistryWork.getdata("last_oem_hao", "").ToString();
                        GlobalVar.framework = RegistryWork.getint("pos_last_login_framework", 0);
                        label_promit.Text = "登录成功";
                        GlobalVar._current_phone = _loginphone;
                        RegistryWork.putdata("pos_last_login_user", _loginphone);
                        if (GlobalVar.framework == 0)
                        {
                            gotoMainUi(false);
                            return;
                        }
                        else
                        {
                            label_promit.ForeColor = Color.Red;
                            label_promit.Text = "当前POS不支持专业版用户";
                        }
                    }
                    else
                    {
                        label_promit.ForeColor = Color.Red;
                        label_promit.Text = "密码错误";
                    }
                }
                else
                {
                    // The staff power string is loaded into GlobalVar._power before the operator,
                    // state and password checks run.
                    GlobalVar._power.putPower(worker.power);
                    if (1 == worker.isoperator)
                    {
                        if (1 == worker.state)
                        {
                            if (worker.password.CompareTo(_loginpassword) == 0)
                            {
                                GlobalVar._login_administrator = false;
                                GlobalVar._staff_power = worker.power;
                                GlobalVar._staff_phone = _loginphone;
                                GlobalVar._staff_name = worker.name;
                                GlobalVar.oemhao = RegistryWork.getdata("last_oem_hao", "").ToString();
                                GlobalVar.framework = RegistryWork.getint("pos_last_login_framework", 0);
                                label_promit.Text = "员工登录成功";
                                // For staff, data belongs to the parent account, so _current_phone
                                // points at the owner and not at the staff number.
                                GlobalVar._current_phone = worker.parent;
                                RegistryWork.putdata("pos_last_login_user", _loginphone);
                                if (GlobalVar.framework == 0)
                                {
                                    gotoMainUi(false);
                                    return;
                                }
                                else
                                {
                                    label_promit.ForeColor = Color.Red;
                                    label_promit.Text = "当前POS不支持专业版用户";
                                }
                            }
                            else
                            {
                                label_promit.ForeColor = Color.Red;
                                label_promit.Text = "密码错误";
                            }
                        }
                        else
                        {
                            label_promit.ForeColor = Color.Red;
                            label_promit.Text = "此员工未启用";
                        }
                    }
                    else
                    {
                        label_promit.ForeColor = Color.Red;
                        label_promit.Text = "此员工不是操作员";
                    }
                }
            }
            else
            {
                label_promit.ForeColor = Color.Red;
                label_promit.Text = "本地没有此帐号，请连网重试";
            }
        }

        /// <summary>
        /// An ".exe" update URL is passed with the version to kudu.exe in the current directory, as
        /// "version url". If that start returns null or throws, the URL itself is opened through
        /// the shell; any other URL is opened that way directly.
        /// </summary>
        private void gotoUpdater(string version, string updateurl)
        {
            if (updateurl.EndsWith(".exe")) 
            {
                try
                {
                    Process vprocess = Process.Start(System.Environment.CurrentDirectory + "/kudu.exe", version + " " + updateurl);
                    if (null == vprocess)
                    {
                        Process.Start(updateurl);
                    }
                }
                catch
                {
                    Process.Start(updateurl);
                } 
            }
            else
            {
                Process.Start(updateurl);
            }
        }

        /// <summary>
        /// Probe reply handler: it stops the animation and resets _connected before reading
        /// anything. Keys are read in order inside one try, so a missing key leaves it and every
        /// later field at its default; for example, a missing "type" leaves vtype at -1 and the
        /// server address empty.
        /// </summary>
        private void slottryrequestcompleted(string result)
        {
            stopTimer();
            _connected = false;
            if (result != null && result.Length > 0)
            {
                string vstate = "";
                int vtype = -1;
                string vnewversion = "";
                string vupdateserver = "";
                string vupdateinfo = "";
                string vmessage = "";
                string vserverip = "";
                try
                {
                    // A null or empty reply skips this block entirely and falls through to the
                    // offline notice.
                    JObject vjo = JObject.Parse(result);
                    vstate = vjo["state"].ToString();
                    vtype = int.Parse(vjo["type"].ToString());
                    vnewversion = vjo["version"].ToString();
                    vupdateserver = vjo["apkurl"].ToString();
                    vupdateinfo = vjo["info"].ToString();
                    vmessage = vjo["message"].ToString();
                    vserverip = vjo["serverip"].ToString();
                }
                catch 
                { 
                }
                if (vstate.CompareTo("connected") == 0)
                {
                    // This uses System.Version ordering, so "1.2.10" against a local "1.2.9"
                    // compares as 1 and forces the update, then the form closes. An empty version
                    // skips the check.
                    if (vnewversion.Length > 0 && 0 < new Version(vnewversion).CompareTo(new Version(GlobalVar.altaria_version)))
                    {
                        MessageBox.Show("请升级，最新版本：" + vnewversion + "\n升级地址：" + vupdateserver + "\n升级内容：" + vupdateinfo, "示例");
                        gotoUpdater(vnewversion, vupdateserver);
                        this.Close();
                        return;
                    }
                    // Only type 0 counts as a working connection, and only then is the server
                    // address taken from the reply.
                    if (vtype == 0)
                    {
                        _connected = true;
                        GlobalVar._weburl_address = vserverip;
                        label_promit.ForeColor = Color.White;
                        label_promit.Text = "服务器连接正常";
                    }
                    // A server message is shown for any type, before a nonzero type closes the
                    // form.
                    if (vmessage.Length > 0)
                    {
                        MessageBox.Show(vmessage, "系统通知", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    if (vtype != 0)
                    {
                        this.Close();
                        return;
                    }
                }
            }

            // Reached for a null reply, a parse failure or any state other than "connected"; login
            // will then use local data.
            if (!_connected)
            {
                label_promit.ForeColor = Color.White;
                label_promit.Text = "以本地登录";
                MessageBox.Show("服务器连接失败？将以本地数据进行登录；\n由于本地数据是上一次连网同步的数据，无法保证数据的有效性；\n请即时连网登录更新数据。\n\n如不清楚，可以致电我们：0000 - 5550100", "登录提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Posts the probe and then starts the animation. The reply handler stops it, so each probe
        /// pairs one startTimer with one stopTimer.
        /// </summary>
        private void tryConnectToServer()
        {
            string url = GlobalVar.weburl_welcomepage;
            string senddata = "code=tryconnection&signal=windows-shop&version=" + GlobalVar.altaria_version;
            new WebAsyncTask().Do(url, senddata, this, new WebAsyncTask.webQuestDelegate(this.slottryrequestcompleted));
            startTimer("正在连接");
        }

        /// <summary>
        /// Returns true only when the text parses as a JSON object; a JSON array or a plain value
        /// gives false.
        /// </summary>
        private bool isJson(string str)
        {
            try
            {
                JObject.Parse(str);
                return true;
            }
            catch
            { 
            }
            return false;
        }
        /// <summary>
        /// Runs after an online login once GlobalVar holds framework and _current_phone. Only
        /// framework 0 is accepted, and the SQLite file for _current_phone is synced before the
        /// main UI opens. A failed sync, an exception or another framework shows a message and
        /// closes the form.
        /// </summary>
        private void syncBaseDatas()
        {
            if (GlobalVar.framework == 0)
            {
                try
                {
                    if (GlobalFunc.syncSqliteDbFile(GlobalVar._current_phone))
                    {
                        gotoMainUi();
                    }
                    else
                    {
                        MessageBox.Show("同步数据出现异常！");
                        this.Close();
                    }
                }
                catch 
                {
                    MessageBox.Show("程序出现异常！");
                    this.Close();
                }
            }
            else
            {
                MessageBox.Show("当前POS不支持专业版用户！");
                this.Close();
            }
        }

        /// <summary>
        /// Opens the main POS window. Offline logins first decode the local SQLite file, because no
        /// sync has prepared it.
        /// </summary>
        private void gotoMainUi(bool online = true)
        {
            if (!online)
            {
                GlobalFunc.decodeSqliteDbFile();
            }

            // The print and POS background tasks get separate tokens and are cancelled only after
            // PosForm closes, so they live exactly as long as the main window.
            CancellationTokenSource vprint = new CancellationTokenSource();
            PrintTask.Start(vprint.Token);
            CancellationTokenSource vtask = new CancellationTokenSource();
            PosTask.Start(vtask.Token);

            this.Visible = false;
            PosForm posui = new PosForm();
            // ShowDialog blocks here until the main window closes; the login form stays hidden,
            // not closed, meanwhile.
            posui.ShowDialog();
            vprint.Cancel();
            vtask.Cancel();
            // After an online session, workers and subjects are copied to local storage so a later
            // offline login can find them. Failures are ignored because the program is closing
            // anyway.
            if (online)
            {
                try
                {
                    PublicRequest.syncWorkerToLocal();
                    PublicRequest.syncSubjectToLocal();
                }
                catch 
                { 
                }
            }
            this.Close();
        }

        /// <summary>
        /// Login reply handler with three outcomes: "success" for the owner, "staffsuccess" for
        /// staff, and anything else as an error code. Any missing key or bad number in the success
        /// branches throws into the outer catch and shows the network-failure text.
        /// </summary>
        private void slotloginrequestcompleted(string result)
        {
            stopTimer();
            if (result != null && result.Length > 0)
            {
                try
                {
                    JObject jo= JObject.Parse(result);
                    string state = jo["state"].ToString();
                    if (state.CompareTo("success") == 0)
                    {
                        // leftdays decides the outcome. For example, 5 shows the renewal toast (OK
                        // opens RenewForm) and then logs in anyway, 30 logs in silently, and 0 or
                        // less opens only RenewForm and stays on this form.
                        int leftdays = int.Parse(jo["leftdays"].ToString());
                        int isonemachine = int.Parse(jo["isonemachine"].ToString());
                        int framework = int.Parse(jo["framework"].ToString());
                        GlobalVar.oemhao = jo["oem"].ToString();
                        GlobalVar.isonemachine = isonemachine;
                        GlobalVar.framework = framework;
                        decodeHelpJson(jo["help"].ToString());
                        if (leftdays > 0)
                        {
                            if (leftdays <= 7)
                            {
                                var vresult = new RenewToast(leftdays, true);
                                if (DialogResult.OK == vresult.ShowDialog())
                                {
                                    RenewForm vform = new RenewForm(_loginphone,0);
                                    vform.ShowDialog();
                                }
                            }

                            GlobalVar._power.enableAll(true);
                            GlobalVar._login_administrator = true;
                            GlobalVar._staff_phone = _loginphone;
                            GlobalVar._staff_name = "管理员";
                            label_promit.Text = "登录成功";
                            GlobalVar._current_phone = _loginphone;
                            // The fixed account used by button_test is not written to the
                            // registry, so the remembered user, brand and framework stay as they
                            // were.
                            if (!_loginphone.Equals("<demo-account>"))
                            {
                                RegistryWork.putdata("pos_last_login_user", _loginphone);
                                RegistryWork.putdata("last_oem_hao", GlobalVar.oemhao);
                                RegistryWork.putdata("pos_last_login_framework", GlobalVar.framework);
                            }
                            // This must come after the GlobalVar assignments above, because
                            // syncBaseDatas reads framework and _current_phone.
                            syncBaseDatas();
                        }
                        else
                        {
                            RenewForm vform = new RenewForm(_loginphone,0);
                            vform.ShowDialog();
                        }
                    }
                    else if (state.CompareTo("staffsuccess") == 0)
                    {
                        // For staff, renewal and data both belong to the parent account, which is
                        // why RenewForm and _current_phone receive parent.
                        string parent = jo["parent"].ToString();
                        string staffname = jo["staffname"].ToString();
                        string oemhao = jo["oem"].ToString();
                        string rolenumber = jo["rolenumber"].ToString();
                        string power = jo["power"].ToString();
                        int leftdays = int.Parse(jo["leftdays"].ToString());
                        int framework = int.Parse(jo["framework"].ToString());
                        decodeHelpJson(jo["help"].ToString());
                        if (leftdays > 0)
                        {
                            if (leftdays <= 7)
                            {
                                var vresult = new RenewToast(leftdays, false);
                                if (DialogResult.OK == vresult.ShowDialog())
                                {
                                    RenewForm vform = new RenewForm(parent,0);
                                    vform.ShowDialog();
                                }
                            }

                            GlobalVar._power.putPower(power);
                            GlobalVar._login_administrator = false;
                            GlobalVar._staff_power = power;
                            GlobalVar._staff_phone = _loginphone;
                            GlobalVar._staff_name = staffname;
                            GlobalVar.oemhao = oemhao;
                            GlobalVar.framework = framework;
                            label_promit.Text = "员工登录成功";
                            GlobalVar._current_phone = parent;
                            RegistryWork.putdata("pos_last_login_user", _loginphone);
                            RegistryWork.putdata("last_oem_hao", GlobalVar.oemhao);
                            RegistryWork.putdata("pos_last_login_framework", GlobalVar.framework);
                            syncBaseDatas();
                        }
                        else
                        {
                            RenewForm vform = new RenewForm(parent,0);
                            vform.ShowDialog();
                        }
                    }
                    else
                    {
                        // Known error codes are mapped to messages and unknown codes are shown as
                        // sent. A missing "errorstring" leaves the default text.
                        string information = "未知错误?";
                        try
                        {
                            information = jo["errorstring"].ToString();
                            if (information.CompareTo("zhanghao") == 0)
                            {
                                information = "此帐号不存在";
                            }
                            else if (information.CompareTo("password") == 0)
                            {
                                information = "登录密码不正确";
                            }
                            else if (information.CompareTo("isoperator") == 0)
                            {
                                information = "此员工没有登录权限";
                            }
                            else if (information.CompareTo("state") == 0)
                            {
                                information = "此员工没有启用";
                            }
                        }
                        catch 
                        { 
                        }
                        label_promit.ForeColor = Color.Red;
                        label_promit.Text = information;
                    }
                }
                catch
                {
                    label_promit.ForeColor = Color.Red;
                    label_promit.Text = "网络访问失败?";
                }
            }
            else
            {
                label_promit.ForeColor = Color.Red;
                label_promit.Text = "网络访问失败?";
            }
        }

        /// <summary>
        /// Also fires on Enter, because the designer sets this button as the form's AcceptButton.
        /// An empty account is rejected; otherwise _connected picks the online or local path.
        /// </summary>
        private void bt_enter_Click(object sender, EventArgs e)
        {
            string username = tb_user.Text.Trim();
            string userpassword = tb_password.Text.Trim();
            if (username.Length > 0)
            { 
                _loginphone = username;
                _loginpassword = userpassword;
                if (_connected)
                {
                    gotoLoginProgram();
                    return;
                }
                else
                {
                    loginByLocal();
                }
            }
            else
            {
                MessageBox.Show("帐号不能为空?");
            }
        }

        /// <summary>
        /// Builds the device fields for the permission request. For example, an OS name of "Win10"
        /// gives devicename "windows-Win10". A MAC lookup that returns empty is replaced by a fixed
        /// value, so alideviceid is never just "windows-".
        /// </summary>
        private void gotoLoginProgram()
        {
            string deviceid = IpManager.GetMacAddressByNetBios();
            if (deviceid == "")
            {
                deviceid = "00:00:00:00:00:00";
            }
            string devicename = "windows";
            string osname = OsHelper.getOSystem();
            if (osname.Length > 0)
            {
                devicename += "-" + osname;
            }
            string alideviceid = "windows-" + deviceid;
            string url = GlobalVar.weburl_connectpermission;
            // Phone and password pass through Uri.EscapeDataString, so characters like "&" or "="
            // in them cannot split the form body.
            string senddata = "code=checkpermission&phone=" + Uri.EscapeDataString(_loginphone)
                + "&password=" + Uri.EscapeDataString(_loginpassword)
                + "&btmac=&devicename=" + devicename
                + "&alideviceid=" + alideviceid
                + "&version=" + GlobalVar.altaria_version;
            new WebAsyncTask().Do(url, senddata, this, new WebAsyncTask.webQuestDelegate(this.slotloginrequestcompleted));
            startTimer("正在登录");
        }

        /// <summary>
        /// 通知服务器退出登录
        /// </summary>
        private void loginOutProgram()
        {
            // This is a synchronous post, so the caller waits for the server. For staff,
            // _current_phone is the parent account.
            string url = GlobalVar.weburl_connectpermission;
            string sendData = "code=loginout&phone=" + GlobalVar._current_phone;
            WebRequestHelper.PostData(sendData, url);
        }

        /// <summary>
        /// 通知服务器清除登录状态
        /// </summary>
        private void clearLoginDeviceInfoFromServerWhenExit()
        {
            // Same synchronous pattern as loginOutProgram, with the "loginquit" code.
            string url = GlobalVar.weburl_connectpermission;
            string sendData = "code=loginquit&phone=" + GlobalVar._current_phone;
            WebRequestHelper.PostData(sendData, url);
        }

        /// <summary>
        /// Fills the help and contact fields of GlobalVar in order. If a key is missing, the fields
        /// before it are already set and the rest keep their earlier values, because the exception
        /// is swallowed.
        /// </summary>
        private void decodeHelpJson(string helpjson)
        {
            try
            {
                JObject jo = JObject.Parse(helpjson);
                GlobalVar.tel = jo["tel"].ToString();
                GlobalVar.mainpage_url = jo["mainpage"].ToString();
                GlobalVar.taobao_url = jo["taobaourl"].ToString();
                GlobalVar.bluetooth_print_url = jo["bluetoothprinturl"].ToString();
                GlobalVar.qqhao = jo["qqhao"].ToString();
                GlobalVar.weixinhao = jo["weixinhao"].ToString();
                GlobalVar.see_video_url = jo["seevideourl"].ToString();
                GlobalVar.download_url = jo["downloadurl"].ToString();
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// Does nothing while offline, because registration needs the server.
        /// </summary>
        private void linkLabel_register_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_connected)
            {
                RegisterFormP vdialog = new RegisterFormP();
                vdialog.ShowDialog();
            }
        }

        /// <summary>
        /// Same rule as registration: it only opens when the probe succeeded.
        /// </summary>
        private void linkLabel_foundpass_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_connected)
            {
                FoundPasswordForm vdialog = new FoundPasswordForm();
                vdialog.ShowDialog();
            }
        }

        private void linkLabel_loginhelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("1，管理员登录直接输入注册的帐号及密码，没有帐号请点击【我要注册】进行注册即可。\n"
                + "2，员工登录输入员工号及员工密码，管理员在后台【员工管理】中添加你自己的员工。\n"
                + "3，如果网络中断，可以通过本地数据登录；但为了数据有效性，请及时联网登录。"
                + "\n\n如不清楚，可以致电我们：0000 - 5550100", "登录帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Disables the login button and help link so a second request cannot start while one is
        /// pending. A new 700 ms timer is created on each call; its Elapsed runs on a pool thread,
        /// which is why waiter marshals through Invoke.
        /// </summary>
        private void startTimer(string text = "")
        {
            bt_enter.Enabled = false;
            linkLabel_loginhelp.Enabled = false;
            label_promit.Text = text;
            label_promit.ForeColor = Color.White;
            flowtext = text;
            timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler(waiter);
            timer.Enabled = true;
            timer.Interval = 700;
            timer.Start();
        }

        /// <summary>
        /// Re-enables the controls and tears down the timer. It dereferences timer without a check,
        /// so it must only follow startTimer; the closing handler tests for null first.
        /// </summary>
        private void stopTimer()
        {
            bt_enter.Enabled = true;
            linkLabel_loginhelp.Enabled = true;
            label_promit.Text = "";
            timer.Elapsed -= new ElapsedEventHandler(waiter);
            timer.Close();
            timer.Dispose();
            timer = null;
            flowcount = 0;
            flowtext = "";
        }

        /// <summary>
        /// Invoke moves the label update onto the UI thread. Exceptions are swallowed, such as when
        /// a tick lands after the form's handle is gone.
        /// </summary>
        private void waiter(object source, ElapsedEventArgs e)
        {
            try
            {
                this.Invoke(new stuWaiterDelegate(flowText));
            }
            catch
            { 
            }
        }

        /// <summary>
        /// The null check drops ticks that were queued before stopTimer ran. The suffix cycles
        /// through none, ".", ".." and "..." as flowcount modulo 4 goes 0, 1, 2, 3, then repeats.
        /// </summary>
        private void flowText()
        { 
            if (timer != null)
            {
                string flow = flowtext;
                if (flowcount % 4 == 1)
                {
                    flow += ".";
                }
                else if (flowcount % 4 == 2)
                {
                    flow += "..";
                }
                else if(flowcount % 4 == 3)
                {
                    flow += "...";
                }
                label_promit.Text = flow;
                flowcount++;
            }
        }

        /// <summary>
        /// Closing during a pending request stops the timer, so no further ticks try to reach the
        /// closing form.
        /// </summary>
        private void LoginForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (timer != null)
            {
                stopTimer();
            }
        }

        /// <summary>
        /// Only digits and backspace (character 8) pass; any other key is discarded and a message
        /// appears.
        /// </summary>
        private void tb_password_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 8 || char.IsDigit(e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
                MessageBox.Show("只能输入数字");
            }
        }

        /// <summary>
        /// Logs in online with the fixed trial credentials through the same checkpermission path
        /// and handler as a normal login; offline it only shows a message.
        /// </summary>
        private void button_test_Click(object sender, EventArgs e)
        {
            _loginphone = "<demo-account>";
            _loginpassword = "<demo-password>";
            if (_connected)
            {
                gotoLoginProgram();
                return;
            }
            else
            {
                MessageBox.Show("体验需要连网");
            }
        }

        /// <summary>
        /// Double-clicking the small panel in the top-left corner, made transparent in the
        /// constructor, asks for the latest build synchronously, so the UI waits for the reply. A
        /// non-empty reply launches the updater and closes the form.
        /// </summary>
        private void panel1_DoubleClick(object sender, EventArgs e)
        {
            string send = "code=check-update-self&type=win-shop";
            string url = GlobalVar.weburl_welcomepage;
            string result = new WebBlockTask().Do(url, send);
            if (result != null && result != "")
            {
                JObject jo = JObject.Parse(result);
                string newversion = jo["version"].ToString();
                string updateUrl = jo["apkurl"].ToString();
                gotoUpdater(newversion, updateUrl);
                Close();
            }
        }

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It wires Shown to start the probe, FormClosing to stop the timer, and
        /// the button, link and panel handlers, and it sets bt_enter as the AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PosLoginForm));
            this.label_promit = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.linkLabel_loginhelp = new System.Windows.Forms.LinkLabel();
            this.bt_enter = new System.Windows.Forms.Button();
            this.tb_password = new System.Windows.Forms.TextBox();
            this.tb_user = new System.Windows.Forms.TextBox();
            this.linkLabel_register = new System.Windows.Forms.LinkLabel();
            this.linkLabel_foundpass = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.button_test = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label_promit
            // 
            this.label_promit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_promit.ForeColor = System.Drawing.Color.White;
            this.label_promit.Location = new System.Drawing.Point(49, 310);
            this.label_promit.Name = "label_promit";
            this.label_promit.Size = new System.Drawing.Size(278, 20);
            this.label_promit.TabIndex = 16;
            this.label_promit.Text = "...";
            this.label_promit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("微软雅黑", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(42, 141);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(296, 61);
            this.label2.TabIndex = 15;
            this.label2.Text = "示例店铺收银";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.Lime;
            this.label1.Location = new System.Drawing.Point(49, 447);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(278, 32);
            this.label1.TabIndex = 13;
            this.label1.Text = "COPYRIGHT@2018 EXAMPLESOFT 示例科技 版权所有";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // linkLabel_loginhelp
            // 
            this.linkLabel_loginhelp.ActiveLinkColor = System.Drawing.Color.Red;
            this.linkLabel_loginhelp.AutoSize = true;
            this.linkLabel_loginhelp.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel_loginhelp.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabel_loginhelp.LinkColor = System.Drawing.Color.White;
            this.linkLabel_loginhelp.Location = new System.Drawing.Point(155, 424);
            this.linkLabel_loginhelp.Name = "linkLabel_loginhelp";
            this.linkLabel_loginhelp.Size = new System.Drawing.Size(63, 14);
            this.linkLabel_loginhelp.TabIndex = 11;
            this.linkLabel_loginhelp.TabStop = true;
            this.linkLabel_loginhelp.Text = "登录帮助";
            this.linkLabel_loginhelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_loginhelp_LinkClicked);
            // 
            // bt_enter
            // 
            this.bt_enter.BackColor = System.Drawing.Color.SteelBlue;
            this.bt_enter.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.bt_enter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_enter.ForeColor = System.Drawing.Color.White;
            this.bt_enter.Location = new System.Drawing.Point(127, 349);
            this.bt_enter.Name = "bt_enter";
            this.bt_enter.Size = new System.Drawing.Size(121, 39);
            this.bt_enter.TabIndex = 8;
            this.bt_enter.Text = "登录";
            this.bt_enter.UseVisualStyleBackColor = false;
            this.bt_enter.Click += new System.EventHandler(this.bt_enter_Click);
            // 
            // tb_password
            // 
            this.tb_password.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tb_password.Location = new System.Drawing.Point(49, 271);
            this.tb_password.Name = "tb_password";
            this.tb_password.PasswordChar = '*';
            this.tb_password.Size = new System.Drawing.Size(278, 26);
            this.tb_password.TabIndex = 10;
            this.tb_password.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tb_user
            // 
            this.tb_user.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tb_user.Location = new System.Drawing.Point(49, 230);
            this.tb_user.Name = "tb_user";
            this.tb_user.Size = new System.Drawing.Size(278, 26);
            this.tb_user.TabIndex = 9;
            this.tb_user.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // linkLabel_register
            // 
            this.linkLabel_register.ActiveLinkColor = System.Drawing.Color.Red;
            this.linkLabel_register.AutoSize = true;
            this.linkLabel_register.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel_register.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabel_register.LinkColor = System.Drawing.Color.White;
            this.linkLabel_register.Location = new System.Drawing.Point(264, 424);
            this.linkLabel_register.Name = "linkLabel_register";
            this.linkLabel_register.Size = new System.Drawing.Size(63, 14);
            this.linkLabel_register.TabIndex = 19;
            this.linkLabel_register.TabStop = true;
            this.linkLabel_register.Text = "我要注册";
            this.linkLabel_register.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkLabel_register.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_register_LinkClicked);
            // 
            // linkLabel_foundpass
            // 
            this.linkLabel_foundpass.ActiveLinkColor = System.Drawing.Color.Red;
            this.linkLabel_foundpass.AutoSize = true;
            this.linkLabel_foundpass.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel_foundpass.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabel_foundpass.LinkColor = System.Drawing.Color.White;
            this.linkLabel_foundpass.Location = new System.Drawing.Point(46, 424);
            this.linkLabel_foundpass.Name = "linkLabel_foundpass";
            this.linkLabel_foundpass.Size = new System.Drawing.Size(63, 14);
            this.linkLabel_foundpass.TabIndex = 18;
            this.linkLabel_foundpass.TabStop = true;
            this.linkLabel_foundpass.Text = "忘记密码";
            this.linkLabel_foundpass.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_foundpass_LinkClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::InventoryPos.Properties.Resources.shoplogo;
            this.pictureBox1.Location = new System.Drawing.Point(127, 30);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(120, 108);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            // 
            // button_test
            // 
            this.button_test.BackColor = System.Drawing.Color.DarkRed;
            this.button_test.FlatAppearance.BorderColor = System.Drawing.Color.Gold;
            this.button_test.FlatAppearance.BorderSize = 2;
            this.button_test.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Red;
            this.button_test.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_test.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_test.ForeColor = System.Drawing.Color.Yellow;
            this.button_test.Location = new System.Drawing.Point(127, 491);
            this.button_test.Name = "button_test";
            this.button_test.Size = new System.Drawing.Size(120, 24);
            this.button_test.TabIndex = 30;
            this.button_test.Text = "体验体验";
            this.button_test.UseVisualStyleBackColor = false;
            this.button_test.Click += new System.EventHandler(this.button_test_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(8, 7);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(25, 24);
            this.panel1.TabIndex = 33;
            this.panel1.DoubleClick += new System.EventHandler(this.panel1_DoubleClick);
            // 
            // PosLoginForm
            // 
            this.AcceptButton = this.bt_enter;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SteelBlue;
            this.ClientSize = new System.Drawing.Size(372, 513);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button_test);
            this.Controls.Add(this.linkLabel_register);
            this.Controls.Add(this.linkLabel_foundpass);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label_promit);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.linkLabel_loginhelp);
            this.Controls.Add(this.bt_enter);
            this.Controls.Add(this.tb_password);
            this.Controls.Add(this.tb_user);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "PosLoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "店铺收银登录";
            this.Shown += new System.EventHandler(this.PosLoginForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LoginForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
