/*
 * Copies a queued batch of files on a background worker while a progress dialog shows byte counts.
 * Callers add source and destination pairs with SetupBatchCopy, can clear them with
 * ResetFileCopyHelper, then call Execute. Execute opens the dialog with a fresh view model and
 * starts DoExecute. The worker updates the view model only through the UI dispatcher and polls its
 * WasCanceled flag, which the dialog's cancel command sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Threading;
using Jaltatec.Bootstrapper.InstallerLayout;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class FileCopyHelper
    {
        private readonly Func<IDialog<CopyProgressWindow, CopyProgressWindowVM>> _progressWindowFactory;
        private readonly MessageBoxFactory _messageBoxFactory;

        /// <summary>
        /// Pairs of source path to destination path, copied in insertion order; Execute does not
        /// clear them.
        /// </summary>
        private List<KeyValuePair<string, string>> _actions;
        private BackgroundWorker _backgroundWorker;

        private IDialog<CopyProgressWindow, CopyProgressWindowVM> _dialog;
        private CopyProgressWindowVM _copyProgressWindowVM;

        public FileCopyHelper(Func<IDialog<CopyProgressWindow, CopyProgressWindowVM>> progressWindowFactory,
                              MessageBoxFactory messageBoxFactory)
        {
            _actions = new List<KeyValuePair<string, string>>();
            _progressWindowFactory = progressWindowFactory;
            _messageBoxFactory = messageBoxFactory;
        }

        public void ResetFileCopyHelper()
        {
            _actions.Clear();
        }

        public void SetupBatchCopy(string source, string destination)
        {
            _actions.Add(new KeyValuePair<string, string>(source, destination));
        }

        public void Execute(IntPtr mainwindowIntPtr)
        {
            _dialog = _progressWindowFactory();
            // TotalBytes starts at a placeholder until the worker posts the summed file sizes.
            _copyProgressWindowVM = new CopyProgressWindowVM { TotalBytes = 10000 };

            _dialog.Show(_copyProgressWindowVM, mainwindowIntPtr);

            // A worker left from an earlier call is asked to cancel and is disposed before a new
            // one replaces it.
            if (_backgroundWorker != null)
            {
                _backgroundWorker.CancelAsync();
                _backgroundWorker.Dispose();
            }

            _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            _backgroundWorker.DoWork += (sender, args) => DoExecute();
            _backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                // A failed copy closes the progress window and is reported, as ConfigViewModel
                // reports its save errors.
                if (args.Error != null)
                {
                    // When the user canceled, the cancel command has already closed the window, so
                    // only the message is shown.
                    if (!_copyProgressWindowVM.WasCanceled)
                    {
                        _dialog.Window?.Close();
                    }
                    _messageBoxFactory.Show(args.Error.Message);
                }
            };
            _backgroundWorker.RunWorkerAsync(null);
        }

        private void DoExecute()
        {
            // All sizes are read before any copying, so a missing source makes FileInfo.Length
            // throw and the batch fails before the first file is touched.
            var fileSizes =
                _actions
                    .Select(a => new { a, fileinfo = new FileInfo(a.Key) })
                    .Select(a => new { source = a.a.Key, destination = a.a.Value, size = a.fileinfo.Length })
                    .ToArray();

            DispatcherHelper.CheckBeginInvokeOnUI(() => _copyProgressWindowVM.TotalBytes = fileSizes.Sum(e => e.size));

            int i = 0;
            foreach (var action in fileSizes)
            {
                ++i;
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () => _copyProgressWindowVM.StatusText = string.Format(StringResources.FileCopyHelper_Execute_copying,
                     Path.GetFileName(action.source), i, _actions.Count + 1));

                using (var fileSrcStream = File.OpenRead(action.source))
                {
                    var directory = Path.GetDirectoryName(action.destination);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    // If the existing destination cannot be deleted, the copy stops with that error.
                    if (File.Exists(action.destination))
                    {
                        File.Delete(action.destination);
                    }

                    using (var fileDestStream = File.Create(action.destination))
                    {
                        // Copies in 10 KB chunks and checks the cancel flag between chunks; a 25
                        // KB file takes reads of 10240, 10240 and 5120 bytes, and an empty file
                        // yields an empty destination with no reads.
                        const int bufferSize = 10 * 1024;
                        var buffer = new Byte[bufferSize];

                        long totalBytes = 0;
                        while (totalBytes < fileSrcStream.Length && !_copyProgressWindowVM.WasCanceled)
                        {
                            var read = fileSrcStream.Read(buffer, 0, bufferSize);
                            fileDestStream.Write(buffer, 0, read);

                            totalBytes += read;
                            // read is declared inside the loop, so each queued update adds that
                            // chunk's own count.
                            DispatcherHelper.CheckBeginInvokeOnUI(() => _copyProgressWindowVM.CurrentBytes += read);
                        }
                    }
                }

                // After a cancel, the partly copied file is deleted and no further files are visited.
                if (_copyProgressWindowVM.WasCanceled)
                {
                    File.Delete(action.destination);
                    break;
                }
            }

            // The window is closed on the UI thread only after a complete copy; after a cancel it
            // has already been closed.
            if (!_copyProgressWindowVM.WasCanceled)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => _dialog.Window?.Close());
            }
        }
    }
}
