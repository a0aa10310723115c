/*
 * Defines the WPF commands behind the asset store and library buttons: flag, stop sharing, buy,
 * restore purchases, plan activation, and download, remove or update for extensions, content packs
 * and applications. Each class passes an execute lambda and a can-execute lambda to the
 * RelayCommand base. The lambdas capture the view or AssetCommandData given to the constructor and
 * read it at call time, so selection, current item and load state are taken fresh on each call.
 * Most can-execute checks need the view to be loaded and InternetMonitor to report a connection.
 * Constructors then set button text, images or a ControlTemplate looked up from the view's
 * resources, and several downloads run on a separate task that reports back through flags on the
 * item's model.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Providers;
using CrlInterop;
using Cyrofen.Utilities;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.IO;
using System.Diagnostics;

namespace Connect
{
    /// <summary>
    /// Flag Asset Command
    /// </summary>
    public class FlagAssetCmd : RelayCommand
    {
        /// <summary>
        /// Execute shows one flag dialog per selected item, in selection order, each owned by the
        /// host window. Cancelling one dialog skips only that item and the next dialog still
        /// appears. The whole loop is skipped when SignInHelper denies access to asset commands.
        /// </summary>
        public FlagAssetCmd(IItemListViewModel1 viewModel)
            : base(
                executeParam =>
                {
                    var selectedItems = new SearchList<ISearchResultViewModel>();

                    selectedItems = viewModel.SelectedItems;
                    if (SignInHelper.CheckAccessToAssetCommands())
                    {
                        foreach (var asset in selectedItems)
                        {
                            var dialog = new CrlCtlWPF.Dialogs.DAM.FlagAssetDialog
                            {
                                Owner = viewModel.HostWindow
                            };
                            bool? ret = dialog.ShowDialog();

                            // ret ?? false treats a dialog closed without a result as cancelled,
                            // and a negative FlagTypeNum also skips the item; both conditions must
                            // hold before anything is sent.
                            if ((bool)(ret ?? false) && (dialog.FlagTypeNum > -1))
                            {
                                CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                                // The reason index from the dialog is cast straight to FlagReason,
                                // so the dialog's numbering must match that enum; Convert.ToInt32
                                // needs a ProviderItemID that converts to Int32 or this call
                                // throws.
                                DigitalAssetManager.FlagAsset(System.Convert.ToInt32(asset.ItemForSCI.Model.ProviderItemID), (CrlInterop.FlagReason)dialog.FlagTypeNum, dialog.FlagNotesText);
                                // The feature is recorded once per item actually flagged, after
                                // the flag call returns.
                                AppPrefs.GetInstance().TrackFeature("Flag");
                            }
                        }
                    }
                },
                canExecuteParam =>
                {
                    CrlInterop.DigitalAssetManager dam = new CrlInterop.DigitalAssetManager();
                    // Flagging is unavailable before the view has loaded, when DigitalAssetManager
                    // reports a multi-seat setup, or while offline.
                    if (!viewModel.IsLoaded || dam.IsMultiSeat || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    // allow starts true only for a non-empty selection, then each item's
                    // SupportsFlag is ANDed in, stopping at the first false; e.g. three items
                    // where the second provider lacks flag support give false after two checks.
                    bool allow = viewModel.SelectedItems.Count > 0;
                    foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                    {
                        allow &= item.ItemForSCI.Provider.SupportsFlag;
                        if (!allow)
                            break;
                    }

                    return allow;
                }, true)
        {
            Text = Properties.Resources.FlagAsset;
            // Images are assigned only when the view is a FrameworkElement, otherwise the command
            // has none; FindResource throws if one of these keys is missing from the resource
            // scope.
            var fe = viewModel as FrameworkElement;
            if (fe != null)
            {
                NormalImage = (DrawingImage)fe.FindResource("flag_normal");
                MouseOverImage = (DrawingImage)fe.FindResource("flag_over");
                PressedImage = (DrawingImage)fe.FindResource("flag_down");
                DisabledImage = (DrawingImage)fe.FindResource("flag_dis");
            }
        }
    }

    /// <summary>
    /// StopSharing Asset Command
    /// </summary>
    public class StopSharingAssetCmd : RelayCommand
    {
        /// <summary>
        /// Execute asks once for confirmation covering the whole selection, then unshares each
        /// selected item and finally removes all of them from the list.
        /// </summary>
        public StopSharingAssetCmd(IItemListViewModel1 viewModel)
            : base(
                executeParam =>
                {
                    var dialogStopSharing = new CrlCtlWPF.Dialogs.DAM.MessageDialog(Properties.Resources.StopSharingText, Properties.Resources.StopSharingCaption)
                    {
                        Owner = viewModel.HostWindow
                    };
                    bool? ret = dialogStopSharing.ShowDialog();

                    if ((bool)(ret ?? false))
                    {
                        foreach(var asset in viewModel.SelectedItems)
                        {
                            CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                            DigitalAssetManager.UnshareAsset(System.Convert.ToInt32(asset.ItemForSCI.Model.ProviderItemID));
                        }
                        // Removal runs after the loop, so SelectedItems still holds every item
                        // while they are being unshared; a cancelled confirmation leaves the list
                        // untouched.
                        viewModel.RemoveSelectedItems();
                    }
                },
            canExecuteParam =>
                {
                    if (!viewModel.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    // Same pattern as flagging but tests SupportsSharing, and the multi-seat state
                    // is not checked here.
                    bool allow = viewModel.SelectedItems.Count > 0;
                    foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                    {
                        allow &= item.ItemForSCI.Provider.SupportsSharing;
                        if (!allow)
                            break;
                    }

                    return allow;
                }, true)
        {
            Text = Properties.Resources.StopSharing;
            var fe = viewModel as FrameworkElement;
            if (fe != null)
            {
                NormalImage = (DrawingImage)fe.FindResource("sharestop_normal");
                MouseOverImage = (DrawingImage)fe.FindResource("sharestop_over");
                PressedImage = (DrawingImage)fe.FindResource("sharestop_down");
                DisabledImage = (DrawingImage)fe.FindResource("sharestop_dis");
            }
        }
    }
    
    /// <summary>
    /// Buy Asset Command
    /// </summary>
    public class BuyAssetCmd : RelayCommand
    {
        /// <summary>
        /// Button template found in the view's resources by the constructor; it stays null when the
        /// view is not a FrameworkElement or the resource is not a ControlTemplate, since the
        /// lookup uses an as cast.
        /// </summary>
        public ControlTemplate Template { get; set; }
        public BuyAssetCmd(IItemListViewModel2 viewModel)
            : base(
                executeParam =>
                {
                    var selectedItems = new SearchList<ISearchResultViewModel>();

                    selectedItems = viewModel.SelectedItems;
                    // Each selected item is bought separately: usage tracking goes out first, then
                    // BuyAsset runs with the owning window handle and its result is stored in the
                    // item's IsPurchased.
                    foreach (ISearchResultViewModel searchResultViewModel in selectedItems)
                    {
                        CommandHelper.TrackUserAction((UIElement)viewModel, searchResultViewModel);

                        CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                        var description = searchResultViewModel.ItemForSCI.Model.Description;
                        // A null or empty description falls back to the item's title for the
                        // purchase text.
                        if (string.IsNullOrEmpty(description))
                        {
                            description = searchResultViewModel.ItemForSCI.Model.Title;
                        }
                        searchResultViewModel.Model.IsPurchased = DigitalAssetManager.BuyAsset(viewModel.OwningWindowHandle, searchResultViewModel.ItemForSCI.Model.ProviderItemID, searchResultViewModel.ItemForSCI.Model.AssetClass, description);
                    }
                },
                canExecuteParam =>
                {
                    CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                    if (!viewModel.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    // Buying needs a non-empty selection in which every item has a non-empty
                    // formatted list price; the first item without one disables the command.
                    bool allow = viewModel.SelectedItems.Count > 0;
                    foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                    {
                        string listPrice = item.Model.List_Price_Formatted;
                        allow &= !string.IsNullOrEmpty(listPrice);
                        if (!allow)
                            break;
                    }

                    return allow;
                }, true)
        {
            var fe = viewModel as FrameworkElement;
            if (fe != null)
            {
                Template = fe.FindResource("StoreButtonBuy") as ControlTemplate;
            }
        }
    }

    public class RestorePurchasesCmd : RelayCommand
    {
        /// <summary>
        /// Execute records the feature twice, then asks DigitalAssetManager to restore purchases
        /// for the owning window. Only a true result raises RestoredPurchasesEventArgs, and
        /// controlSender serves both as the element raising the event and as its source.
        /// </summary>
        public RestorePurchasesCmd(IRestorePurchasesView controlView)
            : base(
                executeParam =>
                {
                    AppPrefs.GetInstance().TrackFeature("RestorePurchases");
                    AppPrefs.GetInstance().TrackFeature("RestorePurchases", "event", "button", null);
                    CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                    IntPtr ptr = new IntPtr(0);
                    if(DigitalAssetManager.RestorePurchases(controlView.OwningWindowHandle, ptr))
                    {
                        controlView.controlSender.RaiseEvent(new RestoredPurchasesEventArgs(controlView.controlSender));
                    }
                },
                canExecuteParam =>
                {
                    // Only connectivity gates this command; unlike the others, no load state is
                    // checked.
                    if (!InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            Text = Properties.Resources.RestorePurchases;
        }
    }

    /// <summary>
    /// BuyAndInstallAsset Asset Command
    /// </summary>
    public class BuyAndInstallAssetCmd : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        /// <summary>
        /// Acts on the view's CurrentItem rather than a selection; with no current item execute
        /// does nothing.
        /// </summary>
        public BuyAndInstallAssetCmd(IBuyAndInstallAssetView viewModel)
            : base(
                executeParam =>
                {
                    CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();

                    ISearchResultViewModel item = viewModel.CurrentItem;
                    if (item != null)
                    {
                        // Track extension buy
                        AppPrefs.GetInstance().TrackFeature("BuyAndInstall_" + (string)item.Model.Metadata["ipp_internal_name"]);
                        AppPrefs.GetInstance().TrackFeature("BuyAndInstall", "event", "button", (string)item.Model.Metadata["ipp_internal_name"]);

                        // The install target is the directory part of the provider's local path,
                        // e.g. a local path C:\Ext\pack\a.dll gives C:\Ext\pack; the file name is
                        // dropped.
                        string strInstallPath = Path.GetDirectoryName(item.Provider.GetLocalPath(item, true));
                        DigitalAssetManager.BuyAndInstallAsset(viewModel.OwningWindowHandle, item.ItemForSCI.Model.ProviderItemID, strInstallPath);
                    }

                },
                canExecuteParam =>
                {
                    CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                    if (!viewModel.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            Text = Properties.Resources.Buy;
            var fe = viewModel as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonBuy");
            }
        }
    }

    /// <summary>
    /// PlanCmd
    /// </summary>
    public class PlanCmd : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        /// <summary>
        /// Plan states, tested by CurrentState in the order Active, Included, Buy.
        /// </summary>
        private enum State
        {
            Active,
            Included,
            Buy
        }
        /// <summary>
        /// The label is recomputed from CurrentState on each read, so it follows feature changes
        /// without recreating the command; the return after the switch covers any value the switch
        /// does not match.
        /// </summary>
        public override string Text
        {
            get
            {
                switch (CurrentState)
                {
                    case State.Active:
                        return Properties.Resources.Active;
                    case State.Included:
                        return Properties.Resources.Included;
                    case State.Buy:
                        return Properties.Resources.Activate;
                }

                return Properties.Resources.Activate;
            }
        }

        /// <summary>
        /// Evaluated on every access: the first feature check succeeding gives Active, else the
        /// second gives Included, else Buy. Being static, it depends only on FeatureManager and not
        /// on the view.
        /// </summary>
        private static State CurrentState
        {
            get
            {
                if (BaseServices.FeatureManager.IsFeatureAvailable("104aed61-bace-1299-4c81-07e66e29cdd3", true))
                    return State.Active;
                else if (BaseServices.FeatureManager.IsFeatureAvailable("261247ad-d923-5488-4e52-23994cbda855", true))
                    return State.Included;
                else
                    return State.Buy;
            }
        }

        /// <summary>
        /// Execute records the feature twice and opens the subscription learn-more page for the
        /// owning window.
        /// </summary>
        public PlanCmd(IBuyAndInstallAssetView viewModel)
            : base(
                executeParam =>
                {
                    AppPrefs.GetInstance().TrackFeature("IPP_ShowUpgradeProgram");
                    AppPrefs.GetInstance().TrackFeature("ShowUpgradeProgram", "event", "button", null);
                    BaseServices.Subscription.ShowLearnMore(viewModel.OwningWindowHandle);
                },
                canExecuteParam =>
                {
                    // Enabled only in the Buy state; Active and Included disable the button.
                    switch (CurrentState)
                    {
                        case State.Active:
                        case State.Included:
                            return false;
                        case State.Buy:
                            return true;
                    }

                    return true;
                }, true)
        {
            // The template is chosen once here: Active and Included use the download template, Buy
            // the buy template. Unlike Text and can-execute, it is not refreshed if the state
            // changes later.
            var fe = viewModel as FrameworkElement;
            if (fe != null)
            {
                string dataKey = "StoreButtonBuy";
                switch (CurrentState)
                {
                    case State.Active:
                    case State.Included:
                        dataKey = "StoreButtonDownload";
                        break;

                    case State.Buy:
                        dataKey = "StoreButtonBuy";
                        break;
                }
                Template = (ControlTemplate)fe.FindResource(dataKey);                
            }
        }
    }

	/// <summary>
	/// BuyItem Asset Command
	/// </summary>
    public class BuyItem : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Properties.Resources.Buy; }
        }


        /// <summary>
        /// Buys the single item held by AssetCommandData, with tracking sent first and the BuyAsset
        /// result stored in IsPurchased; a null item makes execute a no-op. The description is
        /// passed as it is, with no title fallback.
        /// </summary>
        public BuyItem(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    var item = assetCommandData.ItemViewModel;
                    if (item == null)
                        return;

                    // The view is cast to UIElement so CommandHelper can walk its ancestors when
                    // choosing the tracking string.
                    CommandHelper.TrackUserAction((UIElement)assetCommandData.BuyAndInstallAssetView, item);

                    CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                    item.Model.IsPurchased = DigitalAssetManager.BuyAsset(assetCommandData.BuyAndInstallAssetView.OwningWindowHandle, item.ItemForSCI.Model.ProviderItemID, item.ItemForSCI.Model.AssetClass, item.ItemForSCI.Model.Description);
                },
                canExecuteParam =>
                {
                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonBuy");
            }
        }
    }

    public class DownloadExtension : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Connect.Properties.Resources.Download; }
        }

        /// <summary>
        /// The install directory is worked out on the calling thread, then DownloadAndInstallAsset
        /// runs inside a task started with Task.Factory.StartNew, so execute returns before the
        /// download ends.
        /// </summary>
        public DownloadExtension(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    var item = assetCommandData.ItemViewModel;
                    if (item == null)
                        return;

                    // Track extension download
                    AppPrefs.GetInstance().TrackFeature("IPP_DownloadExtension_" + (string)item.Model.Metadata["ipp_internal_name"]);
                    AppPrefs.GetInstance().TrackFeature("DownloadExtension", "event", "button", (string)item.Model.Metadata["ipp_internal_name"]);

                    // This manager instance is created before the task and captured by it.
                    CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                    string strInstallPath = Path.GetDirectoryName(item.Provider.GetLocalPath(item, true));
                    Task.Factory.StartNew(
                        () =>
                            {
                                // IsDownloaded is written from inside the task, and ShowNewIcon is
                                // cleared only when the install reports success.
                                item.Model.IsDownloaded = DigitalAssetManager.DownloadAndInstallAsset(item.ItemForSCI.Model.ProviderItemID, item.ItemForSCI.Model.AssetClass, strInstallPath);
                                if (item.Model.IsDownloaded)
                                {
                                    item.Model.ShowNewIcon = false;
                                }
                            });
                },
                canExecuteParam =>
                {
                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonDownload");
            }
        }
    }

    public class RemoveExtension : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Connect.Properties.Resources.RemoveExtension; }
        }

        /// <summary>
        /// Sends the item's local file to the Recycle Bin with all dialogs shown, then sets
        /// IsDownloaded by what is on disk rather than by the call's outcome.
        /// </summary>
        public RemoveExtension(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    var item = assetCommandData.ItemViewModel;
                    if (item == null)
                        return;

                    // Track extension remove
                    AppPrefs.GetInstance().TrackFeature("IPP_RemoveExtension_" + (string)item.Model.Metadata["ipp_internal_name"]);
                    AppPrefs.GetInstance().TrackFeature("RemoveExtension", "event", "button", (string)item.Model.Metadata["ipp_internal_name"]);

                    string filename = item.Provider.GetLocalPath(item, true);
                    try
                    {
                        // With UICancelOption.DoNothing a user cancel returns without throwing;
                        // any exception is ignored, so the File.Exists check below settles the
                        // result.
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filename, Microsoft.VisualBasic.FileIO.UIOption.AllDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                    }
                    catch (Exception)
                    {
                    }

                    // A cancelled or failed delete leaves the file present, and the item stays
                    // marked as downloaded.
                    if (!File.Exists(filename))
                    {
                        item.Model.IsDownloaded = false;
                    }
                },
                canExecuteParam =>
                {
                    // Same load and connectivity gate as the download commands.
                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonRemove");
            }
        }
    }

    public class UpdateExtension : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Connect.Properties.Resources.UpdateExtension; }
        }


        /// <summary>
        /// Replaces the installed file: a temp backup is taken, the original is sent to the Recycle
        /// Bin, then the provider downloads the new version on a separate task.
        /// </summary>
        public UpdateExtension(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    var item = assetCommandData.ItemViewModel;
                    if (item == null)
                        return;

                    // Track extension update
                    AppPrefs.GetInstance().TrackFeature("IPP_UpdateExtension_" + (string)item.Model.Metadata["ipp_internal_name"]);
                    AppPrefs.GetInstance().TrackFeature("UpdateExtension", "event", "button", (string)item.Model.Metadata["ipp_internal_name"]);

                    var filename = item.Provider.GetLocalPath(item, true);
                    // A copy of the installed file is kept until the replacement has arrived.
                    string oldCopy = Path.GetTempFileName();
                    // Overwrite is needed because GetTempFileName has already created an empty
                    // file at that path; this copy must finish before the delete below so a
                    // restore is possible.
                    File.Copy(filename, oldCopy, true);
                    // Only error dialogs appear here; a user cancel is ignored under DoNothing,
                    // leaving the original in place while the download still goes ahead.
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filename, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                    Task.Factory.StartNew(
                        () =>
                            {
                                // The fresh download runs in the background after the old file is
                                // in the Recycle Bin; if it fails, the old copy is put back.
                                item.Model.IsDownloaded = item.Provider.Download(item);
                                // On a failed download the backup is copied back to the original
                                // path, and IsDownloaded is set back to true because the old
                                // version is installed again.
                                if (!item.Model.IsDownloaded)
                                {
                                    File.Copy(oldCopy, filename, true);
                                    item.Model.IsDownloaded = true;
                                }
                                // The backup is removed on both paths, after any restore.
                                File.Delete(oldCopy);
                            }
                    );
                },
                canExecuteParam =>
                {
                    // The null checks come first because GetLocalPath below needs the item; the
                    // command is enabled only when the item's local file exists, so there is
                    // something to replace. This touches the file system each time can-execute is
                    // queried.
                    if (assetCommandData == null || assetCommandData.ItemViewModel == null)
                        return false;

                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    string filename = assetCommandData.ItemViewModel.Provider.GetLocalPath(assetCommandData.ItemViewModel, true);
                    return File.Exists(filename);

                }, true)
        {
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonUpdate");
            }
        }
    }

    /// <summary>
    /// Unlike extensions and applications, content packs download through the item's provider, with
    /// no DigitalAssetManager and no install directory.
    /// </summary>
    public class DownloadContentPack : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Connect.Properties.Resources.Download; }
        }

        public DownloadContentPack(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    var item = assetCommandData.ItemViewModel;
                    if (item == null)
                        return;

                    // Track content pack download
                    AppPrefs.GetInstance().TrackFeature("IPP_DownloadContentPack_" + (string)item.Model.Metadata["ipp_internal_name"]);
                    AppPrefs.GetInstance().TrackFeature("DownloadContentPack", "event", "button", (string)item.Model.Metadata["ipp_internal_name"]);

                    Task.Factory.StartNew(
                        () =>
                            {
                                // Runs inside a started task; ShowNewIcon is cleared only when
                                // Download reports success.
                                item.Model.IsDownloaded = item.Provider.Download(item);
                                if (item.Model.IsDownloaded)
                                {
                                    item.Model.ShowNewIcon = false;
                                }
                            });
                },
                canExecuteParam =>
                {
                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonDownload");
            }
        }
    }

    /// <summary>
    /// Keeps DownloadContentPack's execute and can-execute and changes only the button template.
    /// </summary>
    public class ReDownloadContentPack : DownloadContentPack
    {
        public ReDownloadContentPack(IAssetCommandData assetCommandData)
            : base(assetCommandData)
        {
            // The base constructor has already set the download template, and this one replaces it
            // with the redownload template only when the view is a FrameworkElement and an item is
            // present.
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                var item = assetCommandData.ItemViewModel;
                if (item == null)
                    return;

                Template = (ControlTemplate)fe.FindResource("StoreButtonReDownload");
            }
        }
    }

    public class DownloadApplication : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Connect.Properties.Resources.Download; }
        }

        /// <summary>
        /// Same flow as DownloadExtension, installing through DownloadAndInstallAsset inside a
        /// task, but ShowNewIcon is left as it is.
        /// </summary>
        public DownloadApplication(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    var item = assetCommandData.ItemViewModel;
                    if (item == null)
                        return;

                    // Track application download
                    AppPrefs.GetInstance().TrackFeature("IPP_DownloadApplication_" + (string)item.Model.Metadata["ipp_internal_name"]);
                    AppPrefs.GetInstance().TrackFeature("DownloadApplication", "event", "button", (string)item.Model.Metadata["ipp_internal_name"]);

                    CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
                    string strInstallPath = Path.GetDirectoryName(item.Provider.GetLocalPath(item, true));
                    Task.Factory.StartNew(
                        () =>
                            {
                                item.Model.IsDownloaded = DigitalAssetManager.DownloadAndInstallAsset(item.ItemForSCI.Model.ProviderItemID, item.ItemForSCI.Model.AssetClass, strInstallPath);
                            });
                },
                canExecuteParam =>
                {
                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonDownload");
            }
        }
    }

    public class GetApplication : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Connect.Properties.Resources.Get; }
        }

        /// <summary>
        /// Ignores the item: execute records the feature twice and passes a fixed account downloads
        /// page address to Process.Start.
        /// </summary>
        public GetApplication(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    // Track get app
                    AppPrefs.GetInstance().TrackFeature("IPP_GetApplicationFromUserAccount");
                    AppPrefs.GetInstance().TrackFeature("GetApplicationFromUserAccount", "event", "button", null);

                    ProcessStartInfo sInfo = new ProcessStartInfo("https://account.vendor.example/accounts/user/accountEntitledDownloads");
                    Process.Start(sInfo);
                },
                canExecuteParam =>
                {
                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;
                }, true)
        {
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonDownload");
            }
        }
    }

    public class UpdateApplication : RelayCommand
    {
        public ControlTemplate Template { get; set; }
        public override string Text
        {
            get { return Connect.Properties.Resources.ModifyApplication; }
        }


        public UpdateApplication(IAssetCommandData assetCommandData)
            : base(
                executeParam =>
                {
                    var item = assetCommandData.ItemViewModel;
                    if (item == null)
                        return;
                },
                canExecuteParam =>
                {
                    if (!assetCommandData.BuyAndInstallAssetView.IsLoaded || !InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    return true;

                }, true)
        {
            // Shown with the update template and the modify-application label.
            var fe = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (fe != null)
            {
                Template = (ControlTemplate)fe.FindResource("StoreButtonUpdate");
            }
        }
    }

    /// <summary>
    /// Pairs one result item with the view that hosts its buttons. The commands read both
    /// properties on each execute or can-execute call, so setting ItemViewModel later makes them
    /// act on the new item, while templates chosen in constructors stay as they were.
    /// </summary>
    public class AssetCommandData : IAssetCommandData
    {
        public AssetCommandData(Providers.ISearchResultViewModel itemData, IBuyAndInstallAssetView buyAndInstallAssetView)
        {
            ItemViewModel = itemData;
            BuyAndInstallAssetView = buyAndInstallAssetView;
        }

        public ISearchResultViewModel ItemViewModel { get; set; }
        public IBuyAndInstallAssetView BuyAndInstallAssetView { get; set; }
    }
}
