/*
 * Asks the host about one action and records the replies: whether the action is in use, whether it
 * is write protected, and its verification status.
 */
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    internal class LocalGetActionInfoNotification : GetActionInfoNotification
    {
        private ActionVerificationStatus _status;

        #region värdetyper

        /// <summary>
        /// Both start true, so the action counts as in use and write protected until Response
        /// reports otherwise.
        /// </summary>
        private bool _actionInUse = true;
        private bool _actionWriteProtected = true;

        #endregion

        internal LocalGetActionInfoNotification(ActionData actionData)
            : base(actionData)
        {
        }

        public override void Response(bool dataTypeAvailable, bool sessionEditable)
        {
            // The replies are inverted: an unavailable data type means the action is in use, and a
            // session that is not editable means it is write protected.
            _actionInUse = !dataTypeAvailable;
            _actionWriteProtected = !sessionEditable;
        }
        public override void Response(ActionVerificationStatus status)
        {
            _status = status;
        }
        internal bool ActionInUse
        {
            get { return _actionInUse; }
        }

        internal bool ActionWriteProtected
        {
            get { return _actionWriteProtected; }
        }

        internal ActionVerificationStatus Status
        {
            get { return _status; }
        }
    }
}
