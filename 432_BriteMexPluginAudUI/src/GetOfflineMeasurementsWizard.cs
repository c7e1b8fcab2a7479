/*
 * Drives a two-page wizard that copies offline measurements: GetWizardPages builds a welcome page
 * and a transfer page, both given this object, and must run before StoreMeasurements, because that
 * method reads the page fields it fills. StoreMeasurements resets the transfer page's progress,
 * then defers the real work through LazyCall so it runs later on the parent form's thread. That
 * work saves the chosen path, subscribes to the client list's Progress event and asks the service
 * to store measurements for the welcome page's path and date. Progress and failures flow back to
 * the transfer page. Subscriptions live in eventContainer until CleanUp or a failure removes them.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using BriteMex.Utility;
    using System.Threading;
    using System.Windows.Forms;

    internal class GetOfflineMeasurementsWizard : WizardBase, IGetOfflineMeasWizard
    {
        private ControlCollection controls;
        private EventContainer eventContainer = new EventContainer();
        private BriteMex.Plugin.Aud.Logic.AudService service;
        private Form parentForm;
        private GetOfflineMeasWelcomePage getOfflineMeasWelcomePage;
        private GetOfflineMeasTransferPage getOfflineMeasTransferPage;

        // ----------------------------------------------------------------
        //                               API
        // ----------------------------------------------------------------

        public GetOfflineMeasurementsWizard(BriteMex.Plugin.Aud.Logic.AudService service, Form parentForm)
        {
            this.parentForm = parentForm;
            this.service = service;
            controls = new ControlCollection();
        }

        public ControlCollection GetWizardPages(string helpNameSpace, string helpKeyword)
        {
            // Clearing first makes a repeated call replace the pages instead of adding another
            // pair.
            controls.Clear();
            controls.Insert(
                (int)GetOfflineMeasPageType.Welcome, getOfflineMeasWelcomePage =
                new GetOfflineMeasWelcomePage(this,
                    helpNameSpace,
                    helpKeyword));
            controls.Insert(
                (int)GetOfflineMeasPageType.Transfer,
                getOfflineMeasTransferPage =
                new GetOfflineMeasTransferPage(this,
                    helpNameSpace,
                    helpKeyword));

            return controls;
        }

        public void CleanUp()
        {
            eventContainer.RemoveAll();
        }


        // ----------------------------------------------------------------
        //                               IGetOfflineMeasWizard implementation
        // ----------------------------------------------------------------

        public bool OpenSubjectWizard
        {
            get
            {
                // Gives false instead of a null dereference before the pages exist.
                return getOfflineMeasTransferPage != null &&
                    getOfflineMeasTransferPage.OpenSubjectWizard;
            }
        }

        public void StoreMeasurements()
        {
            // Sits outside the try, so a missing transfer page throws straight to the caller.
            getOfflineMeasTransferPage.Progress(0, string.Empty);

            LazyCall(
                (a) =>
                {
                    try
                    {
                        getOfflineMeasWelcomePage.PersistPath();

                        // Added on every call and not removed on success; CleanUp detaches it.
                        eventContainer.Add(
                            service.ClientList,
                            "Progress",
                            new System.ComponentModel.ProgressChangedEventHandler(ClientList_Progress));

                        service.ClientList.StoreMeasurements(
                            getOfflineMeasWelcomePage.Path,
                            getOfflineMeasWelcomePage.Date,
                            string.Empty);
                    }
                    catch (System.Exception e)
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteError("Error occured during storing of measurements: " + e.Message);
                        // Reports -1 in place of a percentage, with the exception text as the
                        // state.
                        getOfflineMeasTransferPage.Progress(
                            -1,
                            e.Message);

                        eventContainer.RemoveAll();
                    }
                }
            );
        }

        public string DefaultPath
        {
            get
            {
                return service.ClientList.DefaultPath;
            }
        }

        #region private - Call es

        public void LazyCall(SendOrPostCallback callback)
        {
            // Returns at once; a pool thread then uses Invoke to run the callback on the form's
            // thread with a null argument, waiting until it finishes.
            ThreadPool.QueueUserWorkItem(
               (a) =>
               {
                   parentForm.Invoke(
                        new SendOrPostCallback(SafeCall),
                        new object[] { callback });
               });

        }

        private void SafeCall(object callback)
        {
            ((SendOrPostCallback)callback)(null);
        }

        private void ClientList_Progress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Passes only the percentage, clearing the state text on each update.
            getOfflineMeasTransferPage.Progress(
                e.ProgressPercentage,
                string.Empty);
        }

        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.Name = "GetOfflineMeasurementsWizard";

            this.ResumeLayout(false);
        }
    }
}
