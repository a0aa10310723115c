// Stands in for the search-provider library (Providers): the properties an item shows and edits.
using System;
using System.Windows;

namespace Providers
{
    /// <summary>What the properties dialog shows of an item; Name is the one value it edits.</summary>
    public class ItemProperties
    {
        public enum ObjectType
        {
            otFile, otFolder
        }

        public ObjectType objType;
        public string Name;
        public string thumbnailUri;
        public string Descr;
        public string Type;
        public Size? Dimensions;
        public string Path;
        public long? Size;
        public int SubFilesCount;
        public int SubFoldersCount;
        public DateTime? Created;
        public DateTime? Modified;
        public DateTime? Added;
    }
}
