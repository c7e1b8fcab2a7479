using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

using BriteMex.Plugin;
using NorsaVel.NoahDataTypeCodes;

using BriteMex.Kernel.Data.Types;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using TestModality = BriteMex.Kernel.Data.Types.TestModality;

namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// A notification together with the plugin that sent it.
    /// </summary>
    internal struct NotificationEx
    {
        /// <summary>
        /// The notification payload. Strategies cast it to the concrete notification type they
        /// expect, and a wrong type throws InvalidCastException.
        /// </summary>
        public readonly INotification Notification;
        /// <summary>
        /// The plugin that sent the notification. Editing checks and the action handler use it as
        /// the owner of the editing session.
        /// </summary>
        public readonly IPlugin Plugin;

        internal NotificationEx(INotification notification, IPlugin plugin)
        {
            this.Notification = notification;
            this.Plugin = plugin;
        }
    }

    /// <summary>
    /// Connection state changed strategy.
    /// </summary>
    internal class ConnectionStateChangedStrategy : IStrategy
    {
        #region IStrategy Members

        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("ConnectionStateChangedStrategy.Process");
            ne.OnConnectionStateChanged();
        }

        #endregion
    }

    /// <summary>
    /// EAR state changed strategy.
    /// </summary>
    internal class EarStateChangedStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// EarStateChangedStrategy.Process
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("EarStateChangedStrategy.Process");
            ne.OnEarStateChanged();
        }

        #endregion
    }

    /// <summary>
    /// Minimize form strategy.
    /// </summary>
    internal class MinimizeFormStrategy : IStrategy
    {
        #region IStrategy Members
        /// <summary>
        /// Minimizes kernel form.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            MinimizeFormNotification notification = (MinimizeFormNotification)oNotificationEx.Notification;
            ServiceInterface.Instance.OnFormStateChange(notification.Minimized);
        }

        #endregion
    }

    internal class RequestKernelFormWindowStrategy : IStrategy
    {
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            RequestKernelFormWindow notification = (RequestKernelFormWindow)oNotificationEx.Notification;

            ne.OnRequestKernelFormWindow(notification);
        }
    }

    /// <summary>
    /// Options changed strategy.
    /// </summary>
    internal class OptionsChangedStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Marks the options of <see cref="ServiceInterface.Instance"/> as dirty.
        /// </summary>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            ServiceInterface.Instance.Options.OptionsDirty = true;
        }

        #endregion
    }

    /// <summary>
    /// Options dialog refresh strategy.
    /// </summary>
    internal class RefreshOptionsDialogStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Requests a refresh of the options dialog.
        /// </summary>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("RefreshOptionsDialogStrategy.Process");
            ne.OnOptionsDialogRefreshRequest();
        }

        #endregion
    }

    /// <summary>
    /// Load option request strategy.
    /// </summary>
    internal class LoadOptionsRequestStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Loads plugin options.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("LoadOptionRequestStrategy.Process");
            LoadOptionRequestNotification notification = (LoadOptionRequestNotification)oNotificationEx.Notification;
            ne.OnRequestLoadOptions(notification.Settings, OptionsProfile.UserTest);
        }

        #endregion
    }

    /// <summary>
    /// Test selector strategy.
    /// </summary>
    internal class TestSelectorStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Start test selector.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("TestSelectorStrategy.Process");
            TestSelectorNotification notification = (TestSelectorNotification)oNotificationEx.Notification;
            ne.OnTestSelector(notification.TestSelectorArgs);
        }

        #endregion
    }

    /// <summary>
    /// Reconfigure strategy.
    /// </summary>
    internal class ReconfigureStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Reconfigure plugins.
        /// </summary>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            ne.OnReconfigure();
        }

        #endregion
    }

    /// <summary>
    /// Close down strategy.
    /// </summary>
    internal class CloseDownStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Close down.
        /// </summary>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            ne.OnCloseDown();
        }

        #endregion
    }

    /// <summary>
    /// Change test modality strategy.
    /// </summary>
    internal class ChangeTestModalityStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// ChangeTestModalityStrategy.Process
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("ChangeTestModalityStrategy.Process");
            RequestTestmodalityChangeNotification notification = (RequestTestmodalityChangeNotification)oNotificationEx.Notification;
            ne.OnChangeTestModality(notification.NewTestModality);
        }

        #endregion
    }

    /// <summary>
    /// Handout test modality strategy.
    /// </summary>
    internal class HandoutTestModalityInstanceStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// HandoutTestModalityInstanceStrategy.Process
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("HandoutTestModalityInstanceStrategy.Process");

            HandoutTestModalityInstanceNotification notification = (HandoutTestModalityInstanceNotification)oNotificationEx.Notification;
            notification.TestModalityInstance = ne.OnHandoutTestModalityInstance(notification.RequestingPlugin, notification.TypeName);
        }

        #endregion
    }

    /// <summary>
    /// Change control panel strategy.
    /// </summary>
    internal class ChangeControlPanelStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// ChangeControlPanelStrategy.Process
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("ChangeControlPanelStrategy.Process");
            ne.OnChangeControlPanel();
        }

        #endregion
    }

    /// <summary>
    /// The visibility of the main kernel form has been changed
    /// </summary>
    internal class VisibilityChangedStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// VisibilityChangedStrategy.Process
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("VisibilityChangedStrategy.Process");
            ne.OnVisibilityChanged();
        }

        #endregion
    }

    /// <summary>
    /// Request a print.
    /// </summary>
    internal class PrintRequestStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// PrintRequestStrategy.Process
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("PrintRequestStrategy.Process");

            PrintRequestNotification notification = (PrintRequestNotification)oNotificationEx.Notification;

            ne.OnPrintRequest(notification.PrintTemplate, null);
        }

        #endregion
    }

    /// <summary>
    /// Set tray mode strategy.
    /// </summary>
    internal sealed class SetTrayModeStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// SetTrayModeStrategy
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            SetTrayModeNotification notification = (SetTrayModeNotification)oNotificationEx.Notification;

            ne.RaiseSetTrayMode(notification.TrayMode);
        }

        #endregion
    }

    /// <summary>
    /// Give focus to kernel form.
    /// </summary>
    internal sealed class GiveFocusToKernelStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Gives focus to the kernel form.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            ne.FireGiveFocusToKernel();
        }

        #endregion
    }

    /// <summary>
    /// Instantiate test modality strategy.
    /// </summary>
    internal sealed class InstantiateTmStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Tells the test modality manager to instantiate the test modality.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            InstantiateTmNotification notification = (InstantiateTmNotification)oNotificationEx.Notification;
            TestModality testModality = ne.Plugins.FindTestModalityByType(notification.TmName);

            // If no test modality matches the name, FindTestModalityByType's result is used as it
            // is, so a null reference surfaces here.
            testModality.Instantiate();
        }

        #endregion
    }

    /// <summary>
    /// Begin editing strategy.
    /// </summary>
    internal class BeginEditingStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Begins editing.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("BeginEditingStrategy.Process");

            BeginEditingNotification notification = (BeginEditingNotification)oNotificationEx.Notification;

            foreach (IAction item in notification.Actions)
            {
                // Write protection is lifted on the caller's own action data before cloning, and
                // it stays lifted even if BeginEditing later fails.
                item.ActionData.WriteProtected = false;
            }

            bool valid = false;
            try
            {
                IAction[] actions = new IAction[notification.Actions.Length];

                for (int i = 0; i < actions.Length; i++)
                {
                    // Only the measurement data is cloned; ActionData is shared with the plugin's
                    // action. Commands therefore work on copies, while description changes reach
                    // the original.
                    IPluginMeasurementData newMeasurementData =
                        PluginMeasurementData.CreateFrom((ICloneable)((ICloneable)notification.Actions[i].MeasurementData).Clone());

                    actions[i] = new BriteMex.Plugin.Action(notification.Actions[i].ActionData, newMeasurementData);
                }

                ne.ActionHandler.BeginEditing(actions, oNotificationEx.Plugin, notification.InhibitUndo);
                valid = true;
            }
            finally
            {
                // The plugin always gets an answer, even when cloning or BeginEditing throws. It
                // is false unless BeginEditing completed, and the exception still propagates
                // afterwards.
                notification.Response(valid);
            }
        }

        #endregion
    }

    /// <summary>
    /// Strategy for command notification.
    /// The measurement data of the edited actions is cloned, and the command is invoked for the clones.
    /// On success the result is handed to the action handler; on failure a warning is shown.
    /// </summary>
    internal class CommandStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Invokes the command.
        /// </summary>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("CommandStrategy.Process");

            // Executing is set only when called off the UI thread, yet the finally block always
            // resets it and raises the change.
            if (ne.SyncObject.InvokeRequired)
            {
                ne.Executing = true;
                ne.OnExecutionStateChanged();
            }

            try
            {
                ICommandNotification command = (ICommandNotification)oNotificationEx.Notification;

                DataType[] dtList = command.GetDataTypeList();

                int length;

                // An empty or null list of data types is rejected before any cloning. The
                // assignment inside the condition captures the length only when the list is
                // non-null.
                if (dtList == null || (length = dtList.Length) == 0)
                {
                    throw new ArgumentException(OdsResourceManager.Instance.GetString("NoDataType"), "GetDataTypeList");
                }

                // The plugin must own an editing session for every listed data type; otherwise
                // nothing is cloned or invoked.
                if (!ne.ActionHandler.IsEditing(oNotificationEx.Plugin, dtList))
                {
                    throw new NotSupportedException(OdsResourceManager.Instance.GetString("NotEditing"));
                }

                ICloneable[] measurementDatas = new ICloneable[length];

                for (int i = 0; i < length; i++)
                {
                    DataType dt = dtList[i];

                    IAction currentAction = ne.ActionHandler.ActionTable[dt];

                    // The command receives clones, so a command that fails halfway leaves the
                    // action table data untouched.
                    measurementDatas[i] = (ICloneable)((ICloneable)currentAction.MeasurementData).Clone();
                }

                try
                {
                    OdsTrace.Instance.WriteInfo("Command BEGIN : " + command.ToString());

                    command.Invoke(measurementDatas);

                    OdsTrace.Instance.WriteInfo("Command END (SUCCESS)");

                    // Do is reached only after Invoke returns without throwing. The test modality
                    // type name is null when the plugin has no active test modality.
                    ne.ActionHandler.Do(
                        command.ToString(),
                        oNotificationEx.Plugin.ActiveTestModality != null ? oNotificationEx.Plugin.ActiveTestModality.GetType().ToString() : null,
                        dtList,
                        measurementDatas);
                }
                catch (Exception exception)
                {
                    OdsTrace.Instance.WriteError("Command FAIL : " + exception.Message);
                    // On failure, listeners are told the listed actions changed so they can redraw
                    // from the unchanged table data.
                    ne.BroadcastActionChanged(dtList);

                    // The warning dialog is shown on the SyncObject's thread, because Windows
                    // Forms UI must not be created from a worker thread.
                    if (ne.SyncObject.InvokeRequired)
                    {
                        ne.SyncObject.Invoke(
                                new MethodInvoker(() => { ExceptionHandler.ShowWarningDialog(exception.Message, MessageBoxButtons.OK); }),
                                new object[0]
                            );
                    }
                    else
                    {
                        ExceptionHandler.ShowWarningDialog(exception.Message, MessageBoxButtons.OK);
                    }
                }
            }
            finally
            {
                // The reset always runs, so the executing state is cleared even when validation
                // throws before the command starts.
                ne.Executing = false;
                ne.OnExecutionStateChanged();
            }
        }

        #endregion
    }

    /// <summary>
    /// Strategy for changing the description of an edited action.
    /// </summary>
    internal class ChangeActionDescriptionStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Copies the new description to the action in the action table.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("ChangeActionDescriptionStrategy.Process");

            try
            {
                ChangeActionDescriptionNotification notification = (ChangeActionDescriptionNotification)oNotificationEx.Notification;

                // Only the data type of the action in the notification is checked, and the
                // description is copied onto the table entry for that type.
                DataType[] dataTypes = new DataType[1];
                dataTypes[0] = notification.ActionData.ActionId.DataType;

                if (!ne.ActionHandler.IsEditing(oNotificationEx.Plugin, dataTypes))
                {
                    throw new NotSupportedException(OdsResourceManager.Instance.GetString("NotEditing"));
                }

                IAction editedAction = ne.ActionHandler.ActionTable[dataTypes[0]];
                editedAction.ActionData.Description = notification.ActionData.Description;

                OdsTrace.Instance.WriteVerbose("ChangeActionDescriptionStrategy.Process says: I have changed the ActionTable.");
            }
            catch (Exception ex)
            {
                // Failures, including not editing, are only traced. The sending plugin gets no
                // error back.
                OdsTrace.Instance.WriteError("Command FAIL (ChangeActionDescription): " + ex.Message);
            }
        }

        #endregion
    }

    /// <summary>
    /// Strategy for EndEditingNotification.
    /// </summary>
    internal class EndEditingStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Ends editing.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="notificationEngine">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine notificationEngine)
        {
            OdsTrace.Instance.WriteVerbose("EndEditingStrategy.Process");

            EndEditingNotification notification = (EndEditingNotification)oNotificationEx.Notification;


            bool response = true;
            if (notificationEngine.HasUnsavedData)
            {
                // When data is unsaved, the user may be asked whether editing can end; otherwise
                // ending is always allowed.
                response = notificationEngine.CanEndEditing(notification.UserRequest, true, notification.MeasurementDescription);
            }

            // The response is sent before cleanup, so the plugin learns the outcome even if
            // clearing the undo stack fails.
            notification.Response(response);

            if (response)
            {
                // The undo stack is cleared before the session date is reset and EditingEnded is
                // raised.
                notificationEngine.ClearUndoStack(notification.DataTypes);

                notificationEngine.ActionHandler.SessionDate = DateTime.Now;

                notificationEngine.EditingEnded();
            }
        }

        #endregion
    }

    /// <summary>
    /// Strategy for getting action verification status.
    /// </summary>
    internal class GetActionInfoStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Responds with the verification status of the action and whether its data type is not being edited.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            GetActionInfoNotification notification = (GetActionInfoNotification)oNotificationEx.Notification;

            OdsTrace.Instance.WriteVerbose("Test if action can be edited : " + notification.ActionData.ActionId);

            ActionVerificationStatus actionVerificationStatus;

            try
            {
                actionVerificationStatus = ne.ActionHandler.GetVerificationStatus(notification.ActionData);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteWarning("No, cannot edit. Exception message: " + ex.Message);
                // Any lookup failure is reported as Unknown, which counts as not OK to edit.
                actionVerificationStatus = ActionVerificationStatus.Unknown;
            }

            bool ok = actionVerificationStatus == ActionVerificationStatus.Ok;

            if (ok)
                OdsTrace.Instance.WriteInfo("Yes, it's ok to edit");
            else
                OdsTrace.Instance.WriteWarning("No, cannot edit. ActionVerificationStatus = " + actionVerificationStatus);

            // "Not editing" means no entry exists in the action table for this data type,
            // whichever plugin owns it.
            bool notEditing = !(ne.ActionHandler.ActionTable.Contains(notification.ActionData.ActionId.DataType));
            notification.Response(notEditing, ok);
            // Both response overloads are called: first the booleans, then the detailed status.
            notification.Response(actionVerificationStatus);
        }

        #endregion
    }

    /// <summary>
    /// Strategy for getting action list.
    /// </summary>
    internal class GetActionListStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Returns an IAction[], with actions of the list matching the <see cref="DataType"/> of the <see cref="GetActionListNotification"/>
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="notificationEngine">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine notificationEngine)
        {
            OdsTrace.Instance.WriteVerbose("GetActionListStrategy.Process");

            GetActionListNotification notification = (GetActionListNotification)oNotificationEx.Notification;

            IAction[] list = notificationEngine.GetActionList(
                notification.DataType,
                notification.ExcludeEditingActions,
                oNotificationEx.Plugin,
                notification.IncludeAllTodaysActions,
                notification.PairWithOtherEarInSession
                );

            //check for empty list is done by calling plugin
            notification.Response(list);
        }

        #endregion
    }

    /// <summary>
    /// Strategy for getting action group list.
    /// </summary>
    internal class GetActionGroupListStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// GetActionGroupListStrategy.Process
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("GetActionGroupListStrategy.Process");

            GetActionGroupListNotification notification = (GetActionGroupListNotification)oNotificationEx.Notification;

            IAction[] list = ne.GetActionGroupList(notification.ActionGroup, oNotificationEx.Plugin);

            //check for empty list is done by calling plugin
            notification.Response(list);
        }

        #endregion
    }

    /// <summary>
    /// Returns values valid for all plugins.
    /// </summary>
    internal class GetGlobalValueStrategy : IStrategy
    {
        #region IStrategy Members

        /// <summary>
        /// Returns global values.
        /// </summary>
        /// <param name="oNotificationEx">The notification and its plugin</param>
        /// <param name="ne">The notification engine</param>
        public void Process(ref NotificationEx oNotificationEx, NotificationEngine ne)
        {
            OdsTrace.Instance.WriteVerbose("GetValueStrategy.Process");
            GetGlobalValueNotification notification = (GetGlobalValueNotification)oNotificationEx.Notification;

            object globalValue;
            switch (notification.Key)
            {
                case GlobalValue.ActorConfiguration:
                    globalValue = ne.Actors;
                    break;

                case GlobalValue.AlternativeClientName:
                    globalValue = ne.Options.AlternativeClientName;
                    break;

                case GlobalValue.Clothoid:
                    globalValue = ne.SyncObject;
                    break;

                case GlobalValue.DataSavePath:
                    // The save path is "My Suite" under My Documents for the MySuite option. Any
                    // other option uses "Shared" under the serializer's default shared path.
                    globalValue = ne.Options.SaveFolder == SaveFolder.MySuite ?
                        System.IO.Path.Combine(InstalledInfo.MyDocuments, "My Suite") :
                        System.IO.Path.Combine(PluginManager.SerializerBase.DefaultSharedPath, "Shared");
                    break;

                case GlobalValue.EndUserConfiguration:
                    globalValue = ne.Options.UsertestName;
                    break;

                case GlobalValue.EffectiveLockUserTests:
                    // get the effective value of LockUserTests here since its a bool.
                    // We need to avoid leaking a string here since the platform expects a bool
                    globalValue = ne.Options.EffectiveLockUserTests;
                    break;

                case GlobalValue.InstalledDataPath:
                    globalValue = System.IO.Path.Combine(InstalledInfo.MyDocuments, "My Suite");
                    break;

                case GlobalValue.InstalledSharedDataPath:
                    globalValue = ServiceInterface.Instance.AllUsersKernelConfiguration.SharedFolderPath;
                    break;

                case GlobalValue.InstalledUserSettingsDataPath:
                    globalValue = System.IO.Path.Combine(
                        PluginManager.SerializerBase.DefaultSharedPath,
                        "User Settings");
                    break;

                case GlobalValue.FactoryDefaultDataPath:
                    globalValue = System.IO.Path.Combine(
                            InstalledInfo.CommonApplicationData,
                            "Jaltatec",
                            "Factory Defaults");
                    break;

                case GlobalValue.SeverityOverlay:
                    globalValue = ServiceInterface.Instance.AllUsersKernelConfiguration.SeverityOverlay;
                    break;

                // The VSM process (526) asks NpmEnabled for whether the session is standalone.
                case GlobalValue.NpmEnabled:
                case GlobalValue.StandaloneSessionMode:
                    {
                        globalValue = ne.RunningMode.Standalone;
                    }
                    break;

                case GlobalValue.PublicBlobSize:
                    {
                        NoahVersion version = ActionHandler.Handler.NOAHVersion;
                        // When no NOAH version is known, zero is returned. The trace reports the
                        // value in kilobytes.
                        globalValue = version != null ? version.GetPublicBlobSize() : 0;
                        OdsTrace.Instance.WriteVerbose("Public Blob Size = " + globalValue + "kilobytes");
                    }
                    break;
                case GlobalValue.RunningMode:
                    {
                        globalValue = ne.RunningMode;
                    }
                    break;
                case GlobalValue.PluginAttribute:
                    {
                        List<System.Tuple<String, IPluginMetaAttribute>> listOfAttributes = new List<Tuple<String, IPluginMetaAttribute>>();
                        // With a plugin type name, the result lists the plugin's metadata followed
                        // by that of each of its test modalities. With a test modality type name,
                        // it holds only that modality's entry. Unknown names or non-string info
                        // give an empty list.
                        if (notification.AdditionalInfo != null)
                        {
                            if (notification.AdditionalInfo is String)
                            {
                                String pluginTypeName = notification.AdditionalInfo as String;
                                Kernel.Data.Types.Plugin plugin = null;
                                Kernel.Data.Types.TestModality tm = null;

                                try
                                {
                                    // Lookup exceptions are swallowed, so a name that is not found
                                    // falls through to the test modality lookup.
                                    plugin = ne.Plugins.FindPluginByType(pluginTypeName);
                                }
                                catch
                                {
                                }

                                if (plugin != null)
                                {
                                    // Anerkjenner at det er et plugin som er sendt inn sjekker alle sine tm'er for metadata.
                                    listOfAttributes.Add(Tuple.Create(pluginTypeName, plugin.Meta));
                                    foreach (Kernel.Data.Types.TestModality testModality in plugin.TestModalities)
                                    {
                                        listOfAttributes.Add(Tuple.Create(testModality.TypeName, testModality.Meta));
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Kan også være at man har sendt inn tm'en og la oss se om den finnes.
                                        tm = ne.Plugins.FindTestModalityByType(pluginTypeName);
                                    }
                                    catch
                                    {
                                    }

                                    if (tm != null)
                                    {
                                        listOfAttributes.Add(Tuple.Create(tm.TypeName, tm.Meta));
                                    }
                                }
                            }
                        }
                        globalValue = listOfAttributes;
                        break;
                    }
                case GlobalValue.ManuallySelectedTestModality:
                    {
                        globalValue = Kernel.Logic.PluginManager.ViewOptions.Instance.SelectedTM;
                        break;
                    }
                case GlobalValue.isEditingTestProtocol:
                    {
                        // Are we editing a for this plugin a saved test measurement?
                        DataType[] dataTypeEdited = (DataType[])notification.AdditionalInfo;
                        globalValue = ne.ActionHandler.IsEditing(null, dataTypeEdited);
                        break;
                    }
                default:
                    OdsTrace.Instance.WriteWarning("The key was unexpected");
                    // Unknown keys answer null, not an exception, so callers must handle a null
                    // value.
                    globalValue = null;
                    break;
            }

            // Hand over response.
            notification.Value = globalValue;
        }

        #endregion
    }
}
