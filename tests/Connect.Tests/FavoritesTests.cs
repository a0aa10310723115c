using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Providers;
using Xunit;

namespace Connect.Tests
{
    [Collection("BaseServices")]
    public class FavoritesTests
    {
        private class FolderResult : FileSystemResult, ISearchFolder
        {
            private readonly FileSystemFolder m_folder;

            public FolderResult(string path) : base(path, SearchProviders.Instance.LocalSearchProvider.Guid)
            {
                m_folder = new FileSystemFolder(path, false);
            }

            public string Path { get { return m_folder.Path; } }
            public string FullDisplayName { get { return m_folder.FullDisplayName; } }
            public bool HasChildren { get { return m_folder.HasChildren; } }
            public IEnumerable<ISearchFolder> Subfolders { get { return m_folder.Subfolders; } }
            public ISearchFolder FindSubfolder(string relativePath) { return m_folder.FindSubfolder(relativePath); }
            public ISearchResultItem SearchResultItem { get { return m_folder.SearchResultItem; } }
            public ISearchFolderManipulator Manipulator { get { return m_folder.Manipulator; } }
        }

        private class ItemList : IItemListViewModel2
        {
            public SearchList<ISearchResultViewModel> SelectedItems { get; } = new SearchList<ISearchResultViewModel>();
            public SearchList<ISearchResultViewModel> SelectedFolderItems { get; } = new SearchList<ISearchResultViewModel>();
            public Folder SelectedFolder { get { return null; } }
            public bool IsLoaded { get { return true; } }
            public IntPtr OwningWindowHandle { get { return IntPtr.Zero; } }
        }

        [Fact]
        public void AddToFavoritesAddsASelectedFolderOnceAndRefusesFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string file = Path.Combine(dir, "a.txt");
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, "");
            IProvider local = SearchProviders.Instance.LocalSearchProvider;
            AppPrefsVM prefs = AppPrefsVM.GetInstance();
            Folder folder = new Folder(local, local.GetFolder(dir));
            prefs.Folders.Insert(0, folder);
            try
            {
                ItemList list = new ItemList();
                AddtoFavoritesCmd command = new AddtoFavoritesCmd(list);
                Assert.False(command.CanExecute(null));
                list.SelectedFolderItems.Add(new SearchResultViewModel(local, new FolderResult(dir)));
                Assert.True(command.CanExecute(null));

                command.Execute(null);
                command.Execute(null);
                Assert.Equal(1, prefs.FavoriteFolders.Count(favorite => favorite == folder));
                Assert.True(AppPrefs.GetInstance().GeneralSettings.FavoritesCustomized);

                list.SelectedFolderItems.Add(new SearchResultViewModel(local, new FileSystemResult(file, local.Guid)));
                Assert.False(command.CanExecute(null));
            }
            finally
            {
                prefs.Folders.Remove(folder);
                prefs.FavoriteFolders.Remove(folder);
                Directory.Delete(dir, true);
            }
        }
    }
}
