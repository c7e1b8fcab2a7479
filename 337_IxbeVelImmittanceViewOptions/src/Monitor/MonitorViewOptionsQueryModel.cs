/*
 * Holds the monitor deflection scale, starting at 0.15, and overwrites it from monitor
 * option-update events. Settings-model events are accepted and ignored, and Reset always throws.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;


namespace IxbeVel.Immittance.ViewOptions.Monitor
{
    public class MonitorViewOptionsQueryModel : IQueryModel<MonitorViewOptionsUpdatedEvent>, IQueryModel<IEvent<SettingsModelId>>, IMonitorViewOptions, ISettings, IExpectsSettingsProvider
    {


        public MonitorViewOptionsQueryModel()
        {
            // Stays 0.15 until an event lists DeflectionScale among its updated ids.
            DeflectionScale = 0.15; //default

        }


        public double DeflectionScale { get; private set; }

        public bool InitializedFromProvider { get { return true; } }



        public void Process(IEvent<SettingsModelId> ev)
        {
        }

       
        public void Process(MonitorViewOptionsUpdatedEvent ev)
        {
            SetSettings(ev);
        }


        public void Reset()
        {
            throw new NotImplementedException("MonitorViewOptionsQueryModel.Reset()");
        }

        /// <summary>
        /// Walks the event's updated ids and applies each recognized one. Options not named keep
        /// their values, so an event naming none leaves 0.15 or the last value set.
        /// </summary>
        void SetSettings(MonitorViewOptionsUpdatedEvent ev)
        {
            foreach (var eventUpdatedId in ev.UpdatedIds)
            {
                switch (eventUpdatedId)
                {
                    // Unknown is skipped without error here, unlike the general view options
                    // model, which throws on it.
                    case MonitorViewOptionId.Unknown:
                        break;
                    case MonitorViewOptionId.DeflectionScale:
                        DeflectionScale = ev.GetDeflectionScale().Value;
                        break;
                }
            }
        }

     
    }
}
