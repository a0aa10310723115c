using System.Windows;
using System.Windows.Controls;
using Cyrofen.Utilities;
using CrlInterop;
using Providers;

namespace Connect
{
    /// <summary>
    /// Represents the Buy command extension
    /// </summary>
    public class BuyExtension : RelayCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BuyExtension"/> class
        /// </summary>
        /// <param name="assetCommandData">The asset command data</param>
        public BuyExtension(IAssetCommandData assetCommandData)
            : base(executeParam =>
            {
                // Without a selected item view model, the command does nothing, not even tracking.
                var vm = assetCommandData.ItemViewModel;
                if (vm == null)
                {
                    return;
                }

                // log DAM data
                CommandHelper.TrackUserAction((UIElement)assetCommandData.BuyAndInstallAssetView, vm);

                // Buy it
                CrlInterop.DigitalAssetManager dam = new CrlInterop.DigitalAssetManager();
                // The purchase result replaces IsPurchased on the model. Tracking runs before this
                // call, so the action is recorded whatever the purchase returns.
                vm.Model.IsPurchased = (bool)dam.BuyAsset(
                    assetCommandData.BuyAndInstallAssetView.OwningWindowHandle,
                    vm.ItemForSCI.Model.ProviderItemID,
                    vm.ItemForSCI.Model.AssetClass,
                    vm.ItemForSCI.Model.Description);
            },
                canExecuteParam =>
                {
                    CrlInterop.DigitalAssetManager dam = new CrlInterop.DigitalAssetManager();
                    // An uninitialized purchase service, an unloaded view or no internet
                    // connection each disables the button on its own.
                    if (!(dam.IsInitialized && assetCommandData.BuyAndInstallAssetView.IsLoaded) ||
                        !InternetMonitor.GetInstance().IsInternetConnected)
                    {
                        return false;
                    }

                    return true;
                }, true)
        {
            // If the view is not a FrameworkElement, Template stays null. FindResource throws when
            // the key is missing.
            var v = assetCommandData.BuyAndInstallAssetView as FrameworkElement;
            if (v != null)
            {
                this.Template = (ControlTemplate)v.FindResource("StoreButtonBuy");
            }
        }

        /// <summary>
        /// Gets or sets the control template this button uses
        /// </summary>
        public ControlTemplate Template
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the text to display on this button
        /// </summary>
        public override string Text
        {
            get
            {
                return Properties.Resources.Buy;
            }
        }
    }
}
