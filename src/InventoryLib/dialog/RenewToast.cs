/*
 * Shows how many days of use remain, offering admins an immediate renewal and telling others to
 * ask one; OK and Cancel, also Enter and Esc, close it with the matching DialogResult.
 */
using System.Windows.Forms;

namespace InventoryLib.dialog
{
    /// <summary>
    /// 使用期限将到的提示；确定表示立即续费
    /// </summary>
    public class RenewToast : Form
    {
        private System.Windows.Forms.Label label_info;
        private System.Windows.Forms.Button bt_ok;
        private System.Windows.Forms.Button bt_cancel;

        public RenewToast(int leftdays, bool isadmin)
        {
            InitializeComponent();
            label_info.Text = "使用期限还剩 " + leftdays + " 天，" + (isadmin ? "是否立即续费？" : "请联系管理员续费。");
        }

        private void InitializeComponent()
        {
            this.label_info = new System.Windows.Forms.Label();
            this.bt_ok = new System.Windows.Forms.Button();
            this.bt_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_info
            // 
            this.label_info.Font = new System.Drawing.Font("宋体", 11F);
            this.label_info.Location = new System.Drawing.Point(12, 15);
            this.label_info.Name = "label_info";
            this.label_info.Size = new System.Drawing.Size(296, 50);
            this.label_info.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bt_ok
            // 
            this.bt_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_ok.Location = new System.Drawing.Point(60, 80);
            this.bt_ok.Name = "bt_ok";
            this.bt_ok.Size = new System.Drawing.Size(90, 30);
            this.bt_ok.Text = "立即续费";
            // 
            // bt_cancel
            // 
            this.bt_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_cancel.Location = new System.Drawing.Point(170, 80);
            this.bt_cancel.Name = "bt_cancel";
            this.bt_cancel.Size = new System.Drawing.Size(90, 30);
            this.bt_cancel.Text = "以后再说";
            // 
            // RenewToast
            // 
            this.AcceptButton = this.bt_ok;
            this.CancelButton = this.bt_cancel;
            this.ClientSize = new System.Drawing.Size(320, 125);
            this.Controls.Add(this.label_info);
            this.Controls.Add(this.bt_ok);
            this.Controls.Add(this.bt_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenewToast";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "续费提示";
            this.ResumeLayout(false);
        }
    }
}
