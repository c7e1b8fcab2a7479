/*
 * Drives a two-page wizard for the subject list: GetWizardPages builds a list page and a transfer
 * page, and must run first because SaveClients, Progress and the progress handler read the page
 * fields it fills. ClientList reads clients from the service and copies each into a ClientTest for
 * the UI. SaveClients turns the list page's entries back into service objects and saves them.
 * Disk-only saves run at once on the caller's thread, while device transfers are deferred through
 * LazyCall to the parent form's thread. Progress from the service's client list, and any failure
 * during a transfer, is shown on the transfer page.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using BriteMex.Utility;

    internal class SetupSubjectWizard : WizardBase, ISetupSubjectWizard
    {
        private ControlCollection controls;
        private EventContainer eventContainer = new EventContainer();
        private BriteMex.Plugin.Aud.Logic.AudService service;
        private Form parentForm;
        private SetupSubjectListPage setupSubjectListPage;
        private SetupSubjectListTransferPage setupSubjectListTransferPage;

        // ----------------------------------------------------------------
        //                               API
        // ----------------------------------------------------------------

        public SetupSubjectWizard(BriteMex.Plugin.Aud.Logic.AudService service, Form parentForm)
        {
            this.parentForm = parentForm;
            this.service = service;
            controls = new ControlCollection();
        }

        public ControlCollection GetWizardPages(string helpNameSpace, string helpKeyword)
        {
            // Clearing first lets a repeated call replace the pages instead of appending another
            // pair.
            controls.Clear();

            controls.Insert(
                (int)SetupSubjectPageType.Welcome,
                setupSubjectListPage = new SetupSubjectListPage(this,
                    helpNameSpace,
                    helpKeyword));
            controls.Insert(
                (int)SetupSubjectPageType.Transfer,
                setupSubjectListTransferPage = new SetupSubjectListTransferPage(this,
                    helpNameSpace,
                    helpKeyword));

            return controls;
        }

        public void CleanUp()
        {
            eventContainer.RemoveAll();
        }


        /// <summary>
        /// Returns at once; a pool thread then calls Invoke, which runs the callback on the form's
        /// thread with a null argument and blocks the pool thread until it finishes.
        /// </summary>
        public void LazyCall(SendOrPostCallback callback)
        {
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


        // ----------------------------------------------------------------
        //                               ISetupSubjectWizard implementation
        // ----------------------------------------------------------------

        public List<ClientTest> ClientList
        {
            get
            {
                // Builds a new list on every read by copying Client and Tested from each loaded
                // entry, so adding or removing items in the returned list does not change what the
                // service holds; an empty load gives an empty list.
                List<ClientTest> clientList = new List<ClientTest>();
                foreach (BriteMex.Plugin.Aud.Logic.ClientTested current in service.ClientList.LoadClients())
                {
                    ClientTest clientData = new ClientTest();

                    clientData.Client = current.Client;
                    clientData.Tested = current.Tested;

                    clientList.Add(clientData);
                }
                return clientList;
            }
        }

        /// <summary>
        /// Converts the given list to service objects, subscribes to progress and saves at once on
        /// the calling thread, with no error handling of its own.
        /// </summary>
        private void SaveClientList(
            List<ClientTest> clientList,
            bool transferToDevice)
        {
            List<BriteMex.Plugin.Aud.Logic.ClientTested> storableClientList =
                new List<BriteMex.Plugin.Aud.Logic.ClientTested>();

            foreach (ClientTest current in clientList)
            {
                BriteMex.Plugin.Aud.Logic.ClientTested clientData =
                    new BriteMex.Plugin.Aud.Logic.ClientTested(current.Client, current.Tested);

                storableClientList.Add(clientData);
            }

            eventContainer.Add(
                            service.ClientList,
                            "Progress",
                            new System.ComponentModel.ProgressChangedEventHandler(ClientList_Progress));

            service.ClientList.SaveClients(
                storableClientList,
                transferToDevice);
        }

        public void SaveClients(bool transferToDevice)
        {
            // Drops handlers from any earlier save first, so repeated saves do not deliver each
            // progress update more than once.
            eventContainer.RemoveAll();

            if (!transferToDevice)
            {
                // Disk-only saves run synchronously and outside any try, so their exceptions reach
                // the caller instead of the transfer page.
                SaveClientsToDiskOnly();
                return;
            }

            // Device transfers are deferred; SaveClients returns before the list is read or saved.
            LazyCall(
                (a) =>
                {
                    try
                    {
                        List<BriteMex.Plugin.Aud.Logic.ClientTested> storableClientList =
                            new List<BriteMex.Plugin.Aud.Logic.ClientTested>();

                        // Reads the list page's entries when the deferred call runs, not when
                        // SaveClients was called.
                        foreach (ClientTest current in setupSubjectListPage.ClientList)
                        {
                            BriteMex.Plugin.Aud.Logic.ClientTested clientData =
                                new BriteMex.Plugin.Aud.Logic.ClientTested(current.Client, current.Tested);

                            storableClientList.Add(clientData);
                        }

                        eventContainer.Add(
                            service.ClientList,
                            "Progress",
                            new System.ComponentModel.ProgressChangedEventHandler(ClientList_Progress));

                        service.ClientList.SaveClients(
                            storableClientList,
                            transferToDevice);
                    }
                    catch (System.NotSupportedException e)
                    {
                        // The NotSupportedException message is used as a format string, with
                        // ClientProvider.AlternativeClient filling its first placeholder; this
                        // catch must stay before the general one, which C# would otherwise reject
                        // as unreachable.
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteError("Error occurred during save of patient list: " + e.Message);
                        Progress(
                            -1,
                            string.Format(e.Message, ClientProvider.AlternativeClient));
                        CleanUp();
                    }
                    catch (System.Exception e)
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteError("Error occurred during save of patient list: " + e.Message);
                        // Other failures show the transfer error text followed by the exception
                        // message; both failure paths report -1 and then detach the progress
                        // handler.
                        Progress(-1, StringResource.TransferError + e.Message);
                        CleanUp();
                    }
                }
            );
        }

        /// <summary>
        /// Saves clients to disk only (ie. the selected
        /// patient is not saved to the device)
        /// </summary>
        private void SaveClientsToDiskOnly()
        {
            List<BriteMex.Plugin.Aud.Logic.ClientTested> storableClientList =
            new List<BriteMex.Plugin.Aud.Logic.ClientTested>();

            foreach (ClientTest current in setupSubjectListPage.ClientList)
            {
                BriteMex.Plugin.Aud.Logic.ClientTested clientData =
                    new BriteMex.Plugin.Aud.Logic.ClientTested(current.Client, current.Tested);

                storableClientList.Add(clientData);
            }

            eventContainer.Add(
                service.ClientList,
                "Progress",
                new System.ComponentModel.ProgressChangedEventHandler(ClientList_Progress));

            service.ClientList.SaveClients(
                storableClientList,
                false);
        }

        private void ClientList_Progress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Forwards the percentage only, clearing the state text on each update.
            Progress(
                e.ProgressPercentage,
                string.Empty);
        }

        public void Progress(int percentage, string state)
        {
            // Needs GetWizardPages to have run, since the transfer page is created there.
            setupSubjectListTransferPage.Progress(percentage, state);
        }

        // ---------------------------------------------------------
        //                           Interal Implementation
        // ---------------------------------------------------------
        
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.Name = "SetupSubjectWizard";

            this.ResumeLayout(false);
        }
    }
}
