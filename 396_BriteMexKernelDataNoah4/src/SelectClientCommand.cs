/*
 * Asks Noah4 to set the current patient via SetPatientByInfo, stores the outcome in Succeeded and
 * raises PatientChanged only on success. Supported always reports true.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah4
{
    sealed class SelectClientCommand : NoahBase.SelectClientCommand
    {
        internal override void Execute()
        {
            Int32 returnInt = 0;
            Succeeded = Noah4Support.Instance.ModuleAPI.SetPatientByInfo(null, out returnInt);
            if (Succeeded)
            {
                Noah4Support.Instance.Notify(NoahNotification.PatientChanged);
            }
        }

        public override bool Supported
        {
            get
            {
                return true;
            }
        }
    }
}
