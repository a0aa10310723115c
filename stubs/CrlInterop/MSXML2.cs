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

namespace MSXML2
{
    /// <summary>
    /// A document over System.Xml, as the content service hands its answers out.
    /// </summary>
    internal class DOMDocument : IXMLDOMDocument2
    {
        private readonly System.Xml.XmlDocument m_Document = new System.Xml.XmlDocument();

        public DOMDocument(string text)
        {
            m_Document.LoadXml(text);
        }

        public string xml
        {
            get { return m_Document.OuterXml; }
        }
    }
}
