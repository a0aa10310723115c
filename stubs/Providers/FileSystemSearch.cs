// Stands in for the search-provider library (Providers): the keyword search over file names.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Providers.Helpers;

namespace Providers
{
    /// <summary>
    /// Lists a folder (and its sub-folders when Recursive) and keeps the items whose names hold
    /// every keyword; no keywords or "*.*" keeps all. The computer lists its ready drives, and a
    /// recursive search from it searches each of them.
    /// </summary>
    public class FileSystemSearch : ThreadedSearch
    {
        private readonly IProvider m_provider;
        private readonly ISearchFolder m_folder;
        private FileSystemWatcher m_watcher;

        public FileSystemSearch(IProvider provider, ISearchFolder folder)
        {
            m_provider = provider;
            m_folder = folder;
        }

        /// <summary>
        /// While on, a file or folder added, removed or renamed in the searched folder runs the
        /// search again, on the thread that turned listening on.
        /// </summary>
        public override void ListenForChanges(bool bListen)
        {
            if (m_watcher != null)
            {
                m_watcher.Dispose();
                m_watcher = null;
            }
            if (!bListen || m_folder == null || !Directory.Exists(m_folder.Path))
                return;
            SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
            m_watcher = new FileSystemWatcher(m_folder.Path);
            m_watcher.IncludeSubdirectories = Recursive;
            FileSystemEventHandler changed = (sender, e) => context.Post(state => StartSearch(true), null);
            m_watcher.Created += changed;
            m_watcher.Deleted += changed;
            m_watcher.Renamed += (sender, e) => changed(sender, e);
            m_watcher.EnableRaisingEvents = true;
        }

        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            if (m_folder == null)
                return;
            string[] words = (Keywords == null || Keywords.Trim() == "*.*") ? new string[0]
                : Keywords.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int found = 0;
            Queue<string> dirs = new Queue<string>();
            dirs.Enqueue(m_folder.Path);
            while (dirs.Count > 0 && !IsCancelled)
            {
                string dir = dirs.Dequeue();
                string[] subDirs, files;
                try
                {
                    // The computer ("") holds its ready drives.
                    subDirs = dir.Length > 0 ? Directory.GetDirectories(dir) : m_folder.Subfolders.Select(drive => drive.Path).ToArray();
                    files = dir.Length > 0 ? Directory.GetFiles(dir) : new string[0];
                }
                catch (Exception)
                {
                    continue;
                }
                if (Recursive)
                    foreach (string sub in subDirs)
                        dirs.Enqueue(sub);
                IEnumerable<string> items = IncludeFolders ? subDirs.Concat(files) : files;
                foreach (string item in items)
                {
                    string name = Path.GetFileName(item);
                    if (!words.All(word => name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0))
                        continue;
                    FileSystemResult result = Directory.Exists(item) ? new FileSystemFolderResult(item, m_provider.Guid)
                        : new FileSystemResult(item, m_provider.Guid);
                    AddResult(new FileSystemItemViewModel(m_provider, result), 0);
                    if (++found == MaxNumResultsToGet || IsCancelled)
                        return;
                }
            }
        }
    }
}
