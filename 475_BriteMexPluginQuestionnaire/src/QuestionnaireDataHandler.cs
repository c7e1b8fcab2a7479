/*
 * Keeps one process-wide cache of questionnaire measurements keyed by timestamp and moves them to
 * and from the kernel through KernelAccess. A client save runs SetQuestionnaireInfo, then
 * BeginEditing (which refuses past dates, creates or reopens the entry and takes an instance
 * number from subTypeCounter), then a repository update, then KernelAccess.ChangeData with
 * UpdateMeasurementSingle as the copy-back callback. NewSession and GetData rebuild the cache from
 * the kernel by scanning instance numbers 0 to 15, and EditingEnded closes every entry and resets
 * the counter. Most access to the cache and counter takes dataLock, and DataChanged tells
 * subscribers to reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Questionnaires;

namespace BriteMex.Plugin.Questionnaire
{
    public sealed class QuestionnaireDataHandler
    {
        /// <summary>
        /// Module id written into each action this handler creates; ActionIsOurOwn and
        /// GetActionsForExport compare against it.
        /// </summary>
        const int ModuleId = 9651;
        
        //Device type. NOAH plugin type used.
        const PluginId pluginId = PluginId.GenericQuestionnairePlugin;
        
        /// <summary>
        /// Format and extension written into every ActionData; ActionIsOurOwn accepts an equal
        /// format and an extension no newer than this.
        /// </summary>
        const short CurrentFormat = 0;
        const short CurrentFormatExt = 0;
      
        /// <summary>
        /// Guards only the creation of the singleton.
        /// </summary>
        private static readonly object mutex = new object();
        
        private static QuestionnaireDataHandler instance;
        
        /// <summary>
        /// Serializes access to _data and subTypeCounter between kernel notifications and client
        /// calls.
        /// </summary>
        private readonly object dataLock = new object();

        private readonly KernelAccess kernelAccess;

        public event System.Action UserTryingToEditOldData;
        
        public event System.Action DataChanged;
        
        
        //Identify a questionnaire within a persons noah  history
        //for teh same datetime 
        private Int32 subTypeCounter;

        /// <summary>
        /// Cache keyed by the full DateTime of each measurement, so it holds at most one
        /// questionnaire per timestamp.
        /// </summary>
        private readonly QuestionnaireDataRepo _data = new QuestionnaireDataRepo();

        
        /// <summary>
        /// Created lazily under mutex, so concurrent first calls still get a single instance.
        /// </summary>
        public static QuestionnaireDataHandler Instance
        {
            get
            {
                lock (mutex)
                {
                    if (instance == null)
                    {
                        instance = new QuestionnaireDataHandler();
                    }
                    return instance;
                }
            }
        }

        public bool IsKernelAccessConnected()
        {
            return kernelAccess.IsConnected();
        }

        public Actors GetActorsFromKernel()
        {
            return kernelAccess.GetActors();
        }

        /// <summary>
        /// The plugin passes its Notify wrapper here so that kernel notifications reach the other
        /// plugins.
        /// </summary>
        internal void ConnectKernelAccess( NotificationEventHandler notificationEventHandler)
        {
            logVerbose("ConnectKernelAccess");
            kernelAccess.Connect(notificationEventHandler);
        }


        private QuestionnaireDataHandler()
        {
            kernelAccess = new KernelAccess();
        }

        #region Aux functions
        private bool ActionIsOurOwn(ActionData actionData)
        {
            // All five checks must hold: a questionnaire data type of any instance, equal format,
            // an extension that is not newer, this module id and this plugin's device type.
            return IsQuestionnaireInfo(actionData.ActionId.DataType) &&
                   actionData.Format == CurrentFormat &&
                   actionData.FormatExt <= CurrentFormatExt &&
                   actionData.ModuleId == ModuleId &&
                   actionData.DeviceType == (short) pluginId;
        }


        private static void logVerbose(string text)
        {
            OdsTrace.Instance.WriteVerbose("QuestionnaireDataHandler: " + text);
        }
        private static void logError(string text)
        {
            OdsTrace.Instance.WriteError("QuestionnaireDataHandler: " + text);
        }

        private ActionData CreateActionData(DateTime timeStamp, string description, int subtype)
        {
            // The data type combines QuestionnaireInfo with the instance number; the measurement
            // timestamp serves as both the action id time and the measurement time, and the
            // creation time is now.
            return new ActionData(
                new ActionId(DataTypeHelper.DataTypeWithInstance(DataType.QuestionnaireInfo, subtype), timeStamp),
                timeStamp, 
                CurrentFormat, CurrentFormatExt, 
                ModuleId, 
                (short)pluginId, 
                DateTime.Now,
                description,
                null);
        }

        private void fireUserTryingToEditOldData()
        {
            if (UserTryingToEditOldData != null)
            {
                UserTryingToEditOldData();
            }
        }
        /// <summary>
        /// Outcome of BeginEditing; SetQuestionnaireInfo treats every status except Failed as
        /// permission to write.
        /// </summary>
        private enum EditStatus
        {
            Failed,
            AlreadyOpen,
            OpenedForEdit,
            EmptyCreated
        }
        
        private EditStatus BeginEditing(DateTime key, QuestionnaireInfo qinfo, string noahDescription)
        {
            // A past date is refused and reported through UserTryingToEditOldData without touching
            // the kernel or the counter.
            if (key.Date < DateTime.Today)
            {
                fireUserTryingToEditOldData();
                return EditStatus.Failed;
            }

            lock (dataLock)
            {
                if (!_data.ContainsKey(key))
                {
                    // The counter advances even if the kernel refuses, so a number is not reused
                    // within a session. After NewSession the first new key gets instance 0 and the
                    // next one gets 1.
                    var subTypeint = subTypeCounter++;
                    return CreateEmptyData(key, noahDescription, subTypeint);
                }
                
                // data exists
                QuestionnaireData qData = _data.GetValue(key);
               
                // An entry that is already open keeps its instance number, and no counter value is
                // used.
                if (qData.EditAllowed) 
                {
                    //Nothing to do
                    return EditStatus.AlreadyOpen;
                }
                
                var subType = subTypeCounter++;
                // SubType is set before the kernel call and stays changed even if the kernel
                // refuses.
                qData.SubType = subType;
                
                // create NOAH action
                ActionData noahActionData = CreateActionData(key, noahDescription, subType);
                if (kernelAccess.BeginEditing(qData, noahActionData))
                {
                    qData.EditAllowed = true;
                    return EditStatus.OpenedForEdit;
                }
            }
            // Reached only when the kernel refused to open an existing entry.
            return EditStatus.Failed;
        }

        private EditStatus CreateEmptyData(DateTime key, string noahDescription, Int32 subtype)
        {
            var noahActionData = CreateActionData(key,noahDescription, subtype);
            
            // The action does not exist, create it
            var newQuestionnaire = new QuestionnaireData(key, new QuestionnaireInfo(), noahDescription, subtype) { EditAllowed = true};
            
            // The entry enters the cache only if the kernel accepts the edit, so a refusal leaves
            // the cache unchanged.
            if (kernelAccess.BeginEditing(newQuestionnaire,noahActionData))
            {
                _data.AddToDataDict(key, newQuestionnaire);
                return EditStatus.EmptyCreated;
            }
            
          
            return EditStatus.Failed;
        }
        
        private void fireDataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        #endregion Aux functions
      
        #region IPlugin interface functions
        
        public void NewSession()
        {
            logVerbose("NewSession()");
            // The cache is cleared and the counter reset before the reload, and subscribers are
            // notified only after the fresh data is in place.
            lock (dataLock)
            {
                _data.ClearDataDict();
                subTypeCounter = 0;
            }
            GetActionsFromKernel();
            fireDataChanged();
        }
        
        //Check if the data type is from our plugin
        private static bool IsQuestionnaireInfo(DataType type)
        {
            // Removes the instance number first, so every instance of QuestionnaireInfo matches.
            return DataTypeHelper.DataTypeWithoutInstance(type) == DataType.QuestionnaireInfo;
        }
        
        public void ActionChanged(IAction action)
        {
            //ignore notification about own changes
            if (kernelAccess.InNotification)
            {
                logVerbose("ActionChanged("+action.ActionData.ActionId.DataType+"): Own change - doing nothing");
                return;
            }

            // An update from elsewhere changes the cached entry in place, keeping its description
            // and instance number; the action's timestamp must already be cached.
            var qd = (QuestionnaireData)null;
            lock (dataLock)
            {
                if (IsQuestionnaireInfo(action.ActionData.ActionId.DataType))
                {
                    logVerbose("ActionChanged("+action.ActionData.ActionId.DataType+")");
                    qd = action.MeasurementData as QuestionnaireData;
                    if (qd != null)
                    {
                        _data.SetInDataDict(action, qd);  
                    }
                    else
                    {
                        OdsTrace.Instance.WriteWarning("Changed action can not be interpreted");
                    }
                }
            }
            // The event is raised outside the lock, and only when an entry was updated.
            if (qd!=null)
            {
                fireDataChanged();
            }            
        }
        public void EditingEnded(DataType[] dataTypes)
        {
            lock (dataLock)
            {
                // If any questionnaire type is among the ended types, every cached entry is closed
                // and reset to instance 0; the counter resets in every case, and DataChanged fires
                // even when no type matched.
                foreach (DataType type in dataTypes)
                {
                    if (IsQuestionnaireInfo(type))
                    {
                        foreach (var qd in _data.Values)
                        {
                            qd.EditAllowed = false; 
                            qd.SubType = 0;
                        }
                    }
                }
                subTypeCounter = 0;
                fireDataChanged();
            }
        }
        
        public IAction FromNoah(NoahAction noahAction)
        {
            // QuestionnaireHelper.FromNoah returns null measurement data for data types other than
            // plain QuestionnaireInfo.
            return new Action(noahAction.ActionData, QuestionnaireHelper.FromNoah(noahAction));
        }
        
        public NoahAction ToNoah(IAction action)
        {
            var questionnaire = action.MeasurementData as QuestionnaireData;
             // Exported under instance 0 with the action's timestamp. The measurement data must be
             // a non-null QuestionnaireData, because it is read before the empty check.
             ActionData noahActionData = CreateActionData(action.ActionData.ActionId.DateTime, questionnaire.NoahDescription, 0);
            
            // A blank payload gives null, which is how deleted questionnaires are left out.
            if(questionnaire.QuestionnaireInfo == null || string.IsNullOrWhiteSpace(questionnaire.QuestionnaireInfo.Payload)) {
                return null;
            }
            
            return new NoahAction(noahActionData, QuestionnaireHelper.ToNoah(questionnaire));
        }
    
        public IAction[] GetActionsForExport()
        {
            lock(dataLock)
            {
                // Keeps only the kernel's questionnaire actions that carry this module's id.
                return GetActionsForPrinting()
                    .Where(qa => qa.ActionData.ModuleId == ModuleId)
                    .ToArray();
            }
        }
       
        public IAction[] GetActionsForPrinting()
        {
            lock (dataLock)
            {
                return kernelAccess.GetAllActions(DataType.QuestionnaireInfo);
            }
        }

        private void GetActionsFromKernel()
        {
            lock (dataLock)
            {
                // Rebuilds the cache from instances 0 to 15, storing clones. A timestamp found
                // under several instances keeps the last one read, e.g. one stored under 2 and 5
                // ends up with SubType 5.
                _data.ClearDataDict();
                Int32 subType = 0;
                // We POSSIBLY have many
                for (subType = 0; subType < 16; subType ++)
                {
                    DataType dt = DataTypeHelper.DataTypeWithInstance(DataType.QuestionnaireInfo, subType);
                    var actions = kernelAccess.GetAllActions(dt);
                    if (actions != null)
                    {
                        foreach (var noahAction in actions)
                        {
                            var qd = noahAction.MeasurementData as QuestionnaireData;
                            // The instance is set on the kernel's object before cloning, so the
                            // cached copy records where it was read from.
                            qd.SubType = subType;
                            // now we should find our action
                            if (_data.ContainsKey(qd.DateTime))
                            {
                                //We may find the same questionnaire with many subtypes, but we will
                                //only keep the last one.
                                _data.SetInDataDict(qd.DateTime, qd.CloneTyped());
                            }
                            else
                            {
                                _data.AddToDataDict(qd.DateTime, qd.CloneTyped());
                            }
                        }
                    }
                }
            }
        }

        public string GetStartupTm()
        {
            // The tinnitus test module is returned only when the newest action is one of the four
            // listed versions; otherwise null, including when there is no action.
            var action = kernelAccess.GetNewestAction(DataType.QuestionnaireInfo);
            if (action == null)
                return null;

            var qd = action.MeasurementData as QuestionnaireData;
            var ft = qd.QuestionnaireInfo.VersionId; 
            
            if(ft==VersionId.THIQuestionnaire || ft==VersionId.TFIQuestionnaire 
                || ft==VersionId.THSQuestionnaire || ft==VersionId.CTEQuestionnaire) 
                return "BriteMex.Plugin.Aud.TinnitusTest";
            else 
                return null;
         }
        #endregion
        
        #region Client-only functions
        // For the client only!
        public List<QuestionnaireData> GetData()
        {
            // Refreshes from the kernel first so the client sees the current state; that call and
            // the block below each take the lock separately.
            GetActionsFromKernel();
            lock (dataLock)
            {
                var result = new List<QuestionnaireData>();
                foreach (QuestionnaireData qdata in _data.Values)
                {
                    // Entries with a blank payload, such as deleted ones, are skipped, and clones
                    // are returned so callers cannot change the cache.
                    if (qdata.IsEmpty == false)
                        result.Add(qdata.CloneTyped());
                }
                return result;
            }
        }
       
        // For the client only!
        public bool SetQuestionnaireData(QuestionnaireData qData)
        {
            // Only the QuestionnaireInfo, timestamp and description are used; qData's EditAllowed
            // and SubType have no effect.
            var qinfo = QuestionnaireHelper.ToNoah(qData); 
            return SetQuestionnaireInfo(qData.DateTime, qinfo, qData.NoahDescription);
        }
        
        // For the client only!
        public bool IsErasable(DateTime key)
        {
            // A key is erasable when it is not cached or its entry is currently open for editing.
            return !_data.ContainsKey(key) || _data.GetValue(key).EditAllowed;
        }

        // For the client only!
        public bool DeleteQuestionnaire(DateTime key, string noahDescription)
        {
            // A key that is not cached counts as already deleted.
            if (!_data.ContainsKey(key)) 
            {
                //If we dont have it, it is already deleted, and that's what the user wants.
                return true;
            }
            
            var qData = _data.GetValue(key);
            // Blanks the payload on the cached object itself, so the cache shows it as empty
            // before the kernel call. No BeginEditing happens here; the entry's current instance
            // number is used.
            qData.QuestionnaireInfo.Payload = ""; 
            var qinfo = qData.QuestionnaireInfo; 
            
            //The previous payload will be removed when the qdata gets sent
            var newQData = qData.CloneTyped(); 
            
            if(qinfo.Attributes!=null && qinfo.Attributes.Count > 0) 
            {
                // The feature name includes the version and, when present, the first attribute.
                TrackingAnalyst.Instance.TrackFeature("Questionnaire.Delete." + qinfo.VersionId + "." + qinfo.Attributes[0]);
            }
            else 
                TrackingAnalyst.Instance.TrackFeature("Questionnaire.Delete." + qinfo.VersionId); 
            
            return kernelAccess.ChangeData(DataTypeHelper.DataTypeWithInstance(DataType.QuestionnaireInfo, qData.SubType), newQData, UpdateMeasurementSingle, noahDescription);
        }

        // For the client only!
        public bool SetQuestionnairePayload(DateTime key, string payload, QuestionnaireTextFile qtf)
        {
            var qinfo = new QuestionnaireInfo(); //empty, use default constructor
            // Attributes are stored in a fixed order, SubPath first and then language;
            // QuestionnaireHelper.CreateIQuestionnaire reads Attributes[0] as the text file
            // identifier.
            qinfo.VersionId = qtf.QText.VersionId;
            qinfo.Payload = payload; 
            qinfo.Attributes = new VarListByValue<string>();
            qinfo.Attributes.Add(qtf.SubPath);
            qinfo.Attributes.Add(qtf.QText.Language);
            return SetQuestionnaireInfo(key, qinfo, qtf.FriendlyText );
        }
        
        // For the client only!
        public bool SetQuestionnairePayload(DateTime key, string payload, VersionId versionId, string noahDescription, IList<string> attributes)
        {
            var qinfo = new QuestionnaireInfo(); //empty, use default constructor
            qinfo.VersionId = versionId;
            qinfo.Payload = payload;
            // With null attributes the default QuestionnaireInfo's attributes stay as its
            // constructor left them.
            if( attributes != null)
            {
                foreach(string attribute in attributes)
                {
                    qinfo.Attributes.Add(attribute);
                }
            }
           
            return SetQuestionnaireInfo(key, qinfo, noahDescription );
        }
        
        // For the client only!
        public bool SetQuestionnaireInfo(DateTime key, QuestionnaireInfo qinfo, string noahDescription)
        {
            // Any status except Failed stores a clone of qinfo in the cache, then sends a clone of
            // the whole entry to the kernel under the entry's instance number, with
            // UpdateMeasurementSingle as the copy-back callback.
            var status = BeginEditing(key, qinfo, noahDescription);
            switch (status)
            {
                case EditStatus.Failed:
                    return false;
                case EditStatus.AlreadyOpen:
                case EditStatus.OpenedForEdit:
                case EditStatus.EmptyCreated:
                    _data.SetInDataDict(key, qinfo);
                    var qData = _data.GetValue(key);
                    var newQData = qData.CloneTyped();
                
                    if(qinfo.Attributes!=null && qinfo.Attributes.Count > 0) 
                    {
                        TrackingAnalyst.Instance.TrackFeature("Questionnaire.Save." + qinfo.VersionId + "." + qinfo.Attributes[0]);
                    }
                    else 
                        TrackingAnalyst.Instance.TrackFeature("Questionnaire.Save." + qinfo.VersionId); 

                    return kernelAccess.ChangeData(DataTypeHelper.DataTypeWithInstance(DataType.QuestionnaireInfo, qData.SubType), newQData, UpdateMeasurementSingle, noahDescription);
            } 
            // Reached only for an EditStatus value that has no case above.
            throw new Exception("SetQuestionnaireInfo says unknown EditStatus: " + status);
        }
        
        /// <summary>
        /// Callback for KernelAccess.ChangeData. The destination must be a QuestionnaireData or an
        /// ArgumentException is thrown, and the source must be non-null; it copies the time, edit
        /// flag and a clone of the info.
        /// </summary>
        private static void UpdateMeasurementSingle(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var dataDest = measurementDataDestination as QuestionnaireData;
            var dataSource = measurementDataSource as QuestionnaireData;
            if (dataDest == null) throw new ArgumentException("dataDest == null");
            dataDest.InitializeFrom(dataSource);
        }
        #endregion Client-only Functions
    }
}
