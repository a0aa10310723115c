// Stands in for the search-provider library (Providers): a found item as saved in a tray.
using System;
using System.Xml.Serialization;

namespace Providers
{
    /// <summary>The saved form of a found item (a tray's favourite).</summary>
    public class SearchResultItem
    {
        [XmlAttribute]
        public string UniqueName { get; set; }

        [XmlAttribute]
        public string ThumbnailURI { get; set; }

        [XmlAttribute]
        public string CachedThumbnailTray { get; set; }

        /// <summary>The Guid of the provider that found it.</summary>
        [XmlAttribute]
        public Guid Provider { get; set; }

        /// <summary>True for a watermarked preview (comp) of content not bought.</summary>
        [XmlAttribute]
        public bool IsComp { get; set; }
    }
}
