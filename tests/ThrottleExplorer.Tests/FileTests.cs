/*
 * Exercises file operations through the interface: opening with the system handler, New folder,
 * Refresh, copy and paste of files and folder trees, Rename, Delete and Properties. Each test runs
 * in a fresh Explorer on its own folder, usually holds a row to open the file menu and chooses an
 * entry, with Answer handlers queued first to reply to the dialogs that entry raises.
 */
using System.IO;
using ThrottleExplorer.Core;
using ThrottleExplorer.Visual;
using Xunit;

namespace ThrottleExplorer.Tests
{
    public class FileTests
    {
        /// <summary>
        /// The second drawer on the left of the bottom bar, the menu holding New folder and
        /// Refresh.
        /// </summary>
        static Drawer Tools(Explorer x) { return x.ToolsLayer.bottom.Left[1]; }

        [Fact]
        public void TappingAFileOpensItWithTheSystemHandler()
        {
            Explorer.Run(x =>
            {
                string a = x.Make("a b.txt");
                x.Open(x.Folder);
                // Removes any earlier record so only this tap can make the wait below succeed.
                File.Delete(Explorer.Opened);
                x.Tap(x.Row("a b.txt"));
                Assert.True(x.Wait(() => File.Exists(Explorer.Opened) && File.ReadAllText(Explorer.Opened) != ""));
                // The recorded text must be the full path plus a newline, so the space in the name
                // must not split the path.
                Assert.Equal(a + "\n", File.ReadAllText(Explorer.Opened));
            });
        }

        [Fact]
        public void NewFolderAsksANameCancelOrEmptyMakesNone()
        {
            Explorer.Run(x =>
            {
                x.Open(x.Folder);
                // Cancel and an empty name must both leave the folder with no subfolders.
                Explorer.Answer(f => Explorer.Press(f, "Cancel"));
                x.Choose(Tools(x), "New folder");
                Explorer.Answer(f => Explorer.Type(f, ""));
                x.Choose(Tools(x), "New folder");
                Assert.Empty(Directory.GetDirectories(x.Folder));
                Explorer.Answer(f => Explorer.Type(f, "Made"));
                x.Choose(Tools(x), "New folder");
                Assert.True(Directory.Exists(Path.Combine(x.Folder, "Made")));
                // The new folder shows in the list without a Refresh.
                Assert.Contains("Made", x.Names());
            });
        }

        [Fact]
        public void RefreshShowsFilesMadeOutside()
        {
            Explorer.Run(x =>
            {
                x.Open(x.Folder);
                x.Make("late.txt");
                // The list keeps what it read on opening until Refresh rereads the folder.
                Assert.DoesNotContain("late.txt", x.Names());
                x.Choose(Tools(x), "Refresh");
                Assert.Contains("late.txt", x.Names());
            });
        }

        [Fact]
        public void CopyThenPasteAFileAsksBeforeOverwriting()
        {
            Explorer.Run(x =>
            {
                x.Make("A/a.txt", "data");
                string b = x.Make("B", null);
                x.Open(Path.Combine(x.Folder, "A"));
                x.Hold(x.Row("a.txt"));
                x.Choose("Copy");
                x.Open(b);
                // Paste goes into the open folder; ".." is held only to open the file menu.
                x.Hold(x.Row(".."));
                x.Choose("Paste");
                Assert.Equal("data", File.ReadAllText(Path.Combine(b, "a.txt")));
                // Declining to overwrite twice makes a copy each time, each name gaining a further
                // "Copy of" prefix.
                for (int i = 0; i < 2; i++)
                {
                    Explorer.Answer(f => Explorer.Press(f, "No"));
                    x.Hold(x.Row(".."));
                    x.Choose("Paste");
                }
                Assert.Equal(new[] { "..", "a.txt", "Copy of a.txt", "Copy of Copy of a.txt" }, x.Names());
            });
        }

