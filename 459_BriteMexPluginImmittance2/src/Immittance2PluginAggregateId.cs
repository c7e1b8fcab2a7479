/*
 * Gives the plugin's aggregate a fixed identity by passing one constant Guid to AggregateId.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace BriteMex.Plugin.Immittance2
{
    public class Immittance2PluginAggregateId:AggregateId
    {
        public Immittance2PluginAggregateId():base(new Guid("D6EA2070-71A3-42F3-BEB1-8130EC43CBBA")) {} 
    }
}
