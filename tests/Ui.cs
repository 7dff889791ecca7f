using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using InventoryLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InventoryPos.Tests
{
    /// <summary>
    /// Drives the program's windows on the test's thread: pumps its messages, closes each message
    /// box (keeping its text) and hands every other dialog to OnDialog.
    /// </summary>
    public static class Ui
    {
        public static readonly string Up = GlobalVar.weburl_welcomepage.Replace("welcome", "");
        public const string Down = "http://127.0.0.1:9/";
        public static List<string> Messages = new List<string>();
        public static Action<Form> OnDialog;
        private static HashSet<Form> seen = new HashSet<Form>();
        private static System.Windows.Forms.Timer timer;

        /// <summary>Points the program at the stand-in, or at a port where nothing answers.</summary>
        public static void Server(string web)
        {
            GlobalVar.weburl_welcomepage = web + "welcome";
            GlobalVar.weburl_connectpermission = web + "permission";
            GlobalVar._weburl_address = web + "data";
            Messages.Clear();
            OnDialog = form => form.Close();
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) => Watch();
                timer.Start();
            }
        }

        private static void Watch()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
            {
                // Mono fails to finalize a dialog that has an owner once the test domain unloads.
                GC.SuppressFinalize(form);
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(form));
                    form.BeginInvoke((Action)form.Close);
                }
                else
                {
                    form.BeginInvoke(OnDialog, form);
                }
            }
        }

        public static bool Until(Func<bool> done, int ms = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        public static T Get<T>(object owner, string field)
        {
            Type type = owner.GetType();
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>A left or right click on a control, as the mouse gives it.</summary>
        public static void Click(Control control, MouseButtons button)
        {
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, 5, 5, 0) });
        }
    }
}
