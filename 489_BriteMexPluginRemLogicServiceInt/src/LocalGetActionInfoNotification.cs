/*
 * Records the answers to an action-info query. One Response overload stores availability and
 * editability as inverted flags, and the other stores a verification status.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    internal class LocalGetActionInfoNotification : GetActionInfoNotification
    {
        #region Fields

        /// <summary>
        /// Both flags start true, so reading them before the two-flag Response arrives shows the
        /// action as in use and write-protected.
        /// </summary>
        private bool _actionInUse = true;
        private bool _actionWriteProtected = true;
        private ActionVerificationStatus _status;

        #endregion

        #region ConstructorDestructor

        internal LocalGetActionInfoNotification(ActionData actionData)
            : base(actionData)
        {
        }

        #endregion

        #region Methods

        public override void Response(bool dataTypeAvailable, bool sessionEditable)
        {
            // Each flag is the negation of its argument. For example, (true, false) sets
            // ActionInUse false and ActionWriteProtected true.
            _actionInUse = !dataTypeAvailable;
            _actionWriteProtected = !sessionEditable;
        }

        public override void Response(ActionVerificationStatus status)
        {
            _status = status;
        }

        #endregion

        #region Properties

        internal bool ActionInUse { get { return _actionInUse; } }
        internal bool ActionWriteProtected { get { return _actionWriteProtected; } }
        internal ActionVerificationStatus Status { get { return _status; } }

        #endregion
    }
}
