/*
 * Runs the checkout screen. Clicks on goods in the left panel raise or lower a count for each
 * item, and after every change the right-hand list and total are rebuilt from those counts.
 * Settling hands the sale to PosTask as JSON and the receipt text to PrintTask, then clears
 * everything. Counts live in _choosed, keyed by the GoodsItem objects themselves, and showChoosed
 * recomputes _total on each run, so change them only through these methods to keep them in step
 * with the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using InventoryLib;
using InventoryLib.print;
using InventoryLib.utils.Structs;
using InventoryPos.controls;

namespace InventoryPos.pos
{
    /// <summary>
    /// 收银界面：左边选商品，右边是已选商品、合计、结算和清空
    /// </summary>
    public class PosForm : Form
    {
        /// <summary>
        /// Items lowered to 0 stay as keys but are skipped when listing and settling.
        /// </summary>
        private Dictionary<GoodsItem, double> _choosed = new Dictionary<GoodsItem, double>();
        private double _total = 0;

        private PageGoodPanel pageGoodPanel;
        private System.Windows.Forms.Panel panel_right;
        private System.Windows.Forms.ListView listView_choosed;
        private System.Windows.Forms.Label label_total;
        private System.Windows.Forms.Button bt_settle;
        private System.Windows.Forms.Button bt_clear;

        public PosForm()
        {
            InitializeComponent();
            this.Text = "收银 - " + GlobalVar._staff_name;
            pageGoodPanel.Build();
            foreach (GoodControl gc in pageGoodPanel.getList())
            {
                gc.OnChoose += new GoodControl.sigChooseHandle(goodControl_OnChoose);
            }
            showChoosed();
        }

        private void goodControl_OnChoose(object sender, bool leftorright)
        {
            GoodsItem item = (GoodsItem)sender;
            double count;
            // TryGetValue leaves count at 0 for an item not chosen yet, so a first right click
            // stores 0.
            _choosed.TryGetValue(item, out count);
            // 左键加一个，右键减一个，不少于 0
            count = leftorright ? count + 1 : Math.Max(0, count - 1);
            _choosed[item] = count;
            pageGoodPanel.updateChooseCount(item.number, count);
            showChoosed();
        }

        private void showChoosed()
        {
            listView_choosed.Items.Clear();
            _total = 0;
            foreach (KeyValuePair<GoodsItem, double> kv in _choosed)
            {
                if (kv.Value > 0)
                {
                    // For example, 3 at a retail price of 2.5 shows 7.50 in the list and adds 7.5
                    // to the total.
                    double amount = kv.Value * kv.Key.retailprice;
                    listView_choosed.Items.Add(new ListViewItem(new string[] { kv.Key.name, kv.Value.ToString(), amount.ToString("0.00") }));
                    _total += amount;
                }
            }
            label_total.Text = "合计：" + _total.ToString("0.00") + " 元";
        }

        public void unChooseAll()
        {
            pageGoodPanel.unChooseAll();
            _choosed.Clear();
            showChoosed();
        }

        private void bt_settle_Click(object sender, EventArgs e)
        {
            // The list holds only items with a count above 0, so this catches both nothing chosen
            // and everything lowered back to 0.
            if (listView_choosed.Items.Count == 0)
            {
                MessageBox.Show("请先选择商品", "结算", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            StringBuilder receipt = new StringBuilder();
            receipt.AppendLine("时间：" + time);
            receipt.AppendLine("收银员：" + GlobalVar._staff_name);
            List<object> goods = new List<object>();
            foreach (KeyValuePair<GoodsItem, double> kv in _choosed)
            {
                if (kv.Value > 0)
                {
                    goods.Add(new { number = kv.Key.number, name = kv.Key.name, count = kv.Value, price = kv.Key.retailprice });
                    receipt.AppendLine(kv.Key.name + " x" + kv.Value + "  " + (kv.Value * kv.Key.retailprice).ToString("0.00"));
                }
            }
            receipt.AppendLine(label_total.Text);
            // The total is rounded to two places to match the printed figure; both queues are
            // filled before unChooseAll, which also resets the counts shown on the goods panel.
            PosTask.Add(JsonConvert.SerializeObject(new { goods = goods, total = Math.Round(_total, 2), staff = GlobalVar._staff_phone, time = time }));
            PrintTask.Add(receipt.ToString());
            unChooseAll();
        }

        private void bt_clear_Click(object sender, EventArgs e)
        {
            unChooseAll();
        }

        private void InitializeComponent()
        {
            this.pageGoodPanel = new PageGoodPanel();
            this.panel_right = new System.Windows.Forms.Panel();
            this.listView_choosed = new System.Windows.Forms.ListView();
            this.label_total = new System.Windows.Forms.Label();
            this.bt_settle = new System.Windows.Forms.Button();
            this.bt_clear = new System.Windows.Forms.Button();
            this.panel_right.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageGoodPanel
            // 
            this.pageGoodPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageGoodPanel.Name = "pageGoodPanel";
            // 
            // listView_choosed
            // 
            this.listView_choosed.Columns.Add("商品", 140);
            this.listView_choosed.Columns.Add("数量", 60);
            this.listView_choosed.Columns.Add("金额", 80);
            this.listView_choosed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_choosed.Font = new System.Drawing.Font("宋体", 11F);
            this.listView_choosed.FullRowSelect = true;
            this.listView_choosed.Name = "listView_choosed";
            this.listView_choosed.View = System.Windows.Forms.View.Details;
            // 
            // label_total
            // 
            this.label_total.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label_total.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold);
            this.label_total.ForeColor = System.Drawing.Color.Yellow;
            this.label_total.Name = "label_total";
            this.label_total.Size = new System.Drawing.Size(300, 50);
            this.label_total.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bt_settle
            // 
            this.bt_settle.BackColor = System.Drawing.Color.SteelBlue;
            this.bt_settle.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bt_settle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_settle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold);
            this.bt_settle.ForeColor = System.Drawing.Color.White;
            this.bt_settle.Name = "bt_settle";
            this.bt_settle.Size = new System.Drawing.Size(300, 50);
            this.bt_settle.Text = "结算";
            this.bt_settle.UseVisualStyleBackColor = false;
            this.bt_settle.Click += new System.EventHandler(this.bt_settle_Click);
            // 
            // bt_clear
            // 
            this.bt_clear.BackColor = System.Drawing.Color.DarkRed;
            this.bt_clear.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bt_clear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_clear.ForeColor = System.Drawing.Color.White;
            this.bt_clear.Name = "bt_clear";
            this.bt_clear.Size = new System.Drawing.Size(300, 36);
            this.bt_clear.Text = "清空";
            this.bt_clear.UseVisualStyleBackColor = false;
            this.bt_clear.Click += new System.EventHandler(this.bt_clear_Click);
            // 
            // panel_right
            // 
            this.panel_right.Controls.Add(this.listView_choosed);
            this.panel_right.Controls.Add(this.label_total);
            this.panel_right.Controls.Add(this.bt_clear);
            this.panel_right.Controls.Add(this.bt_settle);
            this.panel_right.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_right.Name = "panel_right";
            this.panel_right.Size = new System.Drawing.Size(300, 450);
            // 
            // PosForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = GlobalVar.mainbgcolor;
            this.ClientSize = new System.Drawing.Size(1000, 450);
            this.Controls.Add(this.pageGoodPanel);
            this.Controls.Add(this.panel_right);
            this.Name = "PosForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panel_right.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
