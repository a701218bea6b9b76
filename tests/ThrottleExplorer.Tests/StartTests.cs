/*
 * Checks start-up and navigation: the explorer opens on the root "/", which has no ".." row, and
 * an opened folder lists ".." first, then subfolders, then files by name.
 */
using System.IO;
using Xunit;

namespace ThrottleExplorer.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnTheRootAndOpensFoldersAndGoesBack()
        {
            Explorer.Run(x =>
            {
                Assert.Equal("/", Controler.Instance.CurrentFolder.fileInfo.FullName);
                Assert.DoesNotContain("..", x.Names());
                x.Make("b.txt");
                x.Make("a.txt");
                x.Make("Sub", null);
                x.Open(x.Folder);
                Assert.Equal(new[] { "..", "Sub", "a.txt", "b.txt" }, x.Names());
                // Only the files form groups A and B; the ".." and Sub rows belong to no group.
                Assert.Equal(new[] { "A", "B" }, x.FilesLayer.groups.ConvertAll(g => g.Name));
                x.Tap(x.Row("Sub"));
                Assert.Equal("Sub", x.ToolsLayer.CurrentFolder.Text);
                Assert.Equal(new[] { ".." }, x.Names());
                // Tapping ".." goes back to the parent folder.
                x.Tap(x.Row(".."));
                Assert.Equal(Path.GetFileName(x.Folder), x.ToolsLayer.CurrentFolder.Text);
            });
        }
    }
}
