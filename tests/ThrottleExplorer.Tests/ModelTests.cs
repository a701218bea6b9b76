/*
 * Checks Folder.GetGroups directly against a scratch directory under the system temp path. The
 * directory is named with a fresh GUID so runs do not collide, and the finally block deletes it
 * with its contents even when an assertion fails.
 */
using System;
using System.IO;
using ThrottleExplorer.Model;
using File = System.IO.File;
using Xunit;

namespace ThrottleExplorer.Tests
{
    public class ModelTests
    {
        [Fact]
        public void GroupsSortByTheirValueForEachKind()
        {
            string dir = Path.Combine(Path.GetTempPath(), "te-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Names, extensions and dates are each out of order, so every kind must sort by
                // its own value.
                string[] names = { "zeta.a", "beta.c", "alpha.b" };
                DateTime[] dates = { new DateTime(2020, 1, 15), new DateTime(2019, 12, 31), new DateTime(2020, 2, 1) };
                for (int i = 0; i < 3; i++)
                {
                    File.WriteAllText(Path.Combine(dir, names[i]), "x");
                    File.SetLastWriteTime(Path.Combine(dir, names[i]), dates[i]);
                }
                Folder f = new Folder(dir);
                Assert.Equal(new[] { "A", "B", "Z" }, f.GetGroups(Group.Kind.Alphabetical).ConvertAll(g => g.name));
                Assert.Equal(new[] { ".a", ".b", ".c" }, f.GetGroups(Group.Kind.Type).ConvertAll(g => g.name));
                // Dates sort chronologically, not as text: "31 Dec 2019" comes first, although "01
                // Feb 2020" would lead alphabetically.
                Assert.Equal(new[] { "31 Dec 2019", "15 Jan 2020", "01 Feb 2020" }, f.GetGroups(Group.Kind.Temporal).ConvertAll(g => g.name));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
