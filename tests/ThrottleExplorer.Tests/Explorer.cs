using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ThrottleExplorer.Visual;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThrottleExplorer.Tests
{
    /// <summary>
    /// The program's own form, driven through its own mouse handlers on one UI thread, with a
    /// folder made for the test.
    /// </summary>
    class Explorer : ThrottleExplorerMain
    {
        static Control invoker;

        /// <summary>
        /// Where the stand-in for xdg-open, the system's handler, writes the file it was given.
        /// </summary>
        public static readonly string Opened = Path.Combine(Path.GetTempPath(), "te-opened");

        static Explorer()
        {
            string bin = Path.Combine(Path.GetTempPath(), "te-bin");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + Opened + "\n");
            Process.Start("chmod", "+x " + bin + "/xdg-open").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "te-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs body on the UI thread with a shown form, then closes it and removes its folder.
        /// </summary>
        public static void Run(Action<Explorer> body)
        {
            if (invoker == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread ui = new Thread(delegate ()
                {
                    invoker = new Control();
                    invoker.CreateControl();
                    ready.Set();
                    Application.Run();
                });
                ui.IsBackground = true;
                ui.Start();
                ready.WaitOne();
            }
            Exception error = null;
            invoker.Invoke((MethodInvoker)delegate
            {
                // A new start of the program: nothing copied, the first ordering.
                Controler.Instance.copyfile = null;
                Controler.Instance.Ordering = Model.Group.Kind.Alphabetical;
                Util.GlobalSettings.Favorites = new List<string>();
                Explorer x = new Explorer();
                try
                {
                    Directory.CreateDirectory(x.Folder);
                    x.Show();
                    x.Pump(200);
                    body(x);
                }
                catch (Exception e) { error = e; }
                x.Close();
                x.Dispose();
                if (Directory.Exists(x.Folder)) Directory.Delete(x.Folder, true);
            });
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public void Pump(int ms = 60)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end);
        }

        public string Make(string name, string content = "x")
        {
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (content != null) File.WriteAllText(path, content);
            else Directory.CreateDirectory(path);
            return path;
        }

        public void Open(string path)
        {
            Controler.Instance.LoadFolder(path);
            Pump();
        }

        static MouseEventArgs At(Point p) { return new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0); }
        public void Down(Point p) { OnMouseDown(At(p)); }
        public void MoveTo(Point p) { OnMouseMove(At(p)); }
        public void Up(Point p) { OnMouseUp(At(p)); Pump(); }
        public void Tap(Point p) { Down(p); Up(p); }
        public void Hold(Point p) { Down(p); Pump(1300); Up(p); }

        /// <summary>
        /// Rows as the list shows them: ungrouped rows, then the rows of expanded groups.
        /// </summary>
        public List<Visual.Layers.Scrollable.Item> Rows()
        {
            return new List<Visual.Layers.Scrollable.Item>(FilesLayer.Rows(false));
        }

        public List<string> Names()
        {
            return Rows().ConvertAll(r => r.Text);
        }

        public Point Row(string text)
        {
            Visual.Layers.Scrollable.Item row = Rows().Find(r => r.Text == text);
            Rectangle r0 = row.Rectangle;
            return new Point(r0.Left + r0.Width / 2, r0.Top + r0.Height / 2);
        }

        public static Point Center(Drawer d)
        {
            return new Point(d.Left + d.Width / 2, d.Top + d.Height / 2);
        }

        /// <summary>
        /// Entries of the menu open now: a bar's menu, the file menu or a drawer's own list.
        /// </summary>
        public List<Drawer> OpenItems()
        {
            Visual.Item open = Visual.Layers.Menu.Instance.SelectedItem ?? ToolsLayer.SelectedItem;
            return open is DrawerGroup ? ((DrawerGroup)open).Items : ((Drawer)open).Items;
        }

        /// <summary>
        /// Taps a button of a bar, then the entry of the menu it opened.
        /// </summary>
        public void Choose(Drawer button, string entry)
        {
            Tap(Center(button));
            Choose(entry);
        }

        public void Choose(string entry)
        {
            Tap(Center(Entry(OpenItems(), entry)));
        }

        /// <summary>
        /// An entry of an open menu, placed by the menu's last paint.
        /// </summary>
        public Drawer Entry(List<Drawer> items, string text)
        {
            Refresh();
            Pump();
            return items.Find(d => d.Text == text);
        }

        /// <summary>
        /// Has act answer the next dialog the program shows.
        /// </summary>
        public static void Answer(Action<Form> act)
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 100;
            t.Tick += delegate
            {
                foreach (Form f in new ArrayList(Application.OpenForms))
                    if (!(f is Explorer) && f.Visible)
                    {
                        t.Stop();
                        act(f);
                        return;
                    }
            };
            t.Start();
        }

        public static void Press(Form f, string button)
        {
            foreach (Control c in new ArrayList(f.Controls))
                if (c is Button && c.Text.Replace("&", "") == button) ((Button)c).PerformClick();
        }

        /// <summary>
        /// Types into the text box of an input dialog and confirms it.
        /// </summary>
        public static void Type(Form f, string text)
        {
            foreach (Control c in f.Controls)
                if (c is TextBox) c.Text = text;
            Press(f, "OK");
        }

        /// <summary>
        /// Pumps events until done holds, for at most five seconds.
        /// </summary>
        public bool Wait(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < end) Pump(20);
            return done();
        }

        public static string MessageText(Form f)
        {
            return (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }
    }
}
