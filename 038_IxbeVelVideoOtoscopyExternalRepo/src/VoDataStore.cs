/*
 * Defines the storage for video-otoscopy data. VoDataStorageBase connects VoDataContainer items
 * from an IVoStorageDataSupplier to the generic DataStorageBase, marks every supplied item
 * read-only, and creates model ids with the parameterless constructor. VoDataStore is registered
 * for IVideoOtoscopyDataStorage<>. It turns each container into a VideoOtoscopyTest through
 * VoDataParser and takes the measurement date from the container's content.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.VideoOtoscopy.PrineDex.Interface;
using IxbeVel.VideoOtoscopy.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Cam.Common;

namespace IxbeVel.VideoOtoscopy.ExternalReportingDataProvider
{
    public abstract class VoDataStorageBase<TModelId, TIdataItem> : DataStorageBase<TModelId, DateTime, TIdataItem, VoDataContainer>
        where TModelId : ModelIdWithEarSide, new()
    {
        public VoDataStorageBase(IMessenger messenger, IVoStorageDataSupplier<TModelId> dataSupplier, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
        }

        #region Overrides

        public override bool Close(TModelId modelId)
        {
            throw new NotImplementedException();
        }

        public override bool Open(TModelId modelId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The new() constraint on TModelId is what allows a fresh id to be built here.
        /// </summary>
        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        /// <summary>
        /// Every supplied item is treated as read-only, regardless of its content.
        /// </summary>
        protected override bool ExtractReadOnly(VoDataContainer suppliedData)
        {
            return true;
        }


        #endregion
    }

    /// <summary>
    /// Open generic registration, so each closed IVideoOtoscopyDataStorage&lt;T&gt; resolves to
    /// VoDataStore&lt;T&gt;.
    /// </summary>
    [RegisterType(typeof(IVideoOtoscopyDataStorage<>))]
    public class VoDataStore<TModelId> : VoDataStorageBase<TModelId, VideoOtoscopyTest>, IVideoOtoscopyDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        private readonly IDebug _debug;

        public VoDataStore(IMessenger messenger, IVoStorageDataSupplier<TModelId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        #region Overrides

        /// <summary>
        /// A null container or content gives null instead of a parsed test. Otherwise each call
        /// builds a new parser, so repeated calls parse the data again.
        /// </summary>
        protected override VideoOtoscopyTest ExtractData(VoDataContainer suppliedData)
        {
            if (suppliedData?.Content == null)
            {
                return default(VideoOtoscopyTest);
            }
            return new VoDataParser(suppliedData.Content, _debug).ParseVideoOtoscopyTest();
        }

        /// <summary>
        /// Uses the content's own DateTime, not the container's DataId. A null container or content
        /// gives DateTime.MinValue.
        /// </summary>
        protected override DateTime ExtractDateOfMeasurement(VoDataContainer suppliedData)
        {
            return suppliedData?.Content?.DateTime ?? default(DateTime);
        }

        #endregion
    }
}
