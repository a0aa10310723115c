// Stand-in for the MSXML2 COM interfaces that the content service hands its answers in.
namespace MSXML2
{
    /// <summary>
    /// An XML document; <see cref="xml"/> is its text.
    /// </summary>
    public interface IXMLDOMDocument
    {
        string xml { get; }
    }

    /// <summary>
    /// The second form of the document interface that the search calls hand out.
    /// </summary>
    public interface IXMLDOMDocument2 : IXMLDOMDocument
    {
    }
}
