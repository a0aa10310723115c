using System;
using System.Collections.Generic;
using System.Windows;
using CrlInterop;
using Cyrofen.Utilities;
using System.Collections;
using DAMWrapper = CrlInterop.DigitalAssetManager;
using DAMCaller = CrlInterop.ContentDownloadPerformer;
using MSXML2;
using System.IO;

namespace Connect
{
    #region Custom comparers
    /// <summary>
    /// Use to sort IContentItems by their NodePath for table of contents use.
    /// </summary>
    public class DamCustomComparer : IComparer<Categories.IContentItem>
    {
        #region IComparer<IContentItem> Members
        /// <summary>
        /// Does a string compare on the node paths.
        /// </summary>
        public int Compare(Categories.IContentItem x, Categories.IContentItem y)
        {
            // Items must be non-null. A null NodePath sorts before any non-null one.
            String nodePath1Ref = x.NodePath;
            String nodePath2Ref = y.NodePath;

            // Ordinal and case-insensitive, so "a\b" and "A\B" compare equal.
            return String.Compare(nodePath1Ref, nodePath2Ref, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }

    /// <summary>
    /// Use to sort IContentItems by their NodePath for table of contents use.
    /// </summary>
    public class MediaDownloadCustomComparer : IComparer<Categories.IContentItem>
    {
        #region IComparer<IContentItem> Members
        /// <summary>
        /// Does a string compare on the node paths.
        /// </summary>
        public int Compare(Categories.IContentItem x, Categories.IContentItem y)
        {
            // Both items must be MediaInformation; "as" yields null otherwise, and the next line
            // then throws NullReferenceException.
            MediaInformation mediaInfoX = x as MediaInformation;
            MediaInformation mediaInfoY = y as MediaInformation;
            // Full paths are normalised, so "root\sub\..\sub" and "root\sub" compare equal.
            String mediaInfoXDownloadPath = Path.GetFullPath(Path.Combine(mediaInfoX.AbsoluteRootDir, mediaInfoX.SubDirectory));
            String mediaInfoYDownloadPath = Path.GetFullPath(Path.Combine(mediaInfoY.AbsoluteRootDir, mediaInfoY.SubDirectory));


            int pathCompareResult = String.Compare(mediaInfoXDownloadPath, mediaInfoYDownloadPath, StringComparison.OrdinalIgnoreCase);
            // Items in the same directory are ordered by file name, again ordinal and
            // case-insensitive.
            if (pathCompareResult == 0)
            {
                return String.Compare(mediaInfoX.MediaFileName, mediaInfoY.MediaFileName, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                return pathCompareResult;
            }
        }

        #endregion
    }

    #endregion
}
