// Stand-in for the transfer library's name-conflict types: what a copy or move found at the
// destination, and the answer the conflict dialog gives back.
namespace Transfers
{
    public enum NameConflictResolution
    {
        Replace,
        Rename,
        Skip
    }

    public class NameConflictData
    {
        public string Summary { get; set; }
        public string SourceTitle { get; set; }
        public bool SourceIsFolder { get; set; }
        public string DestinationTitle { get; set; }
        public bool DestinationIsFolder { get; set; }
        /// <summary>
        /// The title a rename would give the source.
        /// </summary>
        public string UniqueTitle { get; set; }

        /// <summary>
        /// The dialog's answer; null when it was cancelled.
        /// </summary>
        public NameConflictResolution? Resolution { get; set; }
        public bool RepeatForAll { get; set; }
    }
}
