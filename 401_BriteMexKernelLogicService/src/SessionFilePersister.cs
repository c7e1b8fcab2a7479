using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using BriteMex.Kernel.Logic.ActionHandler;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Kernel.RequiredMeasurements.Interface;
using BriteMex.Plugin;
using IDataPersister=BriteMex.Kernel.Data.Types.IDataPersister;
using IDataPersisterEvaluation=BriteMex.Kernel.Data.Types.IDataPersisterEvaluation;
using MeasurementEvaluationInfo=BriteMex.Kernel.Data.Types.MeasurementEvaluationInfo;
using InstalledInfo=BriteMex.Utility.InstalledInfo;
using SerializerBase=BriteMex.Kernel.Logic.PluginManager.SerializerBase;

namespace BriteMex.Kernel.Logic.Service
{
    using Plugin=BriteMex.Kernel.Data.Types.Plugin;

	internal class SessionFilePersister : IDataPersisterEvaluation, iActionData
	{
        /// <summary>
        /// Plugins whose required-measurement check blocked the previous save; the next save merges
        /// them into its tracking list so the evaluation is still counted.
        /// </summary>
        private List<string> _pluginEvaluationsNotTrackedBecauseOfFailure = new List<string>();

        /// <summary>
        /// The default associated directory to use when loading and saving sessions.
        /// </summary>
        public string DefaultFilePath
        {
            get
            {
                // Any save folder option other than Private or Shared yields a null default path.
                switch ( ServiceInterface.Instance.Options.SaveFolder )
                {
                    case Data.Types.SaveFolder.Private:
                        return PrivatePath;

                    case Data.Types.SaveFolder.Shared:
                        return Path.Combine( SerializerBase.DefaultSharedPath, "Shared" );

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// The default shared path if the persister is serving a user using the shared folder.
        /// </summary>
        public string SharedFolderFilePath
        {
            get
            {
                return ServiceInterface.Instance.AllUsersKernelConfiguration.SharedFolderPath;
            }
        }

        /// <summary>
        /// The default shared backup folder path if the persister is serving a user using the shared folder
        /// </summary>
        public string DefaultSharedFolderFilePath
        {
            get
            {
                return Path.Combine( SerializerBase.DefaultSharedPath, "Shared" );
            }
        }

        /// <summary>
        /// The default backup folder path if the persister is serving a user using the shared folder
        /// </summary>
        public string BackUpSharedFolderFilePath
        {
            get
            {
                return BackUpSharedFolder;
            }
        }


        /// <summary>
        /// Default constructor.
        /// </summary>
        internal SessionFilePersister()
		{
		}

		/// <summary>
		/// Makes sure the action has data.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <returns>True if the data is present</returns>
		private static bool Verify( NoahAction action )
		{
		    if ( action == null )
		    {
		        return false;
		    }
            // Actions in format 100 and above need public data; older formats are accepted with
            // either public or private data.
            if ( action.ActionData.Format >= 100 )
            {
                return action.PublicData != null;
            }
            else
            {
                return ( action.PublicData != null || action.PrivateData != null );
            }
		}

		/// <summary>
		/// Makes sure the action object are loadable.
		/// </summary>
		/// <param name="actions">The action objects.</param>
		/// <returns>True if the data is present</returns>
		private static bool Verify(NoahAction[] actions)
		{
			// An empty array passes, because no action fails the check.
			int count = actions.Length;
			for(int n = 0; n < count; n++)
			{
				if(!Verify(actions[n]))
					return false;
			}
			return true;
		}

        #region IDataPersister Members

        /// <summary>
        /// Save the actions associated with all measured data to the specified file on disk.
        /// </summary>
        /// <param name="fileName">The full path to where the measurement should be stored. If this is null, the NOAH-client
        /// or active storage Rebus-server will be used to store the data.</param>
        public void Save(string fileName)
        {
            Save(fileName, null);
        }

        /// <summary>
        /// Save the actions associated with all measured data to the specified file on disk.
        /// </summary>
        /// <param name="fileName">The full path to where the measurement should be stored. If this is null, the NOAH-client
        /// or active storage Rebus-server will be used to store the data.</param>
        /// <param name="actionDescriptionPrefix">Set to a string to be used as prefix to the action descriptions for this save; 
        /// a value of an empty string will cause persister to use the UI Culture language. </param>
        public void Save(string fileName, string actionDescriptionPrefix)
        {
            Persist( fileName, PersistType.Save, actionDescriptionPrefix, new MeasurementEvaluationInfo(false) );
        }

        /// <summary>
        /// Evaluate and save the persisted data. Also evaluate any plugin measurement rules that might be connected to 
        /// the data being persisted. If this evaluation fails (i.e. all rules are not met), return the result of the evaluation
        /// only. In case all the evaluation rules succeed or are not applicable to the plugins involved, the save will take part
        /// as normal and null will be returned.
        /// </summary>
        /// <param name="fileName">The full path to where the measurement should be stored. If this is null, the NOAH-client
        /// or active storage Rebus-server will be used to store the data.</param>
        /// <param name="actionDescriptionPrefix">Set to a string to be used as prefix to the action descriptions for this save; 
        /// a value of an empty string will cause persister to use the UI Culture language. </param>
        /// <param name="evaluationInfo">An enumeration to describe which kind of evaluation data and rules should be processed
        /// together with saving the data. If medical rules should be evaluated, the patient identity has to be provided to
        /// the pre-save method in addition the the medical record number 
        /// <see cref="IDataPersisterEvaluation.EvaluateAndSave"></see>
        /// </param>
        /// <returns></returns>
        Dictionary<Plugin, EvaluationResult> IDataPersisterEvaluation.EvaluateAndSave(string fileName, string actionDescriptionPrefix, MeasurementEvaluationInfo evaluationInfo)
        {
            return Persist(fileName, PersistType.Save, actionDescriptionPrefix, evaluationInfo);
        }

        /// <summary>
        /// Backs up the currently notified data to the specified file on disk.
        /// Backup copies only the latest notified data.
        /// </summary>
        /// <param name="filename">The full path to where the measurement should be stored. If this is null, the NOAH-client
        /// or active storage Rebus-server will be used to store the data.</param>
        public void Backup(string filename)
        {
            Persist(filename, PersistType.BackUp, null, new MeasurementEvaluationInfo(false));
        }

        /// <summary>
        /// Save or backup the actions associated with all measured data to the specified file on disk.
        /// </summary>
        /// <param name="fileName">The full path to where the measurement should be stored.</param>
        /// <param name="persistType">The type of persist request.</param>
        /// <param name="actionDescriptionPrefix">Set to a string to be used as prefix to the action descriptions for this save; 
        /// a value of an empty string will cause persister to use the UI Culture language. A null value induce no change.</param>
        /// <param name="evaluationInfo">An enumeration to describe which kind of evaluation data and rules should be processed
        /// together with saving the data. If medical rules should be evaluated, the patient identity has to be provided to
        /// the pre-save method in addition the the MRN <see cref="IDataPersisterEvaluation.EvaluateAndSave"></see>
        /// </param>
        private Dictionary<Plugin, EvaluationResult> Persist(string fileName, PersistType persistType, string actionDescriptionPrefix, MeasurementEvaluationInfo evaluationInfo)
        {
            bool savedOrBackedUp = false;

            var service = ServiceInterface.Instance;

            // Actions are prepared before any evaluation, so even a save that is blocked below has
            // already run this step.
            service.ActionHandler.PrepareForSaving(persistType);

            List<string> pluginEvaluationsToTrack = new List<string>();
            // Required measurements are checked only for real saves that contain measurement data,
            // never for backups.
            if (evaluationInfo.AllowMeasurementEvaluation && persistType == PersistType.Save && service.ActionHandler.HasMeasurementData)
            {
                bool pluginEvaluationFailure = false;
                var pluginEvalutions = new Dictionary<Plugin, EvaluationResult>();

                var requiredMeasurements = GetRequiredMeasurementsConfiguration();
                // A missing, unreadable or empty configuration skips the check, and saving goes on
                // as normal.
                if (requiredMeasurements != null && requiredMeasurements.Requirements != null && requiredMeasurements.Requirements.Count > 0)
                {
                    foreach (var plugin in service.Plugins)
                    {
                        if (EvaluatePlugin(plugin, service))
                        {
                            // Matches the plugin's type name against the configured plugin names;
                            // plugins with no entry are not checked.
                            var requiredPluginInfo = requiredMeasurements.Requirements.FirstOrDefault(x => x.Plugin == plugin.TypeName);
                            if (requiredPluginInfo != null)
                            {
                                pluginEvaluationsToTrack.Add(requiredPluginInfo.Plugin);
                                var evaluationResult = ((IEvaluateMeasurements)plugin.Instance).EvaluateMeasurements(requiredPluginInfo.RequirementInfo);
                                //Always apply HeaderText from the Config file. We'll only show it if comment is required though
                                evaluationResult.IsCommentRequired = requiredPluginInfo.IsCommentRequired;
                                evaluationResult.HeaderText = requiredMeasurements.FailureDescription;
                                if (!evaluationResult.AllRequirementsMet)
                                {
                                    pluginEvalutions.Add(plugin, evaluationResult);
                                    pluginEvaluationFailure = true;
                                }
                            }
                        }
                    }

                    // One failing plugin stops the whole save; nothing is written and only the
                    // failing results are returned to the caller.
                    if (pluginEvaluationFailure)
                    {
                        // Remembers which plugins were checked so the next successful save still
                        // tracks them.
                        _pluginEvaluationsNotTrackedBecauseOfFailure = pluginEvaluationsToTrack;  
                        return pluginEvalutions;
                    }
                } 
            }

            NoahAction[] noahActions = service.ActionHandler.GetActionsForExport(persistType);

            DescriptionHelper.ReplaceActionDescriptionPrefix(noahActions, actionDescriptionPrefix);

            var fastViewInfo = new List<byte[]>(); 
            
            // Only a non-standalone run saves to NOAH; a file name, when given, is written as well
            // as that save.
            if (!service.ActionHandler.RunningMode.Standalone)
            {
                if (!Verify(noahActions))
                {
                    throw new InvalidOperationException(OdsResourceManager.Instance.GetString("EmptyPublicData"));
                }

                if (CheckFastviewDataEnable(noahActions))
                {
                    fastViewInfo = FastDataViewHelper.SetFastDataViews(noahActions);
                }
             
                // A NOAH save that reports failure is raised as a cancellation, and the session
                // date is set only after a successful save.
                if ( !ActionHandler.Handler.SaveToNoah( noahActions, fastViewInfo ) )
                {
                    throw new OperationCanceledException();
                }
                else
                {
                    service.ActionHandler.SessionDate = DateTime.Now;
                }

                savedOrBackedUp = true;

                PossiblyTrackSave(persistType, noahActions, pluginEvaluationsToTrack);
                OdsTrace.Instance.WriteVerbose("SessionFilePersister.Persist says: I have saved to NOAH.");
            }

            if (fileName != null)
            {
                // The file copy can hold more actions than were sent to NOAH, since the export
                // list is extended with plugin or loaded actions.
                GetActionData(noahActions, out Actors actors, out DateTime sessionDate, out NoahAction[] naList);

                lock ( this )
                {
                    using ( Stream s = new FileStream( fileName, FileMode.Create ) )
                    {
                        // The file is created afresh or overwritten each time, and holds the
                        // handler's actors and the service session date.
                        ActionListSerializer.Serialize( naList, service.ActionHandler.Actors, service.SessionDate, s );
                    }
                }

                savedOrBackedUp = true;

                PossiblyTrackSave(persistType, naList, pluginEvaluationsToTrack);
                OdsTrace.Instance.WriteVerbose("SessionFilePersister.Persist says: I have saved to the file system. File name = " + fileName);
            }

            // The undo stack is cleared only after a real save has written somewhere; a backup
            // keeps undo history.
            if (savedOrBackedUp && persistType == PersistType.Save)
            {
                service.ClearUndoStack();
            }

            // A save that gets this far resets the list of plugins carried over from a failed
            // check.
            _pluginEvaluationsNotTrackedBecauseOfFailure = new List<string>();

            return null;
        }

        private bool CheckFastviewDataEnable(NoahAction[] editingActions)
        {
            if (editingActions.Any())
            {
                if (ServiceInterface.Instance.Options.FastViewDataEnabled)
                {
                    // Fast view data is written only for NOAH 4.7 or later, or for an OTObase of
                    // 1.6 or later when one is present.
                    if (ActionHandler.Handler.NOAHVersion.FirstMsClientNumber > 4 ||
                        ((ActionHandler.Handler.NOAHVersion.FirstMsClientNumber == 4 &&
                          ActionHandler.Handler.NOAHVersion.SecondMsClientNumber >= 7) ||
                         (ActionHandler.Handler.OTObaseVersion != null && ((
                                ActionHandler.Handler.OTObaseVersion.FirstMsClientNumber > 1 ||
                                (ActionHandler.Handler.OTObaseVersion.FirstMsClientNumber == 1 &&
                                 ActionHandler.Handler.OTObaseVersion.SecondMsClientNumber >= 6))))))
                    {
                        return true;
                    }
                }
            }

            return false; 
        }


        /// <summary>
        /// A plugin is checked only if it is loaded, can evaluate measurements, and can create a
        /// data type already present in the action table.
        /// </summary>
        private bool EvaluatePlugin(Plugin plugin, ServiceInterface service)
        {
            if (plugin.IsInstansiated && plugin.Instance is IEvaluateMeasurements)
            {
                foreach (var dataType in plugin.CanCreate)
                {
                    if (service.ActionHandler.ActionTable.Contains(dataType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void PossiblyTrackSave(PersistType persistType, NoahAction[] noahActions, List<string> pluginEvaluationsToTrack)
        {
            // Backups are never tracked as feature usage.
            if (persistType == PersistType.BackUp)
            {
                return;
            }

            // Union removes duplicates, so a plugin both checked now and carried over from a
            // failed save is listed once.
            var pluginTrackingList = pluginEvaluationsToTrack.Union(_pluginEvaluationsNotTrackedBecauseOfFailure).ToList();

            foreach (var noahAction in noahActions)
            {
                var trackingSuffix = GetTrackingSuffix(noahAction.ActionData.ActionId.DataType, pluginTrackingList);
                TrackingAnalyst.Instance.TrackFeature("KernelDataType." + noahAction.ActionData.ActionId.DataType +
                                                      trackingSuffix);
            }
        }

        private static string GetTrackingSuffix(DataType dataType, List<string> pluginEvaluationsToTrack)
        {
            // For example, an audiometry action with a tracked "AudPlugin" entry becomes
            // "KernelDataType.Audiometry.RequiredMeasurementEvaluation".
            if (pluginEvaluationsToTrack.Any(pluginString => IsTrackingMatch(pluginString, dataType)))
            {
                return ".RequiredMeasurementEvaluation"; 
            }

            return "NoRequiredMeasurementEvaluation"; 
        }

        private static bool IsTrackingMatch(string pluginString, DataType dataType)
        {
            if (String.IsNullOrEmpty(pluginString))
            {
                return false;
            }

            // Only audiometry, tympanometry and acoustic reflex threshold types can match a
            // plugin; every other data type returns false.
            switch (dataType)
            {
                 case DataType.Audiometry:
                    return pluginString.Contains("AudPlugin" );
                case DataType.Tympanometry:
                case DataType.AcousticReflexThreshold:
                    return pluginString.Contains("RemPlugin");
            }

            return false;
        }

        public ZalrivioRequiredMeasurements GetRequiredMeasurementsConfiguration()
        {
            var fileName = Path.Combine(InstalledInfo.ZalriVioInstallDir, "requiredMeasurements.config"); 
            return DeserializeRequiredMeasurementsConfiguration(fileName);
        }

        private ZalrivioRequiredMeasurements DeserializeRequiredMeasurementsConfiguration(string fileName)
        {
            // A missing file and a file that cannot be read or parsed both give null, which
            // callers treat as having no requirements.
            if (!File.Exists(fileName))
            {
                return null;
            }

            Stream file = null;
            ZalrivioRequiredMeasurements requiredMeasurements = null;

            try
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ZalrivioRequiredMeasurements));
                file = File.Open(fileName, FileMode.Open, FileAccess.Read);
                requiredMeasurements = (ZalrivioRequiredMeasurements)serializer.Deserialize(file);
            }
            catch
            { }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
            return requiredMeasurements;
        }

        /// <summary>
        /// Get all actions corresponding to distributed data.
        /// </summary>
        /// <param name="actors">List of actors corresponding to the actions. This is provided as output parameter.</param>
        /// <param name="sessionDate">Date and time of the action. This is provided as output parameter.</param>
        /// <param name="naList">Array of all corresponding actions. This is provided as output parameter.</param>
        public void GetActionData(out Actors actors, out DateTime sessionDate, out NoahAction[] naList)
        {
            // Prepares the actions in the same way as a save before exporting them.
            ServiceInterface.Instance.ActionHandler.PrepareForSaving(PersistType.Save);
            GetActionData(ServiceInterface.Instance.ActionHandler.GetActionsForExport(PersistType.Save), out actors, out sessionDate, out naList);
        }

        private static void GetActionData(NoahAction[] editingActions, out Actors actors, out DateTime sessionDate, out NoahAction[] naList)
        {
            var service = ServiceInterface.Instance;

            if (!Verify(editingActions))
            {
                OdsTrace.Instance.WriteError("SessionFilePersister.GetActionData says: !Verify .");
                throw new InvalidOperationException(OdsResourceManager.Instance.GetString("EmptyPublicData"));
            }

            List<NoahAction> actionList = GetActionList(service, editingActions);
            naList = actionList.ToArray();

            // In a standalone run the exported list also becomes the handler's set of loaded
            // actions.
            if (service.ActionHandler.RunningMode.Standalone)
            {
                service.ActionHandler.SetActionsLoaded(naList);
            }

            foreach (NoahAction action in naList)
            {
                if (action != null)
                {
                    // Every exported action is cleared of write protection before it is returned.
                    action.ActionData.WriteProtected = false;
                }
            }

            actors = service.ActionHandler.Actors;
            sessionDate = service.SessionDate;
        }

        private static List<NoahAction> GetActionList(ServiceInterface inst, NoahAction[] editingActions)
        {
            var actionList = new List<NoahAction>();

            // Editing actions come first, so they win over any later action with the same data
            // type and timestamp.
            actionList.AddRange(editingActions);

            if (!inst.ActionHandler.RunningMode.Standalone)
            {
                foreach (Plugin plugin in inst.Plugins)
                {
                    // A plugin that throws is logged and skipped, so one plugin cannot stop the
                    // export of the others.
                    try
                    {
                        IAction[] iActionList = plugin.Instance.GetActionsForExport();
                        // A plugin that returns null counts as having no actions.
                        for (int n = 0; n < (iActionList == null ? 0 : iActionList.Length); n++ )
                        {
                            ActionId actionId = iActionList[n].ActionData.ActionId;

                            if (!ActionContainedInList(actionList, actionId))
                            {
                                NoahAction noahAction = inst.ActionHandler.GetAction(iActionList[n].ActionData.ActionId);

                                if ( noahAction != null )
                                {
                                    actionList.Add( noahAction );
                                }
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        OdsTrace.Instance.WriteError(
                            String.Format(
                                "GetActionList failed with plugin {0}",
                                plugin.TypeName));
                        OdsTrace.Instance.WriteError(e.ToString());
                    }
                }
            }
            else
            {
                NoahAction[] loadedActionList = inst.ActionHandler.GetActionsLoaded();
                if (loadedActionList != null)
                {
                    foreach (NoahAction loadedAction in loadedActionList)
                    {
                        if (!ActionContainedInList(actionList, loadedAction.ActionData.ActionId))
                            actionList.Add(loadedAction);
                    }
                }
            }

            return actionList;
        }

        /// <summary>
        /// Two actions are treated as the same when their data types match with the instance
        /// ignored and their timestamps are equal.
        /// </summary>
        private static bool ActionContainedInList(List<NoahAction> actionList, ActionId actionId)
        {
            foreach (NoahAction noahAction in actionList)
            {
                if (DataTypeHelper.DataTypeWithoutInstance(noahAction.ActionData.ActionId.DataType) ==
                    DataTypeHelper.DataTypeWithoutInstance(actionId.DataType))
                {
                    if (noahAction.ActionData.ActionId.DateTime == actionId.DateTime)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Load all available actions from the specified file.
        /// </summary>
        /// <param name="fileName">The full path to where the measurement should be loaded from.</param>
        public void Load(string fileName)
		{
			Load(fileName, PersistType.Save);
		}

        /// <summary>
        /// Restore the actions from the specified file.
        /// </summary>
        /// <param name="filename">The full path to where the measurement should be loaded from.</param>
        public void Restore(string filename)
        {
            Load(filename, PersistType.BackUp);
        }

        /// <summary>
        /// Loads all available actions from the specified xml.
        /// </summary>
        /// <param name="xml">The xml with all data we need to deserialize and initialize our classes.</param>
        public void LoadXML(string xml)
        {
            lock (this)
            {
                NoahAction[] naList;
                Actors actors;
                DateTime sessionDate;

                using (var memoryStream = new MemoryStream())
                {
                    using (var streamWriter = new StreamWriter(memoryStream))
                    {
                        streamWriter.Write(xml);
                        streamWriter.Flush();
                        memoryStream.Seek(0, SeekOrigin.Begin);

                        // The serializer is given both the stream and the raw XML text.
                        ActionListSerializer.Deserialize(memoryStream, xml, out actors, out sessionDate, out naList);

                    }
                }

                LoadActionData(actors, sessionDate, naList);
            }
        }

        private void Load(string fileName, PersistType persistType)
        {
            // Loading locks on this persister, the same lock taken while writing a session file.
            lock ( this )
            {
                NoahAction[] naList;
                Actors actors;

                DateTime sessionDate;

                using ( Stream s = new FileStream( fileName, FileMode.Open, FileAccess.Read ) )
                {
                    // Reads the whole file a second time as text, alongside the open stream,
                    // because the serializer takes both.
                    var xml = File.ReadAllText(fileName);

                    ActionListSerializer.Deserialize( s, xml, out actors, out sessionDate, out naList );
                }

                LoadActionData(actors, sessionDate, naList);
            }
        }

        /// <summary>
        /// Loads all available actions.
        /// </summary>
        /// <param name="actors">List of actors in action.</param>
        /// <param name="sessionDate">Data and time of the action.</param>
        /// <param name="naList">Array of all the actions.</param>
        public void LoadActionData(Actors actors, DateTime sessionDate, NoahAction[] naList)
        {
            ServiceInterface.Instance.Actors = actors;

            // A file without a session date, which gives DateTime.MinValue, leaves the current
            // session date as it is.
            if ( sessionDate != DateTime.MinValue )
            {
                ServiceInterface.Instance.SessionDate = sessionDate;
            }
            
            ServiceInterface.Instance.ActionHandler.SetActionsLoaded( naList );
        }

        #endregion

        #region CacheDataMembers

        public object GetCachedValue(string typeName)
        {
            throw new NotSupportedException();
        }

        public object GetCachedValue(string typeName, string settingsReference)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Creates the folder under My Documents on first read if it does not exist.
        /// </summary>
        private static string PrivatePath
        {
            get
            {
                var privatePath = Path.Combine(InstalledInfo.MyDocuments, "My Suite");
                if (!Directory.Exists(privatePath))
                {
                    Directory.CreateDirectory(privatePath);
                }

                return privatePath;
            }
        }

        private static string BackUpSharedFolder
        {
            get
            {
                var backupSharedPath = Path.Combine(PrivatePath, "BackupShared");
                if (!Directory.Exists(backupSharedPath))
                {
                    Directory.CreateDirectory(backupSharedPath);
                }

                return backupSharedPath; 
            }
        }

        public bool UseLoadCompleteMarker
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
