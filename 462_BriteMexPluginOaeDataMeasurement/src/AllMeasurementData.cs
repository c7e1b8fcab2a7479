using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Oae.Common.Types;
using System.ServiceModel;
using BriteMex.Plugin.Oae.WcfUtility;
using BriteMex.Diagnostics;

/*
 * Versioning / edit of stored data is outlined here 
 * 
 *  Terminology:
 *  
 *  A version / instance is a set of data for a specific (data) measurement type, timestamp. 
 * -> A set of TeSeOae curves made 2012-01-23 12:03 
 *  
 *  Each kind of measurement type (e.g. DpOae, SoaeIpsilateral..) has a current instance as well as a number of historical instances.
 *  
 *  When a new instance of a measurment type is open for edit the current instance is closed for edit and written down in the database as a historical instance.
 *  When a new instance of a measurment type is closed, the now historical instance is written down in the database.
 *  
 *  The kernel can request information regarding which instances are avaliable for a specific data type.
 * 
 */

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    /// <summary>
    /// Keeps one entry per data type and ear, and answers all storage requests through the outgoing
    /// events. When no handler is attached or no result is set, those requests yield false or null.
    /// </summary>
    class AllMeasurementData : IMeasurementData, IDisposable, IKernelData
    {
        
        Dictionary<OaeDataType, IMeasurementDataOneDataType> allData;

        
        /// <summary>
        /// Starts at 1 and only grows. NewSession increments it before it clears the caches.
        /// </summary>
        int sessionId = 1;
        
        public int SessionId
        {
            get { return sessionId; }
        }


        /// <summary>
        /// This function is called when a new measurement session is initiated
        /// </summary>
        public void NewSession()
        {
            sessionId++; // increment session id

            // Clear all DataItem cache
            foreach (OaeDataType type in Enum.GetValues(typeof(OaeDataType)))
            {
                if (allData.ContainsKey(type))
                {
                    // Clears both ears' caches for this type, so the next read reloads the latest
                    // stored set. Clients get a Reset for curve index 0 on each ear.
                    allData[type].Reset();
                    NotifyClients(new CurveId(type, Ear.Left, 0), ModifyAction.Reset);
                    NotifyClients(new CurveId(type, Ear.Right, 0), ModifyAction.Reset);
                }

            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="ear"></param>
        /// <param name="newDataSet">If newDataSet is true then the kernel will be technically forced to create a new measurmenent instance. If there is already a measurement instance open it will be closed and saved to the database. If there is no measurement instance open for editing then a new instance will be opend and sent to the database.</param>
        /// <returns></returns>
        public bool OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet)
        {
            // A new set is started first. If the open set cannot be saved, the edit request fails
            // and nothing else changes.
            if (newDataSet && !NewDataSet(dataType, ear))
            {
                return false;
            }

            IDataItem dataItem = SafeGetDataItem(dataType, ear);

            if (dataItem != null)
            {
                // it is already opend for edit
                if (dataItem.EditingAllowed)
                {
                    return true;
                }

                if (dataItem.Data == null) // if there is currently no data for this type.
                {
                    // create a new data entry
                    dataItem.Data = CreateOneEarDataEntry(dataType);

                    // The timestamp identifies this new instance in storage and in the historical
                    // overview.
                    dataItem.MeasurementId = new MeasurementId(dataType, ear, DateTime.Now);
                }

                if (OnChangeEditStatus(dataItem.MeasurementId, dataItem.Data, EditStatus.GoForEdit))
                {
                    dataItem.EditingAllowed = true;
                }
                else
                {
                    // A denial is remembered. SwapEarData later treats this ear as write protected
                    // until NewDataSet, ActionChanged or MeasurementsClosedForEditing clears the
                    // flag.
                    dataItem.EditRequestDenied = true;
                }

                return dataItem.EditingAllowed;
            }
            
            return false;
        }

        /// <summary>
        /// If the MeasurementData kernel is open for edit then
        /// 
        /// -close the data measurement instance
        /// -send the closed measurement instance to the database.
        /// 
        /// Note 1: only to be used when the side door is open
        /// 
        /// Note 2 : Creator of the object is responsible to clear previous content.
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="ear"></param>
        /// <returns></returns>
        public bool NewDataSet(OaeDataType dataType, Ear ear)
        {
            // Returns true when there is nothing to close. Returns false only when the type is
            // unknown or saving the open set was refused.
            IDataItem dataItem = SafeGetDataItem(dataType, ear);

            if (dataItem != null)
            {
                if (dataItem.Data != null)
                {
                    if (dataItem.EditingAllowed)
                    {
                        if (!OnChangeEditStatus(dataItem.MeasurementId, dataItem.Data, EditStatus.GoForSave))
                        {
                            return false;
                        }
                    }
                    
                    dataItem.EditRequestDenied = false;
                    // A fresh id plus null Data means the next OpenForEdit creates an empty
                    // container under this new timestamp.
                    dataItem.MeasurementId = new MeasurementId(dataType, ear, DateTime.Now);
                    dataItem.Data = null;


                    NotifyClients(new CurveId(dataType,ear,0), ModifyAction.DataChanged);

                    return true;
                }
                
                return true;
            }
            
            return false;
        }

        private IDataOneTypeOneEar CreateOneEarDataEntry(OaeDataType dataType)
        {

            // DpOae and Ipsilateral share the DpCurve container. The two TE/SOAE-style types share
            // TeSeOaeData. Any other type is logged and yields null.
            switch (dataType)
            { 
                case OaeDataType.DPGram:
                    return new CurveContainer<DpCurve>();
                case OaeDataType.DPIOOAE:
                    return new CurveContainer<DpCurve>();
                case OaeDataType.TEOAE:
                    return new CurveContainer<TeSeOaeData>();
                case OaeDataType.SOAE:
                    return new CurveContainer<TeSeOaeData>();
                default:
                    OdsTrace.Instance.WriteError("BriteMex.Plugin.Oae.Data.MeasurementData - GetCurve : Unexpected datat type");
                    break;
            }

            return null;
        }

        /// <summary>
        /// Kernel note: this method is called by the database 
        /// 
        /// Notification that DataTypeId have been saved to the database. Clears all curves for the DataTypeIds. 
        /// </summary>
        /// <param name="dataTypeIds"></param>
        void IKernelData.MeasurementsClosedForEditing(DataTypeId[] dataTypeIds)
        {
            foreach (var dataTypeId in dataTypeIds)
            {
                IDataItem dataItem = SafeGetDataItem(dataTypeId.OaeDataType, dataTypeId.Ear);

                if (dataItem != null)
                {
                    // No curves for this kind of data exist in the kernel anymore 
                    // clear / nullify all others parameters.

                    dataItem.EditingAllowed = false;
                    // EditingAllowed and EditRequestDenied are both cleared, so the next
                    // OpenForEdit asks again instead of reusing an earlier answer.
                    dataItem.EditRequestDenied = false;

                }
            }
        }



        /// <summary>
        /// Fires an event that checks if it is okay to change the edit status.
        /// </summary>
        /// <param name="measurementId"></param>
        /// <param name="newStatus"></param>
        /// <returns></returns>
        private bool OnChangeEditStatus(MeasurementId measurementId, object data, EditStatus newStatus)
        {
            
            if (this.ChangeEditStatus != null)
            {
                // Sends the data with its id so the handler can decide. Without a handler, or
                // without a result, the answer is treated as refused.
                var arg = new ReturnValueEventArgs<OaeDataContainer, EditStatus, bool>(new OaeDataContainer(data, measurementId), newStatus);

                ChangeEditStatus(this, arg);

                if (arg.HasResult)
                {
                    return arg.Result;
                }
            }

            return false;
        }

                
        // Outgoing events
        /// Calling this even will trigger an event that checks against the database if edit mode should be closed / opened. The kernel will grab the current data item and close it.
        public event EventHandler<ReturnValueEventArgs<OaeDataContainer, EditStatus, bool>> ChangeEditStatus;

        /// Calling this event will send data for a specific measurement type over to the database
        public event EventHandler<ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool>> UpdateAction;

        /// Call this event to aquire the most recent instance of a measurement type
        public event EventHandler<ReturnValueEventArgs<DataTypeId, OaeDataContainer>> GetMostRecentAction;

        /// Call this event to aquire a specifict instance of a measurement type
        public event EventHandler<ReturnValueEventArgs<MeasurementId, OaeDataContainer>> GetSpecificAction;

        /// Call this event to request all recorded instances of a measurement type.
        public event EventHandler<ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>>> GetHistoricalActions;

                
        public AllMeasurementData()
        {
            allData = new Dictionary<OaeDataType, IMeasurementDataOneDataType>();
            // Every known data type gets an entry here, so SafeGetDataItem returns null only for
            // types not listed.
            allData[OaeDataType.DPGram] = new MeasurementDataOneDataType<CurveContainer<DpCurve>>(FetchData<CurveContainer<DpCurve>>, OaeDataType.DPGram);
            allData[OaeDataType.DPIOOAE] = new MeasurementDataOneDataType<CurveContainer<DpCurve>>(FetchData<CurveContainer<DpCurve>>, OaeDataType.DPIOOAE);
            allData[OaeDataType.TEOAE] = new MeasurementDataOneDataType<CurveContainer<TeSeOaeData>>(FetchData<CurveContainer<TeSeOaeData>>, OaeDataType.TEOAE);
            allData[OaeDataType.SOAE] = new MeasurementDataOneDataType<CurveContainer<TeSeOaeData>>(FetchData<CurveContainer<TeSeOaeData>>, OaeDataType.SOAE);
        }

        /// <summary>
        /// Gets the most recent measurement data for a certain data type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ear"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private DataItem<T> FetchData<T>(Ear ear, OaeDataType dataType) where T : class
        {
            if (GetMostRecentAction != null)
            {
                var arg = new ReturnValueEventArgs<DataTypeId, OaeDataContainer>(new DataTypeId(dataType, ear));

                GetMostRecentAction(this, arg);

                if (arg.HasResult)
                {
                    // Assumes the stored content is of type T. A mismatch throws
                    // InvalidCastException.
                    return new DataItem<T>((T)(object)arg.Result.Content, arg.Result.MeasurementId);   
                }
            }

            return null;
        }

        public OaeDataContainer GetCurve(CurveId curveId)
        {
            // Never return the internal state.
            return new OaeDataContainer(SafeGetCurve(curveId), null);
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="ear"></param>
        /// <returns>Returns the latest data</returns>
        public OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear)
        {
            IDataItem dataItem = SafeGetDataItem(dataType, ear);
            if (dataItem == null)
            {
                return null;
            }
            
            return new OaeDataContainer(dataItem.Data, dataItem.MeasurementId);
        }

        OaeDataContainer IMeasurementData.GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier)
        {
            // DateTime.MaxValue means "current set". Any other timestamp is looked up in storage.
            if (identifier == DateTime.MaxValue)
            {
                return GetAllCurves(dataType, ear);
            }

            return GetAllHistoricalCurves(dataType, ear, identifier);
        }

        /// <summary>
        /// Get a set of curves for a data type and a timestamp
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="ear"></param>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public OaeDataContainer GetAllHistoricalCurves(OaeDataType dataType, Ear ear, DateTime identifier)
        {
            if (GetSpecificAction != null)
            {
                var arg = new ReturnValueEventArgs<MeasurementId, OaeDataContainer>(new MeasurementId(dataType, ear, identifier));

                GetSpecificAction(this,arg);

                if (arg.HasResult)
                {
                    return arg.Result;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the entire history for a measurementType for an ear or both ears.
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="ear"></param>
        /// <returns></returns>
        public List<DataEntitySummary> GetHistoricalOverview(OaeDataType dataType, Ear ear)
        {
            if (GetHistoricalActions != null)
            {
                var arg = new ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>>(new DataTypeId(dataType, ear));

                GetHistoricalActions(this, arg);

                IDataItem currentDataItem = SafeGetDataItem(dataType, ear);

                // Remove current curve from the list (we don't want the current data in the list)
                if ((currentDataItem != null) && (currentDataItem.MeasurementId != null) && (arg.HasResult))
                {
                    // The current set is matched by timestamp only, and only its first match is
                    // removed.
                    var match = arg.Result.FirstOrDefault(x => x.TimeStamp == currentDataItem.MeasurementId.Timestamp);
                    if (match != null)
                    {
                        arg.Result.Remove(match);
                    }
                }

                return arg.Result;
            }
            return null;
        }






        ////////////////////////////////////
        ///
        /// Get & Set & Modify Data
        /// 

        void IMeasurementData.SetCurve(CurveId curveId, OaeDataContainer curve)
        {

            IDataItem dataItem = SafeGetDataItem(curveId.DataType, curveId.Ear);

            if (dataItem != null)
            {
                // No null check on Data or range check on CurveIx here, unlike SafeGetCurve.
                dataItem.Data[curveId.CurveIx] = (ICurve)curve.Content;
                NotifyKernel(curveId, ModifyActionDetailed.Modify);
            
                NotifyClients(curveId, ModifyAction.Modify);
                
                OdsTrace.Instance.WriteVerbose("BriteMex.Plugin.Oae.Data.MeasurementData - SetCurve : " + curveId.ToString());
            }
            else
            {
                OdsTrace.Instance.WriteWarning("unexpected curveId : " + curveId.ToString());
            }

        }

        public void SetCurveComment(CurveId curveId, string comment)
        {
            ICurve curve = SafeGetCurve(curveId);
            if (curve != null)
            {
                curve.Comment = comment;
                NotifyKernel(curveId, ModifyActionDetailed.UpdateComment);
                NotifyClients(curveId, ModifyAction.Modify);
            }
            else
            {
                OdsTrace.Instance.WriteWarning("BriteMex.Plugin.Oae.Data.MeasurementData - SetCurveComment : " + curveId.ToString() + "The curve does not exist!");               
            }
        }

        public string GetCurveComment(CurveId curveId)
        {
            IDataItem curveList = SafeGetDataItem(curveId.DataType, curveId.Ear);
            if ((curveList == null) || (curveList.Data == null))
            {
                return string.Empty;
            }
            // Out-of-range indexes read as an empty comment instead of throwing.
            if (curveId.CurveIx >= curveList.Data.Count)
            {
                return string.Empty;
            }
            return curveList.Data[curveId.CurveIx].Comment;
        }

        /// <summary>
        /// Notification only. Nothing is written to storage here.
        /// </summary>
        private void NotifyClients(CurveId curveId, ModifyAction action)
        {
            if (DataChanged != null)
            {
                DataChanged(this, new EventArgs<CurveId, ModifyAction>(curveId, action));    
            }            
        }

        private void NotifyKernel(CurveId curveId, ModifyActionDetailed modifyAction)
        {
            IDataItem dataItem = SafeGetDataItem(curveId.DataType, curveId.Ear);

            if (dataItem == null)
            {
                return;
            }

            NotifyKernel(new List<IDataItem>() { dataItem }, modifyAction);
            
        }

        /// <summary>
        /// Sends all items in one UpdateAction, so a swap reaches storage as a single change.
        /// </summary>
        private void NotifyKernel(List<IDataItem> dataItems, ModifyActionDetailed modifyAction)
        {
            if (dataItems.Count == 0)
            {
                return;
            }

            if (UpdateAction != null)
            {
                List<OaeDataContainer> containers = new List<OaeDataContainer>();

                foreach(var dataItem in dataItems)
                {
                    containers.Add(new OaeDataContainer(dataItem.Data, dataItem.MeasurementId));
                }

                UpdateAction(this, new ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool>(containers, modifyAction));    
            }
        }

        public void DeleteAllCurves(OaeDataType dataType, Ear ear)
        {
            IDataItem dataItem = SafeGetDataItem(dataType, ear);

            if (dataItem != null)
            {
                if (dataItem.Data != null)
                {
                    dataItem.Data.DeleteAllCurves();
                    // Index -1 stands for all curves of this type and ear.
                    var curveId = new CurveId(dataType, ear, -1);
                    NotifyKernel(curveId, ModifyActionDetailed.DeleteAll);
                    NotifyClients(curveId, ModifyAction.DataChanged);
                }
            }
        }


        public void DeleteCurve(CurveId curveId)
        {
            IDataItem dataItem = SafeGetDataItem(curveId.DataType, curveId.Ear);


            if (dataItem != null)
            {
                dataItem.Data[curveId.CurveIx] = null;
                NotifyKernel(curveId, ModifyActionDetailed.Delete);
                NotifyClients(curveId, ModifyAction.Delete);
            }

            OdsTrace.Instance.WriteVerbose("BriteMex.Plugin.Oae.Data.MeasurementData - DeleteCurve - " + curveId.ToString());
        }


        private ICurve SafeGetCurve(CurveId curveId)
        {
            // Check state
            IDataItem dataItem = SafeGetDataItem(curveId.DataType, curveId.Ear);

            if ((dataItem == null) || (dataItem.Data == null))
            {
                return null;
            }

            // Only the upper bound is checked. A negative index reaches the indexer as is.
            if (curveId.CurveIx >= (dataItem.Data.Count))
            {
                return null;
            }

            return (ICurve)dataItem.Data[curveId.CurveIx];
        }


        private IDataItem SafeGetDataItem(OaeDataType dataType, Ear ear)
        {
            if (!allData.ContainsKey(dataType))
            {
                return null;
            }

            if (allData[dataType] == null)
            {
                return null;
            }

            // Reading through the indexer may trigger the lazy load from storage.
            return allData[dataType][ear];
        }

        ////////////////////////////////////
        /// 
        /// Notify clients of changes
        /// 
        public event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged;

        void IKernelData.ActionChanged(OaeDataContainer dataContainer)
        {
            /* This datatypeid is valid for the new instance of the data type. */
            var ear = dataContainer.MeasurementId.Ear;
            var dataType = dataContainer.MeasurementId.OaeDataType;

            IDataItem currentDataItem =  SafeGetDataItem(dataType, ear);


            // The edit flags are kept only when the incoming set is the same instance as the
            // current one. A different or newly filled set starts closed for edit.
            if ((currentDataItem.Data == null) || !currentDataItem.MeasurementId.Equals(dataContainer.MeasurementId))
            {
                currentDataItem.EditingAllowed = false;
                currentDataItem.EditRequestDenied = false;
            }

            currentDataItem.Data = (IDataOneTypeOneEar)dataContainer.Content;

            if (DataChanged != null)
            {
                var curveId = new CurveId(dataContainer.MeasurementId.OaeDataType, ear, 0);
                DataChanged(this, new EventArgs<CurveId, ModifyAction>(curveId, ModifyAction.DataChanged));
            }

        }

        /// <summary>
        /// Restrictions: Can only swap in edit mode
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public EarSwapResult SwapEarData(OaeDataType dataType)
        {
            IDataItem leftEarData = SafeGetDataItem(dataType, Ear.Left);
            IDataItem rightEarData = SafeGetDataItem(dataType, Ear.Right);

            bool mustBeOpened = false;
            bool writeProtected = false;

            // Both ears are checked before either is opened, so a locked ear aborts the swap with
            // nothing changed.
            HandleEditStatus(leftEarData, ref mustBeOpened, ref writeProtected);


            bool mustBeOpenedSecond = false;
            bool writeProtectedSecond = false;
            HandleEditStatus(rightEarData, ref mustBeOpenedSecond, ref writeProtectedSecond);


            if (writeProtected && writeProtectedSecond)
            {
                return EarSwapResult.BothEarsInWriteProtectedMode;
            }
                
            
            if (writeProtected)
            {
                return EarSwapResult.LeftEarLocked;
            }

            if (writeProtectedSecond)
            {
                return EarSwapResult.RightEarLocked;
            }
            
            // The sets must be opened for editing
            if (mustBeOpened)
            {
                // The result is ignored. The swap goes ahead even if opening fails.
                this.OpenForEdit(dataType, Ear.Left, false);
            }

            if (mustBeOpenedSecond)
            {
                this.OpenForEdit(dataType, Ear.Right, false);
            }

            // Swap
            IDataOneTypeOneEar leftEarStore = leftEarData.Data;
            leftEarData.Data = rightEarData.Data;
            rightEarData.Data = leftEarStore;

            NotifyKernel(new List<IDataItem>() { leftEarData, rightEarData }, ModifyActionDetailed.SwapEar);
            
            // -1 tells clients that every curve of the ear changed.
            NotifyClients(new CurveId(dataType, Ear.Left, -1), ModifyAction.DataChanged);
            NotifyClients(new CurveId(dataType, Ear.Right, -1), ModifyAction.DataChanged);

            return EarSwapResult.Ok;
        }

        private void HandleEditStatus(IDataItem item, ref bool mustBeOpened, ref bool writeProtected)
        {
            if (item != null)
            {
                if (item.Data != null)
                {
                    if (item.EditRequestDenied)
                    {
                        writeProtected = true;
                        return;
                    }

                    if (!item.EditingAllowed)
                    {
                        // The request is off by default.
                        if (OnChangeEditStatus(item.MeasurementId, item.Data, EditStatus.GoForRead))
                        {
                            mustBeOpened = true;
                            return;
                        }
                        
                        writeProtected = true;
                        return;
                    }
                }
                else
                {
                    // There is no need to open the ear it is empty.
                    mustBeOpened = true;
                    return;
                }                
            }

            return;
        }

        public void Dispose()
        {
        }
    }
}
