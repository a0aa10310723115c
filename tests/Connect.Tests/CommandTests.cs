/*
 * Tests CommandUtils helpers and the cut and copy commands against one temp file, which Dispose
 * removes. The tests use three fakes. RemoteProvider counts the items it is asked to fetch and
 * reports the content guid, so its items count as remote. CompResult marks a result as a comp with
 * a badge of 3 and a site. ListViewModel serves one list as the selection, the folder selection
 * and all items. OpenInApplication is checked by launching a shell script that records the
 * arguments it receives.
 */
using System.IO;
using System.Threading;
using System.Windows.Input;
using Providers;
using Xunit;

namespace Connect.Tests
{
    public class CommandTests : System.IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the file, so paths built on it exist on disk.
        /// </summary>
        private readonly string m_file = Path.GetTempFileName();
        private readonly IProvider m_local = SearchProviders.Instance.LocalSearchProvider;

        /// <summary>A second provider whose items count as remote (online content); it records the fetch.</summary>
        private class RemoteProvider : LocalSearchProvider, IProvider
        {
            /// <summary>
            /// Adds the length of every list passed to GetLocalPaths, counted per instance.
            /// </summary>
            public int Fetched;

            /// <summary>
            /// Re-implementing IProvider.Guid this way gives the content guid while every other
            /// provider behavior still comes from LocalSearchProvider.
            /// </summary>
            System.Guid IProvider.Guid { get { return SearchProviders.kCyrofenContentGuid; } }

            /// <summary>
            /// Reports success without touching any file.
            /// </summary>
            bool IProvider.GetLocalPaths(SearchList<ISearchResultViewModel> items)
            {
                Fetched += items.Count;
                return true;
            }
        }

        /// <summary>A comp (watermarked preview) of a file, with its badge and source site.</summary>
        private class CompResult : FileSystemResult, ISearchResult
        {
            public CompResult(string path) : base(path, SearchProviders.kCyrofenContentGuid) { }

            bool ISearchResult.IsComp { get { return true; } }
            /// <summary>
            /// This badge shows up as the "#3" suffix in the watermark argument.
            /// </summary>
            int ISearchResult.Badge { get { return 3; } }
            string ISearchResult.WebsiteUrl { get { return "http://site"; } }
        }

        /// <summary>A results view: everything selected, no browsed folder.</summary>
        private class ListViewModel : IItemListViewModel2, IItemListViewModel
        {
            /// <summary>
            /// The same list backs SelectedItems, SelectedFolderItems and Items, so adding one item
            /// selects it everywhere. The command properties are left null.
            /// </summary>
            public SearchList<ISearchResultViewModel> SelectedItems { get; } = new SearchList<ISearchResultViewModel>();
            public SearchList<ISearchResultViewModel> SelectedFolderItems { get { return SelectedItems; } }
            public SearchList<ISearchResultViewModel> Items { get { return SelectedItems; } }
            public Folder SelectedFolder { get { return null; } }
            public bool IsBrowsingReadOnly { get { return false; } }
            public bool IsLoaded { get { return true; } }
            public System.IntPtr OwningWindowHandle { get { return System.IntPtr.Zero; } }
            public System.IntPtr OwningWindow { get { return System.IntPtr.Zero; } }
            public ICommand OpenCommand { get; }
            public ICommand OpenInDrawCommand { get; }
            public ICommand OpenInDesignerCommand { get; }
            public ICommand OpenInPaintCommand { get; }
            public ICommand ImportCommand { get; }
            public ICommand ImportAtOriginalPositionCommand { get; }
            public ICommand ImportAndLinkCommand { get; }
            public ICommand OpenFileLocationCommand { get; }
            public void RefreshItem(ISearchResultViewModel item) { }
            public void RefreshView() { }
            public event System.EventHandler<System.EventArgs> ViewUpdated { add { } remove { } }
        }

        public void Dispose()
        {
            File.Delete(m_file);
        }

