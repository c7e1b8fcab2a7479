/*
 * Requests the action list for an FFT data type and keeps only the actions whose module id is
 * 9651. It exposes those actions together with the FFT data and action data of the first one kept.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    internal class GetFftActionListNotification : GetActionListNotification
    {
        private IAction[] actionList;
        private RecordedFftDataOneEar fftData;
        private ActionData actionData;

        internal GetFftActionListNotification(DataType dataType)
            : base(dataType)
        {
        }

        public override void Response(IAction[] actionList)
        {
            if (actionList != null && actionList.Length > 0)
            {
                // Works in two passes: the first counts the matches to size the array, the second
                // copies them in order. With ids 9651, another id, then 9651, the result holds two
                // entries and FftData comes from the first of them.
                int count = 0;

                foreach (IAction action in actionList)
                {
                    if (action.ActionData.ModuleId == 9651)
                        count++;
                }

                // No match, like a null or empty reply, leaves all three properties unchanged.
                if (count == 0)
                    return;

                this.actionList = new IAction[count];
                count = 0;

                foreach (IAction action in actionList)
                {
                    if (action.ActionData.ModuleId == 9651)
                        this.actionList[count++] = action;
                }

                fftData = RecordedFftDataOneEar.FromPluginMeasurementData(this.actionList[0].MeasurementData);
                actionData = this.actionList[0].ActionData;
            }
        }

        internal IAction[] ActionList
        {
            get { return actionList; }
        }

        internal RecordedFftDataOneEar FftData
        {
            get { return fftData; }
        }

        internal ActionData ActionData
        {
            get { return actionData; }
        }
    }
}
