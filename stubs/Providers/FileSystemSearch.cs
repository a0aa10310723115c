// Stands in for the search-provider library (Providers): the keyword search over file names.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Providers.Helpers;

namespace Providers
{
    /// <summary>
    /// Lists a folder (and its sub-folders when Recursive) and keeps the items whose names hold
    /// every keyword; no keywords or "*.*" keeps all.
    /// </summary>
    public class FileSystemSearch : ThreadedSearch
    {
        private readonly IProvider m_provider;
        private readonly ISearchFolder m_folder;

        public FileSystemSearch(IProvider provider, ISearchFolder folder)
        {
            m_provider = provider;
            m_folder = folder;
        }

        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            if (m_folder == null || string.IsNullOrEmpty(m_folder.Path))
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
                    subDirs = Directory.GetDirectories(dir);
                    files = Directory.GetFiles(dir);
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
                    AddResult(new SearchResultViewModel(m_provider, new FileSystemResult(item)), 0);
                    if (++found == MaxNumResultsToGet || IsCancelled)
                        return;
                }
            }
        }
    }
}
