/*
 * Routes configuration reads and writes to one of two measurement-settings adapters, chosen by the
 * exact runtime type of the setting id. A TympMeasurementSettingId goes to the tymp adapter and a
 * ReflexScreeningMeasurementSettingId goes to the reflex-screening adapter. Both adapters are
 * created once in the constructor and kept for the object's lifetime. Batch updates are split by
 * key type so each adapter gets only its own ids, and an id of any other type ends in
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Immittance2.Configuration;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{

    public class TympScreeningMeasurementSettingsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private ReflexScreeningMeasurementSettingsAdapter _reflexScreeningmeasurementSettingsAdapter;
        private TympMeasurementSettingsAdapter _tympMeasurementSettingsAdapter;

        public TympScreeningMeasurementSettingsAdapter()
        {
            _tympMeasurementSettingsAdapter =  new TympMeasurementSettingsAdapter();
            _reflexScreeningmeasurementSettingsAdapter = new ReflexScreeningMeasurementSettingsAdapter();
        }

        /// <summary>
        /// The generic PID cannot be cast straight to an enum type, so the id is boxed to object
        /// and then unboxed to the concrete id type. The index is handed unchanged to the chosen
        /// adapter.
        /// </summary>
        object IConfigurationBase.GetProperty<PID>(PID configurationId, int index)
        {
            // The types are compared with ==, so an id matches only when its runtime type is
            // exactly this one.
            if (configurationId.GetType() == typeof (TympMeasurementSettingId))
            {
                return  _tympMeasurementSettingsAdapter.GetProperty((TympMeasurementSettingId)(object)configurationId, index);
            }
            if (configurationId.GetType() == typeof (ReflexScreeningMeasurementSettingId))
            {
                return _reflexScreeningmeasurementSettingsAdapter.GetProperty((ReflexScreeningMeasurementSettingId)(object)configurationId, index);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        void IConfigurationBase.SetProperty<PID>(PID configurationId, object newValue, int index)
        {
            if (configurationId.GetType() == typeof(TympMeasurementSettingId))
            {
                _tympMeasurementSettingsAdapter.SetProperty((TympMeasurementSettingId)(object)configurationId, newValue, index);
            }
            else if (configurationId.GetType() == typeof(ReflexScreeningMeasurementSettingId))
            {
                _reflexScreeningmeasurementSettingsAdapter.SetProperty((ReflexScreeningMeasurementSettingId)(object)configurationId, newValue, index);
            }
            else 
            {
                throw new NotImplementedException();
            }
        }

        void IConfigurationBase.SetPropertyList(Dictionary<object, object> changedProperties)
        {
            // Filters the mixed dictionary down to tymp ids, copies them into a new dictionary and
            // retypes the keys. The tymp adapter is called even when the batch holds no tymp
            // entries.
            IDictionary<TympMeasurementSettingId, object> tympMeasurementSettings =  DictionaryHelper.CastKey<TympMeasurementSettingId>(
                DictionaryHelper.ToDictionary(changedProperties.Where(x => x.Key.GetType() == typeof (TympMeasurementSettingId))));

            _tympMeasurementSettingsAdapter.SetPropertyList(tympMeasurementSettings);

            IDictionary<ReflexScreeningMeasurementSettingId, object> reflexScreeningMeasurementSettings = DictionaryHelper.CastKey<ReflexScreeningMeasurementSettingId>(
                DictionaryHelper.ToDictionary(changedProperties.Where(x => x.Key.GetType() == typeof (ReflexScreeningMeasurementSettingId))));
            
            _reflexScreeningmeasurementSettingsAdapter.SetPropertyList(reflexScreeningMeasurementSettings);

            // The check for unsupported key types runs only after both adapters have received
            // their entries. In a batch with one tymp id and one unknown id, the tymp change is
            // therefore passed on before the exception is thrown.
            if (changedProperties.Any(x => x.Key.GetType() != typeof (TympMeasurementSettingId) && x.Key.GetType() != typeof (ReflexScreeningMeasurementSettingId)))
            {
                throw new NotImplementedException();
            }
        }
    }
}
