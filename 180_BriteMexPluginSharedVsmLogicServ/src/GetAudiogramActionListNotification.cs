/*
 * Requests the audiogram action list. On reply it keeps the whole list, plus the audiogram data
 * and action data taken from the first action.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    public class GetAudiogramActionListNotification : GetActionListNotification
    {
        private AudiogramCurveSetPair LocalAudiogramData;
        private ActionData actionData;
        private IAction[] actionList;

        public GetAudiogramActionListNotification()
            : base(DataType.Audiogram)
        {
        }

        public override void Response(IAction[] actionList)
        {
            // A null or empty reply leaves every property as it was, which is null unless an
            // earlier reply filled it. No module filtering is done here, unlike the FFT variant.
            if (actionList != null && actionList.Length > 0)
            {
                this.actionList = actionList;
                IAction action = actionList[0];
                LocalAudiogramData = AudiogramCurveSetPair.FromPluginMeasurementData(action.MeasurementData);
                actionData = action.ActionData;
            }
        }

        public IAction[] ActionList
        {
            get { return actionList; }
        }

        public AudiogramCurveSetPair AudiogramData
        {
            get { return LocalAudiogramData; }
        }

        public ActionData ActionData
        {
            get { return actionData; }
        }
    }
}
