namespace Connect
{
    /// <summary>
    /// Whoever edits the document a chosen fill goes to: the fill picker itself (its FilePath),
    /// or the host application's document.
    /// </summary>
    public interface IApplyFill
    {
        void ApplyFillToSelection(string strFileName);

        bool IsDocumentActive { get; }

        void SetFillType(string strFillType);

        void SetWatermark(string strWatermark);
    }
}
