/*
 * Accepts only search results for a list box drop, and handles source data by just saving
 * preferences.
 */
using System.Windows;
using Providers;

namespace Connect {
    public class FavoritesTrayDropHelper : ListBoxDropHelper {

        public FavoritesTrayDropHelper() {
            SupportedTypes.Add(typeof(Providers.ISearchResult));
        }

        public override void ModifySourceData(object data) {
            // Ignores the data argument and saves the shared preferences instance.
            AppPrefs.GetInstance().Save();
        }

    }
}