        [Fact]
        public void CopyThenPasteAFolderTreeAndStopOnAnError()
        {
            Explorer.Run(x =>
            {
                x.Make("Src/x.txt", "x");
                x.Make("Src/Inner/y.txt", "y");
                string inner = Path.Combine(x.Folder, "Src", "Inner");
                // A file stands where the copy into Bad needs the folder Src/Inner, so that paste
                // fails there.
                x.Make("Bad/Src/Inner", "a file where the copy needs a folder");
                x.Open(x.Folder);
                x.Hold(x.Row("Src"));
                x.Choose("Copy");
                // Pasting Src into its own Inner folder must copy the tree once without copying
                // the new copy into itself.
                x.Open(inner);
                x.Hold(x.Row(".."));
                x.Choose("Paste");
                // Polls with Wait, allowing the copy to finish after Choose returns.
                Assert.True(x.Wait(() => x.Names().Contains("Src")));
                Assert.True(x.Wait(() => File.Exists(Path.Combine(inner, "Src/x.txt"))));
                Assert.Equal("y", File.ReadAllText(Path.Combine(inner, "Src/Inner/y.txt")));
                // The copied Inner holds only y.txt, no nested Src.
                Assert.Empty(Directory.GetDirectories(Path.Combine(inner, "Src/Inner")));

                string question = null;
                // Answers Yes to the first dialog, then captures the text of the next one and
                // answers No.
                Explorer.Answer(f => { Explorer.Press(f, "Yes"); Explorer.Answer(g => { question = Explorer.MessageText(g); Explorer.Press(g, "No"); }); });
                x.Open(Path.Combine(x.Folder, "Bad"));
                x.Hold(x.Row(".."));
                x.Choose("Paste");
                Assert.True(x.Wait(() => question != null));
                // Gives any copying that goes on after No time to happen before the checks.
                x.Pump(500);
                // The question names the source folder being copied when the failure occurred.
                Assert.Contains(Path.Combine(x.Folder, "Src", "Inner"), question);
                // After No, x.txt is not in the partly made copy.
                Assert.False(File.Exists(Path.Combine(x.Folder, "Bad/Src/x.txt")));
            });
        }

        [Fact]
        public void RenameGivesTheSelectedFileOrFolderTheNameTyped()
        {
            Explorer.Run(x =>
            {
                x.Make("a.txt");
                x.Make("Sub", null);
                x.Open(x.Folder);
                Explorer.Answer(f => Explorer.Type(f, "b.txt"));
                x.Hold(x.Row("a.txt"));
                x.Choose("Rename");
                Explorer.Answer(f => Explorer.Type(f, "Dir"));
                x.Hold(x.Row("Sub"));
                x.Choose("Rename");
                // Both the file and the folder take the typed names, and the old names are gone
                // from the list.
                Assert.Equal(new[] { "..", "Dir", "b.txt" }, x.Names());
                Assert.True(File.Exists(Path.Combine(x.Folder, "b.txt")));
                Assert.True(Directory.Exists(Path.Combine(x.Folder, "Dir")));
            });
        }

        [Fact]
        public void DeleteAsksFirstAndRemovesFoldersWithTheirContents()
        {
            Explorer.Run(x =>
            {
                string a = x.Make("a.txt");
                x.Make("Sub/inner.txt");
                x.Open(x.Folder);
                // No leaves the file in place; Yes then deletes a folder that still has a file in
                // it.
                Explorer.Answer(f => Explorer.Press(f, "No"));
                x.Hold(x.Row("a.txt"));
                x.Choose("Delete");
                Assert.True(File.Exists(a));
                Explorer.Answer(f => Explorer.Press(f, "Yes"));
                x.Hold(x.Row("Sub"));
                x.Choose("Delete");
                Assert.False(Directory.Exists(Path.Combine(x.Folder, "Sub")));
                Assert.Equal(new[] { "..", "a.txt" }, x.Names());
            });
        }

        [Fact]
        public void PropertiesShowTheSelectedItem()
        {
            Explorer.Run(x =>
            {
                x.Make("a.txt", "12345");
                x.Open(x.Folder);
                // ".." has a null tag, so Properties can't run for it.
                x.Hold(x.Row(".."));
                Assert.False(new FileProperties().CanBeRunned());
                x.Tap(new System.Drawing.Point(1, x.FilesLayer.FocusArea.Bottom - 1));
                string text = null;
                Explorer.Answer(f => { text = Explorer.MessageText(f); Explorer.Press(f, "OK"); });
                x.Hold(x.Row("a.txt"));
                x.Choose("Properties");
                Assert.Contains("Name: a.txt", text);
                Assert.Contains("Folder: " + x.Folder, text);
                // The size comes from the five characters written, counted as bytes.
                Assert.Contains("Size: 5 bytes", text);
                Assert.Contains("Attributes: ", text);
            });
        }
    }
}
