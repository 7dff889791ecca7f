/*
 * Queues receipt text from any thread and prints it on one background task started by Start, one
 * receipt at a time in the order added, until the token is cancelled. Receipts added before Start
 * wait in the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using System.Threading.Tasks;

namespace InventoryLib.print
{
    /// <summary>
    /// 小票打印：在后台依次用默认打印机打印交给它的小票
    /// </summary>
    public static class PrintTask
    {
        private static BlockingCollection<string> _receipts = new BlockingCollection<string>();

        public static void Add(string receipt)
        {
            _receipts.Add(receipt);
        }

        public static Task Start(CancellationToken token)
        {
            return Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        // Take blocks while the queue is empty and throws
                        // OperationCanceledException on cancel, which ends the loop and completes
                        // the task normally.
                        print(_receipts.Take(token));
                    }
                }
                catch (OperationCanceledException)
                {
                }
            });
        }

        private static void print(string receipt)
        {
            try
            {
                using (PrintDocument document = new PrintDocument())
                using (Font font = new Font("宋体", 9))
                {
                    // Print runs synchronously, so the handler uses the font before the using
                    // blocks dispose of it; the whole text is drawn on a single page.
                    document.PrintPage += (sender, e) => e.Graphics.DrawString(receipt, font, Brushes.Black, 10, 10);
                    document.Print();
                }
            }
            catch
            {
                // 打印不了的小票丢弃，销售照常有效
            }
        }
    }
}
