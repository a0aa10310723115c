/*
 * Declares an ObservableCollection of Tray with no added members; its constructor does nothing.
 */
using System.Windows.Threading;
using System.Collections.ObjectModel;
using MSXML2;
using System.Xml.Serialization;
using Cyrofen.Utilities;
using Providers;

namespace Connect	
{
	public class TraysViewModel : ObservableCollection<Tray>
	{
		public TraysViewModel()
		{
		}
	}
}
