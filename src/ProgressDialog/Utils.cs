using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

using Providers;
using System.IO;
using System.Diagnostics.Eventing.Reader;

namespace Connect.ProgressDialog
{
    class Utils
    {
        public static bool Show(object data, DoWorkEventHandler workHandler)
        {
            Action showProgressDialog = () =>
            {
                // Not part of the dialog, but worth mentioning at this time that
                // the dialog is showed modally.

                FileProgress progressDlg = new FileProgress();
                progressDlg.HostApplicationName = Cyrofen.Utilities.AppBoxInfo.GetInstance().AppUISuiteTitle;

                // Run the worker thread from
                progressDlg.RunWorkerThread(data, workHandler);
            };

            // On the UI thread the modal dialog runs inline. Elsewhere a new STA thread hosts it
            // and the caller blocks until it closes.
            if (Dispatcher.CurrentDispatcher == Dispatchers.UIThread)
            {
                // If we are in the main UI thread, show the dlg normally
                showProgressDialog();
            }
            else
            {
                //Even though the dialog is completely self-contained, and does not interact with the UI thread, we still need to create it in a thread 
                // which can pump windows messages, so it can receive updates about its parent being redrawn or shut down.
                Thread uiThread = new Thread(new ThreadStart(() => showProgressDialog()));
                // WPF windows require an STA thread; without it, creating the dialog throws.
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.Start();
                uiThread.Join();
            }

            return true;
        }

        public static bool DownloadFiles(IEnumerable<ISearchResultViewModel> listFiles, List<SearchResultsDragHelper.FileInfo> files)
        {
            return DownloadFiles(new DoWorkEventHandler(DownloadFilesCallback), listFiles, files);
        }
        public static bool DownloadFiles(DoWorkEventHandler workHandler,IEnumerable<ISearchResultViewModel> listFiles, List<SearchResultsDragHelper.FileInfo> files)
        {
            FileDownloadProgressData fileProgressData = new FileDownloadProgressData();
            fileProgressData.source = listFiles;
            fileProgressData.files = files;

            Action showProgressDialog = () =>
            {
                // Not part of the dialog, but worth mentioning at this time that
                // the dialog is showed modally.

                FileProgress progressDlg = new FileProgress();
                progressDlg.HostApplicationName = Cyrofen.Utilities.AppBoxInfo.GetInstance().AppUISuiteTitle;

                // Run the worker thread from
                progressDlg.RunWorkerThread(fileProgressData, workHandler);
            };

            if (Dispatcher.CurrentDispatcher == Dispatchers.UIThread)
            {
                // If we are in the main UI thread, show the dlg normally
                showProgressDialog();
            }
            else
            {
                //Even though the dialog is completely self-contained, and does not interact with the UI thread, we still need to create it in a thread 
                // which can pump windows messages, so it can receive updates about its parent being redrawn or shut down.
                Thread uiThread = new Thread(new ThreadStart(() => showProgressDialog()));
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.Start();
                uiThread.Join();
            }

            // bResult is set only to false by the callback, so success depends on its starting
            // value in FileDownloadProgressData.
            return fileProgressData.bResult;
        }

        protected static void DownloadFilesCallback(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            FileDownloadProgressData data = (FileDownloadProgressData)e.Argument;

            if (data.source != null)
            {
                long nTotalSizes = 0;
                foreach (ISearchResultViewModel result in data.source)
                {
                    // Items with an unknown or zero size count as 100 so they still move the bar
                    // and the total never stays zero.
                    nTotalSizes += (result.Model.FileSize > 0)? result.Model.FileSize: 100;
                }

                long nSizesDownloaded = 0;
                foreach (ISearchResultViewModel result in data.source)
                {
                    // Report UI update to cancel button and progress information
                    // The content.Download method handles the internet download speed and resets the progress value.
                    // However we have to handle the other downloads speed ourselves.
                    string progressString = String.Format(Connect.Properties.Resources.DownloadingInfo, result.Title);
                    // The size this item counts in the total.
                    long nItemSize = (result.Model.FileSize > 0) ? result.Model.FileSize : 100;
                    // Percent of bytes done before this item, e.g. 300 of 1200 gives 25. The
                    // fallback of 50 applies only when the total is zero.
                    worker.ReportProgress((nTotalSizes > 0) ? (int)((nSizesDownloaded) * 100 / nTotalSizes) : 50, progressString);

                    // For download progress
                    Func<long, long, bool> downloadProgress = delegate (long pos, long size)
                    {
                        // pos is the bytes received for this item, at most the size it counts in
                        // the total, added to the finished items. Returning false asks the
                        // downloader to stop.
                        worker.ReportProgress((nTotalSizes > 0) ? (int)((nSizesDownloaded + Math.Min(pos, nItemSize)) * 100 / nTotalSizes) : 50, progressString);
                        // Check for cancellation at every progress report
                        return !worker.CancellationPending;
                    };

                    // Download asset
                    string strFilePath = result.Provider.GetLocalPath(result, false, downloadProgress);
                    // A path is accepted only if the download returned one and no cancel is
                    // pending; otherwise the partial file is removed and the result is marked
                    // failed.
                    if (!String.IsNullOrEmpty(strFilePath) && !worker.CancellationPending)
                    {
                        if (data.files != null)
                        {
                            data.files.Add(new SearchResultsDragHelper.FileInfo(result, strFilePath));
                        }
                    }
                    else
                    {
                        // Download failed. It either got cancelled or encountered network errors.
                        // Clean up.
                        try
                        {
                            // We don't pass through the stream closing until our user hits cancel in our
                            // downloader.  This means that files can still be downloading even after our cancel is pressed,
                            // so we need to remove files that finished downloading after they pressed cancel. If they
                            // are still downloading the delete call will get stopped with an exception.
                            File.Delete(strFilePath);
                        }
                        catch (Exception)
                        {
                            // nop.  the file may be deleted by us or it might have failed to finish its download before we started deleting
                            // the file. In that case, the delete just won't work and it doesn't hurt anything.
                        }

                        data.bResult = false;
                    }

                    // This advances by the same size used in the total, so progress reaches 100
                    // only after every item.
                    nSizesDownloaded += nItemSize;

                    if (worker.CancellationPending)
                        break;
                }
            }
        }
    }
}
