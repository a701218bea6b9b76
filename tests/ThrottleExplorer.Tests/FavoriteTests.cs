/*
 * Drives the favourites menu, the tools menu entries Remove favorite, About and Exit, and a drag
 * from the top bar, each in a fresh Explorer. Favourite tests check both GlobalSettings.Favorites
 * in memory and the copy written to global.ini; the drag test asks the X window manager for the
 * window's state.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ThrottleExplorer.Core;
using ThrottleExplorer.Util;
using ThrottleExplorer.Visual;
using Xunit;

namespace ThrottleExplorer.Tests
{
    public class FavoriteTests
    {
        /// <summary>
        /// The second drawer on the left of the bottom bar, used as the menu that Choose opens.
        /// </summary>
        static Drawer Tools(Explorer x) { return x.ToolsLayer.bottom.Left[1]; }

        static string Ini()
        {
            // The ini file is read as UTF-16, the encoding it must be written in for these checks
            // to match.
            return File.ReadAllText(Path.Combine(GlobalSettings.lpath, "global.ini"), Encoding.Unicode);
        }

        /// <summary>
        /// Opens the favourites menu and taps a part of one of its rows.
        /// </summary>
        static void Favorite(Explorer x, int row, bool button)
        {
            // Opens the menu from the first drawer on the left of the bottom bar, then refreshes
            // and pumps messages so the rows are sized and placed before their centres are used.
            x.Tap(Explorer.Center(x.ToolsLayer.bottom.Left[0]));
            x.Refresh();
            x.Pump();
            // Each favourites row is a DrawerBarExt: the left item is the name, the right item its
            // button.
            DrawerBarExt r = (DrawerBarExt)x.ToolsLayer.Favorites.Items[row];
            x.Tap(Explorer.Center(button ? r.ItemsRight[0] : r.ItemsLeft[0]));
        }

        [Fact]
        public void FavouritesAreAddedOnceOpenedRemovedAndSaved()
        {
            Explorer.Run(x =>
            {
                string fav = x.Make("Fav", null);
                x.Open(fav);
                // With no favourites yet, row 0 is the only row; after tapping its left part and
                // then its button, the opened folder is the one favourite, saved as index 0.
                Favorite(x, 0, false);
                Favorite(x, 0, true);
                Assert.Equal(new List<string> { fav }, GlobalSettings.Favorites);
                Assert.Contains("Favorites.0=" + fav, Ini());
                x.Open(x.Folder);
                // Row 1 is the first favourite; tapping its name opens that folder, tapping its
                // button removes it and leaves only row 0.
                Favorite(x, 1, false);
                Assert.Equal(fav, Controler.Instance.CurrentFolder.Path);
                Assert.Equal("Fav", ((DrawerBarExt)x.ToolsLayer.Favorites.Items[1]).ItemsLeft[0].Text);
                Favorite(x, 1, true);
                Assert.Empty(GlobalSettings.Favorites);
                Assert.Single(x.ToolsLayer.Favorites.Items);
            });
        }

        [Fact]
        public void RemoveFavoriteDialogRemovesTheChosenOneCancelNone()
        {
            Explorer.Run(x =>
            {
                // Set directly in memory, so the dialog below lists exactly these three.
                GlobalSettings.Favorites = new List<string> { "/a", "/b", "/c" };
                x.Open(x.Folder);
                // Closing the dialog through its first menu item must remove nothing.
                Explorer.Answer(f => f.Menu.MenuItems[0].PerformClick());
                x.Choose(Tools(x), "Remove favorite");
                Assert.Equal(3, GlobalSettings.Favorites.Count);
                List<object> listed = null;
                Explorer.Answer(f =>
                {
                    ListBox list = (ListBox)f.Controls[0];
                    // Captures the listed entries before choosing the second one and closing the
                    // form.
                    listed = new List<object>(list.Items.Cast());
                    list.SelectedIndex = 1;
                    f.Close();
                });
                x.Choose(Tools(x), "Remove favorite");
                Assert.Equal(new List<object> { "/a", "/b", "/c" }, listed);
                Assert.Equal(new List<string> { "/a", "/c" }, GlobalSettings.Favorites);
                // Saving renumbers the rest from 0 and leaves no stale index 2 behind.
                Assert.Contains("Favorites.1=/c", Ini());
                Assert.DoesNotContain("Favorites.2", Ini());
            });
        }

        [Fact]
        public void AboutShowsTheNameAndVersion()
        {
            Explorer.Run(x =>
            {
                string text = null;
                Explorer.Answer(f => { text = Explorer.MessageText(f); Explorer.Press(f, "OK"); });
                x.Choose(Tools(x), "About");
                // Expects the name and version separated by one space, as About builds it.
                Assert.Equal("ThrottleExplorer 1.0.0.0", text);
            });
        }

        [Fact]
        public void ExitClosesTheProgram()
        {
            Explorer.Run(x =>
            {
                x.Choose(Tools(x), "Exit");
                // Exit disposes the main form.
                Assert.True(x.IsDisposed);
            });
        }

        [Fact]
        public void ALongDragFromTheTopBarMinimizes()
        {
            Explorer.Run(x =>
            {
                x.Open(x.Make("M", null));
                // A downward drag from height 10 to 200 must not minimise; one to 300 must.
                x.Down(new System.Drawing.Point(150, 10));
                x.Up(new System.Drawing.Point(150, 200));
                // Pumps messages so the window manager has time to apply any state change before
                // it is queried.
                x.Pump(300);
                // "Iconic" in xprop's WM_STATE output marks a minimised window.
                Assert.DoesNotContain("Iconic", WindowState(x));
                x.Down(new System.Drawing.Point(150, 10));
                x.Up(new System.Drawing.Point(150, 300));
                x.Pump(500);
                Assert.Contains("Iconic", WindowState(x));
            });
        }

        /// <summary>
        /// Runs a program with its output redirected, reads all of it and waits for the program to
        /// exit.
        /// </summary>
        static string Output(string program, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process p = Process.Start(info);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>
        /// The window manager's WM_STATE of the form's top-level X window.
        /// </summary>
        static string WindowState(Form f)
        {
            // Takes the id after "Parent window id:" in xwininfo's output for the form's window
            // and asks xprop for that window's WM_STATE.
            string parent = Regex.Match(Output("xwininfo", "-children -id " + f.Handle), "Parent window id: (0x[0-9a-f]+)").Groups[1].Value;
            return Output("xprop", "-id " + parent + " WM_STATE");
        }
    }

    static class ListExtensions
    {
        /// <summary>
        /// Yields each list item as an object so a List&lt;object&gt; can be built from them.
        /// </summary>
        public static IEnumerable<object> Cast(this ListBox.ObjectCollection items)
        {
            foreach (object o in items) yield return o;
        }
    }
}
