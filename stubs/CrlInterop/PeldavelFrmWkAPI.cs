// Stand-in for the host graphics application's content API (used when Connect is hosted): the
// host's content calls, answered by the content service over the local content folder. Each
// text call is two-pass: a null buffer asks for the length, a buffer of that capacity gets the text.
// Also stands in for the host's document: one is open, and an import into it is only recorded.
using System;
using System.Collections.Generic;
using System.Text;
using CrlInterop;

public static class PeldavelFrmWkAPI
{
    public static bool IPMGetCategoryTree(StringBuilder buffer, out int size)
    {
        return Answer(ContentService.CategoryTree(), buffer, out size);
    }

    public static bool IPMSearch(string criteria, string entitlement, int start, int count, out int total, StringBuilder buffer, out int length)
    {
        return Answer(ContentService.Search(criteria, start, count, out total), buffer, out length);
    }

    public static bool IPMBrowse(string path, string entitlement, int start, int count, out int total, StringBuilder buffer, out int length)
    {
        return Answer(ContentService.Browse(path, start, count, out total), buffer, out length);
    }

    public static bool IPMSearchByAssetID(string assetId, StringBuilder buffer, out int length)
    {
        return Answer(ContentService.Asset(assetId), buffer, out length);
    }

    public static bool IPMDownloadFile(string url, bool silent, string destination, bool async)
    {
        return ContentService.Download(url, destination);
    }

    public static bool IPMDownloadFiles(string urlList, bool silent, string destination, bool async)
    {
        return ContentService.DownloadAll(urlList, destination);
    }

    /// <summary>
    /// The imports the program asked of the host, in order: the ";"-joined files, at their
    /// original position, linked.
    /// </summary>
    public static readonly List<Tuple<string, bool, bool>> Imports = new List<Tuple<string, bool, bool>>();

    /// <summary>
    /// The host has one document open.
    /// </summary>
    public static bool IsDocumentActive()
    {
        return true;
    }

    public static void ImportFiles(string files, bool atOriginalPosition, bool link)
    {
        Imports.Add(Tuple.Create(files, atOriginalPosition, link));
    }

    private static bool Answer(string text, StringBuilder buffer, out int length)
    {
        length = text == null ? 0 : text.Length;
        if (text == null || (buffer != null && buffer.Capacity < length))
        {
            return false;
        }
        buffer?.Clear().Append(text);
        return true;
    }
}
