/*
 * One-way callback contract that reports one changed configuration property, or a list of them in
 * a single call, without the service waiting for a reply.
 */
using System.Collections.Generic;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    public interface IConfigurationCallBack : ICallBack
    {
        [OperationContract(IsOneWay = true)]
        void ConfigurationPropertyChanged(ConfigPropertyInfo e);

        [OperationContract(IsOneWay = true)]
        void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> e);
    }
}
