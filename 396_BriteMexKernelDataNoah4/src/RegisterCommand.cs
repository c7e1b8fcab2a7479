/*
 * Connects this module to Noah4 and collects launch details into a NoahInformation that is cached
 * on Noah4Support. Execute registers only when Noah launched the module, or when there is no
 * launcher and ConnectStandalone is set. It swallows SerializationException and
 * FileNotFoundException. Register reuses the cached information when already connected. Otherwise
 * it retries Connect behind retry/standalone/quit dialogs, reads the launch info (IMC client,
 * launched action, module id) and, when needed, loops asking Noah to set a patient. Choosing
 * standalone returns without caching, and quitting throws OperationCanceledException. The IMC
 * client is kept in a static field that ImcServerReady reads.
 */
using System;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.GuiTools;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Data.Noah4
{
    sealed class RegisterCommand : IRegisterCommand
    {
        /// <summary>
        /// Starts in GUI launch mode; Register switches it to Background when Noah supplies an IMC
        /// client.
        /// </summary>
        private Kernel.Data.Types.NoahInformation noahInformation = new NoahInformation(NoahLaunchMode.GUI);

        #region properties
        internal override Launcher Launcher
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so it is shared by every instance. It is assigned only on the path that makes a
        /// new connection.
        /// </summary>
        private static object imcClient;
        public static object ImcClient
        {
            get { return imcClient; }
        }

        short moduleId;
        internal override short ModuleId
        {
            get { return moduleId; }
            set { moduleId = value; }
        }

        short manufacturerId;
        internal override short ManufacturerId
        {
            get { return manufacturerId; }
            set { manufacturerId = value; }
        }

        /// <summary>
        /// Stays null unless Noah's launch info carries an action.
        /// </summary>
        NoahBinaryAction actionReturned;
        internal override NoahBinaryAction ActionReturned
        {
            get
            {
                return actionReturned;
            }
        }

        internal bool UseSelectedPatient { get; set; }

        internal override bool ConnectStandalone
        {
            get;
            set;
        }

        internal override NoahInformation NoahInformation
        {
            get { return noahInformation; }
        }
        #endregion properties

        /// <summary>
        /// Puts loWord in the low 16 bits, masked so a negative value cannot fill the high half,
        /// and hiWord in the high 16 bits. Example: loWord 5 and hiWord 2 give 131077 (0x00020005);
        /// loWord -1 and hiWord 2 give 0x0002FFFF.
        /// </summary>
        private static Int32 MakeInt(Int16 loWord, Int16 hiWord)
        {
            return ((hiWord << 16) | (loWord & 0xffff));
        }

        internal override void Execute()
        {
            OdsTrace.Instance.WriteVerbose("Attempt to Register wit NOAH4");
            try
            {
                if (this.Launcher == Launcher.Noah ||
                    ((this.Launcher == Launcher.None) && ConnectStandalone))
                {
                    Register();
                }
            }
            catch(SerializationException)
            {
            }
            catch(FileNotFoundException)
            {
            }
        }

        private void Register()
        {
            Himsa.Noah.Modules.ModuleAPI moduleAPI = Noah4Support.Instance.ModuleAPI;
            // When already connected, the cached information is copied and connection, launch info
            // and patient selection are all skipped, so actionReturned stays null and imcClient
            // keeps its earlier value.
            if (Noah4Support.Instance.IsConnected)
            {
                this.noahInformation = Noah4Support.Instance.CacheInformation;
            }
            else
            {
                bool doRetry = true;
                // The loop ends on success, on standalone (return) or on quit (throw). Exception
                // types other than the two caught here propagate out of Register.
                while(doRetry)
                {
                    Exception exception = null;
                    try
                    {
                        // ModuleId goes in the low word and the manufacturer id in the high word.
                        Int32 id = MakeInt(this.ModuleId, this.manufacturerId);
                        moduleAPI.Connect(id, Noah4Support.Instance.CallbackHandler);
                        Noah4Support.Instance.IsConnected = true;
                        doRetry = false;
                    }
                    catch(NoahDataInterfaces.NoahUserLoginException ex)
                    {
                        exception = ex;
                    }
                    catch (InvalidOperationException ex)
                    {
                        exception = ex;
                    }
                    if (exception != null)
                    {
                        int index = 1;
                        if (exception is NoahDataInterfaces.NoahUserLoginException)
                        {
                            index = MultipleChoiceDialog.Show(StringResource.NoahLoginFailureTitle,
                                                              StringResource.NoahLoginFailureExplanation,
                                                              0,
                                                              StringResource.RetryLogin,
                                                              StringResource.RunStandalone,
                                                              StringResource.CloseZalriVio);
                        }
                        else if (exception is InvalidOperationException)
                        {
                            index = MultipleChoiceDialog.Show(StringResource.NoahConnectFailureTitle,
                                                              StringResource.NoahConnectFailureExplanation,
                                                              0,
                                                              StringResource.RetryConnect,
                                                              StringResource.RunStandalone,
                                                              StringResource.CloseZalriVio);
                        }
                        // Dialog indices follow the button order: 0 retry, 1 standalone, 2 close.
                        switch (index)
                        {
                            case 0: //Try again
                                break;
                            case 1: //Work standalone
                                doRetry = false;
                                // Returning here skips launch info and caching, so NoahInformation
                                // keeps its initial GUI values and IsConnected stays false.
                                return;
                            case 2: //Quit
                                throw new OperationCanceledException();
                        }
                    }
                }

                Himsa.Noah.Modules.LaunchInfo li = moduleAPI.GetLaunchInfo();
                imcClient = li.IMCClient;
                bool print = li.Print;

                moduleAPI.EventPublisher.Notify += Noah4Support.Instance.EventPublisher_Notify;
                if (li.Action == null)
                {
                    OdsTrace.Instance.WriteInfo("Action returned is (null)"); 
                }
                else
                {
                    this.actionReturned = Noah4Support.FromNoah(li.Action);
                    OdsTrace.Instance.WriteInfo("Action returned contains:");
                    ActionData ad = this.actionReturned.ActionData;
                    noahInformation.LaunchedAction = ad;

                    OdsTrace.Instance.WriteInfo("ModuleID: " + ad.ModuleId.ToString(CultureInfo.InvariantCulture));
                    OdsTrace.Instance.WriteInfo("DataType: " + ad.ActionId.DataType.ToString());
                    OdsTrace.Instance.WriteInfo("CreateDate: " + ad.ActionId.DateTime.ToString(CultureInfo.InvariantCulture));
                    OdsTrace.Instance.WriteInfo("LastModifiedDate: " + ad.LastModifiedDate.ToString(CultureInfo.InvariantCulture));
                }
                //Publish modules id to cache information
                if (li.ModuleId != null)
                {
                    noahInformation.ModuleId = (Int16)li.ModuleId.Value;
                }
                else
                {
                    noahInformation.ModuleId = this.moduleId;
                }

                // With an IMC client present, UseSelectedPatient is forced on, so the patient
                // prompt below runs only when Noah has no current patient.
                if (imcClient != null)
                {
                    noahInformation.NoahLaunchMode = NoahLaunchMode.Background;
                    this.UseSelectedPatient = true;
                }
                // Selection also runs when a patient is current, if the launch info gave no module
                // id and UseSelectedPatient is off.
                if((moduleAPI.CurrentPatient == null) || (li.ModuleId == null && !this.UseSelectedPatient))
                {
                    doRetry = true;
                    while (doRetry)
                    {
                        bool patientSet = false;
                        bool canSetPatient = false;

                        // A failure to read the Noah properties is treated as "may set patient",
                        // while a failure of SetPatientByInfo itself is treated as "may not".
                        try
                        {
                            canSetPatient = CanSetPatient();
                        }
                        catch (Exception)
                        {
                            //The GetNoahProperties does not work.
                            canSetPatient = true;
                        }
                        if (canSetPatient)
                        {
                            try
                            {
                                Int32 result = 0;
                                // Only the returned flag is used; the out result is not inspected.
                                patientSet = moduleAPI.SetPatientByInfo(null, out result);
                            }
                            catch (Exception)
                            {
                                //something is wrong with NOAH.
                                canSetPatient = false;
                            }
                        }
                        if (!patientSet)
                        {
                            Int32 climc = 0;
                            // This dialog offers only standalone and close, so adding 1 aligns its
                            // answer with the switch below: 0 becomes 1 (standalone) and 1 becomes
                            // 2 (close).
                            if (!canSetPatient)
                            {
                                climc = MultipleChoiceDialog.Show(StringResource.NoPatientSelectedTitle,
                                                                  StringResource.CannotSetNOAHPatient,
                                                                  1,
                                                                  StringResource.RunStandalone,
                                                                  StringResource.CloseZalriVio);
                                climc += 1;
                            }
                            else if (this.Launcher == Launcher.None)
                            {
                                climc = MultipleChoiceDialog.Show(StringResource.NoPatientSelectedTitle,
                                                                  StringResource.NoPatientSelectedExplanation,
                                                                  0,
                                                                  StringResource.SelectPatient,
                                                                  StringResource.RunStandalone,
                                                                  StringResource.CloseZalriVio);
                            }
                            else
                            {
                                // When Noah launched the module, standalone is not offered, so
                                // answer 1 (close) is remapped to 2.
                                climc = MultipleChoiceDialog.Show(StringResource.NoPatientSelectedTitle,
                                                                  StringResource.NoPatientSelectedExplanation,
                                                                  0,
                                                                  StringResource.SelectPatient,
                                                                  StringResource.CloseZalriVio);
                                if (climc == 1)
                                {
                                    climc = 2;
                                }
                            }
                            switch (climc)
                            {
                                // Loops back and calls SetPatientByInfo again.
                                case 0: //Select patient
                                    break;
                                case 1: //Run in standalone mode
                                    doRetry = false;
                                    // Choosing standalone after connecting drops the connection,
                                    // and IsConnected is cleared to match.
                                    moduleAPI.Disconnect();
                                    Noah4Support.Instance.IsConnected = false;
                                    return;
                                case 2: //Cancel
                                    throw new OperationCanceledException();
                            }
                        }
                        else
                        {
                            doRetry = false;
                        }
                    }
                }
                noahInformation.NoahMainVersion = NoahMainVersion.Noah4;

                // True for client version 4.7 or above. Example: 4.6 gives false, while 4.7 and
                // 5.0 give true.
                noahInformation.SupportsFastView = NOAHVersionInfo.NOAHVersion.FirstMsClientNumber > 4 ||
                    (NOAHVersionInfo.NOAHVersion.FirstMsClientNumber == 4 && NOAHVersionInfo.NOAHVersion.SecondMsClientNumber >= 7);
                // Cached only at the end of this successful path; a later Register made while
                // connected reuses it.
                Noah4Support.Instance.CacheInformation = noahInformation;
            }
        }

        /// <summary>
        /// Uses Noah's ModulesCanSetPatient setting and treats an unset value as true.
        /// </summary>
        private static bool CanSetPatient()
        {
            Himsa.Noah.Modules.INoahProperties np = Himsa.Noah.Modules.ModuleAPI.GetNoahProperties();
            if (np.ModulesCanSetPatient.HasValue)
            {
                return np.ModulesCanSetPatient.Value;
            }
            return true;
        }
    }
}
