/*
 * Drives the explorer through Explorer.Run, which hands each test a helper x that creates entries
 * under x.Folder, opens folders and simulates touches (Down, MoveTo, Up, Tap, Hold) on the files
 * and tools layers. Each test builds a small folder tree, opens it, acts on the list and checks
 * the result: scrolling and its limits, collapsing groups, sort groups, row descriptions, the
 * folder bar and the popup menu. Controler.Instance holds the current folder and ordering, which
 * several assertions read after navigating.
 */
using System;
using System.Drawing;
using System.IO;
using ThrottleExplorer.Core;
using ThrottleExplorer.Model;
using ThrottleExplorer.Visual;
using File = System.IO.File;
using Xunit;

namespace ThrottleExplorer.Tests
{
    public class ListTests
    {
        /// <summary>
        /// Twenty files plus Sub give a list longer than the view, so there is room to scroll in
        /// both directions.
        /// </summary>
        [Fact]
        public void DragScrollsGoesOnAfterReleaseAndStopsInRange()
        {
            Explorer.Run(x =>
            {
                for (int i = 0; i < 20; i++) x.Make("f" + i.ToString("00") + ".txt");
                x.Make("Sub", null);
                x.Open(x.Folder);
                Point p = x.Row("Sub");
                x.Down(p);
                // Moves from p.Y to p.Y-50 in six steps of 10; the list follows the finger, so
                // ListStart ends at exactly 50.
                for (int y = p.Y; y > p.Y - 60; y -= 10) x.MoveTo(new Point(p.X, y));
                Assert.Equal(50, x.FilesLayer.ListStart);
                x.Up(new Point(p.X, p.Y - 60));
                // After release the list keeps moving, so ListStart passes 60; the drag began on
                // Sub, yet Sub was neither opened nor selected.
                x.Pump(1500);
                Assert.True(x.FilesLayer.ListStart > 60);
                Assert.Equal(x.Folder, Controler.Instance.CurrentFolder.Path);
                Assert.Null(x.FilesLayer.LastSelectedItem);

                x.Down(p);
                // An overshoot of 10000 pixels must be clamped: once the list settles, the last
                // row's bottom sits on the focus area's bottom edge.
                x.MoveTo(new Point(p.X, p.Y - 10000));
                x.Up(new Point(p.X, p.Y - 10000));
                x.Pump(500);
                Rectangle last = x.Rows()[x.Rows().Count - 1].Rectangle;
                Assert.Equal(x.FilesLayer.FocusArea.Bottom, last.Bottom);
            });
        }

        [Fact]
        public void GroupTitlesAndMenuCollapseAndExpand()
        {
            Explorer.Run(x =>
            {
                x.Make("a.txt");
                x.Make("b.txt");
                x.Open(x.Folder);
                int below = x.Row("b.txt").Y;
                Visual.Layers.Scrollable.Group a = x.FilesLayer.groups[0];
                // Converts the first group's list position to screen coordinates (focus top plus
                // group top minus scroll offset) and taps 2 pixels inside its title, which hides
                // that group's rows and moves b.txt up.
                x.Tap(new Point(10, x.FilesLayer.FocusArea.Top + a.Top - x.FilesLayer.ListStart + 2));
                Assert.False(a.Visible);
                Assert.DoesNotContain("a.txt", x.Names());
                Assert.True(x.Row("b.txt").Y < below);

                Drawer tools = x.ToolsLayer.bottom.Left[1];
                x.Choose(tools, "Collapse all");
                Assert.True(x.FilesLayer.groups.TrueForAll(g => !g.Visible));
                // Once every group is hidden, the collapse command has nothing left to run.
                Assert.False(new SetScrollingCollapsedState(true).CanBeRunned());
                x.Choose(tools, "Uncollapse all");
                Assert.True(x.FilesLayer.groups.TrueForAll(g => g.Visible));
                // Expanding everything puts b.txt back at its original row position.
                Assert.Equal(below, x.Row("b.txt").Y);
            });
        }

        [Fact]
        public void SortMenuRegroupsAndTheOrderingStays()
        {
            Explorer.Run(x =>
            {
                // Two files share 15 Jan 2020, so the date ordering must merge them into one
                // group.
                File.SetLastWriteTime(x.Make("b.doc"), new DateTime(2020, 2, 1));
                File.SetLastWriteTime(x.Make("a.txt"), new DateTime(2020, 1, 15));
                File.SetLastWriteTime(x.Make("c.txt"), new DateTime(2020, 1, 15));
                x.Make("Sub/d.png");
                x.Open(x.Folder);
                Drawer sort = x.ToolsLayer.top.Right[0];
                x.Choose(sort, "Extension");
                // Extension groups come out sorted, with .doc before .txt.
                Assert.Equal(new[] { ".doc", ".txt" }, x.FilesLayer.groups.ConvertAll(g => g.Name));
                // The ordering already in effect cannot be chosen again.
                Assert.False(new ChangeOrder(Group.Kind.Type).CanBeRunned());
                x.Choose(sort, "Date");
                Assert.Equal(new[] { "15 Jan 2020", "01 Feb 2020" }, x.FilesLayer.groups.ConvertAll(g => g.Name));
                // Opening Sub keeps the date ordering in Controler.Instance.
                x.Tap(x.Row("Sub"));
                Assert.Equal(Group.Kind.Temporal, Controler.Instance.Ordering);
                x.Choose(sort, "Alphabetical");
                // Sub holds only d.png, so alphabetical grouping yields the single uppercase
                // letter D.
                Assert.Equal(new[] { "D" }, x.FilesLayer.groups.ConvertAll(g => g.Name));
            });
        }

