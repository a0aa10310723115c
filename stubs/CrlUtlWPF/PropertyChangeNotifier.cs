// Stand-in for the utility library's PropertyChangeNotifier: the base class that raises
// PropertyChanged for the program's view-models.
using System;
using System.ComponentModel;

namespace Cyrofen.Utilities
{
    public class PropertyChangeNotifier : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Releases what the derived class holds; called by Dispose.
        /// </summary>
        protected virtual void OnDispose()
        {
        }
    }
}
