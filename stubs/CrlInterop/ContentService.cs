// Stand-in for the online content service: a local content folder, named by the environment variable
// CONNECT_CONTENT_DIR, whose sub-folders are the categories and whose files are the assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CrlInterop
{
    /// <summary>
    /// Answers the content calls of the messaging system, the host API and the service wrapper from
    /// the content folder. An asset's download URL is its path under the folder, '/'-separated; its id
    /// is a number made from that path.
    /// </summary>
    internal static class ContentService
    {
        public const string FolderVariable = "CONNECT_CONTENT_DIR";

        /// <summary>
        /// The content folder, or null when the variable is unset or names no folder.
        /// </summary>
        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(FolderVariable);
                return !string.IsNullOrEmpty(root) && Directory.Exists(root) ? Path.GetFullPath(root) : null;
            }
        }

        /// <summary>
        /// The category tree: one category element per sub-folder, nested as the folders are.
        /// </summary>
        public static string CategoryTree()
        {
            string root = Root;
            return root == null ? null : new XElement("categories", Categories(root, root)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// The assets whose file name contains the search text (any case), from every category.
        /// </summary>
        public static string Search(string text, int start, int count, out int total)
        {
            total = 0;
            string root = Root;
            if (root == null)
            {
                return null;
            }
            string[] words = (text ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            IEnumerable<string> files = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .Where(f => words.All(w => Path.GetFileName(f).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0));
            return Page(root, files, start, count, out total);
        }

        /// <summary>
        /// The assets of one category, by its '/'-separated path; null when there is no such category.
        /// </summary>
        public static string Browse(string nodePath, int start, int count, out int total)
        {
            total = 0;
            string root = Root;
            string folder = root == null ? null : Path.Combine(root, (nodePath ?? "").Trim('/').Replace('/', Path.DirectorySeparatorChar));
            if (folder == null || !Directory.Exists(folder))
            {
                return null;
            }
            return Page(root, Directory.GetFiles(folder), start, count, out total);
        }

        /// <summary>
        /// One asset by its id; null when there is none.
        /// </summary>
        public static string Asset(string assetId)
        {
            string file = AssetFile(assetId, true);
            return file == null ? null : AssetElement(Root, file).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Copies the asset behind the URL (or, byId, with that id) into the destination folder.
        /// </summary>
        public static bool Download(string url, string destinationFolder, bool byId = false)
        {
            string file = AssetFile(url, byId);
            if (file == null || string.IsNullOrEmpty(destinationFolder))
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(destinationFolder);
                File.Copy(file, Path.Combine(destinationFolder, Path.GetFileName(file)), true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies every asset of a comma-separated URL list; true when all were copied.
        /// </summary>
        public static bool DownloadAll(string urlList, string destinationFolder)
        {
            string[] urls = (urlList ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            bool copied = urls.Length > 0;
            foreach (string url in urls)
            {
                copied &= Download(url.Trim(), destinationFolder);
            }
            return copied;
        }

        private static string AssetFile(string assetId, bool byId)
        {
            string root = Root;
            if (root == null || string.IsNullOrEmpty(assetId))
            {
                return null;
            }
            if (byId)
            {
                return Directory.GetFiles(root, "*", SearchOption.AllDirectories).FirstOrDefault(f => Id(root, f) == assetId);
            }
            string file = Path.Combine(root, assetId.Trim('/').Replace('/', Path.DirectorySeparatorChar));
            return File.Exists(file) ? file : null;
        }

        private static IEnumerable<XElement> Categories(string root, string folder)
        {
            return Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase)
                .Select(d => new XElement("category",
                    new XAttribute("name", Path.GetFileName(d)),
                    new XAttribute("path", RelativePath(root, d)),
                    Categories(root, d)));
        }

        private static string Page(string root, IEnumerable<string> files, int start, int count, out int total)
        {
            List<string> found = files.OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
            total = found.Count;
            return new XElement("searchResult",
                new XAttribute("total", total),
                found.Skip(start).Take(count).Select(f => AssetElement(root, f))).ToString(SaveOptions.DisableFormatting);
        }

        private static XElement AssetElement(string root, string file)
        {
            return new XElement("Asset",
                new XAttribute("id", Id(root, file)),
                new XAttribute("name", Path.GetFileName(file)),
                new XAttribute("category", RelativePath(root, Path.GetDirectoryName(file))),
                new XAttribute("url", RelativePath(root, file)),
                new XAttribute("ipp_internal_name", Path.GetFileNameWithoutExtension(file)),
                new XAttribute("size", new FileInfo(file).Length));
        }

        /// <summary>
        /// The asset's id: a positive number hashed (FNV-1a) from its path under the folder, any case.
        /// </summary>
        private static string Id(string root, string file)
        {
            uint hash = 2166136261;
            foreach (char c in RelativePath(root, file).ToLowerInvariant())
            {
                hash = (hash ^ c) * 16777619;
            }
            return (hash & int.MaxValue).ToString();
        }

        private static string RelativePath(string root, string path)
        {
            return path.Length <= root.Length ? "" : path.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }
    }
}
