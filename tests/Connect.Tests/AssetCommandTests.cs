/*
 * Tests the rules the asset commands rest on: the sign-in gate read from the shared
 * BaseServices.Subscription, billing calls on DigitalAssetManager that answer false, and
 * DownloadCmd's choice of folder for each asset kind. The sign-in test replaces the static
 * subscription and puts the saved one back in a finally block. The "BaseServices" collection keeps
 * xunit from running these tests in parallel with other classes that touch the same static.
 */
using System;
using System.ComponentModel;
using System.IO;
using Connect;
using CrlInterop;
using Cyrofen.Utilities;
using Providers;
using Xunit;

namespace Connect.Tests
{
    /// <summary>
    /// The commands themselves take an IItemListViewModel1, whose HostWindow no class can
    /// implement under Mono; the rules they rest on are tested here.
    /// </summary>
    [Collection("BaseServices")]
    public class AssetCommandTests
    {
        [Fact]
        public void AccessCheckRefusesUnlessSignedIn()
        {
            // The shared subscription is saved here so that every later test in the collection
            // sees it unchanged.
            ISubscription saved = BaseServices.Subscription;
            try
            {
                // There are three cases: a null subscription, one that is not signed in, and one
                // that is signed in. Only the last grants access.
                BaseServices.Subscription = null;
                Assert.False(SignInHelper.CheckAccessToAssetCommands());
                BaseServices.Subscription = new Subscription { SignedIn = false };
                Assert.False(SignInHelper.CheckAccessToAssetCommands());
                BaseServices.Subscription = new Subscription { SignedIn = true };
                Assert.True(SignInHelper.CheckAccessToAssetCommands());
            }
            finally
            {
                BaseServices.Subscription = saved;
            }
        }

        [Fact]
        public void BillingAnswersUnpaid()
        {
            CrlInterop.DigitalAssetManager dam = new CrlInterop.DigitalAssetManager();
            // Each call gets a zero window handle and the asset id "1". The test expects false
            // from all three calls.
            Assert.False(dam.BuyAsset(IntPtr.Zero, "1", "", ""));
            Assert.False(dam.BuyAndInstallAsset(IntPtr.Zero, "1", Path.GetTempPath()));
            Assert.False(dam.RestorePurchases(IntPtr.Zero, IntPtr.Zero));
        }

        [Fact]
        public void DownloadFolderFollowsTheKind()
        {
            AppBoxInfo info = AppBoxInfo.GetInstance();
            // Each hosted kind maps to its own AppBoxInfo folder. PictureFrameCPT goes to the
            // photo frames folder, which must exist once it has been asked for. Font has no folder
            // and gives null.
            Assert.Equal(info.GetFillsDir(), DownloadCmd.GetDownloadDir(AssetType.VectorPattern));
            Assert.Equal(info.GetImageListsDir(), DownloadCmd.GetDownloadDir(AssetType.ImageList));
            Assert.Equal(info.GetPhotoFramesDir(), DownloadCmd.GetDownloadDir(AssetType.PictureFrameCPT));
            Assert.True(Directory.Exists(info.GetPhotoFramesDir()));
            Assert.Null(DownloadCmd.GetDownloadDir(AssetType.Font));
        }

        /// <summary>
        /// A minimal ISubscription whose IsSignedIn reads the public SignedIn field. Every other
        /// member is an inert stub that returns false or does nothing.
        /// </summary>
        private class Subscription : ISubscription
        {
            public bool SignedIn;
            public string SubLicenseId { get; set; }
            public Uri SignInUri { get; set; }
            public bool IsSigningIn { get; set; }
            public SignInEvent Navigated { get; set; }
            public bool IsSignedIn { get { return SignedIn; } }
            public bool SignIn(IntPtr hWndParent) { return false; }
            public bool Signout(IntPtr hWndParent) { return false; }
            public void ShowLearnMore(IntPtr hParent) { }
            public void ShowReminderScreen(IntPtr hParent) { }
            public void NotifyPropertyChanged(string info) { }
            public void NotifySignInChanged() { }
            public void UpdateIpmState() { }
            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
