/*
 * Tests trays, which are files or folders under a tray root held by the shared AppPrefs. The
 * constructor creates a fresh temp folder and sets it as that root, and Dispose deletes it again.
 * The tests cover storing a path under the root with a leading star, and committing a rename when
 * IsRenaming turns false, where a failed move leaves the edit open and the file still watched.
 * They also cover dropping a loaded tray whose file disappears, folder trays following moves made
 * elsewhere, and sync status only for folders under the root once a sync manager is set.
 */
using System;
using System.IO;
using System.Windows.Threading;
using System.Xml.Serialization;
using Providers;
using Xunit;

namespace Connect.Tests
{
    [Collection("BaseServices")]
    public class TrayTests : IDisposable
    {
        private readonly string m_root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public TrayTests()
        {
            Directory.CreateDirectory(m_root);
            // This changes the singleton for every later test, and each test instance points it at
            // its own new folder.
            AppPrefs.GetInstance().TrayRootDirectory = m_root;
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
        }

        [Fact]
        public void TrayPathStoresTheRootAsStar()
        {
            string file = Path.Combine(m_root, "a.Tray");
            Tray tray = new Tray(file, true);
            // A path under the root is stored with a star in place of the root, so the root plus
            // a.Tray becomes "*" then the separator then a.Tray, and FullPath expands it back.
            Assert.Equal("*" + Path.DirectorySeparatorChar + "a.Tray", tray.Path);

            tray.Path = "*" + Path.DirectorySeparatorChar + "b.Tray";
            Assert.Equal(Path.Combine(m_root, "b.Tray"), tray.FullPath);
            Assert.Equal("b", tray.Name);

            string outside = Path.Combine(Path.GetTempPath(), "c.Tray");
            // A path outside the root is kept exactly as given, with no star.
            tray.Path = outside;
            Assert.Equal(outside, tray.Path);
        }

        [Fact]
        public void EndingRenameMovesTheTrayFile()
        {
            string file = Path.Combine(m_root, "a.Tray");
            File.WriteAllText(file, "");
            Tray tray = new Tray(file, true);

            // Turning IsRenaming on seeds RenamingName with the name without its extension, and
            // turning it off with a new name moves the file, keeping the .Tray extension.
            tray.IsRenaming = true;
            Assert.Equal("a", tray.RenamingName);
            tray.RenamingName = "b";
            tray.IsRenaming = false;

            Assert.False(File.Exists(file));
            Assert.True(File.Exists(Path.Combine(m_root, "b.Tray")));
            Assert.Equal("b", tray.Name);
            // Committing the rename also writes the tray order file.
            Assert.True(File.Exists(AppPrefs.TrayOrderFileName));
            tray.Dispose();
        }

        [Fact]
        public void RenameOntoAnExistingTrayKeepsTheTypedNameAndWatching()
        {
            string file = Path.Combine(m_root, "a.Tray");
            File.WriteAllText(file, "");
            File.WriteAllText(Path.Combine(m_root, "b.Tray"), "");
            Tray tray = new Tray(file, true);

            tray.IsRenaming = true;
            tray.RenamingName = "b";
            // Moving onto the existing b.Tray throws an IOException out of the setter, and the
            // tray stays in renaming mode with the typed name kept.
            Assert.ThrowsAny<IOException>(() => tray.IsRenaming = false);
            Assert.Equal("b", tray.RenamingName);
            Assert.True(tray.IsRenaming);

            System.Threading.AutoResetEvent changed = new System.Threading.AutoResetEvent(false);
            tray.PropertyChanged += (sender, e) => changed.Set();
            // After the failed rename, appending to the original file must still raise
            // PropertyChanged within five seconds, which shows the watcher is still running.
            File.AppendAllText(file, "changed");
            Assert.True(changed.WaitOne(5000));
            tray.Dispose();
        }

