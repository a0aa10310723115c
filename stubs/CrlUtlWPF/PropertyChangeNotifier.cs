// Stand-in for the utility library's PropertyChangeNotifier: the base class that raises
// PropertyChanged for the program's view-models.
using System.ComponentModel;

namespace Cyrofen.Utilities
{
    public class PropertyChangeNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
