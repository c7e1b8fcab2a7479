/*
 * Runs an executable that sits in the same folder as the running assembly on a BackgroundWorker
 * thread, waits up to five seconds for it, and turns its exit code into a success hook or a
 * localized warning dialog. Execute starts the worker, DoWork launches and waits on the process
 * and stores an exit code or -1 as the result, and RunWorkerCompleted picks the outcome on
 * completion and then releases the worker. The process object is shared between the worker, the
 * completion handler and Dispose, which kills it if it is still running.
 */
using BriteMex.Diagnostics;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.Logic
{
    internal class ExternalAction : System.IDisposable
    {
        private readonly string externalProcessName;
        /// <summary>
        /// error1, error2 and error3 are resource keys looked up in ResourceStrings; a null key
        /// means that exit code shows no dialog.
        /// </summary>
        private readonly string error1;
        private readonly string error2;
        private readonly string error3;

        private BackgroundWorker _backgroundWorker;
        private System.Diagnostics.Process _externalProcess;
        private bool isDisposed = false;
        internal ExternalAction(string externalProcessName, string error1, string error2, string error3)
        {
            this.externalProcessName = externalProcessName;
            this.error1 = error1;
            this.error2 = error2;
            this.error3 = error3;
        }


		/// <summary>
		/// If a worker is already running, the call does nothing. Because the completion handler
		/// disposes and clears the worker, a later call builds a fresh one.
		/// </summary>
		internal void Execute()
        {
            if (_backgroundWorker == null)
            {
                _backgroundWorker = new BackgroundWorker();
            }
            if (!_backgroundWorker.IsBusy)
            {
                _backgroundWorker.WorkerSupportsCancellation = true;
                _backgroundWorker.WorkerReportsProgress = true;

                _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
                _backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
                _backgroundWorker.RunWorkerAsync();
            }
        }
        //バックグラウンド処理完了時に実行
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
            //内部エラー
            if (e.Error != null)
            {
                // For a missing file, the file name is shown on a second line under the message.
                var fileNotFound = e.Error as FileNotFoundException;
                ExceptionHandler.ShowWarningDialog(fileNotFound != null ? (fileNotFound.Message + "\r\n" + fileNotFound.FileName) : e.Error.Message, MessageBoxButtons.OK);
            }
            else if (e.Cancelled)
            {
                _externalProcess.Kill();
            }
            else
            {
                // The result is the process exit code, or -1 when DoWork could not get one.
                int i = (int)e.Result;
                switch (i)
                {
                    // Code 0 only runs OnSuccess, code 1 only warns, and any other code, including
                    // -1, shows the error3 text.
                    case 0:
                        OnSuccess();
                        break;
                    case 1:
                        if (error1 != null) ExceptionHandler.ShowWarningDialog(ResourceStrings.ResourceManager.GetString(error1, ResourceStrings.Culture), MessageBoxButtons.OK);
                        break;
                    // For example, exit code 2 shows the error2 text and then still runs
                    // OnSuccess.
                    case 2:
                        if (error2 != null) ExceptionHandler.ShowWarningDialog(ResourceStrings.ResourceManager.GetString(error2, ResourceStrings.Culture), MessageBoxButtons.OK);
                        OnSuccess();
                        break;
                    default:
                        if (error3 != null) ExceptionHandler.ShowWarningDialog(ResourceStrings.ResourceManager.GetString(error3, ResourceStrings.Culture), MessageBoxButtons.OK);
                        break;
                }
            }


            if (_backgroundWorker != null)
            {
                _backgroundWorker.Dispose ();
                _backgroundWorker = null;
            }
        }

        /// <summary>
        /// Hook for subclasses, run after exit codes 0 and 2; the base version does nothing.
        /// </summary>
        internal virtual void OnSuccess()
        {

        }

        #region Background Worker/Event handler
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // 引数のファイル名と
            // 本体と同じ場所に「Aud.Logic.JPSSMBApplication」などがある前提で、そのパスを取得
            var filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The executable path is the directory of the executing assembly joined with the given
            // process name.
            var exePath = Path.Combine(filePath, externalProcessName);
            try
            {
                if (_externalProcess == null)
                {
                    _externalProcess = new Process();
                }
                _externalProcess.StartInfo.FileName = exePath;
                _externalProcess.Start();

                // Waits at most 5000 ms; a process still running after that is killed.
                _externalProcess.WaitForExit(5000);
                if (!_externalProcess.HasExited)
                {
                    _externalProcess.Kill();
                }

                // -1 is used only when the process is still reported as running after the kill.
                if (_externalProcess.HasExited == true)
                {
                    e.Result = _externalProcess.ExitCode;
                }
                else
                {
					e.Result = -1;
                }
            }
            catch (System.Exception)
            {
                // A failure to start, such as a missing file, gives -1 here rather than an error,
                // so it ends on the error3 path.
                e.Result = -1;
            }
        }

		~ExternalAction()
		{
			Dispose();
		}

		public void Dispose()
		{
			// The flag makes repeat calls, such as the one from the finalizer, do nothing.
			if(isDisposed)	return;

			isDisposed = true;
			if(_externalProcess != null)
			{
				// Exceptions from the exit check or Kill are ignored so that the process and
				// worker are still disposed.
				try
				{
					if(!_externalProcess.HasExited)
					{
						_externalProcess.Kill();
					}
				}
				catch(System.Exception) {}
				_externalProcess.Dispose();
			}
			if (_backgroundWorker != null)
			{
				_backgroundWorker.Dispose ();
				_backgroundWorker = null;
			}
		}
        #endregion
    }
}
