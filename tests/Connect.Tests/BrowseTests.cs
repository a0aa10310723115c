/*
 * Tests folder browsing and searching through the local search provider, against a temporary tree
 * built in the constructor and deleted in Dispose. xunit creates a new instance for each test, so
 * each test gets its own tree. The tests check a Folder's children, lazy loading behind a
 * placeholder until the folder is expanded, and AppPrefs.FindFolder resolving a typed path through
 * the folders tree. Searches run asynchronously, so each search test waits on a ManualResetEvent
 * set by SearchCompleted, for up to ten seconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Providers;
using Xunit;

namespace Connect.Tests
{
    [Collection("BaseServices")]
    public class BrowseTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp folder keeps concurrent runs from sharing a tree.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public BrowseTests()
        {
            // "b" is created before "a", so the later expectation of "a", "b" is not just creation
            // order.
            Directory.CreateDirectory(Path.Combine(m_dir, "b"));
            Directory.CreateDirectory(Path.Combine(m_dir, "a", "inner"));
            // Keyword "CAT" must match "cat.png" and "a/red cat.txt" but not "dog.png". This shows
            // that matching ignores case and reaches into subfolders when the search is recursive.
            File.WriteAllText(Path.Combine(m_dir, "a", "red cat.txt"), "");
            File.WriteAllText(Path.Combine(m_dir, "cat.png"), "");
            File.WriteAllText(Path.Combine(m_dir, "dog.png"), "");
        }

        public void Dispose()
        {
            // The delete is recursive, so the files and nested folders go with the root.
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void FolderListsItsSubFolders()
        {
            IProvider local = SearchProviders.Instance.LocalSearchProvider;
            Folder folder = new Folder(local, local.GetFolder(m_dir));
            folder.LoadChildren();

            // Only folders become children; the three files are absent.
            Assert.Equal(new[] { "a", "b" }, folder.Children.Select(child => child.Title));
            Folder a = (Folder)folder.Children[0];
            Assert.Same(folder, a.Parent);
            Assert.True(folder.IsEqualOrChildPath(a.Path));
            // IsEqualOrChildPath is true for a path below the folder but false for the folder's
            // parent path.
            Assert.False(a.IsEqualOrChildPath(m_dir));
            // Before expansion, "a" holds a single PlaceHolderFolder. Setting IsExpanded loads the
            // real child "inner".
            Assert.True(a.Children.Single() is PlaceHolderFolder);
            a.IsExpanded = true;
            Assert.Equal("inner", a.Children.Single().Title);
        }

        [Fact]
        public void EnteredPathIsFoundThroughTheFoldersTree()
        {
            IProvider local = SearchProviders.Instance.LocalSearchProvider;
            AppPrefs prefs = new AppPrefs();
            string inner = Path.Combine(m_dir, "a", "inner");

            // A fresh AppPrefs' root folders, the provider guid and the target are passed in. The
            // result has the inner path and a parent whose path is "a", so a chain of Folder
            // objects reaches it. A path that does not exist gives null.
            Folder found = prefs.FindFolder(prefs.Folders, local.Guid, local.GetFolder(inner));

            Assert.Equal(inner, found.Path);
            Assert.Equal(Path.Combine(m_dir, "a"), found.Parent.Path);
            Assert.Null(prefs.FindFolder(prefs.Folders, local.Guid, local.GetFolder(Path.Combine(m_dir, "none"))));
        }

        [Fact]
        public void ComputerListsItsReadyDrives()
        {
            IProvider local = SearchProviders.Instance.LocalSearchProvider;
            ISearch search = local.NewSearch(local.RootFolder, false);
            search.IncludeFolders = true;
            ManualResetEvent done = new ManualResetEvent(false);
            search.SearchCompleted += (sender, e) => done.Set();
            search.StartSearch(true);

            // WaitOne returns false on timeout, so a stalled search fails the test instead of
            // hanging it.
            Assert.True(done.WaitOne(10000));
            // The result titles must equal the root folder's subfolder paths, in the same order.
            Assert.Equal(local.RootFolder.Subfolders.Select(drive => drive.Path), search.Results.Select(r => r.Title));
        }

        [Fact]
        public void KeywordSearchFindsMatchingFileNames()
        {
            IProvider local = SearchProviders.Instance.LocalSearchProvider;
            ISearch search = local.NewSearch(local.GetFolder(m_dir), true);
            search.Keywords = "CAT";
            search.Recursive = true;
            ManualResetEvent done = new ManualResetEvent(false);
            search.SearchCompleted += (sender, e) => done.Set();
            search.StartSearch(true);

            Assert.True(done.WaitOne(10000));
            // Results are sorted before comparing, because the search does not promise an order.
            Assert.Equal(new[] { "cat.png", "red cat.txt" }, search.Results.Select(r => r.Title).OrderBy(t => t));
        }
    }
}
