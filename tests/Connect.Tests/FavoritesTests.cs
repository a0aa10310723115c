/*
 * Tests AddtoFavoritesCmd against the shared AppPrefsVM singleton. A temp folder is inserted at
 * the front of the folder tree and selected through a minimal IItemListViewModel2. The test checks
 * when the command can run, that repeated adds leave a single favorite even when the favorite is a
 * copy made through FolderIO, that FavoritesCustomized is set, and that files are refused. Because
 * the singleton outlives the test, the finally block removes the inserted folder and favorite and
 * deletes the directory.
 */
using System;
using System.IO;
using System.Linq;
using Providers;
using Xunit;

namespace Connect.Tests
{
    [Collection("BaseServices")]
    public class FavoritesTests
    {
        /// <summary>
        /// Only the selection lists are used; no folder is selected.
        /// </summary>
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
                // Nothing is selected yet, so the command cannot run. Selecting a folder result
                // enables it.
                Assert.False(command.CanExecute(null));
                list.SelectedFolderItems.Add(new SearchResultViewModel(local, new FileSystemFolderResult(dir, local.Guid)));
                Assert.True(command.CanExecute(null));

                command.Execute(null);
                command.Execute(null);
                // Two executions leave one favorite that equals the tree's folder.
                Assert.Equal(1, prefs.FavoriteFolders.Count(favorite => favorite == folder));

                // A favourite read back from disk is the same folder as the tree's.
                prefs.FavoriteFolders.Remove(folder);
                // FolderIO(folder).ToFolder() builds a separate Folder object. After another
                // Execute, favorites are counted by path, so this assertion checks that one entry
                // for the directory remains.
                prefs.FavoriteFolders.Add(new FolderIO(folder).ToFolder());
                command.Execute(null);
                Assert.Equal(1, prefs.FavoriteFolders.OfType<Folder>().Count(favorite => favorite.Path == dir));
                Assert.True(AppPrefs.GetInstance().GeneralSettings.FavoritesCustomized);

                // Adding a file result alongside the folder disables the command.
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
