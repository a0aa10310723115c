using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Providers;

namespace Connect
{
    /// <summary>
    /// The trees and their views switch on these (which tree an item was chosen in).
    /// </summary>
    public enum eProviderTree
    {
        Folders
    }

    /// <summary>
    /// Something that can be browsed or searched: a provider, or a place inside one.
    /// </summary>
    public class Searchable : INotifyPropertyChanged
    {
        protected IProvider m_provider;

        public Searchable()
        {
        }

        public Searchable(IProvider provider)
        {
            m_provider = provider;
        }

        public virtual IProvider Provider
        {
            get { return m_provider; }
            set
            {
                m_provider = value;
                NotifyPropertyChanged("Provider");
                NotifyPropertyChanged("IsAvailable");
            }
        }

        public virtual string Title
        {
            get { return (Provider != null) ? Provider.Title : null; }
        }

        /// <summary>
        /// False when the provider is missing or offline: such an item is neither browsed nor selected.
        /// </summary>
        public virtual bool IsAvailable
        {
            get { return Provider != null && Provider.IsAvailable; }
        }

        public override string ToString()
        {
            return Title;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string strProperty)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
        }

        #endregion
    }

    /// <summary>
    /// Observable list of searchables, so bound trees see additions and removals.
    /// </summary>
    public class SearchableCollection : ObservableCollection<Searchable>
    {
    }

    /// <summary>
    /// A provider's library with the user's settings for it (kept through LibraryIO).
    /// </summary>
    public class Library : Searchable
    {
        private Guid m_guid;
        private bool? m_IsSearched = null;
        private bool? m_IsActivated = null;
        private bool? m_IsTraySync = null;

        public Library()
        {
        }

        public Library(IProvider provider)
            : base(provider)
        {
            if (provider != null)
                m_guid = provider.Guid;
        }

        /// <summary>
        /// A library read back from the preferences knows only its provider's Guid; the provider
        /// is looked up from it when first needed.
        /// </summary>
        public override IProvider Provider
        {
            get
            {
                if (m_provider == null && m_guid != Guid.Empty)
                    m_provider = SearchProviders.Instance.FindProviderById(m_guid);
                return m_provider;
            }
            set { base.Provider = value; }
        }

        public Guid Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        public int LanguageIndex { get; set; }

        public int DisplayContentIndex { get; set; }

        public int NumResultsIndex { get; set; }

        public bool? IsSearched
        {
            get { return m_IsSearched; }
            set
            {
                m_IsSearched = value;
                NotifyPropertyChanged("IsSearched");
            }
        }

        /// <summary>
        /// A library whose terms were declined (false) is not available.
        /// </summary>
        public bool? IsActivated
        {
            get { return m_IsActivated; }
            set
            {
                m_IsActivated = value;
                NotifyPropertyChanged("IsActivated");
                NotifyPropertyChanged("IsAvailable");
            }
        }

        public bool? IsTraySync
        {
            get { return m_IsTraySync; }
            set
            {
                m_IsTraySync = value;
                NotifyPropertyChanged("IsTraySync");
            }
        }

        public override bool IsAvailable
        {
            get { return base.IsAvailable && m_IsActivated != false; }
        }
    }

    /// <summary>
    /// Observable list of libraries and folders. It is a SearchableCollection, so the trees that
    /// bind searchables show the same list.
    /// </summary>
    public class LibraryCollection : SearchableCollection
    {
        public new Library this[int index]
        {
            get { return (Library)base[index]; }
        }
    }
}
