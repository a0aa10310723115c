/*
 * Runs a job supplied by the caller on a BackgroundWorker while a modal progress dialog is shown,
 * then reports how the job ended. RunWorkerThread stores the callback and the caller's UI culture,
 * starts the worker and then blocks in ShowDialog. worker_DoWork runs the callback on the worker
 * thread under that culture. Progress and completion events are handled on the dispatcher, where
 * they update the bar and status text, record Error or Result and set DialogResult, which closes
 * the dialog. The two data classes above are plain field holders for upload and download jobs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Providers;
using System.Collections.Generic;
using Cyrofen.Utilities;

namespace Connect
{
    public class FileUploadProgressData
    {
        public string[] files;
        public string destPath;
        public Providers.ISearchFolder scope;
        public Providers.IProvider provider;
    }

    public class FileDownloadProgressData
    {
        public IEnumerable<ISearchResultViewModel> source;
        public List <SearchResultsDragHelper.FileInfo> files;

        // future case such as warning of overwrite、renaming、actual save location
        public bool bResult = true;
    }

    /// <summary>
    /// Dialog box that shows the progress of a background job.
    /// </summary>
    public partial class FileProgress : BaseWindow
    {
        /// <summary>
        /// One worker per dialog. Its handlers are detached when it completes, so an instance runs
        /// a single job.
        /// </summary>
        readonly BackgroundWorker worker;
        bool cancelled = false;
        Exception error = null;
        object result = null;
        /// <summary>
        /// Captured on the UI thread in RunWorkerThread and applied to the worker thread, so
        /// culture-dependent formatting and resource lookups in the job match the UI.
        /// </summary>
        System.Globalization.CultureInfo uiCulture;
        DoWorkEventHandler workerCallback;

        public static readonly DependencyProperty HostApplicationNameProperty = DependencyProperty.Register("HostApplicationName", typeof(string), typeof(FileProgress),
new FrameworkPropertyMetadata(""));

        public string HostApplicationName
        {
            get { return (string)GetValue(HostApplicationNameProperty); }
            set { SetValue(HostApplicationNameProperty, value); }
        }


        /// <summary>
        /// Class constructor.
        /// </summary>
        public FileProgress()
        {
            Cyrofen.Utilities.AppBoxInfo abi = Cyrofen.Utilities.AppBoxInfo.GetInstance();

            InitializeComponent();

            // initialize worker thread and event handler
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

            // Cancel is offered by default, and callers may hide it before running a job.
            this.IsCancellingEnabled = true;
        }

        /// <summary>
        /// Gets/sets whether the cancel button is visible and provides the user with the ability to cancel a long
        /// running job.
        /// </summary>
        public bool IsCancellingEnabled
        {
            // IsVisible reports whether the button is actually on screen, so this reads false
            // until the dialog is shown, even after setting true.
            get { return this.btnCancel.IsVisible; }
            set
            {
                this.btnCancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets whether the job was cancelled by the user.
        /// </summary>
        public bool Cancelled
        {
            get { return cancelled; }
        }

        /// <summary>
        /// Gets if an error occurred during processing.
        /// </summary>
        public Exception Error
        {
            get { return error; }
        }

        /// <summary>
        /// Gets the return value of this dialog.
        /// </summary>
        public object Result
        {
            get { return result; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Title = HostApplicationName;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.btnCancel.IsEnabled = false;
            worker.CancelAsync();
            // The flag is set at click time, so Cancelled is true even if the job never checks
            // CancellationPending and runs to completion. CancelAsync only raises that pending
            // flag for the callback to poll.
            cancelled = true;
        }

        public bool ShowProgressBar
        {
            get { return this.progressBar.Visibility == Visibility.Visible; }
            // Hidden rather than Collapsed keeps the bar's layout space, so the dialog does not
            // change size.
            set { this.progressBar.Visibility = (value ? Visibility.Visible : Visibility.Hidden); }
        }

        public bool RunWorkerThread(DoWorkEventHandler workHandler)
        {
            return RunWorkerThread(null, workHandler);
        }

        public bool RunWorkerThread(object argument, DoWorkEventHandler workHandler)
        {
            this.uiCulture = System.Globalization.CultureInfo.CurrentUICulture;

            this.workerCallback = workHandler;
            worker.RunWorkerAsync(argument);
            // Blocks until worker_RunWorkerCompleted sets DialogResult or the user closes the
            // window. A null DialogResult maps to false.
            return this.ShowDialog().GetValueOrDefault();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = this.uiCulture;

                // execute actual user work
                this.workerCallback(sender, e);
            }
            catch (Exception)
            {
                // Disable Cancel on the UI thread, then rethrow so that BackgroundWorker passes
                // the exception to RunWorkerCompleted as e.Error.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Threading.SendOrPostCallback(delegate { btnCancel.SetValue(Button.IsEnabledProperty, false); }), null);
                throw;
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // When called off the UI thread, re-invoke this handler through the dispatcher and
            // stop, so controls are touched only on their own thread.
            if (!this.Dispatcher.CheckAccess())
            {
                ProgressChangedEventHandler del = new ProgressChangedEventHandler(worker_ProgressChanged);
                this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, del, sender, e);
                return;
            }

            // Int32.MinValue means "status text only". For example, ReportProgress(Int32.MinValue,
            // "Scanning") leaves the bar where it is and changes only the label.
            if (e.ProgressPercentage != Int32.MinValue)
                this.progressBar.Value = e.ProgressPercentage;

            lblStatus.Text = (string)e.UserState;
        }


        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                RunWorkerCompletedEventHandler del = new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, del, sender, e);
                return;
            }

            // An error takes precedence over cancellation. e.Result is read only when neither
            // happened, because reading it otherwise throws.
            if (e.Error != null)
            {
                error = e.Error;
            }
            else if (!e.Cancelled)
            {
                // save result for caller
                result = e.Result;
            }

            this.progressBar.Value = this.progressBar.Maximum;
            btnCancel.IsEnabled = false;

            // Detaching the handlers releases this dialog from the worker once the job is over.
            worker.DoWork -= worker_DoWork;
            worker.ProgressChanged -= worker_ProgressChanged;
            worker.RunWorkerCompleted -= worker_RunWorkerCompleted;

            // True only for a clean run. A job that sets e.Cancel, or one that throws, gives
            // false. Setting DialogResult also ends ShowDialog in RunWorkerThread.
            this.DialogResult = (error == null && !e.Cancelled) ? true : false;
        }
    }
}
