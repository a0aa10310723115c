/*
 * Declares the callback type that receives the path of a finished download.
 */
using Cyrofen.Utilities;

namespace Connect
{
    public delegate void NotifyDownloadComplete(string path);
}
