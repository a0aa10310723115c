/*
 * Checks AppPrefs in two ways. A fresh instance must offer exactly one library, the content search
 * provider. A populated instance, once saved to XML and loaded back, must keep its libraries,
 * installed locations, folders, favourites, MRU lists, window panel settings and general settings.
 * The round trip also requires that providers come back as the same registered objects, which is
 * checked with Assert.Same.
 */
using System;
using System.IO;
using System.Linq;
using Providers;
using Xunit;

namespace Connect.Tests
{
    [Collection("BaseServices")]
    public class PreferencesTests
    {
        [Fact]
        public void FirstRunOffersTheContentLibrary()
        {
            // Single fails the test if the default list holds anything other than exactly one
            // library.
            Searchable library = new AppPrefs().Libraries.Single();
            Assert.Same(SearchProviders.Instance.CyrofenContentSearchProvider, library.Provider);
        }

        [Fact]
        public void SavedPreferencesLoadAgain()
        {
            // A random folder under the temp directory keeps this file apart from any other
            // preferences, and the folder is removed as soon as the file has been read back.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string file = Path.Combine(dir, "AppPrefs.xml");
            IProvider local = SearchProviders.Instance.LocalSearchProvider;
            AppPrefs prefs = new AppPrefs();
            Library library = new Library(local);
            library.IsActivated = false;
            library.NumResultsIndex = 2;
            prefs.Libraries.Add(library);
            prefs.ContentInstalledLocations.Add(new InstalledLocation(local));
            // The folder points at dir itself, so its path and its stored title can be checked
            // after loading.
            Folder folder = new Folder(local, local.GetFolder(dir));
            folder.StoredTitle = "Mine";
            prefs.Folders.Add(folder);
            prefs.Favorites.Add(new Folder(local, local.GetFolder(Path.GetTempPath())));
            prefs.AddressMRU.Add(folder);
            prefs.SearchMRU.Add("cats");
            prefs.SearchWindow.FlipGripState = FlipStates.eCollapsed;
            prefs.SearchWindow.Panel.LibrarySize = 120;
            prefs.SearchWindow.Panel.FavoritesCollapsed = true;
            prefs.GeneralSettings.FavoritesCustomized = true;

            prefs.Save(file);
            AppPrefs loaded = AppPrefs.Load(file);
            Directory.Delete(dir, true);

            // The default content library stays first, so the local library added here comes back
            // at index 1 and the count is 2.
            Assert.Equal(2, loaded.Libraries.Count);
            Library lib = loaded.Libraries[1];
            Assert.Same(local, lib.Provider);
            Assert.Same(local, loaded.ContentInstalledLocations.Single().Provider);
            Assert.Equal(false, lib.IsActivated);
            // IsSearched was never set and must load as null.
            Assert.Null(lib.IsSearched);
            Assert.Equal(2, lib.NumResultsIndex);
            Folder[] folders = loaded.Folders.Cast<Folder>().ToArray();
            // A default folder whose path is the empty string precedes the saved one.
            Assert.Equal(new[] { "", dir }, folders.Select(f => f.Path));
            Assert.Equal("Mine", folders[1].Title);
            Assert.Equal(Path.GetTempPath(), ((Folder)loaded.Favorites.Single()).SearchFolder.Path);
            Assert.Equal(dir, ((Folder)loaded.AddressMRU.Single()).Path);
            Assert.Equal("cats", loaded.SearchMRU.Single());
            Assert.Equal(FlipStates.eCollapsed, loaded.SearchWindow.FlipGripState);
            // The 120 set earlier is compared as a double.
            Assert.Equal(120d, loaded.SearchWindow.Panel.LibrarySize);
            Assert.True(loaded.SearchWindow.Panel.FavoritesCollapsed);
            Assert.True(loaded.GeneralSettings.FavoritesCustomized);
        }
    }
}
