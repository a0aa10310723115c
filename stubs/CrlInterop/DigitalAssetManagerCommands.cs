// Stand-in for the interop library's online content service wrapper: the calls of the online asset
// and store commands. The service takes votes, favourites, visibility, flags and unsharing without
// changing the content folder; billing answers unpaid; downloads copy from the content folder.
using System;

namespace CrlInterop
{
    public partial class DigitalAssetManager
    {
        /// <summary>
        /// The licence here is a single-seat one.
        /// </summary>
        public bool IsMultiSeat
        {
            get { return false; }
        }

        /// <summary>
        /// True once Init has named the content folder.
        /// </summary>
        public bool IsInitialized
        {
            get { return s_ServiceRoot != null; }
        }

        public void RateAsset(int assetId, int vote)
        {
        }

        public void SetAssetFavorite(int assetId, bool isFavorite)
        {
        }

        public void SetAssetVisibility(int assetId, bool isVisible)
        {
        }

        public void FlagAsset(int assetId, FlagReason reason, string notes)
        {
        }

        public void UnshareAsset(int assetId)
        {
        }

        /// <summary>
        /// The service's usage statistics: nothing is sent anywhere.
        /// </summary>
        public void TrackUserAction(string action, IPPAction ippAction, string label)
        {
        }

        /// <summary>
        /// Billing answers unpaid.
        /// </summary>
        public bool BuyAsset(IntPtr owner, string assetId, string assetClass, string description)
        {
            return false;
        }

        /// <summary>
        /// Nothing was bought, so there is nothing to restore.
        /// </summary>
        public bool RestorePurchases(IntPtr owner, IntPtr reserved)
        {
            return false;
        }

        /// <summary>
        /// Installs only what billing paid for, which is nothing.
        /// </summary>
        public bool BuyAndInstallAsset(IntPtr owner, string assetId, string installFolder)
        {
            return BuyAsset(owner, assetId, "", "") && DownloadAndInstallAsset(assetId, "", installFolder);
        }

        /// <summary>
        /// Copies the asset from the content folder into the install folder.
        /// </summary>
        public bool DownloadAndInstallAsset(string assetId, string assetClass, string installFolder)
        {
            return ContentService.Download(assetId, installFolder, true);
        }
    }
}
