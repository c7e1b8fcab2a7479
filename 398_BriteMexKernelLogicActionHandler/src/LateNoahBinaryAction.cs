/*
 * Wraps a binary Noah action for a target plugin. On the first read of MeasurementData, it
 * converts the action to a NoahAction and then, through a LateAction, into the target's
 * measurement data.
 */
using BriteMex.Kernel.Data.Noah;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    internal class LateNoahBinaryAction : IAction
    {
        private NoahBinaryAction nba;
        private IPlugin targetPlugin;
        private IPluginMeasurementData measurementData;

        internal LateNoahBinaryAction(NoahBinaryAction nba, IPlugin targetPlugin)
        {
            this.nba = nba;
            this.targetPlugin = targetPlugin;
        }

        #region IAction Members

        public ActionData ActionData
        {
            get { return nba.ActionData; }
        }

        public IPluginMeasurementData MeasurementData
        {
            get
            {
                if (measurementData == null)
                {
                    var nact = Handler.Convert(nba);

                    var lac = LateAction.FromNoah(nact, targetPlugin);

                    // A null result is not cached, so each later read repeats both conversions.
                    measurementData = lac.MeasurementData;
                }
                return measurementData;
            }
        }

        #endregion
    }
}
