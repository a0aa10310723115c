namespace Connect
{
    /// <summary>
    /// The docker that hosts the browser inside a graphics application; the import commands
    /// find it among the list's ancestors and hand it the files (";"-joined, as ImportCmd builds
    /// them).
    /// </summary>
    public interface IDockerViewModel
    {
        /// <summary>
        /// True when the host has a document open to receive the files.
        /// </summary>
        bool IsDocumentActive { get; }

        void Import(string strFiles);
        void ImportAtOriginalPosition(string strFiles);
        void ImportAndLink(string strFiles);
    }
}
