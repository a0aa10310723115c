// Stands in for the search-provider library (Providers.Helpers): a search run on a background worker.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Providers.Helpers
{
    /// <summary>
    /// Runs OnSearch on a background worker. OnSearch hands each found item to AddResult; the
    /// items reach Results on the thread that started the search, with ProgressChanged, and
    /// SearchCompleted follows the last of them.
    /// </summary>
    public abstract class ThreadedSearch : ISearch
    {
        private BackgroundWorker m_worker;
        [ThreadStatic]
        private static BackgroundWorker t_worker;
        private readonly List<ISearchResultViewModel> m_pending = new List<ISearchResultViewModel>();
        private readonly SearchList<ISearchResultViewModel> m_results = new SearchList<ISearchResultViewModel>();
        private double m_progress = 100d;

        public string Keywords { get; set; }
        /// <summary>Kept for the caller; the results come in the order they are found.</summary>
        public CrlInterop.SortOrder SortOrder { get; set; }
        public bool Recursive { get; set; }
        public bool IncludeFolders { get; set; }
        public bool IncludeNonBrowsable { get; set; }
        public int MaxNumResultsToGet { get; set; }
        public List<AssetType> AssetFilterList { get; set; }
        public List<AssetSubType> SubTypeFilterList { get; set; }

        public bool Running
        {
            get { return m_worker != null; }
        }

        public double Progress { get { return m_progress; } }
        public SearchList<ISearchResultViewModel> Results { get { return m_results; } }

        public event EventHandler<EventArgs> ProgressChanged;
        public event EventHandler<EventArgs> SearchCompleted;

        /// <summary>True, inside OnSearch, once this run was stopped or replaced by a new one.</summary>
        public bool IsCancelled
        {
            get { return t_worker == null || t_worker.CancellationPending || t_worker != m_worker; }
        }

        public void StartSearch(bool bClearResults)
        {
            StopSearch();
            if (bClearResults)
                m_results.Clear();
            m_progress = 0d;
            m_worker = new BackgroundWorker();
            m_worker.WorkerReportsProgress = true;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.DoWork += (sender, e) =>
            {
                t_worker = (BackgroundWorker)sender;
                OnSearch(sender, e);
            };
            m_worker.ProgressChanged += OnWorkerProgress;
            m_worker.RunWorkerCompleted += OnWorkerCompleted;
            m_worker.RunWorkerAsync();
        }

        public void StopSearch()
        {
            if (m_worker != null && m_worker.IsBusy)
                m_worker.CancelAsync();
            m_worker = null;
            lock (m_pending)
                m_pending.Clear();
        }

        public abstract void OnSearch(object sender, DoWorkEventArgs e);

        /// <summary>A search over nothing that changes has nothing to follow.</summary>
        public virtual void ListenForChanges(bool bListen)
        {
        }

        /// <summary>Called from OnSearch for each found item.</summary>
        protected void AddResult(ISearchResultViewModel item, int percent)
        {
            if (IsCancelled)
                return;
            lock (m_pending)
                m_pending.Add(item);
            t_worker.ReportProgress(percent);
        }

        private void OnWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (sender != m_worker)
                return;
            Flush();
            m_progress = e.ProgressPercentage;
            if (ProgressChanged != null)
                ProgressChanged(this, EventArgs.Empty);
        }

        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (sender != m_worker)
                return;
            Flush();
            m_worker = null;
            m_progress = 100d;
            if (ProgressChanged != null)
                ProgressChanged(this, EventArgs.Empty);
            if (SearchCompleted != null)
                SearchCompleted(this, EventArgs.Empty);
        }

        private void Flush()
        {
            lock (m_pending)
            {
                foreach (ISearchResultViewModel item in m_pending)
                    m_results.Add(item);
                m_pending.Clear();
            }
        }
    }
}
