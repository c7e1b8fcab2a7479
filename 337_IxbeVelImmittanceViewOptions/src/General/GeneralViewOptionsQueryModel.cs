/*
 * Keeps the current general view options, starting with no unit chosen, and updates them from
 * option-update events. Settings-model events are accepted but change nothing, and Reset always
 * throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;


namespace IxbeVel.Immittance.ViewOptions.General
{
    
    public sealed class GeneralViewOptionsQueryModel : IQueryModel<GeneralViewOptionsUpdatedEvent>, IQueryModel<IEvent<SettingsModelId>>, IGeneralViewOptions, ISettings, IExpectsSettingsProvider
    {
      
        public GeneralViewOptionsQueryModel()
        {
            //init to defaults
            Unit = null;
            
        }

        public void Process(GeneralViewOptionsUpdatedEvent ev)
        {
            SetSettings(ev);
           
        }


        /// <summary>
        /// Applies only the options named in the event's updated ids, in their listed order, so
        /// options not named keep their previous values. An id with no matching case is skipped.
        /// </summary>
        void SetSettings(GeneralViewOptionsUpdatedEvent ev)
        {
            foreach(var eventUpdatedId in ev.UpdatedIds)
            {
                switch (eventUpdatedId)
                {
                    // Unknown raises an exception instead of being skipped, so any ids after it in
                    // the same event are not applied.
                    case GeneralViewOptionId.Unknown:
                        throw new InvalidOperationException("I can't handle GeneralViewOptionId.Unknown");
                    case GeneralViewOptionId.Unit:
                        Unit = ev.GetUnit().Value;
                        break;
              
                }
            }
        }

        /// <summary>
        /// Null means no event has set a unit yet.
        /// </summary>
        public AdmittanceUnit? Unit { get; private set; } 
        


        public bool InitializedFromProvider { get { return false; } }
        public void Process(IEvent<SettingsModelId> ev)
        {
        }

        [ExcludeFromCodeCoverage]
        public void Reset()
        {
            throw new NotImplementedException("GeneralViewOptionsQueryModel.Reset()");
        }
    }
}
