using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Providers;

namespace Connect
{
    /// <summary>
    /// Drags found items out of a results list: the items are made local through the download
    /// path (with its progress dialog) and handed to the drop target as files; inside the program
    /// they are also packed as a list under the helper's format name.
    /// </summary>
    public class SearchResultsDragHelper : BasedDragHelper
    {
        /// <summary>
        /// A found item and the local file it was made into.
        /// </summary>
        public class FileInfo
        {
            public FileInfo(ISearchResultViewModel result, string path)
            {
                Result = result;
                Path = path;
            }

            public ISearchResultViewModel Result { get; private set; }

            public string Path { get; private set; }
        }

        private string m_format;

        public SearchResultsDragHelper(ListBox list, string format)
        {
            DraggedParent = list;
            m_format = format;
        }

        public override IDataObject PackDragData(object draggedElement, UIElement draggedElementVisual)
        {
            IDataObject data = base.PackDragData(draggedElement, draggedElementVisual);
            IEnumerable dragged = (draggedElement as IEnumerable) ?? new object[] { draggedElement };
            List<ISearchResultViewModel> results = dragged.OfType<ISearchResultViewModel>().ToList();
            data.SetData(m_format, results);

            List<FileInfo> files = new List<FileInfo>();
            if (results.Count > 0)
                ProgressDialog.Utils.DownloadFiles(results, files);
            if (files.Count > 0)
                data.SetData(DataFormats.FileDrop, files.Select(file => file.Path).ToArray());
            return data;
        }
    }
}
