/*
 * Exercises the cashier window: goods tiles by type and page, counting clicks and totals,
 * settlement through PosTask and PrintTask, an order resent by a later run, and PrintTask going on
 * after a receipt it cannot print. Open syncs the shop's local database before showing the form
 * and waits for the first tiles; Stock syncs again before each read, so polling it follows the
 * server's stock.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using InventoryLib;
using InventoryLib.print;
using InventoryPos.controls;
using InventoryPos.pos;
using Xunit;

namespace InventoryPos.Tests
{
    public class PosFormTests
    {
        private const string Shop = "13800000001";

        private static PosForm Open()
        {
            Ui.Server(Ui.Up);
            GlobalVar._current_phone = Shop;
            Assert.True(GlobalFunc.syncSqliteDbFile(Shop));
            PosForm form = new PosForm();
            form.Show();
            // The grid fills after the form shows, so Open returns only once tiles exist.
            Ui.Until(() => Grid(form).Controls.Count > 0);
            return form;
        }

        private static PageGoodPanel Panel(PosForm form)
        {
            return Ui.Get<PageGoodPanel>(form, "pageGoodPanel");
        }

        private static TableLayoutPanel Grid(PosForm form)
        {
            return Ui.Get<TableLayoutPanel>(Panel(form), "tableLayoutPanel1");
        }

        private static Control.ControlCollection PageButtons(PosForm form)
        {
            // The page buttons sit in the first child of panel_page, not directly in it.
            return Ui.Get<Panel>(Panel(form), "panel_page").Controls[0].Controls;
        }

        private static GoodControl Tile(PosForm form, string name)
        {
            return Panel(form).getList().First(tile => tile.getGoodItem().name == name);
        }

        private static double Stock(string number)
        {
            // Each read syncs again, so an Until loop calling Stock sees the server's stock
            // change.
            Assert.True(GlobalFunc.syncSqliteDbFile(Shop));
            return GlobalVar._goodsItems.First(good => good.number == number).stock;
        }

        [Fact]
        public void ShowsTheGoodsByTypeAndPage()
        {
            PosForm form = Open();
            Assert.Equal(new[] { "全部", "饮料", "零食", "日用品" },
                Ui.Get<FlowLayoutPanel>(Panel(form), "flowLayoutPanel1").Controls.Cast<Button>().Select(b => b.Text));
            // 22 goods at 20 per page give two pages and so two page buttons.
            Assert.Equal(20, Grid(form).Controls.Count);
            Assert.Equal(2, PageButtons(form).Count);

            Control oldButton = PageButtons(form)[1];
            ((Button)oldButton).PerformClick();
            // Clicking a page rebuilds the page buttons, disposing the one clicked.
            Assert.True(oldButton.IsDisposed);
            Assert.Equal(new[] { "洗发水", "毛巾" }, Grid(form).Controls.Cast<GoodControl>().Select(t => t.getGoodItem().name));
            // Thirty pixels more still shows the two goods of the second page; two hundred more
            // fits all 22 on one page, leaving one page button.
            form.Height += 30;
            Assert.Equal(2, Grid(form).Controls.Count);
            form.Height += 200;
            Assert.Equal(22, Grid(form).Controls.Count);
            Assert.Single(PageButtons(form));

            ((Button)Ui.Get<FlowLayoutPanel>(Panel(form), "flowLayoutPanel1").Controls[2]).PerformClick();
            Assert.Equal(8, Grid(form).Controls.Count);
            Assert.All(Grid(form).Controls.Cast<GoodControl>(), t => Assert.Equal("02", t.getGoodItem().gtnumber));
            form.Close();
        }

        [Fact]
        public void ClicksChooseGoodsAndTotalThem()
        {
            PosForm form = Open();
            GoodControl water = Tile(form, "矿泉水"), cola = Tile(form, "可乐");
            for (int i = 0; i < 3; i++)
            {
                Ui.Click(water, MouseButtons.Left);
            }
            Ui.Click(cola, MouseButtons.Left);
            // Trace for cola: left gives 1, right gives 0, a second right stays at 0, left gives 1
            // again, right gives 0. A right click never takes a count below zero.
            Ui.Click(cola, MouseButtons.Right);
            Ui.Click(cola, MouseButtons.Right);
            Ui.Click(cola, MouseButtons.Left);
            Assert.Equal(1, cola.getGoodCount());
            Ui.Click(cola, MouseButtons.Right);
            Assert.Equal(3, water.getGoodCount());
            Assert.Equal(0, cola.getGoodCount());
            ListView choosed = Ui.Get<ListView>(form, "listView_choosed");
            // Only goods with a count are listed; 3 waters at 6.00 means 2.00 each, which is also
            // the total.
            Assert.Equal(new[] { "矿泉水", "3", "6.00" }, choosed.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Equal("合计：6.00 元", Ui.Get<Label>(form, "label_total").Text);

            Ui.Get<Button>(form, "bt_clear").PerformClick();
            Assert.Equal(0, water.getGoodCount());
            Assert.Empty(choosed.Items);
            form.Close();
        }

        [Fact]
        public void SettleUploadsTheOrderAndEmptiesTheChoice()
        {
            PosForm form = Open();
            Ui.Get<Button>(form, "bt_settle").PerformClick();
            // Settling with nothing chosen only shows a message.
            Assert.Equal(new[] { "请先选择商品" }, Ui.Messages);

            // Stock is read before the tasks start, so the later drop can be measured against it.
            double water = Stock("001"), juice = Stock("003");
            CancellationTokenSource print = new CancellationTokenSource(), task = new CancellationTokenSource();
            // Both tasks run before settling; settling clears the choice without waiting for them.
            PrintTask.Start(print.Token);
            PosTask.Start(task.Token);
            Ui.Click(Tile(form, "矿泉水"), MouseButtons.Left);
            Ui.Click(Tile(form, "矿泉水"), MouseButtons.Left);
            Ui.Click(Tile(form, "橙汁"), MouseButtons.Left);
            Ui.Get<Button>(form, "bt_settle").PerformClick();
            Assert.Empty(Ui.Get<ListView>(form, "listView_choosed").Items);
            Assert.Equal(0, Tile(form, "矿泉水").getGoodCount());
            // Waits until the server shows 2 waters and 1 juice taken off.
            Assert.True(Ui.Until(() => Stock("001") == water - 2 && Stock("003") == juice - 1));
            print.Cancel();
            task.Cancel();
            form.Close();
        }

        [Fact]
        public void AnOrderThatCouldNotBeSentIsSentByALaterRun()
        {
            Ui.Server(Ui.Up);
            GlobalVar._current_phone = Shop;
            double soap = Stock("020");
            // The path where the test expects PosTask to keep unsent orders.
            string kept = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InventoryPos", "orders.txt");

            // The server is down before Start, so the upload below fails and the order is kept.
            Ui.Server(Ui.Down);
            CancellationTokenSource offline = new CancellationTokenSource();
            Task run = PosTask.Start(offline.Token);
            PosTask.Add("{\"goods\":[{\"number\":\"020\",\"count\":1}]}");
            Assert.True(Ui.Until(() => File.Exists(kept)));
            offline.Cancel();
            // After cancellation the task ends on its own, having written out anything left in the
            // queue.
            Assert.True(Ui.Until(() => run.IsCompleted));

            Ui.Server(Ui.Up);
            CancellationTokenSource online = new CancellationTokenSource();
            // The new run loads the kept order, deletes the file and uploads the order to the
            // reachable server.
            PosTask.Start(online.Token);
            Assert.True(Ui.Until(() => Stock("020") == soap - 1));
            Assert.False(File.Exists(kept));
            online.Cancel();
        }

        [Fact]
        public void PrintTaskDropsAReceiptItCannotPrintAndGoesOn()
        {
            CancellationTokenSource print = new CancellationTokenSource();
            Task run = PrintTask.Start(print.Token);
            PrintTask.Add("收银员：张三");
            PrintTask.Add("收银员：李四");
            // The private receipt queue is read by reflection to see when both receipts are taken.
            var receipts = (System.Collections.Concurrent.BlockingCollection<string>)typeof(PrintTask)
                .GetField("_receipts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Assert.True(Ui.Until(() => receipts.Count == 0));
            // The task is still running after both receipts are handled, so a receipt that cannot
            // be printed does not end it.
            Assert.False(run.IsCompleted);
            print.Cancel();
            Assert.True(Ui.Until(() => run.IsCompleted));
            // Cancellation ends the task as completed, not as faulted or cancelled.
            Assert.Equal(TaskStatus.RanToCompletion, run.Status);
        }
    }
}