        [Fact]
        public void FileRowsShowSizeAndDateFoldersNone()
        {
            Explorer.Run(x =>
            {
                File.WriteAllBytes(x.Make("a.bin"), new byte[1536]);
                File.SetLastWriteTime(Path.Combine(x.Folder, "a.bin"), new DateTime(2021, 3, 4));
                x.Make("Sub", null);
                x.Open(x.Folder);
                // 1536 bytes is shown as 1536/1024 = 1.5 KB, then a tab, then the date; folder
                // rows carry no description.
                Assert.Equal("1.5 KB\t04 Mar 2021", x.Rows().Find(r => r.Text == "a.bin").Description);
                Assert.Null(x.Rows().Find(r => r.Text == "Sub").Description);
            });
        }

        [Fact]
        public void FolderBarListsAncestorsAndStoragesListTheRoot()
        {
            Explorer.Run(x =>
            {
                string deep = x.Make("A/B/C", null);
                // Opens a folder three levels deep; the folder bar shows its name and lists the
                // ancestors nearest first, ending at x.Folder.
                x.Open(deep);
                Drawer folderBar = x.ToolsLayer.CurrentFolder;
                Assert.Equal("C", folderBar.Text);
                Assert.Equal(new[] { "B", "A", Path.GetFileName(x.Folder) }, folderBar.Items.GetRange(0, 3).ConvertAll(d => d.Text));
                x.Choose(folderBar, "A");
                Assert.Equal(Path.Combine(x.Folder, "A"), Controler.Instance.CurrentFolder.Path);
                // Choosing the root entry from the top-left drawer returns to the file system
                // root, seen as "/".
                x.Choose(x.ToolsLayer.top.Left[0], "\\");
                Assert.Equal("/", Controler.Instance.CurrentFolder.fileInfo.FullName);
            });
        }

        [Fact]
        public void HoldSelectsARowAndOpensTheFileMenuATapSelectsToo()
        {
            Explorer.Run(x =>
            {
                x.Make("a.txt");
                x.Make("Sub", null);
                x.Open(x.Folder);
                // Holding a row selects it and opens the popup menu, whose first item must fit
                // within the window width including both paddings.
                x.Hold(x.Row("a.txt"));
                Assert.Equal("a.txt", x.FilesLayer.LastSelectedItem.Text);
                Assert.Same(x.ToolsLayer.popupmenu, x.ToolsLayer.SelectedItem);
                Drawer copy = x.ToolsLayer.popupmenu.Items[0];
                Assert.True(copy.Left + copy.Width + 2 * copy.PaddingX <= x.Width);
                Assert.Contains("Rename", x.OpenItems().ConvertAll(d => d.Text));
                // A tap near the bottom-left of the list closes the menu; a plain tap on a folder
                // row then opens that folder.
                x.Tap(new Point(1, x.FilesLayer.FocusArea.Bottom - 1));
                Assert.Null(x.ToolsLayer.SelectedItem);
                x.Tap(x.Row("Sub"));
                Assert.Equal("Sub", Controler.Instance.CurrentFolder.fileInfo.Name);
            });
        }

        [Fact]
        public void ListStartStaysWithinTheRows()
        {
            Explorer.Run(x =>
            {
                x.Make("a.txt");
                x.Open(x.Folder);
                // With one row the content fits the view, so any offset clamps to 0; with 31 rows
                // a negative offset clamps to 0 and a huge one to the point where the last row
                // meets the focus bottom.
                x.FilesLayer.ListStart = 500;
                Assert.Equal(0, x.FilesLayer.ListStart);
                for (int i = 0; i < 30; i++) x.Make("f" + i + ".txt");
                x.Open(x.Folder);
                x.FilesLayer.ListStart = -5;
                Assert.Equal(0, x.FilesLayer.ListStart);
                x.FilesLayer.ListStart = 100000;
                Assert.Equal(x.FilesLayer.FocusArea.Bottom, x.Rows()[x.Rows().Count - 1].Rectangle.Bottom);
            });
        }

        [Fact]
        public void CollapseEntriesCountTheExpandedGroups()
        {
            Explorer.Run(x =>
            {
                // An empty folder has no groups, so neither collapse nor expand can run; with
                // groups A and B, hiding one leaves work for both commands, and hiding both leaves
                // nothing to collapse.
                x.Open(x.Folder);
                Assert.False(new SetScrollingCollapsedState(true).CanBeRunned());
                Assert.False(new SetScrollingCollapsedState(false).CanBeRunned());
                x.Make("a.txt");
                x.Make("b.txt");
                x.Open(x.Folder);
                x.FilesLayer.groups[0].Visible = false;
                Assert.True(new SetScrollingCollapsedState(true).CanBeRunned());
                Assert.True(new SetScrollingCollapsedState(false).CanBeRunned());
                x.FilesLayer.groups[1].Visible = false;
                Assert.False(new SetScrollingCollapsedState(true).CanBeRunned());
            });
        }
    }
}
