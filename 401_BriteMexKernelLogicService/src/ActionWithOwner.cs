/*
 * Pairs an action with the plugin that owns it. ActionData and MeasurementData are read from the
 * wrapped action on every access, so they always show its current values. The constructor does not
 * check either argument for null.
 */
using BriteMex.Kernel.Logic.ActionHandler;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.Service
{
    public class ActionWithOwner : IActionWithOwner
    {
        private readonly IAction _action;
        private readonly IPlugin _owner;

        public ActionWithOwner( IAction action, IPlugin owner )
        {
            _action = action;
            _owner = owner;
        }

        public IxbeVel.MeasurementMetaData.Interface.ActionData ActionData
        {
            get { return _action.ActionData; }
        }

        public IPluginMeasurementData MeasurementData
        {
            get { return _action.MeasurementData; }
        }

        public IPlugin Owner
        {
            get { return _owner; }
        }
    }
}
