/*
 * Provides a multi-value converter that maps a FeatureCmd's entitlement to a style key, and a
 * helper that reports buy actions to usage tracking. The helper picks its tracking string from
 * where the triggering element sits among its ancestors.
 */
using CrlInterop;
using Providers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Connect
{
    public class HighlightConverter : IMultiValueConverter
    {
        /// <summary>
        /// FeatureCmd is the first binding value
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-FeatureCmd first value gives an empty string, and any further binding
            // values are ignored.
            var featureCmd = values[0] as FeatureCmd;
            if (featureCmd == null) return "";

            if (!featureCmd.IsEntitled) return "Teaser";

            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back is not supported.
            throw new NotSupportedException();
        }
    }

    public class CommandHelper
    {
        public static void TrackUserAction(UIElement window, Providers.ISearchResultViewModel item)
        {
            CrlInterop.DigitalAssetManager DigitalAssetManager = new CrlInterop.DigitalAssetManager();
            string strTrackString;
            // This check will always prioritize the modal if open (the modal has only 1 asset)
            const string strBuyString = "buy:";

            // For example, a button inside a SelectedItemModal for an item whose ipp_internal_name
            // is X tracks buy:X, while the same button inside an AssetManagerDocker tracks
            // buy:purchaseOptions:docker.
            if (CommonOperation.FindAncestor(typeof(SelectedItemModal), window) is SelectedItemModal)
            {
                strTrackString = strBuyString + (string)item.Model.Metadata["ipp_internal_name"];
            }
            else
            {
                var assetManagerDocker = CommonOperation.FindAncestor(typeof(AssetManagerDocker), window) as AssetManagerDocker;
                if (assetManagerDocker != null)
                    strTrackString = "buy:purchaseOptions:docker";
                else
                    strTrackString = "buy:purchaseOptions:modal";
            }
            DigitalAssetManager.TrackUserAction(strTrackString, CrlInterop.IPPAction.IppBuy, "");
            // Feature tracking is sent under the item's internal name whichever tracking string
            // was chosen above.
            AppPrefs.GetInstance().TrackFeature("IPP_Buy_" + (string)item.Model.Metadata["ipp_internal_name"]);
            AppPrefs.GetInstance().TrackFeature("Buy", "event", "button", (string)item.Model.Metadata["ipp_internal_name"]);
        }
    }
}
