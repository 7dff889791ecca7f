/*
 * Collects an account phone and a password typed twice, checks them, and posts them with the
 * form's code to the permission server on the UI thread. It shows the server's message and closes
 * only on success. Subclasses pass a different code and title through the protected constructor.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using InventoryLib;
using InventoryLib.web;

namespace InventoryUi
{
    /// <summary>
    /// 注册帐号：手机号、两次密码，提交给服务器并显示服务器的回答
    /// </summary>
    public class RegisterFormP : Form
    {
        private string _code;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tb_phone;
        private System.Windows.Forms.TextBox tb_password;
        private System.Windows.Forms.TextBox tb_password2;
        private System.Windows.Forms.Button bt_ok;

        public RegisterFormP() : this("register", "注册帐号")
        {
        }

        protected RegisterFormP(string code, string title)
        {
            InitializeComponent();
            _code = code;
            // The title also serves as the button text and as the caption of every message box.
            this.Text = title;
            this.bt_ok.Text = title;
        }

        private void bt_ok_Click(object sender, EventArgs e)
        {
            string phone = tb_phone.Text.Trim();
            string password = tb_password.Text.Trim();
            // Both values are trimmed first, so input of only spaces counts as empty.
            if (phone.Length == 0 || password.Length == 0)
            {
                MessageBox.Show("帐号和密码不能为空", this.Text);
                return;
            }
            if (password != tb_password2.Text.Trim())
            {
                MessageBox.Show("两次输入的密码不一样", this.Text);
                return;
            }
            string send = "code=" + _code + "&phone=" + Uri.EscapeDataString(phone) + "&password=" + Uri.EscapeDataString(password);
            string result = new WebBlockTask().Do(GlobalVar.weburl_connectpermission, send);
            try
            {
                JObject jo = JObject.Parse(result);
                // The message is shown before state is checked, so a failure also shows the
                // server's text; a reply that isn't JSON or lacks message or state falls into the
                // catch.
                MessageBox.Show(jo["message"].ToString(), this.Text);
                if (jo["state"].ToString() == "success")
                {
                    this.Close();
                }
            }
            catch
            {
                MessageBox.Show("网络访问失败?", this.Text);
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_phone = new System.Windows.Forms.TextBox();
            this.tb_password = new System.Windows.Forms.TextBox();
            this.tb_password2 = new System.Windows.Forms.TextBox();
            this.bt_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(20, 23);
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "手机号";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(20, 63);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "密码";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(20, 103);
            this.label3.Size = new System.Drawing.Size(70, 20);
            this.label3.Text = "确认密码";
            // 
            // tb_phone
            // 
            this.tb_phone.Location = new System.Drawing.Point(95, 20);
            this.tb_phone.Name = "tb_phone";
            this.tb_phone.Size = new System.Drawing.Size(200, 21);
            // 
            // tb_password
            // 
            this.tb_password.Location = new System.Drawing.Point(95, 60);
            this.tb_password.Name = "tb_password";
            this.tb_password.PasswordChar = '*';
            this.tb_password.Size = new System.Drawing.Size(200, 21);
            // 
            // tb_password2
            // 
            this.tb_password2.Location = new System.Drawing.Point(95, 100);
            this.tb_password2.Name = "tb_password2";
            this.tb_password2.PasswordChar = '*';
            this.tb_password2.Size = new System.Drawing.Size(200, 21);
            // 
            // bt_ok
            // 
            this.bt_ok.BackColor = System.Drawing.Color.SteelBlue;
            this.bt_ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_ok.ForeColor = System.Drawing.Color.White;
            this.bt_ok.Location = new System.Drawing.Point(110, 140);
            this.bt_ok.Name = "bt_ok";
            this.bt_ok.Size = new System.Drawing.Size(100, 32);
            this.bt_ok.UseVisualStyleBackColor = false;
            this.bt_ok.Click += new System.EventHandler(this.bt_ok_Click);
            // 
            // RegisterFormP
            // 
            this.AcceptButton = this.bt_ok;
            this.ClientSize = new System.Drawing.Size(320, 190);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tb_phone);
            this.Controls.Add(this.tb_password);
            this.Controls.Add(this.tb_password2);
            this.Controls.Add(this.bt_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegisterFormP";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
