/*
 * Carries a begin-editing notification for measurement data and keeps the accept or refuse answer:
 * the base receives the action data and measurement, Response stores the answer, and EditAllowed
 * reads it back.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;
using System;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    internal class BeginEditRemData : BeginEditingNotification
    {
        #region Constructors
        internal BeginEditRemData(ICloneable measurementData, ActionData actionData)
            : base(actionData, measurementData)
        { }
        #endregion Constructors

        #region Methods and Delegates
        public override void Response(bool accepted)
        {
            editAllowed = accepted;
        }

        #endregion Methods and Delegates

        #region Properties
        internal bool EditAllowed
        {
            get { return editAllowed; }
        }
        #endregion Properties

        #region Fields
        /// <summary>
        /// Starts false, so EditAllowed reports a refusal until Response is called.
        /// </summary>
        bool editAllowed = false;
        #endregion Fields

    }
}
