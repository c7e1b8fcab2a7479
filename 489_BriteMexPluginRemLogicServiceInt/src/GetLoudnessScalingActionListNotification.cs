/*
 * Holds the reply to an action-list request for loudness scaling data. Response keeps the whole
 * action array, builds a LoudnessScalingDataSetPair from the first action's measurement data and
 * keeps that action's ActionData. The three read-only properties expose these values, and each
 * returns null until a non-empty array arrives.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public class GetLoudnessScalingActionListNotification : GetActionListNotification
    {
        #region Fields

        private LoudnessScalingDataSetPair LocalLoudnessScalingData = null;
        private ActionData actionData = null;
        private IAction[] actionList = null;

        #endregion

        #region ConstructorDestructor

        public GetLoudnessScalingActionListNotification(DataType dataType)
            : base(dataType)
        {
        }

        #endregion

        #region Methods

        public override void Response(IAction[] actionList)
        {
            // A null or empty array leaves all three fields as they were. Only element zero is
            // converted, so any later actions can be reached only through ActionList.
            if (actionList != null && actionList.Length > 0)
            {
                this.actionList = actionList;
                IAction actionData = actionList[0];
                LocalLoudnessScalingData = LoudnessScalingDataSetPair.FromPluginMeasurementData(actionData.MeasurementData);
                this.actionData = actionData.ActionData;
            }
        }

        #endregion

        #region Properties
        public IAction[] ActionList { get { return actionList; } }
        public LoudnessScalingDataSetPair LoudnessScalingData { get { return LocalLoudnessScalingData; } }
        public ActionData ActionData { get { return this.actionData; } }
        #endregion
    }

}
