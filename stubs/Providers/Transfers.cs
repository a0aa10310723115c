// Stand-in for the transfer library's clipboard and manager: what a selection of found items
// allows, and copy or cut of their files to the system clipboard, as the shell's own copy and
// cut do.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using Providers;

namespace Transfers
{
    /// <summary>
    /// What can be done with a set of items taken from a view.
    /// </summary>
    public interface ISourceData
    {
        bool CanBeCopied { get; }
        bool CanBeCut { get; }
    }

    public static class Manager
    {
        public static ISourceData CreateSourceData(SearchList<ISearchResultViewModel> items)
        {
            return new FileSourceData(items);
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
