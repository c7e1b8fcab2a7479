/*
 * Plugin facing the host: each questionnaire operation is passed to the QuestionnaireDataHandler
 * singleton, and there is no device, wizard, settings or view support. The constructor connects
 * kernel notifications to Notify, which forwards them through SendNotification unless they are
 * addressed to this plugin's own module id. Dispose passes null to the same connect call.
 */
using System;
using System.Windows.Forms;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Questionnaire
{
    [PluginMeta(typeof(ResourceStrings), "QuestionnairePlugin", 
        "QuestionnairePluginDescription",
        new[]{ "Questionnaire", }, "")]
    [System.CLSCompliant(false)]
    public sealed class QuestionnairePlugin : IPlugin, IConfigurable, IViewOptions, 
        IMeasurementSettings, IGeneralConfiguration, IDisposable, IPseudoPlugin
    {
        // Equals QuestionnairePluginNotification.DestinationModuleId, so such notifications are
        // not forwarded. It differs from the handler's ModuleId written on data actions.
        private const int ModuleIdOfMyself = 9659;

        private QuestionnaireDataHandler dataHandler;
        
        public QuestionnairePlugin()
        {
            //Connects to the KernelAccess
            QuestionnaireDataHandler.Instance.ConnectKernelAccess(
                (sender, e) => { Notify(e.Notification); });
            dataHandler = QuestionnaireDataHandler.Instance;

            OdsTrace.Instance.WriteVerbose("QuestionnairePlugin Created");
        }

        #region public IPlugin methods
        
        public void MakeNewSession(Boolean loadingData)
        {
            // Every new session clears the cache and reloads it from the kernel, whatever
            // loadingData is.
            dataHandler.NewSession();
        }

		
        
        public ConnectionStates ConnectionState
        {
            get { return ConnectionStates.NotSupported; }
            set{}
        }
        
        public Device MeasurementDevice
        {
            get { return null; }
        }
        
        public Control[] GetWizardPages()
        {
            return null;
        }
        
        public void WizardOpen(bool open){}

        #region ITestModality methods
        
        public ITestModality ActiveTestModality
        {
            get { return null; }
            set{}
        }
        #endregion ITestModality methods
        
        public void Stop()
        {
		}
		#endregion public IPlugin methods

        #region IActionNotifyee methods
        public void Notify(INotification notification)
        {
            //Do not distribute the notification to the destination plugin (this)
            if (notification.DestinationModuleId == ModuleIdOfMyself)
            {
                return;
            }
            
            //Send Notification to other plugins
            if (SendNotification != null)
            {
                SendNotification( this, new NotificationEventArgs(notification));
            }
        }
       
        public event NotificationEventHandler PostNotification;
        public event NotificationEventHandler SendNotification; 
        #endregion IActionNotifyee methods

        public NoahAction ToNoah(IAction action)
        {
            // The instance number is removed before comparing, so every questionnaire instance is
            // exported and other types give null.
            if (DataTypeHelper.DataTypeWithoutInstance(action.ActionData.ActionId.DataType) == DataType.QuestionnaireInfo)
            {
                return dataHandler.ToNoah(action);
            }
            return null;
        }
        
        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            return dataHandler.FromNoah(noahMeasurementData);
        }
        public IAction[] GetActionsForExport()
        {
            return dataHandler.GetActionsForExport();
        }
        public IAction[] GetActionsForPrinting()
        {
           return dataHandler.GetActionsForPrinting();
        }
        public void PrepareForSaving(IAction action){ }
        public void ActionChanged(IAction action)
        {
            dataHandler.ActionChanged(action);
        }
        public void ActorsChanged(Actors actors){ }
        public void EditingEnded(DataType[] dataTypes)
        {
            dataHandler.EditingEnded(dataTypes);
		}
        public EndEditingResult CanEndEditing()
        {
            // Editing can always end.
            return EndEditingResult.Ok;
        }

        public Object ViewOptions{get{return null;} set {}}
        public Object MeasurementSettings{get{return null;} set {}}
        public Object Configuration{get{return null;} set {}}
        public Object PersonalSettings{get{return null;} set {}}
        public void Dispose()
        {
            // Passes a null handler to the kernel connection when the plugin is disposed.
            dataHandler.ConnectKernelAccess(null);
        }
        public string GetStartupTm()
        {
            return dataHandler.GetStartupTm();
        }
    }
}
