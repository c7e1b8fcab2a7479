/*
 * Holds the reply to an action-list request for REM data for internal callers. It stores the
 * array, a Record built from the first action's measurement data, and that action's ActionData.
 * All three stay null until Response gets a non-empty array.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    internal class GetRemActionListNotification : GetActionListNotification
    {
        #region Fields

        private IAction[] actionList = null;
        private Record fftData = null;
        private ActionData actionData = null;

        #endregion

        #region ConstructorDestructor

        internal GetRemActionListNotification(DataType dataType)
            : base(dataType)
        {
        }

        #endregion

        #region Methods

        public override void Response(IAction[] actionList)
        {
            // Null or empty input is ignored, so values from an earlier call survive. A later
            // non-empty call replaces all three together.
            if (actionList != null && actionList.Length > 0)
            {
                this.actionList = actionList;
                IAction actionData = this.actionList[0];
                this.fftData = Record.FromPluginMeasurementData(actionData.MeasurementData);
                this.actionData = actionData.ActionData;
            }
        }

        #endregion

        #region Properties

        internal IAction[] ActionList { get { return actionList; } }
        internal Record FftData { get { return fftData; } }
        internal ActionData ActionData { get { return this.actionData; } }
        #endregion
    }
}
