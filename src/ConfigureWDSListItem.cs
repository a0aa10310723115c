/*
 * Derives from ThreadedSearch with an empty constructor and an OnSearch handler that does nothing
 * when the background work runs.
 */
using Providers.Helpers;

namespace Connect
{
    public class ConfigureWDSListItem : ThreadedSearch
    {
        public ConfigureWDSListItem()
        {

        }

        public override void OnSearch(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ;
        }
    }
}