        private ISearchResultViewModel Item(IProvider provider, string path)
        {
            // Wraps the path in a FileSystemResult tagged with the given provider's guid.
            return new FileSystemItemViewModel(provider, new FileSystemResult(path, provider.Guid));
        }

        [Fact]
        public void EnsureFilesAreLocalFetchesFromOneRemoteProviderOnly()
        {
            RemoteProvider remote = new RemoteProvider();
            SearchList<ISearchResultViewModel> items = new SearchList<ISearchResultViewModel> { Item(m_local, m_file) };
            // With only local items, the call succeeds and nothing is fetched.
            Assert.True(CommandUtils.EnsureFilesAreLocal(null, items));
            Assert.Equal(0, remote.Fetched);

            items.Add(Item(remote, m_file));
            // Fetched becomes 2, not 1, because the whole list (one local item plus one remote
            // item) is passed to the provider.
            Assert.True(CommandUtils.EnsureFilesAreLocal(null, items));
            Assert.Equal(2, remote.Fetched);

            items.Add(Item(new RemoteProvider(), m_file));
            // With items from a second RemoteProvider, the call returns false, and the first
            // provider's count stays at 2.
            Assert.False(CommandUtils.EnsureFilesAreLocal(null, items));
            Assert.Equal(2, remote.Fetched);
        }

        [Fact]
        public void IsFileNeedsTheFileOnDiskOrAWebItem()
        {
            // An item counts as a file when its path exists. A WebItemViewModel counts even when
            // its path is missing.
            Assert.True(CommandUtils.IsFile(Item(m_local, m_file)));
            Assert.False(CommandUtils.IsFile(Item(m_local, m_file + ".gone")));
            Assert.True(CommandUtils.IsFile(new WebItemViewModel(m_local, new FileSystemResult(m_file + ".gone", m_local.Guid))));
        }

        [Fact]
        public void OpenInApplicationSendsEachFileWithItsCompSourceOrWatermark()
        {
            // The "application" is a shell script that writes the arguments it was launched with.
            string script = m_file + ".sh", output = m_file + ".out";
            // The script prints one argument per line into a .tmp file and then renames it, so the
            // output appears whole once File.Exists sees it.
            File.WriteAllText(script, "printf '%s\\n' \"$@\" > \"" + output + ".tmp\"; mv \"" + output + ".tmp\" \"" + output + "\"\n");
            ListViewModel list = new ListViewModel();
            list.SelectedItems.Add(new FileSystemItemViewModel(m_local, new CompResult(m_file)));
            list.SelectedItems.Add(new FileSystemItemViewModel(new RemoteProvider(), new CompResult(m_file)));

            // sh runs the quoted script, so "$@" holds only the arguments that OpenInApplication
            // appends. The call returns before the script ends, hence the polling of up to 100 ×
            // 100 ms = 10 s.
            Assert.True(CommandUtils.OpenInApplication(list, "/bin/sh", "\"" + script + "\""));
            for (int i = 0; i < 100 && !File.Exists(output); i++)
                Thread.Sleep(100);
            // The first item gives its path, then -compSource and the site. The second gives its
            // path, then -watermark and the path joined to "#" and badge 3.
            Assert.Equal(new[] { m_file, "-compSource", "http://site", m_file, "-watermark", m_file + "#3" },
                File.ReadAllLines(output));
            File.Delete(script);
            File.Delete(output);
        }

        [Fact]
        public void CutMarksTheItemsAndCopyClearsTheMark()
        {
            ListViewModel list = new ListViewModel();
            list.SelectedItems.Add(Item(m_local, m_file));

            // Cut sets IsBeingCut on the selected item, and a later Copy clears it.
            new CutCmd(list).Execute(null);
            Assert.True(list.SelectedItems[0].IsBeingCut);

            new CopyCmd(list).Execute(null);
            Assert.False(list.SelectedItems[0].IsBeingCut);
        }
    }
}
