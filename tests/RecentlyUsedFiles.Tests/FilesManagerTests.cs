using System.IO;
using System.Linq;
using EnvDTE;
using VisualStudio;
using Xunit;

namespace RecentlyUsedFiles.Tests
{
    /// <summary>The rules of the list that the jobs rest on.</summary>
    public class FilesManagerTests
    {
        private static FilesManager Manager(string savedOptions)
        {
            Host.DeleteSavedOptions();
            if (savedOptions != null)
            {
                using (var store = Host.Store())
                using (var writer = new StreamWriter(store.CreateFile("RecentlyUsedFiles.config")))
                    writer.Write(savedOptions);
            }
            var manager = new FilesManager();
            // Deleting right after construction means the options written for this manager are
            // gone when the next Manager(null) is built.
            Host.DeleteSavedOptions();
            return manager;
        }

        [Fact]
        public void AddFilePutsNewFilesFirstMatchesByNameAndKeepsMaxFiles()
        {
            using (var host = new Host("a/Alpha.cs", "b/Alpha.cs", "Beta.cs", "Gamma.cs"))
            {
                FilesManager manager = Manager(null);
                manager.UpdateOptions(2, false, false, false);
                Document[] docs = host.Editor.Dte.Open.Select(d => d.Face).ToArray();
                // The two Alpha.cs files share a name but not a folder: the first add returns
                // false, the second returns true, and the list still holds one entry, now with the
                // second file's path.
                Assert.False(manager.AddFile(docs[0]));
                Assert.True(manager.AddFile(docs[1]));
                Assert.Equal(host.PathOf("b/Alpha.cs"), manager.Files.Single().Path);
                manager.AddFile(docs[2]);
                manager.AddFile(docs[3]);
                // With MaxFiles 2 the list after Beta then Gamma is Gamma, Beta: new files go
                // first and the oldest entry, Alpha, falls off the end.
                Assert.Equal(new[] { "Gamma.cs", "Beta.cs" }, manager.Files.Select(f => f.Name));
            }
        }

        [Fact]
        public void GetFileActivatesOpensReordersOrReportsOutOfSync()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                FilesManager manager = Manager(null);
                Dte dte = host.Editor.Dte;
                foreach (Doc doc in dte.Open)
                    manager.AddFile(doc.Face);
                bool refresh, open, outOfSync;

                // The files were added as Alpha then Beta, so the list is Beta, Alpha and index 1
                // is Alpha; since it is open, it is only activated and no flag is set.
                Assert.Equal(host.PathOf("Alpha.cs"), manager.GetFile(1, dte.DocumentList.Face, "Alpha.cs", out refresh, out open, out outOfSync));
                Assert.Equal(new[] { false, false, false }, new[] { refresh, open, outOfSync });
                Assert.Equal("Alpha.cs", host.Active);

                host.Close("Alpha.cs");
                manager.GetFile(1, dte.DocumentList.Face, "Alpha.cs", out refresh, out open, out outOfSync);
                // Alpha is no longer open, so only the open flag is set.
                Assert.Equal(new[] { false, true, false }, new[] { refresh, open, outOfSync });

                manager.ReOrderOnFetch = true;
                manager.GetFile(1, dte.DocumentList.Face, "Alpha.cs", out refresh, out open, out outOfSync);
                Assert.Equal(new[] { true, true, false }, new[] { refresh, open, outOfSync });
                // With ReOrderOnFetch the fetched Alpha moves to the front, so the refresh flag
                // joins the open flag.
                Assert.Equal(new[] { "Alpha.cs", "Beta.cs" }, manager.Files.Select(f => f.Name));

                manager.GetFile(1, dte.DocumentList.Face, "Alpha.cs", out refresh, out open, out outOfSync);
                // Index 1 now holds Beta, not the Alpha asked for, so the call reports out of sync
                // and leaves the list as it was.
                Assert.True(outOfSync);
                Assert.Equal(new[] { "Alpha.cs", "Beta.cs" }, manager.Files.Select(f => f.Name));
            }
        }

        [Fact]
        public void UpdateOptionsSetsThemAndTrimsTheListAlphabeticallySorted()
        {
            FilesManager manager = Manager(null);
            manager.Files.AddRange(new[] { new FileInfo("C.cs", "/C.cs"), new FileInfo("b.cs", "/b.cs"), new FileInfo("a.cs", "/a.cs") });
            manager.UpdateOptions(2, true, false, true);
            Assert.Equal(2, manager.MaxFiles);
            Assert.True(manager.Sorted && manager.WrapFiles && !manager.ReOrderOnFetch);
            // The list C, b, a is cut to its first two, C and b, and only then sorted;
            // FileComparer's culture-aware string.Compare puts b before C even though ordinal
            // order would put C first.
            Assert.Equal(new[] { "b.cs", "C.cs" }, manager.Files.Select(f => f.Name));
        }

        [Fact]
        public void SavedOptionsAreReadAndAMalformedOneLeavesTheRestAtDefaults()
        {
            FilesManager saved = Manager("7,True,True,True");
            // The saved text is read in the order MaxFiles, Sorted, ReOrderOnFetch, WrapFiles.
            Assert.Equal(new object[] { 7, true, true, true }, new object[] { saved.MaxFiles, saved.Sorted, saved.ReOrderOnFetch, saved.WrapFiles });
            FilesManager malformed = Manager("7,maybe,True,True");
            // The unreadable flag leaves it and the flags after it at false, while the MaxFiles
            // value read before it is kept.
            Assert.Equal(new object[] { 7, false, false, false }, new object[] { malformed.MaxFiles, malformed.Sorted, malformed.ReOrderOnFetch, malformed.WrapFiles });
            FilesManager none = Manager(null);
            // Without a saved file, MaxFiles is 20 and every flag is false.
            Assert.Equal(new object[] { 20, false, false, false }, new object[] { none.MaxFiles, none.Sorted, none.ReOrderOnFetch, none.WrapFiles });
        }
    }
}
