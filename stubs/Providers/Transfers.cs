// Stand-in for the transfer library's clipboard and manager: what a selection of found items
// allows, copy or cut of their files to the system clipboard, as the shell's own copy and cut
// do, and copy or move of them into a folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using Providers;
using DragDropEffects = System.Windows.DragDropEffects;

namespace Transfers
{
    /// <summary>
    /// What can be done with a set of items taken from a view.
    /// </summary>
    public interface ISourceData
    {
        bool CanBeCopied { get; }
        bool CanBeCut { get; }
        bool ContainsOnlyFolders { get; }
        IEnumerable<ISearchResultViewModel> Items { get; }
    }

    public static class Manager
    {
        public static ISourceData CreateSourceData(SearchList<ISearchResultViewModel> items)
        {
            return new FileSourceData(items);
        }

        /// <summary>
        /// A copy where the source allows it, else a move; none when the target is no folder on
        /// disk, an item cannot be copied, or a folder would go into itself.
        /// </summary>
        public static DragDropEffects GetDragDropEffect(ISearchFolder target, ISourceData data, DragDropEffects allowed)
        {
            FileSourceData files = data as FileSourceData;
            if (target == null || target.Manipulator == null || !Directory.Exists(target.Path) || files == null || !files.CanBeCopied)
                return DragDropEffects.None;
            string targetPath = Path.GetFullPath(target.Path).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            if (files.Paths.Any(path => targetPath.StartsWith(Path.GetFullPath(path).TrimEnd('\\', '/') + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
                return DragDropEffects.None;
            if ((allowed & DragDropEffects.Copy) != 0)
                return DragDropEffects.Copy;
            if ((allowed & DragDropEffects.Move) != 0 && files.CanBeCut)
                return DragDropEffects.Move;
            return DragDropEffects.None;
        }

        /// <summary>
        /// Asked for each name already taken in the target; false cancels the rest of the transfer.
        /// Unset, a taken name is resolved by renaming.
        /// </summary>
        public static Func<NameConflictData, bool> NameConflict { get; set; }

        /// <summary>
        /// Copies (or, for a Move effect, moves) the items' files and folders into the target folder.
        /// False when nothing could be done or the transfer was cancelled.
        /// </summary>
        public static bool Transfer(ISearchFolder target, ISourceData data, DragDropEffects effect)
        {
            bool bMove = (effect & DragDropEffects.Move) != 0;
            if (GetDragDropEffect(target, data, bMove ? DragDropEffects.Move : effect) == DragDropEffects.None)
                return false;
            NameConflictResolution? repeated = null;
            try
            {
                foreach (string source in ((FileSourceData)data).Paths.ToList())
                {
                    bool bFolder = Directory.Exists(source);
                    string title = Path.GetFileName(source.TrimEnd('\\', '/'));
                    string dest = Path.Combine(target.Path, title);
                    bool bSame = string.Equals(Path.GetFullPath(source), Path.GetFullPath(dest), StringComparison.OrdinalIgnoreCase);
                    if (bSame && bMove)
                        continue;
                    if (File.Exists(dest) || Directory.Exists(dest))
                    {
                        NameConflictData conflict = new NameConflictData
                        {
                            Summary = title,
                            SourceTitle = title,
                            SourceIsFolder = bFolder,
                            DestinationTitle = title,
                            DestinationIsFolder = Directory.Exists(dest),
                            UniqueTitle = UniqueTitle(target.Path, title, bFolder),
                            Resolution = repeated ?? NameConflictResolution.Rename
                        };
                        if (repeated == null && NameConflict != null && !NameConflict(conflict))
                            return false;
                        if (conflict.RepeatForAll)
                            repeated = conflict.Resolution;
                        if (conflict.Resolution == NameConflictResolution.Skip || (bSame && conflict.Resolution == NameConflictResolution.Replace))
                            continue;
                        if (conflict.Resolution == NameConflictResolution.Rename)
                            dest = Path.Combine(target.Path, conflict.UniqueTitle);
                        else if (!(bFolder && conflict.DestinationIsFolder))
                            Delete(dest);
                    }
                    if (bFolder)
                        CopyFolder(source, dest);
                    else
                        File.Copy(source, dest, true);
                    if (bMove)
                        Delete(source);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        private static string UniqueTitle(string folder, string title, bool bFolder)
        {
            string name = bFolder ? title : Path.GetFileNameWithoutExtension(title);
            string ext = bFolder ? "" : Path.GetExtension(title);
            string unique = title;
            for (int i = 2; File.Exists(Path.Combine(folder, unique)) || Directory.Exists(Path.Combine(folder, unique)); i++)
                unique = string.Format("{0} ({1}){2}", name, i, ext);
            return unique;
        }

        /// <summary>Copies a folder's content into dest, merging with what is there.</summary>
        private static void CopyFolder(string source, string dest)
        {
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                CopyFolder(dir, Path.Combine(dest, Path.GetFileName(dir)));
        }

        private static void Delete(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            else
                File.Delete(path);
        }
    }

    /// <summary>
    /// Items that are files or folders on disk can be copied; cut also needs their provider to
    /// allow changes.
    /// </summary>
    public class FileSourceData : ISourceData
    {
        private readonly List<ISearchResultViewModel> m_items;

        public FileSourceData(IEnumerable<ISearchResultViewModel> items)
        {
            m_items = (items == null) ? new List<ISearchResultViewModel>() : items.ToList();
        }

        public IEnumerable<string> Paths
        {
            get { return m_items.Select(item => item.TargetPath); }
        }

        public bool CanBeCopied
        {
            get { return m_items.Count > 0 && Paths.All(path => File.Exists(path) || Directory.Exists(path)); }
        }

        public bool CanBeCut
        {
            get { return CanBeCopied && m_items.All(item => item.AllowModification); }
        }

        public bool ContainsOnlyFolders
        {
            get { return m_items.Count > 0 && m_items.All(item => item.Model is ISearchFolder); }
        }

        public IEnumerable<ISearchResultViewModel> Items
        {
            get { return m_items; }
        }
    }

    public static class Clipboard
    {
        public static void Copy(ISearchFolder sourceFolder, SearchList<ISearchResultViewModel> items)
        {
            FileSourceData data = new FileSourceData(items);
            if (data.CanBeCopied)
                Place(data, false);
        }

        /// <summary>
        /// False when the items cannot be cut; the clipboard is then left as it was.
        /// </summary>
        public static bool Cut(ISearchFolder sourceFolder, SearchList<ISearchResultViewModel> items)
        {
            FileSourceData data = new FileSourceData(items);
            if (!data.CanBeCut)
                return false;
            Place(data, true);
            return true;
        }

        private static void Place(FileSourceData data, bool bCut)
        {
            // The system clipboard takes data only from a single-threaded apartment (the UI thread).
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                SetSystemClipboard(data.Paths, bCut);
        }

        private static void SetSystemClipboard(IEnumerable<string> paths, bool bCut)
        {
            StringCollection files = new StringCollection();
            files.AddRange(paths.ToArray());
            System.Windows.DataObject dataObject = new System.Windows.DataObject();
            dataObject.SetFileDropList(files);
            // The shell reads "Preferred DropEffect" to tell a cut (move, 2) from a copy (copy | link, 5).
            dataObject.SetData("Preferred DropEffect", new MemoryStream(System.BitConverter.GetBytes(bCut ? 2 : 5)));
            System.Windows.Clipboard.SetDataObject(dataObject, true);
        }
    }
}