        [Fact]
        public void LoadedTrayWhoseFileIsDeletedIsDroppedOnReload()
        {
            AppPrefs prefs = AppPrefs.GetInstance();
            prefs.LoadTrays(true);
            string file = Path.Combine(m_root, "a.Tray");
            File.WriteAllText(file, "");
            Tray tray = (Tray)new XmlSerializer(typeof(Tray)).Deserialize(
                new StringReader("<Tray Path=\"*" + Path.DirectorySeparatorChar + "a.Tray\" Visible=\"true\" />"));
            prefs.TrayOrder.Add(tray);

            File.Delete(file);
            // The tray is dropped later through the dispatcher, so the test pumps a nested frame
            // until TrayOrder changes or the five second timer ends it, and the lookup runs either
            // way.
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherTimer deadline = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            deadline.Tick += (sender, e) => frame.Continue = false;
            deadline.Start();
            prefs.TrayOrder.CollectionChanged += (sender, e) => frame.Continue = false;
            Dispatcher.PushFrame(frame);

            // LocateTray returns -1 once no tray refers to that file.
            Assert.Equal(-1, prefs.LocateTray(file));
        }

        [Fact]
        public void EndingFolderTrayRenameMovesTheFolder()
        {
            string folder = Path.Combine(m_root, "a");
            Directory.CreateDirectory(folder);
            TrayViewModel tray = new TrayViewModel(folder, true);

            tray.IsRenaming = true;
            tray.RenamingName = "b";
            // Ending the rename on a folder tray moves the directory itself, and Model.Path
            // follows it.
            tray.IsRenaming = false;

            Assert.False(Directory.Exists(folder));
            Assert.Equal(Path.Combine(m_root, "b"), tray.Model.Path);
            Assert.Equal("b", tray.Name);
            tray.Dispose();
        }

        [Fact]
        public void FolderTraySyncsOnlyUnderTheRootWithASyncManager()
        {
            string folder = Path.Combine(m_root, "a");
            Directory.CreateDirectory(folder);
            // With no sync manager set, even a folder under the root is not sync enabled and has
            // no status icon.
            TrayViewModel unsynced = new TrayViewModel(folder, true);
            Assert.False(unsynced.IsSyncEnabled);
            Assert.Null(unsynced.CloudSyncStatusIcon);
            unsynced.Dispose();

            // The manager lives on the shared AppPrefsVM singleton, so it is cleared in finally.
            AppPrefsVM.GetInstance().SyncManager = new SyncedManager();
            try
            {
                TrayViewModel tray = new TrayViewModel(folder, true);
                Assert.True(tray.IsSyncEnabled);
                Assert.Equal(SyncStatus.Synced, tray.SyncStatus);
                tray.Dispose();
                // The temp directory is outside the root, so the tray reports NotSynced even
                // though this manager answers Synced for every path.
                TrayViewModel outside = new TrayViewModel(Path.GetTempPath(), true);
                Assert.False(outside.IsSyncEnabled);
                Assert.Equal(SyncStatus.NotSynced, outside.SyncStatus);
                outside.Dispose();
            }
            finally
            {
                AppPrefsVM.GetInstance().SyncManager = null;
            }
        }

        [Fact]
        public void FolderTrayFollowsOutsideRenames()
        {
            string folder = Path.Combine(m_root, "a");
            Directory.CreateDirectory(folder);
            TrayViewModel tray = new TrayViewModel(folder, true);
            System.Threading.AutoResetEvent renamed = new System.Threading.AutoResetEvent(false);
            tray.PropertyChanged += (sender, e) => renamed.Set();

            // Two moves in a row show that the watcher follows the folder, because the second move
            // starts from Model.Path, which must already point at b. The wait result is ignored,
            // so a missed event shows up as a wrong Name.
            foreach (string name in new[] { "b", "c" })
            {
                Directory.Move(tray.Model.Path, Path.Combine(m_root, name));
                renamed.WaitOne(5000);
                Assert.Equal(name, tray.Name);
            }
            tray.Dispose();
        }

        private class SyncedManager : ISyncManager
        {
            /// <summary>
            /// Synced is returned for any path, so any NotSynced status must come from the tray's
            /// own root check.
            /// </summary>
            public SyncStatus GetSyncStatus(string path)
            {
                return SyncStatus.Synced;
            }
        }
    }
}
