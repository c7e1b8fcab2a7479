/*
 * Holds an action's data together with its plugin measurement data. The two parts are given
 * directly or copied as references from another IAction, and they are exposed read-only through
 * IAction.
 */
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    internal class Action : IAction
    {
        private readonly ActionData actionData;
        private readonly IPluginMeasurementData measurementData;

        internal Action(ActionData actionData, IPluginMeasurementData pluginMeasurementData)
        {
            this.actionData = actionData;
            this.measurementData = pluginMeasurementData;
        }

        internal Action(IAction action)
        {
            this.actionData = action.ActionData;
            this.measurementData = action.MeasurementData;
        }

        /// <summary>
        /// Hashing uses only ActionId, so two actions with the same ID hash alike whatever their
        /// measurement data.
        /// </summary>
        public override int GetHashCode()
        {
            return actionData.ActionId.GetHashCode();
        }

        #region IAction Members

        public ActionData ActionData
        {
            get { return actionData; }
        }

        public IPluginMeasurementData MeasurementData
        {
            get { return measurementData; }
        }

        #endregion
    }
}
