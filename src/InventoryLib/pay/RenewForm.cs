/*
 * When the button is clicked, posts a renewal request for the given account and type to the
 * permission server, blocking the UI thread until the reply arrives. It then shows a message
 * chosen by the reply's state field.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using InventoryLib.web;

namespace InventoryLib.pay
{
    /// <summary>
    /// 帐号续费：向服务器提交续费并显示服务器的回答
    /// </summary>
    public class RenewForm : Form
    {
        private string _phone;
        private int _type;

        private System.Windows.Forms.Label label_info;
        private System.Windows.Forms.Button bt_renew;

        public RenewForm(string phone, int type)
        {
            InitializeComponent();
            _phone = phone;
            _type = type;
            label_info.Text = "帐号 " + phone + " 的使用期限已到，请续费后使用。";
        }

        private void bt_renew_Click(object sender, EventArgs e)
        {
            string send = "code=renew&phone=" + Uri.EscapeDataString(_phone) + "&type=" + _type;
            string result = new WebBlockTask().Do(GlobalVar.weburl_connectpermission, send);
            string state = "";
            try
            {
                // A reply that is empty, isn't JSON or has no state field throws here and leaves
                // state empty, which falls through to the network-failure text.
                state = JObject.Parse(result)["state"].ToString();
            }
            catch
            {
            }
            if (state == "success")
            {
                label_info.Text = "续费成功，请重新登录。";
            }
            else if (state == "unpaid")
            {
                label_info.Text = "尚未支付，续费没有完成。";
            }
            else
            {
                label_info.Text = "网络访问失败?";
            }
        }

        private void InitializeComponent()
        {
            this.label_info = new System.Windows.Forms.Label();
            this.bt_renew = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_info
            // 
            this.label_info.Font = new System.Drawing.Font("宋体", 11F);
            this.label_info.Location = new System.Drawing.Point(12, 15);
            this.label_info.Name = "label_info";
            this.label_info.Size = new System.Drawing.Size(336, 60);
            this.label_info.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bt_renew
            // 
            this.bt_renew.BackColor = System.Drawing.Color.SteelBlue;
            this.bt_renew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_renew.ForeColor = System.Drawing.Color.White;
            this.bt_renew.Location = new System.Drawing.Point(130, 90);
            this.bt_renew.Name = "bt_renew";
            this.bt_renew.Size = new System.Drawing.Size(100, 34);
            this.bt_renew.Text = "续费";
            this.bt_renew.UseVisualStyleBackColor = false;
            this.bt_renew.Click += new System.EventHandler(this.bt_renew_Click);
            // 
            // RenewForm
            // 
            this.ClientSize = new System.Drawing.Size(360, 140);
            this.Controls.Add(this.label_info);
            this.Controls.Add(this.bt_renew);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "帐号续费";
            this.ResumeLayout(false);
        }
    }
}
