using System.IO;
using Providers;
using Xunit;

namespace Connect.Tests
{
    public class CommandTests : System.IDisposable
    {
        private readonly string m_file = Path.GetTempFileName();
        private readonly IProvider m_local = SearchProviders.Instance.LocalSearchProvider;

        /// <summary>A second provider whose items count as remote; it records the fetch.</summary>
        private class RemoteProvider : LocalSearchProvider, IProvider
        {
            public int Fetched;

            bool IProvider.GetLocalPaths(SearchList<ISearchResultViewModel> items)
            {
                Fetched += items.Count;
                return true;
            }
        }

        /// <summary>A results view: everything selected, no browsed folder.</summary>
        private class ListViewModel : IItemListViewModel2
        {
            public SearchList<ISearchResultViewModel> SelectedItems { get; } = new SearchList<ISearchResultViewModel>();
            public SearchList<ISearchResultViewModel> SelectedFolderItems { get { return SelectedItems; } }
            public Folder SelectedFolder { get { return null; } }
            public bool IsLoaded { get { return true; } }
            public System.IntPtr OwningWindowHandle { get { return System.IntPtr.Zero; } }
        }

        public void Dispose()
        {
            File.Delete(m_file);
        }

        private ISearchResultViewModel Item(IProvider provider, string path)
        {
            return new FileSystemItemViewModel(provider, new FileSystemResult(path, provider.Guid));
        }

        [Fact]
        public void EnsureFilesAreLocalFetchesFromOneRemoteProviderOnly()
        {
            RemoteProvider remote = new RemoteProvider();
            SearchList<ISearchResultViewModel> items = new SearchList<ISearchResultViewModel> { Item(m_local, m_file) };
            Assert.True(CommandUtils.EnsureFilesAreLocal(null, items));
            Assert.Equal(0, remote.Fetched);

            items.Add(Item(remote, m_file));
            Assert.True(CommandUtils.EnsureFilesAreLocal(null, items));
            Assert.Equal(2, remote.Fetched);

            items.Add(Item(new RemoteProvider(), m_file));
            Assert.False(CommandUtils.EnsureFilesAreLocal(null, items));
            Assert.Equal(2, remote.Fetched);
        }

        [Fact]
        public void IsFileNeedsTheFileOnDiskOrAWebItem()
        {
            Assert.True(CommandUtils.IsFile(Item(m_local, m_file)));
            Assert.False(CommandUtils.IsFile(Item(m_local, m_file + ".gone")));
            Assert.True(CommandUtils.IsFile(new WebItemViewModel(m_local, new FileSystemResult(m_file + ".gone", m_local.Guid))));
        }

        [Fact]
        public void CutMarksTheItemsAndCopyClearsTheMark()
        {
            ListViewModel list = new ListViewModel();
            list.SelectedItems.Add(Item(m_local, m_file));

            new CutCmd(list).Execute(null);
            Assert.True(list.SelectedItems[0].IsBeingCut);

            new CopyCmd(list).Execute(null);
            Assert.False(list.SelectedItems[0].IsBeingCut);
        }
    }
}
