/*
 * Decides, per model-id type, whether a model lives in this process or at a remote location.
 * GetRemoteLocation returns null by default, so every type counts as local until a derived class
 * overrides it.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace NorsaVel.DataModel
{
    public abstract class DataModelConfigurationBase : IDataModelConfiguration, IGlobalSingletonDependency
    {
        public string GetRemoteLocation<TModelId>() where TModelId : AggregateId
        {
            return GetRemoteLocation(typeof(TModelId));
        }

        public virtual string GetRemoteLocation(Type modelIdType)
        {
            return null;
        }

        public bool IsLocal<TModelId>() where TModelId : AggregateId
        {
            return IsLocal(typeof(TModelId));
        }

        public bool IsLocal(Type modelIdType)
        {
            // Any non-null location makes the type remote.
            return GetRemoteLocation(modelIdType) == null;
        }
    }
}
